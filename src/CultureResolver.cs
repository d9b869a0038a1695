/*
 * Reads the current thread's UI culture afresh on each property access.
 */
using System.Globalization;

namespace Codeer.LowCode.Blazor.Designer
{
    static class CultureResolver
    {
        public static CultureInfo CurrentUICulture => CultureInfo.CurrentUICulture;
    }
}
