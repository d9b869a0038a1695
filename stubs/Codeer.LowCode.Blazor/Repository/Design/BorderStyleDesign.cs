// Replaces part of the runtime library Codeer.LowCode.Blazor: the border of a grid cell, side by side.
using System.Globalization;
using System.Text;

namespace Codeer.LowCode.Blazor.Repository.Design;

public class BorderStyleDesign
{
    public BorderStyleDesign() { }

    public BorderStyleDesign(BorderStyleDesign src)
    {
        Left = src.Left;
        Top = src.Top;
        Right = src.Right;
        Bottom = src.Bottom;
        LeftColor = src.LeftColor;
        TopColor = src.TopColor;
        RightColor = src.RightColor;
        BottomColor = src.BottomColor;
    }

    public double? Left { get; set; }
    public double? Top { get; set; }
    public double? Right { get; set; }
    public double? Bottom { get; set; }
    public string LeftColor { get; set; } = string.Empty;
    public string TopColor { get; set; } = string.Empty;
    public string RightColor { get; set; } = string.Empty;
    public string BottomColor { get; set; } = string.Empty;

    /// <summary>
    /// CSS宣言 ("--border-top:1px solid #000;" …、枠線のある辺だけ)
    /// </summary>
    public string ToString(string cssVarName)
    {
        var buf = new StringBuilder();
        Append(buf, cssVarName, "top", Top, TopColor);
        Append(buf, cssVarName, "right", Right, RightColor);
        Append(buf, cssVarName, "bottom", Bottom, BottomColor);
        Append(buf, cssVarName, "left", Left, LeftColor);
        return buf.ToString();
    }

    static void Append(StringBuilder buf, string name, string side, double? width, string color)
    {
        if (width is not { } w) return;
        var c = string.IsNullOrEmpty(color) ? "currentColor" : color;
        buf.Append(CultureInfo.InvariantCulture, $"{name}-{side}:{w}px solid {c};");
    }
}
