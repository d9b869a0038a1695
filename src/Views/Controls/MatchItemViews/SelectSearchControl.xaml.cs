/*
 * Search editor for a select field. One string-valued view model edits the parent's condition, and
 * its choices come from the field design.
 */
namespace Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews;

using Codeer.LowCode.Blazor.Designer.Match;
using Codeer.LowCode.Blazor.Designer.Match.Base;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;
using System.Windows.Controls;


/// <summary>
/// Interaction logic for SelectSearchControl.xaml
/// </summary>
internal partial class SelectSearchControl : UserControl
{
	public SelectSearchControl()
	{
		InitializeComponent();
		this.UseViewModel(data => new SelectSearchControlViewModel(data));
	}
}

internal class SelectSearchControlViewModel : SearchControlViewModelBase<string>
{
	/// <summary>
	/// Compares against the field's Value member, such as "Kind.Value" for a field named "Kind".
	/// </summary>
	protected override string SearchTargetVariable => Parent.SearchTargetField + ".Value";

	/// <summary>
	/// Empty when the field design is not a SelectFieldDesign or its Candidates is null.
	/// </summary>
	public IEnumerable<string> Candidates => (Parent.FieldDesign as SelectFieldDesign)?.Candidates ?? [];

	public SelectSearchControlViewModel(IMatchConditionData parent) : base(parent, parent.Condition, false)
	{
	}
}
