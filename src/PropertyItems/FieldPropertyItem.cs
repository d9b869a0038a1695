/*
 * Lets a designer property that holds a field name be edited, with undo tracking, and supplies the
 * names of fields that may be chosen for it. The value is bound to the source object's property
 * through PropertyBinder. Candidates come from a module named by the property's ModuleMember
 * attribute, resolved against the source object, or else from the parent's module. They are then
 * filtered by Types, keeping matches normally or dropping them in ignore mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    internal class FieldPropertyItem : PropertyItemBase<string>
    {
        /// <summary>
        /// Kept so GetFields can resolve the referenced module name from the same object the
        /// property is read from.
        /// </summary>
        private readonly object _sourceObject;

        public Type[] Types { get; set; } = [];

        public FieldPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
            _sourceObject = sourceObject;
            Value = PropertyBinder.Bind<string, object>(this, sourceObject, propertyInfo).ToReactiveProperty().BindUndo(this, () => Effect);
        }

        public override ReactiveProperty<string> Value { get; }
        /// <summary>
        /// Recomputed on every read, so changes to Types, IsIgnoreMode or the module's fields show
        /// up without a refresh.
        /// </summary>
        public IEnumerable<string> Candidates => GetFields();
        public bool IsIgnoreMode { get; set; }

        private IEnumerable<string> GetFields()
        {
            var moduleName = PropertyInfo.GetCustomAttribute<ModuleMemberAttribute>()?.GetReferenceModuleName(_sourceObject) ?? Parent.ModuleName;
            var module = Parent.Designer.DesignData.Modules.Find(moduleName);
            // An unknown module name yields an empty list instead of null.
            return module?.Fields.Where(IsCandidateType).Select(e => e.Name) ?? Enumerable.Empty<string>();
        }

        private bool IsCandidateType(FieldDesignBase field)
        {
            if (!IsIgnoreMode)
            {
                // With Types {A}, fields of type A are kept here and dropped in ignore mode. With
                // Types empty, every field passes in both modes, because All over an empty array
                // is true.
                return Types.Length == 0 || Types.Any(t => t.IsInstanceOfType(field));
            }
            return Types.All(t => !t.IsInstanceOfType(field));
        }
    }
}
