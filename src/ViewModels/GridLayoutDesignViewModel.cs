/*
 * Exposes one grid layout to the designer's property pane and edits it there. The constructor
 * takes the layout, the module's root grid, the designer, the design and the control manager from
 * a ModuleInstance, then builds the property items and wires the add-row and delete commands. Each
 * editing method changes the model objects directly, then calls MainControlManager.UpdateState
 * with the design name, then ActiveUndoManager.Process. Whether the layout is the root grid, or
 * sits directly under a tab layout, decides whether it can be deleted. Deleting detaches the
 * layout from the GridColumn that holds it, which is found through the document outline from the
 * root grid.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Designer.Views.Windows;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Utils;
using Reactive.Bindings;
using System.Reactive.Linq;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// GridLayoutDesignViewModel
    /// </summary>
    internal class GridLayoutDesignViewModel : AbstractPropertyControlViewModel
    {
        private readonly GridLayoutDesign _gridLayoutDesign;
        /// <summary>
        /// Module root grid: the start point for every outline lookup and the value IsRootGrid
        /// compares against with ==.
        /// </summary>
        private readonly GridLayoutDesign _rootGrid;
        public ReactiveCommand AddRowCommand { get; } = new ReactiveCommand();

        public GridLayoutDesignViewModel(GridLayoutDesign gridLayoutDesign, ModuleInstance moduleInstance)
        {
            _gridLayoutDesign = gridLayoutDesign;
            _rootGrid = moduleInstance.RootGrid;
            Designer = moduleInstance.Designer;
            Design = moduleInstance.ModuleDesign;
            MainControlManager = moduleInstance.MainControlManager;
            ModuleWindowType = moduleInstance.ModuleWindowType;

            PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _gridLayoutDesign);
            // Evaluated once here; nothing in this class sets IsRoot again, so it keeps the
            // position the layout had at construction.
            IsRoot = new ReactiveProperty<bool>(IsRootGrid(moduleInstance.ModuleDesign, gridLayoutDesign, _rootGrid));
            AddRowCommand.Subscribe(AddRow);
            // The command can run only while IsRoot is false, so a root-position grid cannot be
            // deleted.
            DeleteCommand = IsRoot.Select(b => !b).ToReactiveCommand(true);
            DeleteCommand.Subscribe(Delete);
        }

        public void AddRow()
        {
            // Appends an empty row at the end of this layout, built for this layout by
            // CreateEmptyRow.
            _gridLayoutDesign.Rows.Add(GridRow.CreateEmptyRow(_gridLayoutDesign));
            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();
        }

        public void BorderAll()
        {
            double b = DesignerApp.CurrentBorderThickness;
            // The top-left cell gets all four sides; the other first-row cells get Each with a
            // null first argument, first-column cells a null second argument, and all remaining
            // cells both nulls.
            BorderEach(Borders.Factory.All(b), Borders.Factory.Each(null, b, b, b), Borders.Factory.Each(b, null, b, b), Borders.Factory.Each(null, null, b, b));
        }
        public void BorderNone() => BorderEach(Borders.Factory.None(), Borders.Factory.None(), Borders.Factory.None(), Borders.Factory.None());

        public void BorderInside()
        {
            double b = DesignerApp.CurrentBorderThickness;
            // Only internal lines: the top-left cell has none, other first-row cells get Left
            // only, first-column cells get Top only, and the rest get the first two Each
            // arguments.
            BorderEach(Borders.Factory.None(), Borders.Factory.Left(b), Borders.Factory.Top(b), Borders.Factory.Each(b, b, null, null));
        }

        // 4種類の枠線をそれぞれ適用する
        public void BorderEach(Borders topLeft, Borders top, Borders left, Borders rest)
        {
            // Each cell is classed by its (row, column) index. In a 2x2 grid, (0,0) gets topLeft,
            // (0,1) gets top, (1,0) gets left and (1,1) gets rest.
            foreach ((int r, GridRow row) in _gridLayoutDesign.Rows.WithIndex())
            {
                // The pause lives for one row iteration and ends when that iteration ends; the
                // single Process after the loop runs once all cells are changed. With no active
                // undo manager the using holds null, which is allowed.
                using var _ = DesignerApp.ActiveUndoManager?.Pause();
                foreach ((int c, GridColumn cell) in row.Columns.WithIndex())
                {
                    if (r == 0 && c == 0)
                    {
                        // 一番左上
                        Borders.Apply(cell, topLeft);
                    }
                    else if (r == 0)
                    {
                        // 先頭行
                        Borders.Apply(cell, top);
                    }
                    else if (c == 0)
                    {
                        // 先頭列
                        Borders.Apply(cell, left);
                    }
                    else
                    {
                        // その他
                        Borders.Apply(cell, rest);
                    }
                    // Refreshes the BorderStyle display for this cell in the property pane.
                    MainControlManager.Property.UpdateProperty(cell, nameof(GridColumn.BorderStyle));
                }
            }
            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();
        }

        public void BorderColor() => BorderStyleDialog.CreateDialog();

        public override DesignerViewModel Designer { get; }
        public override ModuleDesign Design { get; }
        public override MainControlManager MainControlManager { get; }
        public override object SourceObject => _gridLayoutDesign;
        /// <summary>
        /// Mirrors IsRoot, so CanDelete and DeleteCommand agree.
        /// </summary>
        public override bool CanDelete => !IsRoot.Value; // ルートだったら削除できない
        public ReactiveProperty<bool> IsRoot { get; }
        public ReactiveCommand DeleteCommand { get; }

        /// <summary>
        /// ルートの位置であるか
        /// </summary>
        /// <param name="design"></param>
        /// <param name="gridLayoutDesign"></param>
        /// <param name="rootGridLayoutDesign"></param>
        /// <returns></returns>
        private static bool IsRootGrid(ModuleDesign design, GridLayoutDesign gridLayoutDesign, GridLayoutDesign rootGridLayoutDesign)
        {
            // Reference to the root grid itself is the root position.
            if (gridLayoutDesign == rootGridLayoutDesign)
            {
                return true;
            }

            // ルートの位置じゃないと、削除不可の処理が必要だから。
            List<object> outline = DocumentOutlineVisitor.GetDocumentOutline(design, rootGridLayoutDesign, gridLayoutDesign);
            // outline[^2] is the entry just before this layout in the path from the root. A grid
            // placed directly in a tab layout is treated like the root and cannot be deleted. This
            // expects the outline to hold at least two entries.
            if (outline[^2] is TabLayoutDesign)
            {
                // ルートあるいはグリッドレイアウト以下に無い。
                return true;
            }
            return false;
        }

        public override void Delete()
        {
            List<object> outline = DocumentOutlineVisitor.GetDocumentOutline(Design, _rootGrid, _gridLayoutDesign);
            // Deletion applies only when the direct container is a GridColumn; in any other case
            // nothing changes.
            if (outline[^2] is not GridColumn column)
            {
                return;
            }
            // Clearing the cell's Layout removes this grid and everything inside it from the
            // design.
            column.Layout = null;
            MainControlManager.UpdateState(Design.Name);
            // The selected object no longer exists, so the property pane is reset.
            MainControlManager.Property?.Reset();
            DesignerApp.ActiveUndoManager?.Process();
        }
    }
}
