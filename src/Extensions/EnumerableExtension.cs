/*
 * Flattens a tree in pre-order, yielding each root before its descendants and recursing lazily
 * through the children selector.
 */
namespace Codeer.LowCode.Blazor.Designer.Extensions
{
    internal static class EnumerableExtension
    {
        /// <summary>
        /// 根とその子孫すべて (深さ優先)
        /// </summary>
        public static IEnumerable<T> DescendantsAll<T>(this IEnumerable<T> roots, Func<T, IEnumerable<T>> children)
            => roots.SelectMany(e => new[] { e }.Concat(children(e).DescendantsAll(children)));
    }
}
