// Replaces part of the runtime library Codeer.LowCode.Blazor: the attributes that tell the designer how to edit a design property.
namespace Codeer.LowCode.Blazor.Repository.Design;

/// <summary>
/// フィールド名、変数名を取るモジュールの場所 (対象オブジェクトからのプロパティパス、"SearchCondition.ModuleName" など)
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ModuleMemberAttribute(string member) : Attribute
{
    public string Member { get; } = member;
}

/// <summary>
/// デザイナでの編集 (候補、表示する範囲)
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class DesignerAttribute : Attribute
{
    public string[] Candidates { get; set; } = [];

    /// <summary>
    /// 表示する範囲 (All = どこでも)
    /// </summary>
    public DesignerScope Scope { get; set; }
}
