// Replaces part of the runtime library Codeer.LowCode.Blazor: a field listing the rows of a module found by a search condition.
using Codeer.LowCode.Blazor.Repository.Match;

namespace Codeer.LowCode.Blazor.Repository.Design;

public class ListFieldDesign : FieldDesignBase
{
    /// <summary>
    /// 一覧するモジュールと条件、並び順
    /// </summary>
    public SearchCondition SearchCondition { get; set; } = new();

    /// <summary>
    /// 一覧するモジュールの一覧レイアウト名
    /// </summary>
    public string LayoutName { get; set; } = string.Empty;
}
