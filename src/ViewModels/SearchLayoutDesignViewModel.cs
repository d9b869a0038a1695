/*
 * Lets the designer's property editor work on a search layout design. The constructor copies the
 * designer, module design, control manager and window type from the module instance. It then
 * generates editable properties for the search-parts scope against this view model and the layout
 * object.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.ViewModels;

internal class SearchLayoutDesignViewModel : Base.AbstractPropertyControlViewModel
{
    private readonly SearchLayoutDesign _searchLayoutDesign;

    public SearchLayoutDesignViewModel(SearchLayoutDesign searchLayoutDesign, Views.Panes.ModuleInstance moduleInstance)
    {
        _searchLayoutDesign = searchLayoutDesign;
        this.Designer = moduleInstance.Designer;
        this.Design = moduleInstance.ModuleDesign;
        this.MainControlManager = moduleInstance.MainControlManager;
        this.ModuleWindowType = moduleInstance.ModuleWindowType;
        PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(
            this, _searchLayoutDesign, DesignerScope.SearchParts);
    }

    /// <summary>
    /// These overrides are get-only, so they can be assigned only in the constructor.
    /// </summary>
    public override DesignerViewModel Designer { get; }

    public override ModuleDesign Design { get; }

    public override MainControlManager MainControlManager { get; }

    /// <summary>
    /// Reports the layout object whose properties were generated as the editor's source.
    /// </summary>
    public override object SourceObject => _searchLayoutDesign;
}
