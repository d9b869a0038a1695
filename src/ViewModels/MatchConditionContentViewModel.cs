/*
 * Holds a tree of match-condition editor state: each node has a list of condition items, child
 * groups of the same type and an And/Or operator. Aggregate walks the tree depth first and builds
 * a MultiMatchCondition from each item's condition, followed by each group's own aggregate.
 * Commands add items and groups. Items and groups are removed through callbacks their parent sets,
 * so the list that owns an entry is the one that removes it. The parent view model and module name
 * go to every item and subgroup created.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;
using System.Collections.ObjectModel;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// MatchConditionContentViewModel
    /// </summary>
    internal class MatchConditionContentViewModel
    {
        /// <summary>
        /// ルートかどうか
        /// </summary>
        public bool IsRootCondition { get; set; }
        /// <summary>
        /// The On Remove Group
        /// </summary>
        public Action<MatchConditionContentViewModel> OnRemoveGroup { get; set; }
        /// <summary>
        /// Gets or sets the Operator
        /// </summary>
        public SearchOperator Operator { get; set; } = SearchOperator.And;
        /// <summary>
        /// Gets the Items
        /// </summary>
        public ObservableCollection<MatchConditionItemViewModelSlim> Items { get; init; } = [];
        /// <summary>
        /// Gets the Groups
        /// </summary>
        public ObservableCollection<MatchConditionContentViewModel> Groups { get; init; } = [];
        /// <summary>
        /// Gets or sets the Add Command
        /// </summary>
        public ReactiveCommand AddCommand { get; set; } = new ReactiveCommand();
        /// <summary>
        /// Gets or sets the Add Group Command
        /// </summary>
        public ReactiveCommand AddGroupCommand { get; set; } = new ReactiveCommand();
        /// <summary>
        /// Gets or sets the Remove Group Command
        /// </summary>
        public ReactiveCommand RemoveGroupCommand { get; set; } = new ReactiveCommand();

        public MatchConditionContentViewModel(AbstractPropertyControlViewModel parent, string moduleName)
        {
            _parent = parent;
            _moduleName = moduleName;
            AddCommand.Subscribe(Add);
            AddGroupCommand.Subscribe(AddGroup);
            RemoveGroupCommand.Subscribe(RemoveGroup);
        }

        /// <summary>
        /// The parent
        /// </summary>
        private readonly AbstractPropertyControlViewModel _parent;
        /// <summary>
        /// The module name
        /// </summary>
        private readonly string _moduleName;

        /// <summary>
        /// アイテムとグループを集約する処理
        /// </summary>
        public MultiMatchCondition Aggregate()
        {
            // IsOrMatch is true only for SearchOperator.Or; any other operator gives false.
            MultiMatchCondition condition = new()
            {
                IsOrMatch = Operator == SearchOperator.Or,
            };
            foreach (MatchConditionItemViewModelSlim item in Items)
            {
                // Items with no condition chosen add nothing.
                if (item.Condition == null)
                {
                    continue;
                }
                if (item.Condition is FieldMatchCondition)
                {
                    // フィールド項目だったらそのまま追加
                    condition.Children.Add(item.Condition);
                    continue;
                }

                // Conditions that are neither FieldMatchCondition nor MultiMatchCondition are
                // added unchanged.
                if (item.Condition is not MultiMatchCondition multiMatchCondition)
                {
                    condition.Children.Add(item.Condition);
                    continue;
                }

                // An empty multi condition is dropped.
                if (multiMatchCondition.Children.Count == 0)
                {
                    // 空
                    continue;
                }

                // If the first child is not an IFieldMatchCondition, the whole multi condition is
                // dropped.
                IFieldMatchCondition firstChildCondition = multiMatchCondition.Children.FirstOrDefault() as IFieldMatchCondition;
                if (firstChildCondition == null)
                {
                    continue;
                }
                // Only the first child's SearchTargetVariable decides the field name used for all
                // of its children.
                var vname = new VariableName(firstChildCondition.SearchTargetVariable);
                // フィールド検索項目だったら追加
                FieldMatchCondition fieldMatchCondition = new()
                {
                    Children = multiMatchCondition.Children.ToList(),
                    IsOrMatch = multiMatchCondition.IsOrMatch,
                    FieldName = vname.FieldName.FullName,
                };
                // ToList gives the wrapper its own list, so it does not share the item's Children
                // list.
                condition.Children.Add(fieldMatchCondition);
            }

            // Groups follow the items and are aggregated recursively. A group with no usable items
            // still adds a MultiMatchCondition with zero children.
            foreach (MatchConditionContentViewModel group in Groups)
            {
                condition.Children.Add(group.Aggregate());
            }

            return condition;
        }

        /// <summary>
        /// 新しい一致条件項目を追加する
        /// </summary>
        private void Add()
        {
            // Starts with a null condition and an empty string. OnRemove points back to this node,
            // so the item can take itself out of Items.
            Items.Add(new MatchConditionItemViewModelSlim(_parent, _moduleName, null, string.Empty) { OnRemove = Remove });
        }

        /// <summary>
        /// 新しい一致条件グループを追加する
        /// </summary>
        private void AddGroup()
        {
            // The new group's removal callback removes it from this node's Groups.
            Groups.Add(new MatchConditionContentViewModel(_parent, _moduleName)
            {
                OnRemoveGroup = (MatchConditionContentViewModel group) =>
                {
                    _ = Groups.Remove(group);
                },
            });
        }

        private void Remove(MatchConditionItemViewModelSlim item)
        {
            _ = Items.Remove(item);
        }
        /// <summary>
        /// 一致条件グループを削除します
        /// </summary>
        private void RemoveGroup()
        {
            // A node with no OnRemoveGroup set does nothing here.
            OnRemoveGroup?.Invoke(this);
        }
        /// <summary>
        /// Returns a builder given the same parent and module name.
        /// </summary>
        internal static MatchConditionContentViewModelBuilder For(AbstractPropertyControlViewModel parent, string moduleName)
            => new MatchConditionContentViewModelBuilder(parent, moduleName);
    }
}
