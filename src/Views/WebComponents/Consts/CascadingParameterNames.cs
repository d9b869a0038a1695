/*
 * Names for Blazor cascading parameters; nameof makes each constant's value equal its own
 * identifier.
 */
namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents.Consts;
internal static class CascadingParameterNames
{
    public const string CurrentModuleDesign = nameof(CurrentModuleDesign);
    public const string DragDropContext = nameof(DragDropContext);
}
