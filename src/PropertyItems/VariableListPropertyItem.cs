/*
 * Edits a list-of-strings design property as a list of per-item view models, each offering
 * variable names from a module as candidates. The constructor binds the source property through
 * PropertyBinder, mapping strings to indexed view models and back, and ties the list to undo. Each
 * item's edits write the whole list back into the source object and refresh the designer state and
 * toolbox tree. Add and remove replace the list with a new one.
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
    class VariableListPropertyItem : PropertyItemBase<List<VariableListPropertyItem.ViewModel>, List<string>>
#pragma warning restore CS0659
    {
        readonly object _sourceObject;

        public ReactiveCommand AddCommand { get; } = new ReactiveCommand();

        public VariableListPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
            // Setup runs with the undo manager paused, when one is active, so building the initial
            // bindings is not recorded as an undo step.
            using (DesignerApp.ActiveUndoManager?.Pause())
            {
                _sourceObject = sourceObject;
                Value = PropertyBinder.Bind<List<ViewModel>, List<string>, object>(this, sourceObject, propertyInfo).
                    ToReactiveProperty(a => a.Select((e, i) => new ViewModel(this, e, i)).ToList(), a => a.Select(v => v.Value.Value).ToList()).
                    BindUndo(this, () => Effect);
                AddCommand.Subscribe(AddItem);
            }
        }

        public override ReactiveProperty<List<ViewModel>> Value { get; }

        public IEnumerable<string> Candidates => GetVariables();

        private IEnumerable<string> GetVariables()
        {
            // The module comes from the property's ModuleMemberAttribute resolved against the
            // source object, falling back to the parent's module; an unknown module yields an
            // empty list.
            var module = PropertyInfo.GetCustomAttribute<ModuleMemberAttribute>()?.GetReferenceModuleName(_sourceObject) ?? Parent.ModuleName;
            return Parent.Designer.DesignData.Modules.Find(module)?.Fields.SelectMany(e => e.GetSearchVariables()).ToList() ?? new List<string>();
        }

        private void UpdateValues()
        {
            List<string> list;
            // Value can still be null while the constructor's conversion builds the item view
            // models, whose subscriptions fire at once, so those early calls do nothing.
            if (Value != null)
            {
                list = Value.Value.Select(e => e.Value.Value).ToList();
            }
            else
            {
                return;
            }

            if (list == null) return;

            PropertyInfo.SetValue(_sourceObject, list);
            Parent.MainControlManager.UpdateState(Parent.ModuleName);
            Parent.MainControlManager.ToolBox?.UpdateTree();
        }

        private Action<string> ParentEffect(int index) => (a) => SetElem(index, a);

        private void AddItem()
        {
            var arr = Value.Value.ToList();
            // The new empty item takes the old count as its index, e.g. index 2 when two items
            // exist.
            arr.Add(new ViewModel(this, string.Empty, arr.Count));
            Value.Value = arr;
        }

        private void RemoveIndex(int index)
        {
            var arr = Value.Value.ToList();
            arr.RemoveAt(index);
            // Items are rebuilt because each one captured its index for remove and undo; removing
            // index 1 from a, b, c gives a and c at indexes 0 and 1.
            arr = arr.Select((e, i) => new ViewModel(this, e.Value.Value, i)).ToList();
            Value.Value = arr;
        }

        private void SetElem(int index, string newValue)
        {
            var list = Value?.Value.ToList();
            if (list == null) return;
            // Undoの状態を積む前に編集した値を書き込む
            UpdateValues();
            Effect(list);
        }

        internal class ViewModel
        {
            private readonly VariableListPropertyItem _that;

            public ReactiveCommand RemoveCommand { get; } = new ReactiveCommand();

            public ReactiveProperty<string> Value { get; set; }

            public IEnumerable<string> Variables => _that.GetVariables();

            public ViewModel(VariableListPropertyItem that, string str, int index)
            {
                _that = that;
                Value = new ReactiveProperty<string>(str, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
                // Every change to this item writes the whole list back through UpdateValues.
                Value.BindUndo(that, () => that.ParentEffect(index)).Subscribe(s => that.UpdateValues());

                RemoveCommand.Subscribe(() => that.RemoveIndex(index));
            }
        }
    }
}
