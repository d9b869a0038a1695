/*
 * Names the editor screens of a module; FieldPropertyViewModel maps SearchLayout and ListLayout to
 * narrower property scopes.
 */
namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// モジュールのエディタの画面の種類
    /// </summary>
    public enum ModuleWindowType
    {
        OverallSettings,
        ModuleLayout,
        ListLayout,
        SearchLayout,
        PageFrame,
    }
}
