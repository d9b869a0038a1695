// Replaces part of the runtime library Codeer.LowCode.Blazor: the base of the match conditions and the comparisons.
namespace Codeer.LowCode.Blazor.Repository.Match;

public abstract class MatchConditionBase
{
}

public enum MatchComparison
{
    Equal,
    NotEqual,
    Like,
    GreaterThan,
    LessThan,
}

/// <summary>
/// フィールドの変数を対象にする条件
/// </summary>
public interface IFieldMatchCondition
{
    /// <summary>
    /// 対象の変数 ("Name.Value" など)
    /// </summary>
    string SearchTargetVariable { get; }
}
