/*
 * Tracks one drag in the layout designer. Start records the source row and cell, Over records the
 * current drop target while a drag is on, and Drop applies the move to the design model and
 * reports whether it changed. Drop either swaps the layouts of two cells or, when the dragged cell
 * holds no layout, moves its row within the grid that holds both rows. End clears all state, and
 * Start and Drop both call it, so a target never outlives its drag.
 */
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents
{
    /// <summary>
    /// レイアウトデザイナーのドラッグ&ドロップの状態
    /// </summary>
    internal class DragDropContext
    {
        public DragDropContext(ModuleWindowType type) => WindowType = type;

        /// <summary>
        /// モジュールの種類
        /// </summary>
        public ModuleWindowType WindowType { get; }

        /// <summary>
        /// ドラッグ中か
        /// </summary>
        public bool Dragging { get; private set; }

        /// <summary>
        /// ドラッグ元の行とセル番号
        /// </summary>
        GridRow? _sourceRow;
        /// <summary>
        /// -1 means no source cell is recorded.
        /// </summary>
        int _sourceFieldIndex = -1;

        /// <summary>
        /// ドロップ先の行
        /// </summary>
        public GridRow? TargetRow { get; private set; }

        /// <summary>
        /// ドロップ先のセル番号
        /// </summary>
        public int TargetFieldIndex { get; private set; } = -1;

        public void Start(GridRow row, int fieldIndex)
        {
            // Clears any target left over from an earlier drag that never ended.
            End();
            Dragging = true;
            _sourceRow = row;
            _sourceFieldIndex = fieldIndex;
        }

        public void Over(GridRow row, int fieldIndex)
        {
            // Over events without a started drag are ignored, so TargetRow stays null and a later
            // Drop returns false.
            if (!Dragging) return;
            TargetRow = row;
            TargetFieldIndex = fieldIndex;
        }

        public void End()
        {
            Dragging = false;
            _sourceRow = TargetRow = null;
            _sourceFieldIndex = TargetFieldIndex = -1;
        }

        /// <summary>
        /// ドロップ: セルの中身(フィールドやレイアウト)をドロップ先のセルと入れ替える。
        /// 空のセルをドラッグした時は、その行を同じグリッドの中のドロップ先の行の位置へ移動する。
        /// </summary>
        /// <returns>モデルを変更したか</returns>
        public bool Drop(ModuleDesign module, GridLayoutDesign root)
        {
            // Taken before End because End resets every one of these fields.
            var (src, srcIndex, dst, dstIndex) = (_sourceRow, _sourceFieldIndex, TargetRow, TargetFieldIndex);
            End();
            if (src == null || dst == null || (src == dst && srcIndex == dstIndex)) return false;
            // An index outside a row's column list, such as 3 in a row with three columns, rejects
            // the drop.
            if (srcIndex < 0 || src.Columns.Count <= srcIndex || dstIndex < 0 || dst.Columns.Count <= dstIndex) return false;

            var from = src.Columns[srcIndex];
            var to = dst.Columns[dstIndex];
            if (from.Layout == null) return MoveRow(module, root, src, dst);

            // レイアウトを自分の中へは移動できない
            if (DocumentOutlineVisitor.GetDocumentOutline(module, from.Layout, dst).Count != 0) return false;
            if (DocumentOutlineVisitor.GetDocumentOutline(module, to.Layout, src).Count != 0) return false;
            (from.Layout, to.Layout) = (to.Layout, from.Layout);
            return true;
        }

        /// <summary>
        /// Both rows must sit directly in the same grid. The outline's second-to-last entry is the
        /// element just above the row, and fewer than two entries means the row has no parent under
        /// root.
        /// </summary>
        static bool MoveRow(ModuleDesign module, GridLayoutDesign root, GridRow src, GridRow dst)
        {
            if (src == dst) return false;
            var srcOutline = DocumentOutlineVisitor.GetDocumentOutline(module, root, src);
            var dstOutline = DocumentOutlineVisitor.GetDocumentOutline(module, root, dst);
            if (srcOutline.Count < 2 || dstOutline.Count < 2) return false;
            if (srcOutline[^2] is not GridLayoutDesign grid || dstOutline[^2] != grid) return false;

            // The index is read before Remove. For rows [A,B,C], moving A onto C gives index 2 and
            // then [B,C,A], so A lands after C; moving C onto A gives index 0 and then [C,A,B], so
            // C lands before A.
            var index = grid.Rows.IndexOf(dst);
            grid.Rows.Remove(src);
            grid.Rows.Insert(index, src);
            return true;
        }
    }
}
