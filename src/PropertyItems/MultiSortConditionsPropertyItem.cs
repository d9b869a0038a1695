/*
 * Edits the ordered list of sort conditions on a search condition in the designer's property
 * panel. Each SortCondition is wrapped in a nested ViewModel row that holds reactive Variable and
 * SortOrder values and its own remove and move commands. List edits (add, remove, move) build a
 * new list and assign it to Value.Value; converting back to SortCondition drops rows whose
 * variable is blank. Row edits go through BindUndo with ParentEffect and then UpdateValues, which
 * rewrites the search condition's SortConditions and refreshes the main control state. The
 * variable choices come from the search variables of the fields of the module the condition
 * targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    class MultiSortConditionsPropertyItem : PropertyItemBase<List<MultiSortConditionsPropertyItem.ViewModel>, List<SortCondition>>
    {
        public ReactiveCommand AddCommand { get; } = new ReactiveCommand();
        private readonly object _listFieldDesignObject;
        private readonly SearchCondition _searchCondition;

        public MultiSortConditionsPropertyItem(AbstractPropertyControlViewModel parent, object listFieldDesignObject, SearchCondition searchCondition, IPropertyInfo sortConditionsPropertyInfo) : base(parent, sortConditionsPropertyInfo)
        {
            // Construction runs while the active undo manager, if one exists, is paused; the using
            // block disposes the returned object on exit.
            using (DesignerApp.ActiveUndoManager?.Pause())
            {
                _listFieldDesignObject = listFieldDesignObject;
                _searchCondition = searchCondition;

                // Computed once here, so later changes to the module's fields are not picked up by
                // this instance.
                VariableCandidates = BuildVariableCandidates();
                // The forward converter treats null as an empty list, and the backward one skips
                // blank variables, so rows [("Name", Asc), ("", Asc)] write back a single
                // SortCondition.
                Value = PropertyBinder.Bind(this, searchCondition, sortConditionsPropertyInfo).ToReactiveProperty(
                    a => (a ?? new List<SortCondition>()).Select((e, i) => new ViewModel(this, e, i)).ToList(),
                    a => (a ?? new List<ViewModel>()).Select(v => v.ToSortCondition()).Where(x => !string.IsNullOrWhiteSpace(x.Variable)).ToList()).BindUndo(this, () => Effect);
                AddCommand.Subscribe(AddItem);
            }
        }

        public override ReactiveProperty<List<ViewModel>> Value { get; }

        public IReadOnlyList<string> VariableCandidates { get; }
        internal IReadOnlyList<string> SortOrderCandidates => SortOrderCandidatesCore;

        /// <summary>
        /// These two strings match what ToSortCondition parses, where only "Desc" means descending.
        /// </summary>
        private static readonly IReadOnlyList<string> SortOrderCandidatesCore = new[] { "Asc", "Desc" };

        /// <summary>
        /// The module name comes from a ModuleMatchCondition and falls back to Parent.ModuleName
        /// only under a PageFramePropertyViewModel; an empty array is returned when there is no
        /// name or no such module. The result is de-duplicated and sorted ignoring case, so "name",
        /// "Name", "Age" gives "Age", "name", keeping the first spelling seen.
        /// </summary>
        private IReadOnlyList<string> BuildVariableCandidates()
        {
            var moduleName = (_searchCondition as ModuleMatchCondition)?.ModuleName ?? string.Empty;
            if (string.IsNullOrWhiteSpace(moduleName) && Parent is PageFramePropertyViewModel)
            {
                moduleName = Parent.ModuleName;
            }

            if (string.IsNullOrWhiteSpace(moduleName))
            {
                return Array.Empty<string>();
            }

            var module = Parent.Designer.DesignData.Modules.Find(moduleName);
            if (module == null)
            {
                return Array.Empty<string>();
            }

            return module.Fields
                .SelectMany(f => f.GetSearchVariables())
                .Where(v => !string.IsNullOrWhiteSpace(v))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(v => v, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// Returns early while Value or its list is null, which includes the time before the
        /// constructor assigns Value.
        /// </summary>
        private void UpdateValues()
        {
            var current = Value?.Value;
            var values = current
                ?.Select(v => v.ToSortCondition())
                .Where(x => !string.IsNullOrWhiteSpace(x.Variable))
                .ToList();
            if (values == null)
            {
                return;
            }

            // Clears the single-field sort settings and replaces the contents of SortConditions in
            // place with the non-blank rows.
            _searchCondition.SortFieldVariable = string.Empty;
            _searchCondition.SortDescending = false;
            _searchCondition.SortConditions.Clear();
            _searchCondition.SortConditions.AddRange(values);

            // Refreshes state for the parent's module and the toolbox tree, if a toolbox exists.
            Parent.MainControlManager.UpdateState(Parent.ModuleName);
            Parent.MainControlManager.ToolBox?.UpdateTree();
        }

        /// <summary>
        /// Row-level undo bindings use this action: it writes the current rows into the search
        /// condition, then passes a new copy of the row list to Effect.
        /// </summary>
        private Action<object> ParentEffect()
        {
            return _ =>
            {
                var value = Value?.Value;
                if (value == null)
                {
                    return;
                }

                // Undoの状態を積む前に編集した値を書き込む
                UpdateValues();
                Effect.Invoke(value.ToList());
            };
        }

        /// <summary>
        /// Indexes that are out of range or equal are ignored. For [A, B, C], Move(0, 2) removes A
        /// to get [B, C] and inserts it at 2 to get [B, C, A]. A new list is assigned so Value sees
        /// a new reference.
        /// </summary>
        internal void Move(int fromIndex, int toIndex)
        {
            var items = Value.Value.ToList();
            if (fromIndex < 0 || fromIndex >= items.Count)
            {
                return;
            }

            if (toIndex < 0 || toIndex >= items.Count)
            {
                return;
            }

            if (fromIndex == toIndex)
            {
                return;
            }

            var item = items[fromIndex];
            items.RemoveAt(fromIndex);
            items.Insert(toIndex, item);
            Value.Value = items;
        }

        private void AddItem()
        {
            var items = Value.Value.ToList();
            // A new row starts with an empty variable, so the backward converter omits it until a
            // variable is chosen.
            items.Add(new ViewModel(this, new SortCondition { Variable = string.Empty, IsDescending = false }, items.Count));
            Value.Value = items;
        }

        private void RemoveIndex(int index)
        {
            var items = Value.Value.ToList();
            if (index < 0 || index >= items.Count)
            {
                return;
            }

            items.RemoveAt(index);
            Value.Value = items;
        }

        /// <summary>
        /// One editable row of the list, holding the item so that it can read the candidates and
        /// run list operations on itself.
        /// </summary>
        internal class ViewModel
        {
            private readonly MultiSortConditionsPropertyItem _that;
            public ViewModel(MultiSortConditionsPropertyItem that, SortCondition sc, int index)
            {
                _that = that;
                Variable = new ReactiveProperty<string>(sc.Variable ?? string.Empty);
                SortOrder = new ReactiveProperty<string>(sc.IsDescending ? "Desc" : "Asc");
                // Each change to Variable or SortOrder goes through BindUndo with ParentEffect and
                // then writes to the search condition through UpdateValues.
                Variable.BindUndo(that, () => that.ParentEffect()).Subscribe(_ => that.UpdateValues());
                SortOrder.BindUndo(that, () => that.ParentEffect()).Subscribe(_ => that.UpdateValues());
                RemoveCommand = new ReactiveCommand();
                MoveUpCommand = new ReactiveCommand();
                MoveDownCommand = new ReactiveCommand();
                RemoveCommand.Subscribe(() =>
                {
                    // The index is looked up by reference on each run because earlier moves and
                    // removals shift the rows.
                    var index = _that.Value.Value.IndexOf(this);
                    if (index >= 0)
                    {
                        _that.RemoveIndex(index);
                    }
                });
                MoveUpCommand.Subscribe(_ =>
                {
                    var index = _that.Value.Value.IndexOf(this);
                    // The first row cannot move up, so index 0 does nothing.
                    if (index > 0)
                    {
                        _that.Move(index, index - 1);
                    }
                });
                MoveDownCommand.Subscribe(_ =>
                {
                    var items = _that.Value.Value;
                    var index = items.IndexOf(this);
                    // The last row cannot move down; a row not found (-1) is also ignored.
                    if (index >= 0 && index < items.Count - 1)
                    {
                        _that.Move(index, index + 1);
                    }
                });
            }

            public ReactiveProperty<string> Variable { get; }
            public ReactiveProperty<string> SortOrder { get; }

            public IReadOnlyList<string> VariableCandidates => _that.VariableCandidates;
            public IReadOnlyList<string> SortOrderCandidates => _that.SortOrderCandidates;

            public ReactiveCommand RemoveCommand { get; }
            public ReactiveCommand MoveUpCommand { get; }
            public ReactiveCommand MoveDownCommand { get; }

            public SortCondition ToSortCondition()
            {
                // Any other value, including null or "Asc", gives ascending.
                var isDescending = string.Equals(SortOrder.Value, "Desc", StringComparison.OrdinalIgnoreCase);
                return new SortCondition
                {
                    Variable = Variable.Value ?? string.Empty,
                    IsDescending = isDescending
                };
            }
        }
    }
}
