/*
 * Exposes a boolean property of a source object as a reactive value for the property editor:
 * PropertyBinder.Bind links it to the object, and BindUndo ties its changes to undo handling with
 * Effect.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    internal class BooleanPropertyItem : PropertyItemBase<bool>
    {
        public BooleanPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo) =>
            Value = PropertyBinder.Bind<bool, object>(this, sourceObject, propertyInfo).ToReactiveProperty().BindUndo(this, () => Effect);

        public override ReactiveProperty<bool> Value { get; }
    }
}
