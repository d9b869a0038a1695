/*
 * Holds the tree icons as Geometry objects, parsed once from path markup when the class is first
 * used, with every coordinate between 0 and 12.
 */
using System.Windows.Media;

namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// ツリーのアイコン
    /// </summary>
    internal static class VsIcons
    {
        /// <summary>
        /// Each property returns the same instance on every call, so all tree items of one kind
        /// share one geometry.
        /// </summary>
        public static Geometry Folder { get; } = Geometry.Parse("M0,2 L5,2 6,3 12,3 12,11 0,11 Z");
        public static Geometry Module { get; } = Geometry.Parse("M1,1 L11,1 11,11 1,11 Z M3,3 L9,3 9,4 3,4 Z M3,6 L9,6 9,7 3,7 Z");
        public static Geometry Script { get; } = Geometry.Parse("M4,2 L0,6 4,10 5,9 2,6 5,3 Z M8,2 L12,6 8,10 7,9 10,6 7,3 Z");
        public static Geometry Settings { get; } = Geometry.Parse("M5,0 L7,0 7,2 9,3 10,1 11,3 9,5 12,5 12,7 9,7 11,9 10,11 8,9 7,12 5,12 5,9 3,11 1,10 3,7 0,7 0,5 3,5 1,2 2,1 4,3 Z");
        public static Geometry PageFrame { get; } = Geometry.Parse("M0,0 L12,0 12,12 0,12 Z M1,3 L11,3 11,11 1,11 Z");
        public static Geometry Field { get; } = Geometry.Parse("M0,3 L12,3 12,9 0,9 Z M2,5 L2,7 3,7 3,5 Z");
    }
}
