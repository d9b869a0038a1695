/*
 * Applies border presets to every column of a set of selected grid rows in a module design. Each
 * public Border method builds per-column Borders values and passes them to one of the BorderEach
 * overloads, which apply them and report each column's BorderStyle change. After all rows are
 * styled, the method refreshes the module state and calls Process on the active undo manager once.
 * BorderOutside and BorderAll first find each row's parent grid through FindParentGrid, so they
 * can tell which selected rows sit next to each other in the same grid and shape the borders of a
 * contiguous block.
 */
using System.Collections.Generic;
using System.Linq;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Utils;

namespace Codeer.LowCode.Blazor.Designer.ViewModels;

internal class MultiGridRowViewModel : Base.AbstractPropertyControlViewModel
{
    /// <summary>
    /// Snapshot of the selected rows, made by ToList, so later changes to the caller's sequence do
    /// not change which rows are styled.
    /// </summary>
    private readonly List<GridRow> _rows;
    /// <summary>
    /// Root of the module's layout tree; FindParentGrid walks from here to find a row's containing
    /// grid.
    /// </summary>
    private readonly GridLayoutDesign _rootGrid;

    public MultiGridRowViewModel(IEnumerable<GridRow> rows, ModuleInstance moduleInstance)
    {
        _rootGrid = moduleInstance.RootGrid;
        _rows = rows.ToList();
        this.Designer = moduleInstance.Designer;
        this.Design = moduleInstance.ModuleDesign;
        this.MainControlManager = moduleInstance.MainControlManager;
        this.ModuleWindowType = moduleInstance.ModuleWindowType;
    }

    public override DesignerViewModel Designer { get; }
    public override ModuleDesign Design { get; }
    public override MainControlManager MainControlManager { get; }
    public override object SourceObject => throw new NotImplementedException();

    public void BorderNone()
    {
        foreach (var row in _rows)
        {
            BorderEach(row, Borders.Factory.None());
        }

        MainControlManager.UpdateState(Design.Name);
        DesignerApp.ActiveUndoManager?.Process();
    }

    public void BorderBottom()
    {
        foreach (var row in _rows)
        {
            BorderEach(row, Borders.Factory.Bottom(DesignerApp.CurrentBorderThickness));
        }

        MainControlManager.UpdateState(Design.Name);
        DesignerApp.ActiveUndoManager?.Process();
    }

    public void BorderOutside()
    {
        // Pairs each row with its parent grid. Worked case: selected rows at indices 2, 3 and 4 of
        // one grid. Row 2 has only a next neighbour and gets Top on its inner columns. Row 3 has
        // both and gets Left on its first column, Right on its last and None between. Row 4 has
        // only a previous neighbour and gets Bottom on its inner columns.
        var tuples = _rows.Select(FindParentGrid).ToList();
        foreach (var tuple in tuples)
        {
            var (grid, row) = tuple;
            // Only rows in the same grid count as neighbours, and adjacency is by row index, so a
            // selected row two places away does not join the block.
            var tuplesInGrid = tuples.Where(tuple => tuple.Grid == grid).ToList();
            var myIndex = grid.Rows.IndexOf(row);
            var hasPrev = tuplesInGrid.Any(tuple => tuple.Grid.Rows.IndexOf(tuple.Row) == myIndex - 1);
            var hasNext = tuplesInGrid.Any(tuple => tuple.Grid.Rows.IndexOf(tuple.Row) == myIndex + 1);
            var thickness = DesignerApp.CurrentBorderThickness;
            if (hasPrev && hasNext)
            {
                BorderEach(row, Borders.Factory.Left(thickness), Borders.Factory.Right(thickness),
                    Borders.Factory.None());
            }
            else if (hasPrev)
            {
                BorderEach(
                    row, Borders.Factory.Each(thickness, null, null, thickness),
                    Borders.Factory.Each(null, null, thickness, thickness), Borders.Factory.Bottom(thickness));
            }
            else if (hasNext)
            {
                BorderEach(
                    row, Borders.Factory.Each(thickness, thickness, null, null),
                    Borders.Factory.Each(null, thickness, thickness, null), Borders.Factory.Top(thickness));
            }
            else
            {
                // A row with no selected neighbour in its grid stands alone and gets its own Each
                // sets for its first, last and inner columns.
                BorderEach(row, Borders.Factory.Each(thickness, thickness, null, thickness),
                    Borders.Factory.Each(null, thickness, thickness, thickness),
                    Borders.Factory.Each(null, thickness, null, thickness));
            }
        }

        MainControlManager.UpdateState(Design.Name);
        DesignerApp.ActiveUndoManager?.Process();
    }

    public void BorderAll()
    {
        var tuples = _rows.Select(FindParentGrid).ToList();
        var thickness = DesignerApp.CurrentBorderThickness;
        foreach (var tuple in tuples)
        {
            var (grid, row) = tuple;
            var tuplesInGrid = tuples.Where(tuple => tuple.Grid == grid).ToList();
            var myIndex = grid.Rows.IndexOf(row);
            // When the row directly above in the same grid is also selected, the sets used leave
            // the second Each argument null, so this row does not set that side. The first row of
            // a block gets All on its first column instead.
            if (tuplesInGrid.Any(tuple => tuple.Grid.Rows.IndexOf(tuple.Row) == myIndex - 1))
            {
                BorderEach(row, Borders.Factory.Each(thickness, null, thickness, thickness),
                    Borders.Factory.Each(null, null, thickness, thickness));
            }
            else
            {
                BorderEach(row, Borders.Factory.All(thickness),
                    Borders.Factory.Each(null, thickness, thickness, thickness));
            }
        }

        MainControlManager.UpdateState(Design.Name);
        DesignerApp.ActiveUndoManager?.Process();
    }

    public void BorderColor() => Views.Windows.BorderStyleDialog.CreateDialog();


    /// <summary>
    /// Takes the second-to-last entry of the outline path, which is the element holding the row.
    /// The result is null when that entry is not a GridLayoutDesign, and the index needs an outline
    /// with at least two entries.
    /// </summary>
    private (GridLayoutDesign? Grid, GridRow Row) FindParentGrid(GridRow row)
    {
        var docOutline = DocumentOutlineVisitor.GetDocumentOutline(Design, _rootGrid, row);
        return (docOutline[^2] as GridLayoutDesign, row);
    }

    private void BorderEach(GridRow row, Borders border)
    {
        // Undo recording is paused while this row's columns change and resumes when pause is
        // disposed at the end of the method; the public caller calls Process only after every row
        // is done.
        using var pause = DesignerApp.ActiveUndoManager?.Pause();
        foreach (var item in row.Columns)
        {
            Borders.Apply(item, border);
            // Reports the BorderStyle change of this column to MainControlManager.Property.
            MainControlManager.Property.UpdateProperty(item, nameof(item.BorderStyle));
        }
    }

    private void BorderEach(GridRow row, Borders left, Borders rest)
    {
        using var pause = DesignerApp.ActiveUndoManager?.Pause();
        foreach (var (index, item) in row.Columns.WithIndex())
        {
            // Only the first column gets left; every other column gets rest.
            Borders.Apply(item, index == 0 ? left : rest);
            MainControlManager.Property.UpdateProperty(item, nameof(item.BorderStyle));
        }
    }

    private void BorderEach(GridRow row, Borders left, Borders right, Borders rest)
    {
        using var pause = DesignerApp.ActiveUndoManager?.Pause();
        // With a single column, index 0 equals max, and the left test comes first, so that column
        // gets left rather than right.
        var max = row.Columns.Count - 1;
        foreach (var (index, item) in row.Columns.WithIndex())
        {
            Borders.Apply(item, index == 0 ? left : max == index ? right : rest);
            MainControlManager.Property.UpdateProperty(item, nameof(item.BorderStyle));
        }
    }
}
