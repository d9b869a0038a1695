// Replaces part of the runtime library Codeer.LowCode.Blazor: a condition on the rows of a module, and the search with its limit and sort.
namespace Codeer.LowCode.Blazor.Repository.Match;

public class ModuleMatchCondition
{
    public string ModuleName { get; set; } = string.Empty;
    public MatchConditionBase? Condition { get; set; } = new MultiMatchCondition();
}

public class SearchCondition : ModuleMatchCondition
{
    public int? LimitCount { get; set; }

    /// <summary>
    /// 旧形式の並び順 (SortConditionsへ移す)
    /// </summary>
    public string SortFieldVariable { get; set; } = string.Empty;
    public bool SortDescending { get; set; }
    public List<SortCondition> SortConditions { get; set; } = [];
}

public class SortCondition
{
    public string Variable { get; set; } = string.Empty;
    public bool IsDescending { get; set; }
}
