/*
 * Four border widths for a grid cell; Apply writes them, coloring each side that gets a width with
 * the last color chosen in the border dialog.
 */
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// セルの四辺の枠線の太さ (nullは枠線なし)
    /// </summary>
    internal record Borders(double? Left, double? Top, double? Right, double? Bottom)
    {
        internal static BorderFactory Factory { get; } = new();

        /// <summary>
        /// セルに枠線を設定する (色は現在の枠線の色)
        /// </summary>
        internal static void Apply(GridColumn cell, Borders borders)
        {
            var color = DesignerApp.CurrentBorderColor;
            var style = cell.BorderStyle ?? new();
            // Copies the existing style, or a new one, so unrelated settings survive. All four
            // widths are always overwritten, but a side's color changes only when that side gets a
            // width; Left=null clears the left width and keeps the old left color.
            cell.BorderStyle = new BorderStyleDesign(style)
            {
                Left = borders.Left,
                Top = borders.Top,
                Right = borders.Right,
                Bottom = borders.Bottom,
                LeftColor = borders.Left is null ? style.LeftColor : color,
                TopColor = borders.Top is null ? style.TopColor : color,
                RightColor = borders.Right is null ? style.RightColor : color,
                BottomColor = borders.Bottom is null ? style.BottomColor : color,
            };
        }
    }
}
