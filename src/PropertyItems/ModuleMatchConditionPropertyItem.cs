/*
 * Edits a ModuleMatchCondition property in the designer by exposing its module name, the search
 * variables of that module, and a view model for its match conditions. The constructor first
 * settles the module name, then makes sure the condition is a MultiMatchCondition, then either
 * binds the name to the source object with undo or fixes it. VariableCandidates recomputes from
 * the chosen module's fields whenever the name changes.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    internal class ModuleMatchConditionPropertyItem : PropertyItemBase
    {
        protected readonly string _moduleName;

        public ReactiveProperty<MatchConditionsViewModelSlim?> MatchConditions { get; } = new();

        public ModuleMatchConditionPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo, string moduleName) : base(parent, propertyInfo)
        {
            _moduleName = moduleName;
            // An empty name falls back to the module of a parent page frame; under any other
            // parent an empty string stays, which still counts as a fixed name.
            if (string.IsNullOrEmpty(_moduleName))
            {
                var pageFrame = parent as PageFramePropertyViewModel;
                if (pageFrame != null)
                {
                    _moduleName = pageFrame.ModuleName;
                }
            }

            var searchConditions = (ModuleMatchCondition)propertyInfo.GetValue(sourceObject)!;
            // The editor works only on a MultiMatchCondition, so any other condition type is
            // replaced.
            if (!(searchConditions.Condition is MultiMatchCondition))
            {
                searchConditions.Condition = new MultiMatchCondition();
            }

            // Only a null name lets the user pick the module.
            if (_moduleName == null)
            {
                ModuleName = PropertyBinder.Bind(this, searchConditions, a => a.ModuleName).ToReactiveProperty();
                ModuleName.Subscribe(name =>
                {
                    // Switching modules discards the old conditions, and no conditions view model
                    // is shown while the name is empty.
                    searchConditions.Condition = new MultiMatchCondition();
                    MatchConditions.Value = string.IsNullOrEmpty(name) ? null : new MatchConditionsViewModelSlim(parent, searchConditions, name);
                });
                ModuleName.BindUndo(this);
            }
            else
            {
                ModuleName = new ReactiveProperty<string>(_moduleName, ReactivePropertyMode.Default);
            }

            // StartWith emits the stored module name first so candidates exist before ModuleName
            // changes.
            VariableCandidates = ModuleName.StartWith(searchConditions.ModuleName)
                .Select(name =>
                {
                    var design = Parent.Designer.GetModule(name);
                    // An unknown or missing module gives no candidates instead of failing.
                    if (design == null) return [];

                    return design.Fields.SelectMany(field => field.GetSearchVariables());
                })
                .ToReactiveProperty()!;

            var currentModuleName = _moduleName ?? searchConditions.ModuleName;
            MatchConditions.Value = string.IsNullOrEmpty(currentModuleName) ? null : new MatchConditionsViewModelSlim(parent, searchConditions, currentModuleName);
        }

        public IEnumerable<string> ModuleCandidates => Parent.Modules;
        public ReactiveProperty<IEnumerable<string>> VariableCandidates { get; }

        public bool CanChangeModuleName => _moduleName == null;

        public ReactiveProperty<string> ModuleName { get; }
    }
}
