// Replaces part of the runtime library Codeer.LowCode.Blazor: the link to a module page and what the page shows (list, detail).
namespace Codeer.LowCode.Blazor.Repository.Design;

/// <summary>
/// メニューなどのリンク
/// </summary>
public class PageLink
{
    public string Module { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string Icon { get; set; } = string.Empty;
    public IconType IconType { get; set; }
}

/// <summary>
/// モジュールのページ (一覧ページと詳細ページ)
/// </summary>
public class ModulePageDesign : PageLink
{
    public ListPageDesign ListPageDesign { get; set; } = new();
    public DetailPageDesign DetailPageDesign { get; set; } = new();
}

public class ListPageDesign
{
    public ListFieldDesign ListFieldDesign { get; set; } = new() { Name = "List" };
}

public class DetailPageDesign
{
    /// <summary>
    /// 使う詳細レイアウト名
    /// </summary>
    public string LayoutName { get; set; } = string.Empty;
}
