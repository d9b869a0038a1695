/*
 * Wraps a field layout design for the designer's property panel and lets it be removed from the
 * module layout. The constructor keeps the root grid, copies the shared designer objects from the
 * module instance, builds the property items and wires DeleteCommand to Delete. Delete clears the
 * field from its grid column and refreshes the designer.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Design;
using Reactive.Bindings;
using System;
using System.Linq;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    internal class FieldLayoutDesignViewModel : AbstractPropertyControlViewModel
    {
        private readonly FieldLayoutDesign _fieldLayoutDesign;
        /// <summary>
        /// Kept so Delete can search from the root grid for the column holding this field.
        /// </summary>
        private readonly GridLayoutDesign _rootGrid;

        public FieldLayoutDesignViewModel(FieldLayoutDesign fieldLayoutDesign, Views.Panes.ModuleInstance moduleInstance)
        {
            _rootGrid = moduleInstance.RootGrid;
            _fieldLayoutDesign = fieldLayoutDesign;

            Designer = moduleInstance.Designer;
            Design = moduleInstance.ModuleDesign;
            MainControlManager = moduleInstance.MainControlManager;
            ModuleWindowType = moduleInstance.ModuleWindowType;
            PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _fieldLayoutDesign, DesignerScope.All);

            DeleteCommand = new ReactiveCommand();
            DeleteCommand.Subscribe(Delete);
        }

        public ReactiveCommand DeleteCommand { get; private init; }

        public override void Delete()
        {
            var parents = DocumentOutlineVisitor.GetDocumentOutline(Design, _rootGrid, _fieldLayoutDesign);
            // The entry before the last is read as the field's direct container; when it is not a
            // GridColumn, nothing is changed.
            if (parents[parents.Count - 2] is not GridColumn parent) return;
            // Clearing the column's Layout detaches the field; the control state, property panel
            // and undo history are then refreshed.
            parent.Layout = null;
            MainControlManager.UpdateState(Design.Name);
            MainControlManager.Property?.Reset();
            DesignerApp.ActiveUndoManager?.Process();
        }
        
        public override DesignerViewModel Designer { get; }

        public override ModuleDesign Design { get; }

        public override MainControlManager MainControlManager { get; }

        public override object SourceObject { get { return _fieldLayoutDesign; } }
    }
}
