/*
 * Edits a fixed-value match condition through reactive properties, and each subscription writes
 * changes straight back into the wrapped condition. Value forwards to the condition's stored
 * value. Comparison and IsInverted together encode the comparison, with NotEqual shown as an
 * inverted Equal, and the two properties update each other so the stored comparison is always
 * recomputed from both.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;
using System;
using System.Collections.Generic;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    internal abstract class FieldValueMatchConditionViewModelBase : IFieldMatchConditionViewModel
    { }

    internal class FieldValueMatchConditionViewModel<T> : FieldValueMatchConditionViewModelBase
    {
        private readonly Match.IMatchConditionData _parent;

        public IEnumerable<string> ComparisonCandidates { get; } =
                [
                    MatchComparison.Equal.ToString(),
                    MatchComparison.Like.ToString(),
                ];

        public ReactiveProperty<T> Value { get; }

        public ReactiveProperty<string> Comparison { get; } 

        public ReactiveProperty<bool> IsInverted { get; } 

        public FieldValueMatchConditionViewModel(Match.IMatchConditionData parent, FieldValueMatchCondition condition)
        {
            _parent = parent;

            Value = new(Cast(condition.Value.GetValue()), ReactivePropertyMode.DistinctUntilChanged);
            Value.Subscribe(v => condition.Value.SetValue(v));

            // 否定(NotEqual)は「Equal」を否定したものとして表示する
            Comparison = new((condition.Comparison == MatchComparison.NotEqual ? MatchComparison.Equal : condition.Comparison).ToString(), ReactivePropertyMode.DistinctUntilChanged);
            // Picking Equal while IsInverted is true stores NotEqual. Picking Like first clears
            // IsInverted, so Like is stored and never inverted. Strings that do not parse leave
            // the condition untouched.
            Comparison.Subscribe(s =>
            {
                if (Enum.TryParse<MatchComparison>(s, out var result))
                {
                    if (result != MatchComparison.Equal) IsInverted.Value = false;
                    condition.Comparison = result == MatchComparison.Equal && IsInverted.Value ? MatchComparison.NotEqual : result;
                }
            });

            IsInverted=new(condition.Comparison==MatchComparison.NotEqual, ReactivePropertyMode.DistinctUntilChanged);
            // Turning inversion on forces Comparison to Equal. ForceNotify re-runs Comparison's
            // handler even when it already was Equal, which DistinctUntilChanged would otherwise
            // suppress, so unchecking turns a stored NotEqual back into Equal.
            IsInverted.Subscribe(b=>{ 
                if (b) Comparison.Value = MatchComparison.Equal.ToString();
                Comparison.ForceNotify();
            });
        }

        /// <summary>
        /// Returns default(T) when the stored value is null or is not a T.
        /// </summary>
        private T Cast(object value)
        {
            if (value is T t) return t;
            return default;
        }
    }

    internal class FieldValueMatchConditionViewModel : FieldValueMatchConditionViewModel<string>
    {
        public FieldValueMatchConditionViewModel(Match.IMatchConditionData parent, FieldValueMatchCondition condition) : base(parent, condition)
        {
        }
    }
}
