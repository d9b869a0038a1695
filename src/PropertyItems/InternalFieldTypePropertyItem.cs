/*
 * Lets the designer switch the kind of a field design by choosing its display name. A chosen name
 * is mapped to a type name, and a new design of that type is built by copying the current one and
 * applying defaults for the scope. The new design is then written back into the source object's
 * property. The choices offered are narrower in Page and ListElement scopes.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    internal class InternalFieldTypePropertyItem : PropertyItemBase<string, Type>
    {
        private readonly DesignerScope _scope;

        public InternalFieldTypePropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo, DesignerScope scope) : base(parent, propertyInfo)
        {
            _scope = scope;

            var fieldDesign = (FieldDesignBase)propertyInfo.GetValue(sourceObject);

            var declarationType = new ReactiveProperty<string>(FieldDesignManager.GetDisplayName(fieldDesign.GetType()), ReactivePropertyMode.DistinctUntilChanged);
            // Each distinct change of the chosen name is passed to the active undo manager, if
            // there is one.
            declarationType.Subscribe(_ => DesignerApp.ActiveUndoManager?.Process());

            // Names with no matching type name are dropped, so the design stays as it is.
            // StartWith seeds the original design so that Pairwise has a previous item.
            FieldDesign =
                declarationType
                .Select(FieldDesignManager.GetTypeNameFromDisplayName)
                .Where(typeName => typeName != null)
                .Select(typeName => CreateNewInstance(fieldDesign, typeName))
                .StartWith(fieldDesign)
                .ToReactiveProperty()!;

            // Pairwise emits nothing for the seed alone, so the source property is written only
            // after a new type is chosen.
            FieldDesign.Pairwise().Subscribe(pair =>
            {
                // The lambda in CreateNewInstance captures this local, so the next switch copies
                // from the latest design rather than the first.
                fieldDesign = pair.NewItem;
                propertyInfo.SetValue(sourceObject, pair.NewItem);

                Effect(pair.NewItem.ToString());
            });

            Value = declarationType;
        }

        public ReactiveProperty<FieldDesignBase> FieldDesign { get; set; }
        public override ReactiveProperty<string> Value { get; }

        public IEnumerable<string> Candidates => GetFieldTypes();

        private IEnumerable<string> GetFieldTypes() => FieldDesignTypes.Select(FieldDesignManager.GetDisplayName);
        /// <summary>
        /// Page or ListElement scope limits the candidates to list field designs.
        /// </summary>
        private List<Type> FieldDesignTypes =>
            _scope.HasFlag(DesignerScope.Page) || _scope.HasFlag(DesignerScope.ListElement) ?
                FieldDesignManager.GetListFieldDesigns() :
                FieldDesignManager.GetFieldDesigns();

        private FieldDesignBase CreateNewInstance(FieldDesignBase design, string typeName)
        {
            var newFieldDesign = design.CreateAndCopy(typeName);
            newFieldDesign.ApplyDefaultValues(_scope);
            return newFieldDesign;
        }
    }
}
