using Codeer.LowCode.Blazor.Designer.Match;
using Codeer.LowCode.Blazor.Designer.Match.Base;
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews
{
    internal partial class DateSearchControl : UserControl
    {
        public DateSearchControl()
        {
            InitializeComponent();
        }
    }
}
