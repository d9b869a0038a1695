// Replaces part of the runtime library Codeer.LowCode.Blazor: a row of a grid layout.
namespace Codeer.LowCode.Blazor.Repository.Design;

public class GridRow
{
    public List<GridColumn> Columns { get; set; } = [];
    public double? Height { get; set; }
    public bool IsWrap { get; set; }
    public string BackgroundColor { get; set; } = string.Empty;
    public ThicknessDesign Margin { get; set; } = new();

    /// <summary>
    /// 最後の行と同じ列構成の空行 (行が無ければ1列)
    /// </summary>
    public static GridRow CreateEmptyRow(GridLayoutDesign grid)
        => CreateEmptyRow(grid, (grid.Rows?.Count ?? 0) - 1);

    /// <summary>
    /// rowIndexの行と同じ列構成 (列数、幅) の空行
    /// </summary>
    public static GridRow CreateEmptyRow(GridLayoutDesign grid, int rowIndex)
    {
        var template = grid.Rows?.ElementAtOrDefault(rowIndex);
        var row = new GridRow { IsWrap = template?.IsWrap ?? false };
        if (template is null || template.Columns.Count == 0)
        {
            row.Columns.Add(new GridColumn());
            return row;
        }
        row.Columns.AddRange(template.Columns.Select(c => new GridColumn { Width = c.Width }));
        return row;
    }
}
