/*
 * Pairs a module name with a field design. ModuleName starts empty and FieldDesign starts null
 * despite its type, so both must be set before use.
 */
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    /// <summary>
    /// カスタムプロパティ項目の情報
    /// </summary>
    internal class CustomPropertyItemInfo
    {
        public string ModuleName { get; set; } = string.Empty;
        public FieldDesignBase FieldDesign { get; set; } = null!;
    }
}
