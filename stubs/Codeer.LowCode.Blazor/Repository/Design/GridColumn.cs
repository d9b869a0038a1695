// Replaces part of the runtime library Codeer.LowCode.Blazor: a cell of a grid row.
namespace Codeer.LowCode.Blazor.Repository.Design;

public class GridColumn
{
    public LayoutDesignBase? Layout { get; set; }
    public double? Width { get; set; }
    public BorderStyleDesign BorderStyle { get; set; } = new();
    public HorizontalAlignment? HorizontalAlignment { get; set; }
    public VerticalAlignment? VerticalAlignment { get; set; }
    public ThicknessDesign Padding { get; set; } = new();
    public string BackgroundColor { get; set; } = string.Empty;
}
