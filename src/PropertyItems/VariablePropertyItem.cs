/*
 * Binds a string property of a design object to an undoable reactive value and offers variable
 * names to pick for it. Candidates recomputes on every read from the current module's fields.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
#pragma warning disable CS0659
    class VariablePropertyItem : PropertyItemBase<string>
#pragma warning restore CS0659
    {
        readonly object _sourceObject;

        public VariablePropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
            _sourceObject = sourceObject;
            Value = PropertyBinder.Bind<string, object>(this, sourceObject, propertyInfo).ToReactiveProperty().BindUndo(this, () => Effect);
        }

        public override ReactiveProperty<string> Value { get; }

        public IEnumerable<string> Candidates => GetVariables();

        private IEnumerable<string> GetVariables()
        {
            // Uses the module named by the property's ModuleMemberAttribute for the source object,
            // else the parent's module.
            var module = PropertyInfo.GetCustomAttribute<ModuleMemberAttribute>()?.GetReferenceModuleName(_sourceObject) ?? Parent.ModuleName;
            // When Find returns null, an empty list is returned instead of null.
            return Parent.Designer.DesignData.Modules.Find(module)?.Fields.SelectMany(e => e.GetSearchVariables()).ToList() ?? new List<string>();
        }
    }
}
