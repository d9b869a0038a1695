/*
 * Lists the templates offered for a new project; the only entry is the empty project.
 */
namespace Codeer.LowCode.Blazor.Designer.Models
{
    /// <summary>
    /// 新規プロジェクトで選べるテンプレート
    /// </summary>
    internal static class DesignerTemplateCandidate
    {
        public static IEnumerable<DesignerTemplate> Templates { get; } = [new DesignerTemplate("Empty project")];
    }
}
