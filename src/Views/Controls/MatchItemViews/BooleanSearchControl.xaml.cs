/*
 * The control attaches a boolean search view model built from the parent match data. The view
 * model starts from the parent's existing Condition and targets the field's Value member.
 */
using Codeer.LowCode.Blazor.Designer.Match;
using Codeer.LowCode.Blazor.Designer.Match.Base;
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews
{
    internal partial class BooleanSearchControl : UserControl
    {
        public BooleanSearchControl()
        {
            InitializeComponent();
            this.UseViewModel(data => new BooleanSearchControlViewModel(data));
        }
    }

    internal class BooleanSearchControlViewModel : SearchControlViewModelBase<bool>
    {
        /// <summary>
        /// For a search target field named Active, this yields Active.Value.
        /// </summary>
        protected override string SearchTargetVariable => $"{Parent.SearchTargetField}.Value";

        public BooleanSearchControlViewModel(IMatchConditionData parent)
            : base(parent, parent.Condition, false) { }
    }
}
