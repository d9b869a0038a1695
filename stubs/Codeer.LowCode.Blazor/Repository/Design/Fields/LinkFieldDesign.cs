// Replaces part of the runtime library Codeer.LowCode.Blazor: a field holding the id of a row of another module.
using Codeer.LowCode.Blazor.Repository.Match;

namespace Codeer.LowCode.Blazor.Repository.Design;

public class LinkFieldDesign : ValueFieldDesignBase
{
    /// <summary>
    /// リンク先モジュールと候補の条件
    /// </summary>
    public SearchCondition SearchCondition { get; set; } = new();

    /// <summary>
    /// 表示に使うリンク先のフィールド
    /// </summary>
    [ModuleMember("SearchCondition.ModuleName")]
    public string DisplayField { get; set; } = string.Empty;

    public override string? GetSearchControlTypeFullName() => SearchControlNamespace + "IdSearchControl";
}
