/*
 * Search editor for an ID field. It uses one string-valued view model that edits the parent's
 * existing condition against the field's Value member.
 */
using System.Reactive.Linq;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews;

using Codeer.LowCode.Blazor.Designer.Match;
using Codeer.LowCode.Blazor.Designer.Match.Base;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;
using System.Windows.Controls;


/// <summary>
/// Interaction logic for IdSearchControl.xaml
/// </summary>
internal partial class IdSearchControl : UserControl
{
	public IdSearchControl()
	{
		InitializeComponent();
		this.UseViewModel(data => new IdSearchControlViewModel(data));
	}
}

internal class IdSearchControlViewModel : SearchControlViewModelBase<string>
{
    /// <summary>
    /// For example, a SearchTargetField of "Id" gives "Id.Value".
    /// </summary>
    protected override string SearchTargetVariable => Parent.SearchTargetField + ".Value";

    public IdSearchControlViewModel(IMatchConditionData parent) : base(parent, parent.Condition, false)
    {
    }
}
