/*
 * Edits a plain string property through the generic primitive item; PropertyMapper falls back to
 * it for strings that match no attribute or naming rule.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems.Base
{
    /// <summary>
    /// 文字列
    /// </summary>
    internal class StringPropertyItem : PrimitivePropertyItemBase<string>
    {
        public StringPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, sourceObject, propertyInfo)
        {
        }
    }
}
