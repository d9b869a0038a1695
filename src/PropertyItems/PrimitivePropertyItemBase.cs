/*
 * Property-grid items for a designer, each wrapping a property of a source object as a
 * ReactiveProperty built with PropertyBinder and hooked into undo through BindUndo and the base
 * Effect. Several items also expose candidate lists for choosers. The search-conditions item
 * rewrites its SearchCondition in place when constructed, then builds view models for its
 * sub-parts. The string-list item turns a List<string> into element view models whose edits write
 * the whole list back and refresh the designer's state.
 */
using System.Linq.Expressions;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems {
    /// <summary>
    /// Base for items whose value type T is bound to the property as is, with no conversion.
    /// </summary>
    internal abstract class PrimitivePropertyItemBase<T> : PropertyItemBase<T> {
        protected PrimitivePropertyItemBase(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo) {
            Value = PropertyBinder.Bind<T, object>(this, sourceObject, propertyInfo).ToReactiveProperty().BindUndo(this, () => Effect);
        }

        public override ReactiveProperty<T> Value { get; }
    }

    internal class ProCodeComponentPropertyItem : PropertyItemBase<string> {
        public ProCodeComponentPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo) {
            Value = PropertyBinder.Bind<string, object>(this, sourceObject, propertyInfo).ToReactiveProperty().BindUndo(this, () => Effect);
        }

        public override ReactiveProperty<string> Value { get; }

        /// <summary>
        /// Evaluated on every read, so the view gets the components known at that moment.
        /// </summary>
        public IEnumerable<string> Candidates => ProCode.ProCodeManager.GetProCodeComponents();
    }

    internal class ResourcePropertyItem : PropertyItemBase<string> {
        public ResourcePropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo) {
            Value = PropertyBinder.Bind<string, object>(this, sourceObject, propertyInfo).ToReactiveProperty().BindUndo(this, () => Effect);
        }

        public override ReactiveProperty<string> Value { get; }

        /// <summary>
        /// Read from the parent's designer on every access rather than cached.
        /// </summary>
        public IEnumerable<string> Candidates => Parent.Designer.GetResources();
    }

    internal class SearchConditionsPropertyItem : ModuleMatchConditionPropertyItem {
        public SearchConditionsPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, sourceObject, propertyInfo, null) {
            // The cast assumes the property holds a non-null SearchCondition, since it is
            // dereferenced right away.
            var searchCondition = (Repository.Match.SearchCondition)propertyInfo.GetValue(sourceObject);

            // Any other condition type is replaced by an empty MultiMatchCondition, dropping the
            // old condition. This writes to the source object directly, outside any undo binding.
            if (searchCondition.Condition is not Repository.Match.MultiMatchCondition) {
                searchCondition.Condition = new Repository.Match.MultiMatchCondition();
            }

            MigrateLegacySingleSortToMultiFirst(searchCondition);

            LimitCount = PropertyBinder.Bind(this, searchCondition, a => a.LimitCount).ToReactiveProperty().BindUndo(this, null);

            // A module name from the base item wins; the one stored on the condition is only the
            // fallback.
            var moduleName = _moduleName ?? searchCondition.ModuleName;

            // With no module name there is nothing to match fields against, so the conditions view
            // model stays null.
            MatchConditions.Value = string.IsNullOrEmpty(moduleName) ? null :
                new ViewModels.MatchConditionsViewModelSlim(parent, searchCondition, moduleName);

            // SortConditions is reached by reflection so that the sort item binds to the condition
            // object rather than to the outer source object.
            var sortProp = searchCondition.GetType().GetProperty(nameof(Repository.Match.SearchCondition.SortConditions))!.AsPropertyInfo();
            SortItem = new MultiSortConditionsPropertyItem(parent, sourceObject, searchCondition, sortProp);
        }

        public ReactiveProperty<int?> LimitCount { get; }

        public MultiSortConditionsPropertyItem SortItem { get; }

        /// <summary>
        /// Folds the legacy single sort field into the front of the sort list. For example, legacy
        /// "Name" descending with list [Age, name, blank] drops the blank, removes "name"
        /// case-insensitively, and yields [Name desc, Age].
        /// </summary>
        private static void MigrateLegacySingleSortToMultiFirst(Repository.Match.SearchCondition sc) {
            var legacyVar = sc.SortFieldVariable ?? string.Empty;
            var desc = sc.SortDescending;

            var list = (sc.SortConditions ?? [])
                .Where(x => !string.IsNullOrWhiteSpace(x.Variable))
                .ToList();

            if (!string.IsNullOrWhiteSpace(legacyVar)) {
                list.RemoveAll(x => string.Equals(x.Variable, legacyVar, System.StringComparison.OrdinalIgnoreCase));
                list.Insert(0, new Repository.Match.SortCondition {
                    Variable = legacyVar,
                    IsDescending = desc
                });
            }

            // Clearing the legacy fields makes a rerun harmless: it can only drop blank entries.
            sc.SortFieldVariable = string.Empty;
            sc.SortDescending = false;

            sc.SortConditions ??= [];
            // Clear and AddRange keep the existing list instance instead of assigning a new one.
            sc.SortConditions.Clear();
            sc.SortConditions.AddRange(list);
        }
    }

    internal class SortOrderPropertyItem : PropertyItemBase<string, bool> {
        public SortOrderPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo) {
            // The bool flag appears as "Desc" or "Asc". Any string other than "Desc" converts back
            // to false.
            Value = PropertyBinder.Bind<string, bool, object>(this, sourceObject, propertyInfo).ToReactiveProperty(a => a ? "Desc" : "Asc", a => a == "Desc").BindUndo(this, () => Effect);
        }

        public IEnumerable<string> SortOrderCandidates => ["Asc", "Desc"];

        public override ReactiveProperty<string> Value { get; }
    }

    internal class StaticPropertyItem : PropertyItemBase<string> {
        /// <summary>
        /// The item binds to its own Value property and gets a stub parent. Every member of that
        /// stub throws NotSupportedException, so code paths that reach the parent's Designer,
        /// Design, MainControlManager or SourceObject fail for this item.
        /// </summary>
        public StaticPropertyItem(string label) : base(new StubPropertyControlViewModel(), typeof(StaticPropertyItem).GetProperty(nameof(Value))!.AsPropertyInfo()) {
            Value = new ReactiveProperty<string>(label);
        }

        public override ReactiveProperty<string> Value { get; }

        public System.Windows.TextAlignment TextAlignment { get; }

        private class StubPropertyControlViewModel : AbstractPropertyControlViewModel {
            public override Designer.ViewModels.DesignerViewModel Designer => throw new NotSupportedException();
            public override Repository.Design.ModuleDesign Design => throw new NotSupportedException();
            public override MainControlManager MainControlManager => throw new NotSupportedException();
            public override object SourceObject => throw new NotSupportedException();
        }
    }

    internal class StringListPropertyItem : PropertyItemBase<List<StringListPropertyItem.ViewModel>, List<string>> {
        private readonly object _sourceObject;

        public ReactiveCommand AddCommand { get; } = new();

        public StringListPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo) {
            // Undo recording is paused while the binding and element view models are built, so
            // construction records no undo entries. A null manager makes the using a no-op.
            using (DesignerApp.ActiveUndoManager?.Pause()) {
                _sourceObject = sourceObject;
                // Each string becomes a ViewModel that carries its position. Converting back reads
                // each element's current Value.
                Value = PropertyBinder.Bind<List<ViewModel>, List<string>, object>(this, sourceObject, propertyInfo).
                    ToReactiveProperty<List<ViewModel>>(a => [.. a.Select((e, i) => new ViewModel(this, e, i))], a => [.. a.Select(v => v.Value.Value)]).BindUndo(this, () => Effect);
                AddCommand.Subscribe(AddItem);
            }
        }

        public override ReactiveProperty<List<ViewModel>> Value { get; }

        /// <summary>
        /// Value can still be null while the constructor is building the element view models,
        /// because each element subscribes to this method; the check returns early in that case.
        /// Otherwise the strings are written straight to the source property, and then the parent
        /// module's state and the toolbox tree are refreshed.
        /// </summary>
        private void UpdateValues() {
            if (Value?.Value?.Select(e => e.Value.Value).ToList() is not { } value) {
                return;
            }
            PropertyInfo.SetValue(_sourceObject, value);
            Parent.MainControlManager.UpdateState(Parent.ModuleName);
            Parent.MainControlManager.ToolBox?.UpdateTree();
        }

        /// <summary>
        /// Serves as each element's undo effect. It passes Effect a copy of the whole element list
        /// rather than the single edited string.
        /// </summary>
        private Action<string> ParentEffect(int index) => a => {
            if (Value?.Value?.ToList() is not { } value) {
                return;
            }
            // Undoの状態を積む前に編集した値を書き込む
            UpdateValues();
            Effect(value);
        };

        /// <summary>
        /// A new list is assigned instead of adding to the current one, so Value sees the change
        /// and pushes it back through the binding.
        /// </summary>
        private void AddItem() {
            var list = Value.Value.ToList();
            list.Add(new ViewModel(this, string.Empty, list.Count));
            Value.Value = list;
        }

        /// <summary>
        /// Each ViewModel keeps the index it was built with for its RemoveCommand, so the items
        /// after the removed one are rebuilt. Removing 1 from [a, b, c] gives [a, c] with indices 0
        /// and 1.
        /// </summary>
        private void RemoveIndex(int index) {
            var list = Value.Value!.ToList();
            list.RemoveAt(index);
            list = list.Select((e, i) => new ViewModel(this, e.Value.Value!, i)).ToList();
            Value.Value = list;
        }

        internal class ViewModel {
            private readonly StringListPropertyItem _that;

            public ViewModel(StringListPropertyItem that, string str, int index) {
                _that = that;
                Value = new ReactiveProperty<string>(str);
                // Every edit goes through the undo binding with ParentEffect and then writes the
                // full list back through UpdateValues.
                Value.BindUndo(that, () => that.ParentEffect(index)).Subscribe(_ => _that.UpdateValues());
                RemoveCommand.Subscribe(() => _that.RemoveIndex(index));
            }

            public ReactiveProperty<string> Value { get; set; }

            public ReactiveCommand RemoveCommand { get; } = new();
        }
    }
}
