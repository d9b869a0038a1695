/*
 * Base for range search controls that edit a pair of bounds, GreaterThan and LessThan, on a single
 * parent condition. The parent holds nothing, a single comparison condition or a
 * MultiMatchCondition grouping several. GetChildren turns all three shapes into one list, so each
 * comparison kind can be replaced without touching the others.
 */
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.Match.Base
{
    /// <summary>
    /// 範囲(以上・以下)で指定する検索値コントロールのViewModelの基底クラス
    /// </summary>
    internal abstract class MultiValueSearchControlViewModelBase<TItem, TValue>
        where TItem : SearchControlViewModelBase<TValue>
    {
        public IMatchConditionData Parent { get; }

        public ReactiveProperty<TItem> GreaterThan { get; protected set; } = new();

        public ReactiveProperty<TItem> LessThan { get; protected set; } = new();

        protected MultiValueSearchControlViewModelBase(IMatchConditionData parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Returns the first child with the given comparison; children that are neither field value
        /// nor field variable conditions never match.
        /// </summary>
        protected MatchConditionBase? FindCondition(MatchComparison comparison)
            => GetChildren().FirstOrDefault(e => GetComparison(e) == comparison);

        /// <summary>
        /// 比較方法ごとの条件を差し替える
        /// </summary>
        internal void UpdateCondition(MatchComparison comparison, MatchConditionBase? condition)
        {
            // Example: with children [Greater, Less], replacing Greater with null leaves [Less],
            // which is still wrapped in a new MultiMatchCondition.
            var children = GetChildren().Where(e => GetComparison(e) != comparison).ToList();
            if (condition != null) children.Add(condition);
            // When nothing is left, the parent condition is cleared instead of being set to an
            // empty group.
            if (children.Count == 0)
            {
                Parent.Condition = null!;
                return;
            }
            var multi = new MultiMatchCondition();
            multi.Children.AddRange(children);
            Parent.Condition = multi;
        }

        private IEnumerable<MatchConditionBase> GetChildren()
        {
            var condition = Parent.Condition;
            if (condition is MultiMatchCondition multi) return multi.Children;
            return condition == null ? [] : [condition];
        }

        /// <summary>
        /// Other condition types get null here, so UpdateCondition keeps them, because null never
        /// equals the comparison being replaced.
        /// </summary>
        private static MatchComparison? GetComparison(MatchConditionBase condition) => condition switch
        {
            FieldValueMatchCondition value => value.Comparison,
            FieldVariableMatchCondition variable => variable.Comparison,
            _ => null,
        };
    }
}
