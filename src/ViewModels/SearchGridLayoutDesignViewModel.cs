/*
 * Sets up the designer's property editing for a search grid layout. It reuses the grid-layout base
 * setup, then fills the property list with entries generated for the search-parts scope.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Designer.Views.Panes;

namespace Codeer.LowCode.Blazor.Designer.ViewModels;

internal class SearchGridLayoutDesignViewModel : GridLayoutDesignViewModel
{
    private readonly GridLayoutDesign _rootGrid;

    public SearchGridLayoutDesignViewModel(
        SearchGridLayoutDesign searchGridLayoutDesign, ModuleInstance moduleInstance)
        : base(searchGridLayoutDesign, moduleInstance)
    {
        _rootGrid = moduleInstance.RootGrid;
        // Assigning here replaces any list the base constructor set, so only search-part
        // properties appear.
        PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(
            this, searchGridLayoutDesign, DesignerScope.SearchParts);
    }
}
