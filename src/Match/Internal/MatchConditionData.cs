/*
 * Adapts a MatchConditionItemViewModel row to IMatchConditionData, so search controls can read and
 * write the row's condition, field design and target without knowing the row type. Every member
 * forwards to the row, so a write shows up in the row at once.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;

namespace Codeer.LowCode.Blazor.Designer.Match.Internal
{
    /// <summary>
    /// 一致条件項目の編集用データ
    /// </summary>
    internal class MatchConditionData : IMatchConditionData
    {
        private readonly MatchConditionItemViewModel _row;

        public MatchConditionData(MatchConditionItemViewModel row)
        {
            _row = row;
        }

        public FieldDesignBase FieldDesign => _row.FieldDesign.Value;

        public MatchConditionBase Condition
        {
            get => _row.Condition;
            set => _row.Condition = value;
        }

        /// <summary>
        /// Exposed under the interface's field name, but it reads and writes the row's
        /// SearchTargetVariable.
        /// </summary>
        public string SearchTargetField
        {
            get => _row.SearchTargetVariable.Value;
            set => _row.SearchTargetVariable.Value = value;
        }

        public IEnumerable<string> VariableCandidates => _row.VariableCandidates;
    }
}
