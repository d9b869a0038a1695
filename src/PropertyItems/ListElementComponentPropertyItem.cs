/*
 * Edits a string property by picking a list-element component name from those ProCodeManager
 * reports. The value is bound two-way to the source property, and changes are registered for undo
 * and passed to Effect.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.ProCode;
using Reactive.Bindings;
using System.Collections.Generic;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    internal class ListElementComponentPropertyItem : PropertyItemBase<string>
    {
        public ListElementComponentPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
            Value = PropertyBinder.Bind<string, object>(this, sourceObject, propertyInfo).ToReactiveProperty().BindUndo(this, () => Effect);
        }
        public override ReactiveProperty<string> Value { get; }

        public IEnumerable<string> Candidates => ProCodeManager.GetListElementComponents();
    }
}
