// Replaces part of the runtime library Codeer.LowCode.Blazor: a text kept or dropped by a condition (CSS classes and styles).
namespace Codeer.LowCode.Blazor.Utils;

public static class StringExtension
{
    /// <summary>
    /// 条件が真ならtext、偽なら空
    /// </summary>
    public static string On(this string text, bool condition) => condition ? text : string.Empty;

    /// <summary>
    /// 条件が偽ならtext、真なら空
    /// </summary>
    public static string Off(this string text, bool condition) => condition ? string.Empty : text;
}
