/*
 * Edit-time contract for one output match condition, pairing the field design it concerns with a
 * replaceable condition, search target field, and read-only variable candidates.
 */
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;

namespace Codeer.LowCode.Blazor.Designer.Match
{
    /// <summary>
    /// 出力データの判定条件リストの編集用データのインターフェイス
    /// </summary>
    public interface IMatchConditionData
    {
        FieldDesignBase FieldDesign { get; }
        MatchConditionBase Condition { get; set; }
        string SearchTargetField { get; set; }
        IEnumerable<string> VariableCandidates { get; }
    }
}
