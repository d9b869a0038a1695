/*
 * Exposes a nullable boolean property of the source object as a reactive value for the designer,
 * bound through PropertyBinder and wrapped with BindUndo, along with fixed text choices.
 */
using System.Collections.Generic;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    class NullableBooleanPropertyItem : PropertyItemBase<bool?>
    {
        public NullableBooleanPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
            Value = PropertyBinder.Bind(this, sourceObject, propertyInfo).ToReactiveProperty().BindUndo(this, () => Effect);
        }

        public override ReactiveProperty<bool?> Value { get; }

        /// <summary>
        /// A new array is built on every read, listing "null" first, then "false", then "true".
        /// </summary>
        public IEnumerable<string> Candidates => new[] { "null", "false", "true" };
    }
}
