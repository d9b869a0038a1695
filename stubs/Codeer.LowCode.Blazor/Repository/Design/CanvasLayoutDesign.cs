// Replaces part of the runtime library Codeer.LowCode.Blazor: the canvas layout and its freely placed elements.
namespace Codeer.LowCode.Blazor.Repository.Design;

public class CanvasLayoutDesign : LayoutDesignBase
{
    public List<CanvasElement> Elements { get; set; } = [];
    public bool IsBordered { get; set; }
}

/// <summary>
/// キャンバス上の要素 (位置とサイズ、中身のレイアウト)
/// </summary>
public class CanvasElement
{
    public LayoutDesignBase? Layout { get; set; }
    public double? Top { get; set; }
    public double? Left { get; set; }
    public double? Width { get; set; }
    public double? Height { get; set; }
}
