// Replaces part of the runtime library Codeer.LowCode.Blazor: a page frame (top page, header/left/right menus, other pages).
namespace Codeer.LowCode.Blazor.Repository.Design;

public class PageFrameDesign
{
    public string Name { get; set; } = string.Empty;
    public string FontFamily { get; set; } = string.Empty;
    public int? FontSize { get; set; }
    public ModulePageDesign? TopPageModuleDesign { get; set; }
    public PageFrameLinksDesign Header { get; set; } = new();
    public PageFrameLinksDesign Left { get; set; } = new();
    public PageFrameLinksDesign Right { get; set; } = new();

    /// <summary>
    /// メニューに出さないページ
    /// </summary>
    public List<ModulePageDesign> OtherPageModuleDesigns { get; set; } = [];
}

/// <summary>
/// ヘッダー、左、右のメニュー
/// </summary>
public class PageFrameLinksDesign
{
    public List<ModulePageDesign> Links { get; set; } = [];
}
