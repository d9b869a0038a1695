/*
 * Multiline string property item whose constructor only forwards its arguments to
 * StringPropertyItem, so binding and editing behave exactly as in that base item.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    internal class MultilineStringPropertyItem : StringPropertyItem
    {
        public MultilineStringPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, sourceObject, propertyInfo)
        {
        }
    }
}
