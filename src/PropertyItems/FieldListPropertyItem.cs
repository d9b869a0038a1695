/*
 * Edits a list of field names on a design object, with each entry shown as its own view model that
 * has a remove command. The list property is bound to the source object through PropertyBinder and
 * wrapped for undo. Strings are turned into view models by position, and back again. Editing one
 * entry writes the whole list back, refreshes control state and the toolbox tree, then runs
 * Effect. Add and remove assign a new list so the bound property sees the change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    internal class FieldListPropertyItem : PropertyItemBase<List<FieldListPropertyItem.ViewModel>, List<string>>
    {
        private readonly object _sourceObject;

        public ReactiveCommand AddCommand { get; } = new ReactiveCommand();

        public Type[] Types { get; set; } = [];

        public FieldListPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
            // Setup runs with the undo manager paused, so the initial binding isn't recorded as an
            // edit.
            using (DesignerApp.ActiveUndoManager?.Pause())
            {
                _sourceObject = sourceObject;
                Value = ReactivePropertyExtension.BindUndo(PropertyBinder
                    .Bind<List<ViewModel>, List<string>, object>(this, sourceObject, propertyInfo)
                    .ToReactiveProperty(
                        a => a.Select((e, i) => new ViewModel(this, e, i)).ToList(),
                        v => v.Select(v => v.Value.Value).ToList()),
                    this, () => Effect);

                AddCommand.Subscribe(AddItem);
            }
        }

        public override ReactiveProperty<List<ViewModel>> Value { get; }

        public IEnumerable<string> Candidates => GetFields();

        public bool IsIgnoreMode { get; set; }

        private IEnumerable<string> GetFields()
        {
            // A ModuleMemberAttribute on the property picks the referenced module; without one,
            // the parent's module is used. An unknown module gives no candidates.
            var moduleName = PropertyInfo.GetCustomAttribute<ModuleMemberAttribute>()?.GetReferenceModuleName(_sourceObject) ?? Parent.ModuleName;
            var module = Parent.Designer.DesignData.Modules.Find(moduleName);
            return module?.Fields.Where(IsCandidateType).Select(e => e.Name) ?? Enumerable.Empty<string>();
        }

        private bool IsCandidateType(FieldDesignBase field)
        {
            // Normal mode keeps every field when Types is empty, otherwise fields matching any
            // type. Ignore mode drops fields matching any type, so an empty Types keeps every
            // field.
            if (!IsIgnoreMode)
            {
                return Types.Length == 0 || Types.Any(t => t.IsInstanceOfType(field));
            }
            return Types.All(t => !t.IsInstanceOfType(field));
        }

        internal class ViewModel
        {
            private readonly FieldListPropertyItem _that;
            public ReactiveCommand RemoveCommand { get; } = new ReactiveCommand();

            public ViewModel(FieldListPropertyItem that, string str, int index)
            {
                _that = that;
                Value = new ReactiveProperty<string>(str);
                Value.BindUndo(that, that.ParentEffect).Subscribe(_ => that.UpdateValues());
                // The index is captured when the item is built, so it stays right only while list
                // positions don't shift.
                RemoveCommand.Subscribe(() => that.RemoveIndex(index));
            }

            public ReactiveProperty<string> Value { get; set; }
            public IEnumerable<string> Fields => _that.GetFields();
        }


        private void UpdateValues()
        {
            // This returns without writing if it is called before the constructor has assigned
            // Value.
            var value = Value?.Value.Select(e => e.Value.Value).ToList();
            if (value == null) return;
            PropertyInfo.SetValue(_sourceObject, value);
            Parent.MainControlManager.UpdateState(Parent.ModuleName);
            Parent.MainControlManager.ToolBox?.UpdateTree();
        }

        // Undoの状態を積む前に編集した値を書き込む
        private Action<string> ParentEffect() => _ =>
        {
            UpdateValues();
            // Effect receives a copy of the current list.
            Effect?.Invoke(Value.Value.ToList());
        };

        private void AddItem()
        {
            var value = Value.Value.ToList();
            // The new item's index is the old count, its position at the end; with two items it
            // gets 2.
            value.Add(new ViewModel(this, string.Empty, value.Count));
            Value.Value = value;
        }

        private void RemoveIndex(int index)
        {
            var value = Value.Value.ToList();
            value.RemoveAt(index);
            // Every remaining item is rebuilt with a fresh index. Removing 1 from [a,b,c] gives
            // [a,c] with indexes 0 and 1, so c's remove command then targets 1, not 2.
            value = value.Select((e, i) => new ViewModel(this, e.Value.Value, i)).ToList();
            Value.Value = value;
        }
    }
}
