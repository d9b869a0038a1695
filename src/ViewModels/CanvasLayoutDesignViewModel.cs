/*
 * Lets the designer edit and delete a canvas layout placed in a grid column. The constructor
 * builds its Layout-scope property items and wires DeleteCommand to Delete. Delete locates the
 * layout through the document outline of the root grid and detaches it from its parent column. It
 * then refreshes the designer state, resets the property pane and records the change with the
 * active undo manager, in that order.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.PropertyItems;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// Canvasレイアウトのビューモデル
    /// </summary>
    internal class CanvasLayoutDesignViewModel : AbstractPropertyControlViewModel
    {
        private readonly CanvasLayoutDesign _canvasLayoutDesign;
        private readonly GridLayoutDesign _rootGrid;
        public ReactiveCommand DeleteCommand { get; } = new();

        public CanvasLayoutDesignViewModel(CanvasLayoutDesign canvasLayoutDesign, Views.Panes.ModuleInstance moduleInstance)
        {
            _canvasLayoutDesign = canvasLayoutDesign;
            _rootGrid = moduleInstance.RootGrid;
            Designer = moduleInstance.Designer;
            Design = moduleInstance.ModuleDesign;
            MainControlManager = moduleInstance.MainControlManager;
            ModuleWindowType = moduleInstance.ModuleWindowType;

            PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _canvasLayoutDesign, DesignerScope.Layout);
            DeleteCommand.Subscribe(Delete);
        }

        public override void Delete()
        {

            // The outline is the path of elements from the root grid down to this canvas layout.
            // The entry at [^2] is therefore the element directly above it.
            var outline = DocumentOutlineVisitor.GetDocumentOutline(Design, _rootGrid, _canvasLayoutDesign);
            GridColumn? target = outline[^2] as GridColumn;
            // Only a canvas layout whose direct parent is a GridColumn can be removed. Otherwise
            // nothing changes and no undo step is recorded.
            if (target == null) return;
            target.Layout = null;

            MainControlManager.UpdateState(Design.Name);
            MainControlManager.Property?.Reset();

            // The undo step is recorded only after the model and views have been updated.
            DesignerApp.ActiveUndoManager?.Process();
        }

        public override DesignerViewModel Designer { get; }
        public override ModuleDesign Design { get; }
        public override MainControlManager MainControlManager { get; }
        public override object SourceObject => _canvasLayoutDesign;
        public override bool CanDelete { get => true; }
    }
}
