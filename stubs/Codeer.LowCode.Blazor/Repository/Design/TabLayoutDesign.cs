// Replaces part of the runtime library Codeer.LowCode.Blazor: the tab layout (a layout per tab) and its search form.
namespace Codeer.LowCode.Blazor.Repository.Design;

public class TabLayoutDesign : LayoutDesignBase
{
    /// <summary>
    /// タブの見出し (Layoutsと同じ順)
    /// </summary>
    public List<string> Tabs { get; set; } = ["Tab1"];
    public List<LayoutDesignBase> Layouts { get; set; } = [new GridLayoutDesign()];
    public bool IsBordered { get; set; }
    public string Color { get; set; } = string.Empty;
    public string SelectedColor { get; set; } = string.Empty;
    public ThicknessDesign Padding { get; set; } = new();
}

public class SearchTabLayoutDesign : TabLayoutDesign
{
    public SearchTabLayoutDesign() => Layouts = [new SearchGridLayoutDesign()];

    public SearchOperator Operator { get; set; }
}
