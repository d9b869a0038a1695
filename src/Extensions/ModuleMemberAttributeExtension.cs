/*
 * Looks up a referenced module name by following the property path an attribute names on a source
 * object.
 */
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.Extensions
{
    internal static class ModuleMemberAttributeExtension
    {
        public static string? GetReferenceModuleName(this ModuleMemberAttribute attribute, object sourceObject)
        {
            if (string.IsNullOrEmpty(attribute?.Member)) return null;
            // Null means no path is set; a null source, an unresolved path or a non-string value
            // gives an empty string.
            return sourceObject?.ReduceMemberNames<string>(attribute.Member) ?? string.Empty;
        }
    }
}
