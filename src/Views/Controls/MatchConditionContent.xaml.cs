/*
 * Code-behind for a user control whose constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls
{
    internal partial class MatchConditionContent : UserControl
    {
        public MatchConditionContent()
        {
            InitializeComponent();
        }
    }
}
