/*
 * Wraps a canvas layout in a GridRow subtype, so it can go where grid rows are expected while its
 * design stays reachable.
 */
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.Extensions
{
    /// <summary>
    /// キャンバスレイアウトを行として扱うための仮の行
    /// </summary>
    internal class RowProxy : GridRow
    {
        public RowProxy(CanvasLayoutDesign design) => Design = design;

        public CanvasLayoutDesign Design { get; }
    }
}
