/*
 * Search editor for a radio-group field. One string-valued view model edits the parent's
 * condition, and its selectable values come from the field design.
 */
namespace Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews;

using Codeer.LowCode.Blazor.Designer.Match;
using Codeer.LowCode.Blazor.Designer.Match.Base;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;
using System.Windows.Controls;


/// <summary>
/// Interaction logic for RadioGroupSearchControl.xaml
/// </summary>
internal partial class RadioGroupSearchControl : UserControl
{
	public RadioGroupSearchControl()
	{
		InitializeComponent();
		this.UseViewModel(data => new RadioGroupSearchControlViewModel(data));
	}
}

internal class RadioGroupSearchControlViewModel : SearchControlViewModelBase<string>
{
	/// <summary>
	/// Compares against the field's Value member, such as "Status.Value" for a field named
	/// "Status".
	/// </summary>
	protected override string SearchTargetVariable => Parent.SearchTargetField + ".Value";

	/// <summary>
	/// Empty when the field design is not a RadioGroupFieldDesign or its Candidates is null.
	/// </summary>
	public IEnumerable<string> Candidates => (Parent.FieldDesign as RadioGroupFieldDesign)?.Candidates ?? [];

	public RadioGroupSearchControlViewModel(IMatchConditionData parent) : base(parent, parent.Condition, false)
	{
	}
}
