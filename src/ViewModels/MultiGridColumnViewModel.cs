/*
 * Inserts empty grid columns before or after each of a set of selected columns in a module's grid
 * layout. Each insert method finds a column's parent row through the document outline and inserts
 * into that row's column list. Only if something was inserted does it refresh the module's control
 * state and then call the active undo manager.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;
using System.Collections.Generic;
using System.Linq;

namespace Codeer.LowCode.Blazor.Designer.ViewModels;

internal class MultiGridColumnViewModel : AbstractPropertyControlViewModel
{
    readonly List<GridColumn> _columns = null!;
    private readonly GridLayoutDesign _rootGrid = null!;

    public MultiGridColumnViewModel(IEnumerable<GridColumn> columns, ModuleInstance moduleInstance)
    {
        _rootGrid = moduleInstance.RootGrid;
        // Copies the columns into a list once, so later changes to the source sequence do not
        // affect which columns are handled.
        _columns = columns.ToList();
        Designer = moduleInstance.Designer;
        Design = moduleInstance.ModuleDesign;
        MainControlManager = moduleInstance.MainControlManager;
        ModuleWindowType = moduleInstance.ModuleWindowType;
    }

    public void InsertBefore()
    {
        var modified = false;
        foreach (var column in _columns)
        {
            var parentRow = FindParentRow(column);
            if (parentRow is not null)
            {
                var index = parentRow.Columns.IndexOf(column);
                // Inserting at the column's own index pushes it right: a column at index 2 moves
                // to 3, and the new column takes 2.
                parentRow.Columns.Insert(index, new GridColumn());
                modified = true;
            }
        }

        // Skips the refresh and the undo step when no column had a parent row.
        if (!modified)
        {
            return;
        }

        MainControlManager.UpdateState(Design.Name);
        DesignerApp.ActiveUndoManager?.Process();
    }

    public void InsertAfter()
    {
        var modified = false;
        foreach (var column in _columns)
        {
            var parentRow = FindParentRow(column);
            if (parentRow is not null)
            {
                var index = parentRow.Columns.IndexOf(column);
                // Using index + 1 puts the new column just right of the original: for index 2, it
                // lands at 3.
                parentRow.Columns.Insert(index + 1, new GridColumn());
                modified = true;
            }
        }

        if (!modified)
        {
            return;
        }

        MainControlManager.UpdateState(Design.Name);
        DesignerApp.ActiveUndoManager?.Process();
    }

    GridRow? FindParentRow(GridColumn column)
    {
        var outline = DocumentOutlineVisitor.GetDocumentOutline(Design, _rootGrid, column);
        // Takes the second-to-last outline entry; anything that is not a GridRow gives null, and
        // callers then skip that column.
        return outline[^2] as GridRow;
    }

    public override DesignerViewModel Designer { get; }

    public override ModuleDesign Design { get; }

    public override MainControlManager MainControlManager { get; }

    public override object SourceObject => throw new System.NotSupportedException();
}
