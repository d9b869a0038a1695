using Codeer.LowCode.Blazor;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Designer.Views.WebComponents.Consts;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents;

/// <summary>
/// Designer control for tab layout.
/// </summary>
public class TabLayoutDesigner : ComponentBase
{
    /// <summary>
    /// Scope attribute of the isolated CSS.
    /// </summary>
    private const string CssScope = "b-pvc77pqmzi";

    /// <summary>
    /// Module design for tab layout.
    /// </summary>
    [Parameter]
    public TabLayoutDesign Design { get; set; } = new();

    /// <summary>
    /// Main control manager.
    /// </summary>
    [Inject]
    MainControlManager MainControlManager { get; set; } = default!;

    /// <summary>
    /// Current module for module window tab.
    /// </summary>
    [CascadingParameter(Name = CascadingParameterNames.CurrentModuleDesign)]
    public ModuleDesign? CurrentModuleDesign { get; set; }

    /// <summary>
    /// The window type.
    /// </summary>
    [Parameter]
    public ModuleWindowType ViewType { get; set; } = ModuleWindowType.ModuleLayout;

    /// <summary>
    /// Data item(If ViewType is List, it is Module, if ViewType is detail, it is Fields)
    /// </summary>
    [Parameter]
    public OperatingModel.Module? Data { get; set; }

    /// <summary>
    /// Event raised on change.
    /// </summary>
    [Parameter]
    public EventCallback<GridLayoutDesign> OnChange { get; set; }

    /// <summary>
    /// The event called when drag starts..
    /// </summary>
    [Parameter]
    public EventCallback<(GridRow row, int fieldIndex)> OnDragStart { get; set; }

    /// <summary>
    /// The event called at the end of drag..
    /// </summary>
    [Parameter]
    public EventCallback OnDragEnd { get; set; }

    /// <summary>
    /// The event called when drag over.
    /// </summary>
    [Parameter]
    public EventCallback<(GridRow row, int fieldIndex)> OnDragOver { get; set; }

    /// <summary>
    /// The events called when dropped.
    /// </summary>
    [Parameter]
    public EventCallback OnDrop { get; set; }

    /// <summary>
    /// Is an active item?
    /// </summary>
    /// <param name="obj">object</param>
    /// <returns>result</returns>
    private bool IsActive(params object[] obj) => MainControlManager.Property?.IsSelected(obj) ?? false;

    /// <summary>
    /// The currently selected page number.
    /// </summary>
    private int _selectedIndex = 0;

    /// <summary>
    /// Builds the tabs and the grid layout of the selected tab.
    /// </summary>
    /// <param name="builder">render tree builder</param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // In the ModuleLayout view nothing renders until Data is set. Other view types render
        // without data.
        if (ViewType == ModuleWindowType.ModuleLayout && Data == null) return;

        // Sequence numbers are fixed literals per source position, as Blazor's diffing requires.
        // The tab loop reuses 17–25 on every iteration, and they must not be computed or
        // renumbered per item.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "tab-host");
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenProperty(Design)));
        // Stopping propagation keeps an enclosing designer from also handling the click that
        // selects this tab layout.
        builder.AddEventStopPropagationAttribute(3, "onclick", true);
        builder.AddAttribute(4, "data-is-active", IsActive(Design));
        // The scope attribute carries no value and must be on every element rendered here, or the
        // isolated CSS selectors will not match it.
        builder.AddAttribute(5, CssScope);

        // Search tabs show the operator selector.
        if (Design is SearchTabLayoutDesign searchDesign && searchDesign.Operator == SearchOperator.Or)
        {
            // The selector appears only for the Or operator and shows a single fixed OR option.
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, CssScope);
            builder.OpenElement(8, "select");
            builder.AddAttribute(9, "class", "form-select");
            builder.AddAttribute(10, CssScope);
            builder.OpenElement(11, "option");
            builder.AddAttribute(12, CssScope);
            builder.AddContent(13, "OR");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(14, "ul");
        builder.AddAttribute(15, "class", "nav nav-tabs");
        builder.AddAttribute(16, CssScope);
        foreach (var (index, tab) in Design.Tabs.WithIndex())
        {
            builder.OpenElement(17, "li");
            builder.AddAttribute(18, "class", "nav-item");
            builder.AddAttribute(19, CssScope);
            builder.OpenElement(20, "a");
            // For example, with Color "red" and an empty SelectedColor, the selected tab gets
            // "nav-link active text-color " and the style "--color:red;".
            builder.AddAttribute(21, "class", $"nav-link {(index == _selectedIndex ? "active" : "")} {GetClassString()}");
            builder.AddAttribute(22, "style", GetStyleString());
            // The foreach variable is fresh on each iteration, so each tab's click handler selects
            // its own index.
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectTab(index)));
            builder.AddAttribute(24, CssScope);
            builder.AddContent(25, tab);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(26, "\r\n  ");

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", Design.IsBordered ? "tab-bordered" : "");
        builder.AddAttribute(29, "style", GetGridParentDivStyle());
        // Clicks inside the grid area stop here, so they do not also select the tab layout through
        // tab-host.
        builder.AddEventStopPropagationAttribute(30, "onclick", true);
        builder.AddAttribute(31, CssScope);
        // _selectedIndex is not reset when tabs change, and Tabs and Layouts may differ in count.
        // An out-of-range index or a non-grid layout leaves the body empty instead of throwing.
        if (_selectedIndex < Design.Layouts.Count && Design.Layouts[_selectedIndex] is GridLayoutDesign gridLayout)
        {
            builder.OpenComponent<GridLayoutDesigner>(32);
            builder.AddComponentParameter(33, "ViewType", ViewType);
            builder.AddComponentParameter(34, "Design", gridLayout);
            builder.AddComponentParameter(35, "Data", Data);
            // A change in the child grid only re-renders this component.
            builder.AddComponentParameter(36, "OnChange", EventCallback.Factory.Create<GridLayoutDesign>(this, RaiseOnChange));
            builder.AddComponentParameter(37, "OnDragStart", EventCallback.Factory.Create<(GridRow row, int fieldIndex)>(this, OnDragStart));
            builder.AddComponentParameter(38, "OnDragEnd", EventCallback.Factory.Create(this, OnDragEnd));
            builder.AddComponentParameter(39, "OnDragOver", EventCallback.Factory.Create<(GridRow row, int fieldIndex)>(this, OnDragOver));
            builder.AddComponentParameter(40, "OnDrop", EventCallback.Factory.Create(this, OnDrop));
            // IsNested marks this grid as sitting inside a tab rather than being a root layout.
            builder.AddComponentParameter(41, "IsNested", true);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Tab selection.
    /// </summary>
    /// <param name="tabIndex">tab index</param>
    private void SelectTab(int tabIndex)
    { 
        // No bounds check is done here. The render guard handles an index beyond Layouts.
        _selectedIndex = tabIndex;
        StateHasChanged();
    }

    /// <summary>
    /// Property opening process.
    /// </summary>
    /// <param name="column">property source</param>
    private void OpenProperty(object item) => MainControlManager.Property?.SetDocumentItem(CurrentModuleDesign?.Name, item, ViewType);

    /// <summary>
    /// Callback processing when a child element is updated.
    /// </summary>
    private void RaiseOnChange() => StateHasChanged();

    /// <summary>
    /// Style string including CSS variables.
    /// </summary>
    /// <returns>style string</returns>
    private string GetStyleString()
    {
        var result = "";
        // Each CSS variable is emitted only when its color is set, matching the classes
        // GetClassString adds.
        if (!string.IsNullOrEmpty(Design.Color)) result += $"--color:{Design.Color};";
        if (!string.IsNullOrEmpty(Design.SelectedColor)) result += $"--selected-color:{Design.SelectedColor};";
        return result;
    }

    /// <summary>
    /// Class name including CSS variable placeholders.
    /// </summary>
    /// <returns>Class string</returns>
    private string GetClassString()
    {
        var result = "";
        if (!string.IsNullOrEmpty(Design.Color)) result += "text-color ";
        if (!string.IsNullOrEmpty(Design.SelectedColor)) result += "selected-text-color ";
        return result;
    }

    /// <summary>
    /// Get style string for GridLayout's parent div.
    /// </summary>
    /// <returns>style</returns>
    private string GetGridParentDivStyle() =>
        $"{Design.Padding.ToString("padding")} box-sizing: border-box; min-width: 0;";
}
