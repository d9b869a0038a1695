// Replaces part of the runtime library Codeer.LowCode.Blazor: reading CSS colors and writing them as hex.
using System.Globalization;

namespace Codeer.LowCode.Blazor.Utils;

public static class Colors
{
    /// <summary>
    /// "#rgb"、"#rrggbb"、"rgb(r,g,b)"、色名を (R, G, B) に (読めなければ黒)
    /// </summary>
    public static (int R, int G, int B) ParseKnownColor(string color)
    {
        var text = color?.Trim() ?? string.Empty;
        if (text.StartsWith('#'))
        {
            var hex = text[1..];
            if (hex.Length == 3) hex = string.Concat(hex.Select(c => $"{c}{c}"));
            if (hex.Length >= 6 && int.TryParse(hex[..6], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v))
                return ((v >> 16) & 0xFF, (v >> 8) & 0xFF, v & 0xFF);
            return (0, 0, 0);
        }
        if (text.StartsWith("rgb", StringComparison.OrdinalIgnoreCase) && text.IndexOf('(') is var open and > 0)
        {
            var parts = text[(open + 1)..].TrimEnd(')').Split(',', ' ', '/').Where(p => p.Length > 0).ToArray();
            if (parts.Length >= 3 && int.TryParse(parts[0], out var r) && int.TryParse(parts[1], out var g) && int.TryParse(parts[2], out var b))
                return (r, g, b);
            return (0, 0, 0);
        }
        var known = System.Drawing.Color.FromName(text);
        return known.IsKnownColor ? (known.R, known.G, known.B) : (0, 0, 0);
    }

    public static string ColorToHex((int R, int G, int B) rgb) => $"#{rgb.R:X2}{rgb.G:X2}{rgb.B:X2}";
}
