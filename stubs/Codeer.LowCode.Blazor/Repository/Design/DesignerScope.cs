// Replaces part of the runtime library Codeer.LowCode.Blazor: where in the designer a design is being edited.
namespace Codeer.LowCode.Blazor.Repository.Design;

[Flags]
public enum DesignerScope
{
    /// <summary>
    /// 絞り込みなし
    /// </summary>
    All = 0,
    Layout = 1,
    SearchParts = 2,
    Page = 4,
    ListElement = 8,

    /// <summary>
    /// ページフレームのページ (Pageを含む)
    /// </summary>
    PageFrame = Page | 16,
}
