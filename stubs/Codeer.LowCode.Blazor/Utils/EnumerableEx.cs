// Replaces part of the runtime library Codeer.LowCode.Blazor: enumeration with the index.
namespace Codeer.LowCode.Blazor.Utils;

public static class EnumerableEx
{
    public static IEnumerable<(int index, T item)> WithIndex<T>(this IEnumerable<T> source)
        => source.Select((item, index) => (index, item));
}
