/*
 * Backs the property pane for one grid column by building its property items, inserting sibling
 * columns, deleting it and filling an empty column from clipboard data. Each action finds the
 * owning row through the document outline of the module's root grid, then edits that row's column
 * list or the column's layout. Afterwards it refreshes the designer and lets the active undo
 * manager, if any, process the change.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Json;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    internal class GridColumnViewModel : AbstractPropertyControlViewModel
    {
        public ReactiveCommand InsertBeforeCommand { get; } = new();
        public ReactiveCommand InsertAfterCommand { get; } = new();

        private readonly GridColumn _gridColumn;
        private readonly GridLayoutDesign _rootGrid;

        public GridColumnViewModel(GridColumn gridColumn, Views.Panes.ModuleInstance moduleInstance)
        {
            _gridColumn = gridColumn;
            _rootGrid = moduleInstance.RootGrid;

            Designer = moduleInstance.Designer;
            Design = moduleInstance.ModuleDesign;
            MainControlManager = moduleInstance.MainControlManager;
            ModuleWindowType = moduleInstance.ModuleWindowType;
            // Property items are generated for this column model with every designer scope.
            PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _gridColumn, DesignerScope.All);

            // The enabled state is decided once here. A lone column in its row, or a column whose
            // container is not a row, cannot be deleted through this command.
            DeleteCommand = new ReactiveProperty<bool>(FindParentRow()?.Columns.Count > 1)
                .ToReactiveCommand();
            DeleteCommand.Subscribe(Delete);

            InsertBeforeCommand.Subscribe(InsertBefore);
            InsertAfterCommand.Subscribe(InsertAfter);
        }

        public void InsertBefore()
        {
            if (FindParentRow() is not GridRow parent) return;
            // Inserting at the column's own index places the new empty column to its left and
            // shifts this one right.
            var index = parent.Columns.IndexOf(_gridColumn);
            parent.Columns.Insert(index, new());
            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();
        }

        public void InsertAfter()
        {
            if (FindParentRow() is not GridRow parent) return;
            var index = parent.Columns.IndexOf(_gridColumn);
            // index + 1 puts the new column immediately to the right. For the last of 3 columns,
            // that means appending at index 3.
            parent.Columns.Insert(index + 1, new());
            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();
        }

        private GridRow? FindParentRow()
        {
            // The outline is the path from the root grid down to this column, so the next-to-last
            // entry is its direct container. Null is returned when that container is not a
            // GridRow.
            var parents = DocumentOutlineVisitor.GetDocumentOutline(Design, _rootGrid, _gridColumn);
            return parents[parents.Count - 2] as GridRow;
        }
        
        /// <summary>
        /// Refreshes a displayed property after the model changed elsewhere. Only Width and
        /// BorderStyle are handled, and other names do nothing.
        /// </summary>
        public override void UpdateProperty(string name)
        {
            if (name == "Width")
            {
                var nullableDouble = GetPropertyItem<PropertyItems.NullableDoublePropertyItem>(name);
                if (nullableDouble == null) return;
                nullableDouble.Value.Value = _gridColumn.Width;
            }
            if (name == "BorderStyle")
            {
                var borderStyle = GetPropertyItem<PropertyItems.BorderStylePropertyItem>(name);
                if (borderStyle == null) return;
                borderStyle.UpdateProperty();
            }
        }

        public override void Delete()
        {
            // A column that is alone in its row, or not in a row at all, is never removed.
            if (FindParentRow()?.Columns.Count <= 1) return;

            if (FindParentRow() is not GridRow parent) return;

            var index = parent.Columns.IndexOf(_gridColumn);
            parent.Columns.Remove(_gridColumn);
            MainControlManager.UpdateState(Design.Name);
            DesignerApp.ActiveUndoManager?.Process();

            // Selects the column now at the deleted position, or the new last column when the last
            // one was removed. For example, deleting index 2 of 3 leaves 2 columns and selects
            // index 1.
            var newSelectedIndex = Math.Min(parent.Columns.Count - 1, index);
            if (newSelectedIndex < 0)
            {
                MainControlManager.Property?.Reset();
                return;
            }
            else
            {
                MainControlManager.Property?.SelectVisualTree(parent.Columns[newSelectedIndex], null);
            }
        }
        
        public override DesignerViewModel Designer { get; }

        public override ModuleDesign Design { get; }

        public override MainControlManager MainControlManager { get; }

        public override object SourceObject { get { return _gridColumn; } }

        /// <summary>
        /// Unlike DeleteCommand, this is recomputed from the current row on every read.
        /// </summary>
        public override bool CanDelete { get { return FindParentRow()?.Columns.Count > 1; } }

        public ReactiveCommand DeleteCommand { get; private init; }

        internal int Index
        {
            get
            {
                return FindParentRow()?.Columns.IndexOf(_gridColumn) ?? -1;
            }
        }

        public void PasteFromClipboard()
        {
            // Pasting only fills a column that has no layout yet.
            if (_gridColumn.Layout != null)
            {
                //空のときのみ上書き
                return;
            }

            var layoutFormat = "Codeer.LowCode.Blazor.Property.GridLayout.Move";
            // Formats are tried in order: a copied grid layout first, then a copied search grid
            // layout. Only when neither is present is a field built from the clipboard.
            if (Clipboard.ContainsData(layoutFormat))
            {
                if (Clipboard.GetData(layoutFormat) is not string data) return;
                var layoutData = JsonConverterEx.DeserializeObject<GridLayoutDesign>(data);
                _gridColumn.Layout = layoutData;
            }
            else if (Clipboard.ContainsData("Codeer.LowCode.Blazor.Property.SearchGridLayout.Move"))
            {
                if (Clipboard.GetData("Codeer.LowCode.Blazor.Property.SearchGridLayout.Move") is not string data) return;
                var layoutData = JsonConverterEx.DeserializeObject<SearchGridLayoutDesign>(data);
                _gridColumn.Layout = layoutData;
            }
            else
            {
                //フィールドからレイアウト作成
                FieldClipboardData? clip = MainControlManager.CreateFieldFromClipboard(ModuleName);
                if (clip?.FieldDesign == null) return;
                // A field without its own layout gets a new FieldLayoutDesign named after the
                // field, and the property pane then switches to that field.
                _gridColumn.Layout = clip.FieldLayout ??
                    new FieldLayoutDesign(clip.FieldDesign.Name);
                MainControlManager.Property!.SetFieldProperty(ModuleName, clip.FieldDesign.Name, ModuleWindowType);
            }

            DesignerApp.ActiveUndoManager?.Process();
            MainControlManager.UpdateState(Design.Name);
        }
    }
}
