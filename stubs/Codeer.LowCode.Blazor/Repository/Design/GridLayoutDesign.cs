// Replaces part of the runtime library Codeer.LowCode.Blazor: the grid layout (rows of columns) and its search form.
namespace Codeer.LowCode.Blazor.Repository.Design;

public class GridLayoutDesign : LayoutDesignBase
{
    public GridLayoutDesign() => Rows = [GridRow.CreateEmptyRow(this)];

    public List<GridRow> Rows { get; set; }
    public bool IsExpandable { get; set; }
    public string ExpanderLabel { get; set; } = string.Empty;
    public bool IsBordered { get; set; }
    public bool UseBorderedShrinkWrap { get; set; }
    public string BackgroundColor { get; set; } = string.Empty;
    public ThicknessDesign Padding { get; set; } = new();
    public ScrollDirection ScrollDirection { get; set; }
}

/// <summary>
/// 検索レイアウトのグリッド
/// </summary>
public class SearchGridLayoutDesign : GridLayoutDesign
{
    public SearchOperator Operator { get; set; }
}
