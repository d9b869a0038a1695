/*
 * Builds the search-condition editor for a date-time field. The view model reads the field's
 * DateTimeFieldDesign and creates either one Equal item or a GreaterThan and LessThan pair of
 * DateTimeSearchControlItemViewModel. Each item is seeded with the existing condition that
 * FindCondition returns for its comparison. Each item reports edits back through UpdateCondition
 * on the shared parent view model, keyed by that comparison. LessVisible hides the second editor
 * when only one item exists.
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

/// <summary>
/// Interaction logic for DateTimeSearchControl.xaml
/// </summary>
internal partial class DateTimeSearchControl : UserControl
{
	public DateTimeSearchControl()
	{
		// InitializeComponent runs first so the XAML elements exist before the view model is
		// attached.
		InitializeComponent();
		this.UseViewModel(data => new DateTimeSearchControlViewModel(data));
	}
}


internal class DateTimeSearchControlItemViewModel : SearchControlViewModelBase<DateTime?>
{
    /// <summary>
    /// Targets the field's Value member; for example, a SearchTargetField of "Created" gives
    /// "Created.Value".
    /// </summary>
    protected override string SearchTargetVariable => Parent.SearchTargetField + ".Value";
    protected override bool SetEmptyConditionAsNull => true;

    private readonly DateTimeSearchControlViewModel _viewModel;
    private readonly MatchComparison _comparison;

    /// <summary>
    /// StartPostponedInitialize is called last, after the view model and comparison fields that
    /// GetComparison and SetCondition read have been set.
    /// </summary>
    public DateTimeSearchControlItemViewModel(IMatchConditionData parent, DateTimeSearchControlViewModel viewModel, MatchComparison comparison, MatchConditionBase? condition)
        : base(parent, condition, true)
    {
        _viewModel = viewModel;
        _comparison = comparison;
        StartPostponedInitialize();
    }

    protected override MatchComparison GetComparison() => _comparison;

    /// <summary>
    /// Edits are not kept here; they are passed to the parent view model, tagged with this item's
    /// comparison.
    /// </summary>
    protected override void SetCondition(MatchConditionBase? condition) => _viewModel.UpdateCondition(_comparison, condition);
}
internal class DateTimeSearchControlViewModel : MultiValueSearchControlViewModelBase<DateTimeSearchControlItemViewModel, DateTime?>
{
    /// <summary>
    /// True only when the field design is a DateTimeFieldDesign marked as a simple search
    /// parameter; any other design, or none, gives false.
    /// </summary>
    private bool _isSimpleSearchParameter { get; }
    public DateTimeSearchControlViewModel(IMatchConditionData parent) : base(parent)
    {
        var design = parent.FieldDesign as DateTimeFieldDesign;
        _isSimpleSearchParameter = design?.IsSimpleSearchParameter ?? false;

        // In simple mode, GreaterThan holds an Equal item and LessThan is left unassigned, so only
        // one exact-value editor is used.
        if (_isSimpleSearchParameter)
        {
            GreaterThan = new ReactiveProperty<DateTimeSearchControlItemViewModel>(CreateItemViewModel(MatchComparison.Equal), ReactivePropertyMode.DistinctUntilChanged);
            return;
        }
        GreaterThan = new ReactiveProperty<DateTimeSearchControlItemViewModel>(CreateItemViewModel(MatchComparison.GreaterThan), ReactivePropertyMode.DistinctUntilChanged);
        LessThan = new ReactiveProperty<DateTimeSearchControlItemViewModel>(CreateItemViewModel(MatchComparison.LessThan), ReactivePropertyMode.DistinctUntilChanged);
    }

    /// <summary>
    /// Collapses the LessThan editor in simple mode, where no LessThan item is created.
    /// </summary>
    public Visibility LessVisible => _isSimpleSearchParameter ? Visibility.Collapsed : Visibility.Visible;

    /// <summary>
    /// FindCondition supplies any existing condition for this comparison, so the new item starts
    /// from it.
    /// </summary>
    private DateTimeSearchControlItemViewModel CreateItemViewModel(MatchComparison comparison)
        => new DateTimeSearchControlItemViewModel(Parent, this, comparison, FindCondition(comparison));
}
