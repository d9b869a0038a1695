/*
 * Exposes one grid row in the designer and supports inserting, moving, deleting and border
 * presets. The parent grid is not stored; each operation finds it again as the entry before the
 * row in the document outline from the module root grid. Every change edits the parent's Rows list
 * or this row's cells, then calls UpdateState and the undo manager's Process. Deletion is refused
 * while the parent holds one row or fewer. After a delete, selection moves to the row now at the
 * same index, or to the new last row. UpdateProperty copies the model's Height back into its
 * property item.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.PropertyItems;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Designer.Views.Windows;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Utils;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// GridRowViewModel
    /// </summary>
    internal class GridRowViewModel : AbstractPropertyControlViewModel
    {
        private readonly GridRow _gridRow;
        private readonly GridLayoutDesign _rootGrid;
        /// <summary>
        /// Position of the row in its parent's Rows, or -1 when no parent grid is found.
        /// </summary>
        internal int Index => GetIndex();
        public ReactiveCommand DeleteCommand { get; private init; }
        public ReactiveCommand InsertAboveCommand { get; } = new ReactiveCommand();
        public ReactiveCommand InsertBelowCommand { get; } = new ReactiveCommand();
        public ReactiveCommand MoveUpCommand { get; } = new ReactiveCommand();
        public ReactiveCommand MoveDownCommand { get; } = new ReactiveCommand();

        public GridRowViewModel(GridRow gridRow, ModuleInstance moduleInstance)
        {
            _gridRow = gridRow;
            _rootGrid = moduleInstance.RootGrid;
            Designer = moduleInstance.Designer;
            Design = moduleInstance.ModuleDesign;
            MainControlManager = moduleInstance.MainControlManager;
            ModuleWindowType = moduleInstance.ModuleWindowType;

            PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _gridRow);

            // 行がひとつだけの場合、削除できない
            DeleteCommand = new ReactiveProperty<bool>(GetParentGrid()?.Rows.Count > 1).ToReactiveCommand(true);
            DeleteCommand.Subscribe(Delete);
            InsertAboveCommand.Subscribe(InsertAbove);
            InsertBelowCommand.Subscribe(InsertBelow);
            MoveUpCommand.Subscribe(MoveUp);
            MoveDownCommand.Subscribe(MoveDown);
        }
        public void InsertBelow()
        {
            if (GetParentGrid() is not GridLayoutDesign parentGrid)
            {
                return;
            }
            int index = parentGrid.Rows.IndexOf(_gridRow);
            // A row at index 2 gets the new row at index 3. The same index goes to CreateEmptyRow
            // as in InsertAbove.
            parentGrid.Rows.Insert(index + 1, GridRow.CreateEmptyRow(parentGrid, index));
            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();
        }
        public void InsertAbove()
        {
            if (GetParentGrid() is not GridLayoutDesign parentGrid)
            {
                return;
            }
            int index = parentGrid.Rows.IndexOf(_gridRow);
            // Inserting at the row's own index pushes it down. For a row at 2, the new row takes 2
            // and this row moves to 3.
            parentGrid.Rows.Insert(index, GridRow.CreateEmptyRow(parentGrid, index));
            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();
        }

        public void MoveUp()
        {
            if (GetParentGrid() is not GridLayoutDesign parentGrid)
            {
                return;
            }

            int index = parentGrid.Rows.IndexOf(_gridRow);
            // The first row cannot move up.
            if (index == 0)
            {
                return;
            }
            // Remove, then reinsert one place earlier: for rows A,B,C moving C (2) gives A,B and
            // then A,C,B.
            parentGrid.Rows.RemoveAt(index);
            parentGrid.Rows.Insert(index - 1, _gridRow);

            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();
        }

        public void MoveDown()
        {
            // Same parent lookup as GetParentGrid, written inline.
            List<object> outline = DocumentOutlineVisitor.GetDocumentOutline(Design, _rootGrid, _gridRow);
            if (outline[^2] is not GridLayoutDesign parentGrid)
            {
                return;
            }

            int index = parentGrid.Rows.IndexOf(_gridRow);
            // The last row cannot move down.
            if (index == parentGrid.Rows.Count - 1)
            {
                return;
            }
            parentGrid.Rows.RemoveAt(index);
            // After RemoveAt the list is one shorter, so index+1 lands just after the former next
            // row. For A,B,C moving A: B,C, then B,A,C.
            parentGrid.Rows.Insert(index + 1, _gridRow);

            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();
        }
        /// <summary>
        /// Both presets apply one Borders value to every cell in the row.
        /// </summary>
        public void BorderNone() => BorderEach(Borders.Factory.None());
        public void BorderBottom() => BorderEach(Borders.Factory.Bottom(DesignerApp.CurrentBorderThickness));
        public void BorderOutside()
        {
            double b = DesignerApp.CurrentBorderThickness;
            // The first cell, the last cell and the middle cells each get their own preset. Cells
            // between the ends get only the second and fourth Each arguments.
            BorderEach(Borders.Factory.Each(b, b, null, b), Borders.Factory.Each(null, b, b, b), Borders.Factory.Each(null, b, null, b));
        }
        public void BorderAll()
        {
            double b = DesignerApp.CurrentBorderThickness;
            // The first cell gets all sides; every later cell gets Each with a null first
            // argument.
            BorderEach(Borders.Factory.All(b), Borders.Factory.Each(null, b, b, b));
        }

        // 1種類の枠線をすべてに適用する
        private void BorderEach(Borders border)
        {
            // The undo pause covers one cell at a time; one Process runs after all cells.
            foreach (GridColumn cell in _gridRow.Columns)
            {
                using var _ = DesignerApp.ActiveUndoManager?.Pause();
                Borders.Apply(cell, border);
                MainControlManager.Property.UpdateProperty(cell, nameof(GridColumn.BorderStyle));
            }
            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();
        }
        // 2種類の枠線を左とその他に適用する
        private void BorderEach(Borders left, Borders rest)
        {
            foreach ((int c, GridColumn column) in _gridRow.Columns.WithIndex())
            {
                using var _ = DesignerApp.ActiveUndoManager?.Pause();
                // Column 0 gets left; every other column gets rest.
                Borders.Apply(column, c == 0 ? left : rest);
                MainControlManager.Property.UpdateProperty(column, nameof(GridColumn.BorderStyle));
            }
            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();
        }
        // 3種類の枠線をそれぞれ適用する
        private void BorderEach(Borders left, Borders right, Borders rest)
        {
            // For an empty row maxIndex is -1 and the loop does nothing.
            int maxIndex = _gridRow.Columns.Count - 1;
            foreach ((int c, GridColumn cell) in _gridRow.Columns.WithIndex())
            {
                using var _ = DesignerApp.ActiveUndoManager?.Pause();
                // With three cells, 0 gets left, 1 gets rest and 2 gets right. With a single cell,
                // index 0 is also maxIndex, so it gets left with its Right value taken from right.
                Borders.Apply(cell, c == 0 ? (c == maxIndex ? left with { Right = right.Right } : left) : c == maxIndex ? right : rest);
                MainControlManager.Property.UpdateProperty(cell, nameof(GridColumn.BorderStyle));
            }
            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();
        }

        private int GetIndex() => GetParentGrid()?.Rows.IndexOf(_gridRow) ?? -1;

        private GridLayoutDesign GetParentGrid()
        {
            List<object> outline = DocumentOutlineVisitor.GetDocumentOutline(Design, _rootGrid, _gridRow);
            // The parent is the entry before the row in the outline. The result is null when that
            // entry is not a GridLayoutDesign.
            return outline[^2] as GridLayoutDesign;
        }

        public void BorderColor() => BorderStyleDialog.CreateDialog();

        public override DesignerViewModel Designer { get; }
        public override ModuleDesign Design { get; }
        public override MainControlManager MainControlManager { get; }
        public override object SourceObject => _gridRow;
        /// <summary>
        /// Recomputed on each read, so it reflects the current row count.
        /// </summary>
        public override bool CanDelete => GetParentGrid()?.Rows.Count > 1;
        public override void Delete()
        {
            // With no parent the lifted comparison is false; the outline check below then returns.
            if (GetParentGrid()?.Rows.Count <= 1)
            {
                return;
            }
            List<object> outline = DocumentOutlineVisitor.GetDocumentOutline(Design, _rootGrid, _gridRow);
            if (outline[^2] is not GridLayoutDesign gridLayoutDesign)
            {
                return;
            }
            int rowIndex = gridLayoutDesign.Rows.IndexOf(_gridRow);
            gridLayoutDesign.Rows.Remove(_gridRow);

            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();

            // 選択しなおし
            int nextIndex = Math.Min(gridLayoutDesign.Rows.Count - 1, rowIndex);
            // Selection moves to the same index, clamped to the last row. With three rows,
            // deleting index 2 selects index 1, and deleting index 0 selects the row that moved
            // into index 0. The index is negative only when no rows remain, and then the pane is
            // reset.
            if (nextIndex < 0)
            {
                MainControlManager.Property?.Reset();
                return;
            }
            MainControlManager.Property?.SelectVisualTree(gridLayoutDesign.Rows[nextIndex], null);
        }

        public override void UpdateProperty(string name)
        {
            switch (name)
            {
                // Only Height is handled: the model's current Height is pushed into the matching
                // property item, and other names are ignored.
                case nameof(GridRow.Height):
                    if (GetPropertyItem<NullableDoublePropertyItem>(name) is not NullableDoublePropertyItem item)
                    {
                        return;
                    }
                    item.Value.Value = _gridRow.Height;
                    break;
                default:
                    break;
            }
        }


    }
}
