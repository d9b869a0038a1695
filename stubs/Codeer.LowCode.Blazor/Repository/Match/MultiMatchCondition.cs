// Replaces part of the runtime library Codeer.LowCode.Blazor: a group of conditions joined by AND or OR, and the group on one field.
namespace Codeer.LowCode.Blazor.Repository.Match;

public class MultiMatchCondition : MatchConditionBase
{
    public List<MatchConditionBase> Children { get; set; } = [];
    public bool IsOrMatch { get; set; }
}

/// <summary>
/// 1つのフィールドへの条件のまとまり (範囲の下限と上限など)
/// </summary>
public class FieldMatchCondition : MultiMatchCondition
{
    public string FieldName { get; set; } = string.Empty;
}
