/*
 * Builds the search-condition editor for a number field and mirrors the date-time editor with
 * decimal values. The view model reads the NumberFieldDesign and creates either one Equal item or
 * a GreaterThan and LessThan pair. Each item starts from the condition that FindCondition finds
 * for its comparison. Each item sends edits to the parent's UpdateCondition under that comparison.
 */
namespace Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews;

using Codeer.LowCode.Blazor.Designer.Match;
using Codeer.LowCode.Blazor.Designer.Match.Base;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;
using System.Windows;
using System.Windows.Controls;


/// <summary>
/// Interaction logic for NumberSearchControl.xaml
/// </summary>
internal partial class NumberSearchControl : UserControl
{
	public NumberSearchControl()
	{
		InitializeComponent();
		this.UseViewModel(data => new NumberSearchControlViewModel(data));
	}
}

internal class NumberSearchControlItemViewModel : SearchControlViewModelBase<decimal?>
{
    protected override bool SetEmptyConditionAsNull => true;
    /// <summary>
    /// For example, a SearchTargetField of "Price" gives "Price.Value".
    /// </summary>
    protected override string SearchTargetVariable => Parent.SearchTargetField + ".Value";

    private readonly NumberSearchControlViewModel _viewModel;
    private readonly MatchComparison _comparison;

    public NumberSearchControlItemViewModel(IMatchConditionData parent, NumberSearchControlViewModel viewModel, MatchComparison comparison, MatchConditionBase? condition)
        : base(parent, condition, true)
    {
        _viewModel = viewModel;
        _comparison = comparison;
        // Called only after the view model and comparison fields that GetComparison and
        // SetCondition read are assigned.
        StartPostponedInitialize();
    }

    protected override MatchComparison GetComparison() => _comparison;

    /// <summary>
    /// The item keeps no condition itself; the parent receives it tagged with this item's
    /// comparison.
    /// </summary>
    protected override void SetCondition(MatchConditionBase? condition) => _viewModel.UpdateCondition(_comparison, condition);
}
internal class NumberSearchControlViewModel : MultiValueSearchControlViewModelBase<NumberSearchControlItemViewModel, decimal?>
{
    private bool _isSimpleSearchParameter { get; }

    public NumberSearchControlViewModel(IMatchConditionData parent) : base(parent)
    {
        var design = parent.FieldDesign as NumberFieldDesign;
        // False when the design is not a NumberFieldDesign or is absent.
        _isSimpleSearchParameter = design?.IsSimpleSearchParameter ?? false;

        // In simple mode, one Equal item goes into GreaterThan and LessThan stays unassigned.
        if (_isSimpleSearchParameter)
        {
            GreaterThan = new ReactiveProperty<NumberSearchControlItemViewModel>(CreateItemViewModel(MatchComparison.Equal), ReactivePropertyMode.DistinctUntilChanged);
            return;
        }
        GreaterThan = new ReactiveProperty<NumberSearchControlItemViewModel>(CreateItemViewModel(MatchComparison.GreaterThan), ReactivePropertyMode.DistinctUntilChanged);
        LessThan = new ReactiveProperty<NumberSearchControlItemViewModel>(CreateItemViewModel(MatchComparison.LessThan), ReactivePropertyMode.DistinctUntilChanged);
    }

    /// <summary>
    /// Hides the LessThan editor in simple mode, matching the missing LessThan item.
    /// </summary>
    public Visibility LessVisible => _isSimpleSearchParameter ? Visibility.Collapsed : Visibility.Visible;

    private NumberSearchControlItemViewModel CreateItemViewModel(MatchComparison comparison)
        => new NumberSearchControlItemViewModel(Parent, this, comparison, FindCondition(comparison));
}
