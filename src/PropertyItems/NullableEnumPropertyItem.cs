/*
 * Edits an enum or nullable enum property as text. Null is shown as an empty string, and other
 * values as their names. Text is parsed case-insensitively against the underlying enum type, and
 * an empty string maps back to null. The choices come from DesignerAttribute candidates when any
 * are given, and otherwise from an empty entry followed by every enum name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    class NullableEnumPropertyItem : PropertyItemBase<string, Enum>
    {
        private string[] _candidates = Array.Empty<string>();
        public NullableEnumPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
            _candidates = propertyInfo.GetCustomAttribute<DesignerAttribute>()?.Candidates ?? Array.Empty<string>();
            Value = PropertyBinder.Bind(this, sourceObject, propertyInfo).ToReactiveProperty(a => a?.ToString() ?? "", a => a == "" ? (Enum)null : (Enum)Enum.Parse(GetUnderlyingType(), a, true)).BindUndo(this, () => Effect);
        }

        public override ReactiveProperty<string> Value { get; }

        public IEnumerable<string> Candidates => _candidates.Any() ? _candidates : new[] { string.Empty }.Concat(Enum.GetNames(GetUnderlyingType())).ToList();

        /// <summary>
        /// Unwraps Nullable&lt;T&gt; to T for parsing and name listing, e.g.
        /// Nullable&lt;DayOfWeek&gt; yields DayOfWeek, while a plain enum type is returned
        /// unchanged.
        /// </summary>
        private Type GetUnderlyingType()
        {
            if (!PropertyInfo.PropertyType.IsGenericType || PropertyInfo.PropertyType.GetGenericTypeDefinition() != typeof(Nullable<>))
            {
                return PropertyInfo.PropertyType;
            }
            return PropertyInfo.PropertyType.GetGenericArguments().First();
        }
    }
}
