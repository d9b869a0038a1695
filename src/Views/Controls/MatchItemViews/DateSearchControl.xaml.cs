/*
 * A date search control whose view model holds date input items, each tied to one comparison. A
 * date field design marked as a simple search parameter gets one Equal item. Any other field gets
 * a GreaterThan item and a LessThan item for a range. Each item is seeded with the existing
 * condition for its comparison. Each item sends its edits back through UpdateCondition with that
 * comparison.
 */
using System;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews;

using Codeer.LowCode.Blazor.Designer.Match;
using Codeer.LowCode.Blazor.Designer.Match.Base;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;
using System.Windows;
using System.Windows.Controls;

internal partial class DateSearchControl : UserControl
{
    public DateSearchControl()
    {
        InitializeComponent();
        this.UseViewModel(data => new DateSearchControlViewModel(data));
    }
}

/// <summary>
/// One date input bound to a single comparison. GetComparison reports that comparison, and
/// SetCondition passes edits to the owning view model instead of keeping them here.
/// </summary>
internal class DateSearchControlItemViewModel : SearchControlViewModelBase<DateOnly?>
{
    protected override string SearchTargetVariable => Parent.SearchTargetField + ".Value";
    protected override bool SetEmptyConditionAsNull => true;

    private readonly DateSearchControlViewModel _viewModel;
    private readonly MatchComparison _comparison;

    public DateSearchControlItemViewModel(IMatchConditionData parent, DateSearchControlViewModel viewModel, MatchComparison comparison, MatchConditionBase? condition)
        : base(parent, condition, true)
    {
        _viewModel = viewModel;
        _comparison = comparison;
        // Both fields are assigned before StartPostponedInitialize runs, so they are set if it
        // reaches GetComparison or SetCondition.
        StartPostponedInitialize();
    }

    protected override MatchComparison GetComparison() => _comparison;

    protected override void SetCondition(MatchConditionBase? condition) => _viewModel.UpdateCondition(_comparison, condition);
}
internal class DateSearchControlViewModel : MultiValueSearchControlViewModelBase<DateSearchControlItemViewModel, DateOnly?>
{
    private bool _isSimpleSearchParameter { get; }

    public DateSearchControlViewModel(IMatchConditionData parent) : base(parent)
    {
        var design = parent.FieldDesign as DateFieldDesign;
        // If the field design is missing or is not a DateFieldDesign, the as-cast gives null and
        // the flag falls back to false.
        _isSimpleSearchParameter = design?.IsSimpleSearchParameter ?? false;

        if (_isSimpleSearchParameter)
        {
            // In simple mode the single Equal item is stored in GreaterThan, and the early return
            // means no LessThan item is created.
            GreaterThan = new ReactiveProperty<DateSearchControlItemViewModel>(CreateItemViewModel(MatchComparison.Equal), ReactivePropertyMode.DistinctUntilChanged);
            return;
        }
        GreaterThan = new ReactiveProperty<DateSearchControlItemViewModel>(CreateItemViewModel(MatchComparison.GreaterThan), ReactivePropertyMode.DistinctUntilChanged);
        LessThan = new ReactiveProperty<DateSearchControlItemViewModel>(CreateItemViewModel(MatchComparison.LessThan), ReactivePropertyMode.DistinctUntilChanged);
    }

    /// <summary>
    /// The LessThan input is collapsed in simple mode, so only one date box shows.
    /// </summary>
    public Visibility LessVisible => _isSimpleSearchParameter ? Visibility.Collapsed : Visibility.Visible;

    /// <summary>
    /// FindCondition supplies any existing condition for this comparison, so reopened searches show
    /// their earlier dates.
    /// </summary>
    private DateSearchControlItemViewModel CreateItemViewModel(MatchComparison comparison)
        => new DateSearchControlItemViewModel(Parent, this, comparison, FindCondition(comparison));
}
