/*
 * Base view model for one search value that edits its parent's condition through three reactive
 * inputs: a literal value, a literal-or-variable switch and a variable name. Initialization loads
 * the existing condition into those inputs and then subscribes to them, so every later change
 * rebuilds the condition and passes it to SetCondition. Subclasses supply the target variable and
 * may override the comparison, how the condition is stored, and whether an empty value clears it.
 * A subclass that needs its own state ready first passes postponedInitialize and calls
 * StartPostponedInitialize itself.
 */
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.Match.Base
{
    /// <summary>
    /// 検索値コントロールのViewModelの基底クラス
    /// </summary>
    internal abstract class SearchControlViewModelBase<T>
    {
        /// <summary>
        /// Condition passed at construction; StartPostponedInitialize reads it once to fill the
        /// inputs.
        /// </summary>
        private readonly MatchConditionBase? _condition;

        public IMatchConditionData Parent { get; }

        /// <summary>
        /// 値
        /// </summary>
        public ReactiveProperty<T> Value { get; } = new(default!, ReactivePropertyMode.DistinctUntilChanged);

        /// <summary>
        /// 値を直接指定するか (falseなら変数で指定)
        /// </summary>
        public ReactiveProperty<bool> IsLiteral { get; } = new(true, ReactivePropertyMode.DistinctUntilChanged);

        /// <summary>
        /// 変数
        /// </summary>
        public ReactiveProperty<string> Variable { get; } = new(string.Empty, ReactivePropertyMode.DistinctUntilChanged);

        public IEnumerable<string> VariableCandidates => Parent.VariableCandidates;

        protected abstract string SearchTargetVariable { get; }

        /// <summary>
        /// When true, a null literal value produces no condition instead of a condition that
        /// compares with null.
        /// </summary>
        protected virtual bool SetEmptyConditionAsNull => false;

        protected SearchControlViewModelBase(IMatchConditionData parent, MatchConditionBase? condition, bool postponedInitialize)
        {
            Parent = parent;
            _condition = condition;
            // Deferring lets a subclass finish setting the fields used by SearchTargetVariable or
            // SetCondition before the base reads them.
            if (!postponedInitialize) StartPostponedInitialize();
        }

        /// <summary>
        /// 条件を値に読み込み、以降の変更を条件に反映する
        /// </summary>
        protected void StartPostponedInitialize()
        {
            // Only a condition for this control's target variable is loaded; a stored value that
            // is not a T leaves Value at its default.
            if (_condition is FieldValueMatchCondition value && value.SearchTargetVariable == SearchTargetVariable)
            {
                if (value.Value.GetValue() is T t) Value.Value = t;
            }
            else if (_condition is FieldVariableMatchCondition variable && variable.SearchTargetVariable == SearchTargetVariable)
            {
                IsLiteral.Value = false;
                Variable.Value = variable.Variable;
            }
            else if (Value.Value is not null)
            {
                // 表示している値(falseなど)を条件にする
                UpdateCondition();
            }
            // Subscriptions are added after loading, so the loaded values are not treated as
            // edits; DistinctUntilChanged means assigning an equal value rebuilds nothing.
            Value.Subscribe(_ => UpdateCondition());
            IsLiteral.Subscribe(_ => UpdateCondition());
            Variable.Subscribe(_ => UpdateCondition());
        }

        protected virtual MatchComparison GetComparison() => MatchComparison.Equal;

        protected virtual void SetCondition(MatchConditionBase? condition) => Parent.Condition = condition!;

        private void UpdateCondition()
        {
            // Literal mode always writes a FieldValueMatchCondition using the subclass comparison,
            // unless empty values are set to clear it.
            if (IsLiteral.Value)
            {
                SetCondition(SetEmptyConditionAsNull && Value.Value is null ? null : new FieldValueMatchCondition
                {
                    SearchTargetVariable = SearchTargetVariable,
                    Comparison = GetComparison(),
                    Value = new(Value.Value),
                });
                return;
            }
            // Variable mode writes a FieldVariableMatchCondition, or null while no variable name
            // is chosen.
            SetCondition(string.IsNullOrEmpty(Variable.Value) ? null : new FieldVariableMatchCondition
            {
                SearchTargetVariable = SearchTargetVariable,
                Comparison = GetComparison(),
                Variable = Variable.Value,
            });
        }
    }
}
