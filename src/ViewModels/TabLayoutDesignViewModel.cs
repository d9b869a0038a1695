/*
 * Edits a tab layout placed in a grid column. Its properties are generated with the SearchParts
 * scope, and DeleteCommand runs Delete, which detaches the layout from its containing column.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.ViewModels;

internal class TabLayoutDesignViewModel : Base.AbstractPropertyControlViewModel
{
    private readonly TabLayoutDesign _tabLayoutDesign;
    private readonly GridLayoutDesign _rootGrid;
    public ReactiveCommand DeleteCommand { get; } = new();

    public TabLayoutDesignViewModel(TabLayoutDesign tabLayoutDesign, ModuleInstance moduleInstance)
    {
        _tabLayoutDesign = tabLayoutDesign;
        _rootGrid = moduleInstance.RootGrid;
        this.Designer = moduleInstance.Designer;
        this.Design = moduleInstance.ModuleDesign;
        this.MainControlManager = moduleInstance.MainControlManager;
        this.ModuleWindowType = moduleInstance.ModuleWindowType;
        PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _tabLayoutDesign, DesignerScope.SearchParts);
        DeleteCommand.Subscribe(Delete);
    }

    public override void Delete()
    {
        var docOutline = DocumentOutlineVisitor.GetDocumentOutline(Design, _rootGrid, _tabLayoutDesign);
        // The second-to-last outline entry is the tab layout's container; if it is not a
        // GridColumn, Delete does nothing.
        if (docOutline[^2] is not GridColumn { } column)
        {
            return;
        }

        // Clearing Layout is what removes the tab layout from the design; the steps after it
        // refresh the view and record the change through Process.
        column.Layout = null;
        MainControlManager.UpdateState(Design.Name);
        MainControlManager.Property?.Reset();
        DesignerApp.ActiveUndoManager?.Process();
    }

    public override DesignerViewModel Designer { get; }
    public override ModuleDesign Design { get; }
    public override MainControlManager MainControlManager { get; }
    public override object SourceObject => _tabLayoutDesign;
}
