/*
 * Code-behind for the MatchCondition control; constructing it only loads its XAML.
 */
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls
{
    internal partial class MatchCondition
    {
        public MatchCondition()
        {
            InitializeComponent();
        }
    }
}
