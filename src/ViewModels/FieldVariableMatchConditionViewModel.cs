/*
 * Edits a match condition that compares a field with a variable. Each Value change is written to
 * the condition's Variable, and each Comparison string that parses is written to its comparison.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Match;
using Reactive.Bindings;
using System;
using System.Collections.Generic;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    internal class FieldVariableMatchConditionViewModel : IFieldMatchConditionViewModel
    {
        private readonly Match.IMatchConditionData _parent;

        public IEnumerable<string> ComparisonCandidates { get; } =
                [
                    MatchComparison.Equal.ToString(),
                    MatchComparison.Like.ToString(),
                ];

        /// <summary>
        /// Variable choices are read from the parent on every access rather than copied at
        /// construction.
        /// </summary>
        public IEnumerable<string> FieldCandidate => _parent.VariableCandidates;

        public ReactiveProperty<string> Value { get; }

        public ReactiveProperty<string> Comparison { get; }

        public FieldVariableMatchConditionViewModel(Match.IMatchConditionData parent, FieldVariableMatchCondition condition)
        {
            _parent = parent;

            Value = new(condition.Variable, ReactivePropertyMode.DistinctUntilChanged);
            Value.Subscribe(v => condition.Variable = v);

            Comparison = new(condition.Comparison.ToString(), ReactivePropertyMode.DistinctUntilChanged);
            // Strings that do not parse as a MatchComparison are ignored, and the previous
            // comparison stays.
            Comparison.Subscribe(s =>
            {
                if (Enum.TryParse<MatchComparison>(s, out var result))
                {
                    condition.Comparison = result;
                }
            });
        }
    }
}
