/*
 * Wraps one int property of a source object as a ReactiveProperty, built once in the constructor
 * and exposed through the overridden Value.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    internal class IntegerPropertyItem : PropertyItemBase<int>
    {
        public IntegerPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
            // The lambda reads Effect only when BindUndo invokes it, so it does not capture the
            // value Effect has during construction.
            Value = PropertyBinder.Bind<int, object?>(this, sourceObject, propertyInfo).ToReactiveProperty().BindUndo(this, () => Effect);
        }

        public override Reactive.Bindings.ReactiveProperty<int> Value { get; }
    }
}
