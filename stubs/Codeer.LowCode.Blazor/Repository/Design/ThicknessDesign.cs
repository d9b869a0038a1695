// Replaces part of the runtime library Codeer.LowCode.Blazor: a padding or margin of a layout.
using System.Globalization;
using System.Text;

namespace Codeer.LowCode.Blazor.Repository.Design;

public class ThicknessDesign
{
    public double? Left { get; set; }
    public double? Top { get; set; }
    public double? Right { get; set; }
    public double? Bottom { get; set; }

    /// <summary>
    /// CSS宣言 ("padding-top:4px;" …、設定された辺だけ)
    /// </summary>
    public string ToString(string cssProperty)
    {
        var buf = new StringBuilder();
        Append(buf, cssProperty, "top", Top);
        Append(buf, cssProperty, "right", Right);
        Append(buf, cssProperty, "bottom", Bottom);
        Append(buf, cssProperty, "left", Left);
        return buf.ToString();
    }

    static void Append(StringBuilder buf, string cssProperty, string side, double? value)
    {
        if (value is { } v) buf.Append(CultureInfo.InvariantCulture, $"{cssProperty}-{side}:{v}px;");
    }
}
