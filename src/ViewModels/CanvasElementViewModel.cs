/*
 * Exposes a single canvas element to the designer's property editing. The constructor copies
 * shared services from the module instance and generates the Layout-scope property items for the
 * element. UpdateProperty then copies the element's current position or size back into the
 * matching item by name, so the editor shows values changed outside it.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    internal class CanvasElementViewModel : AbstractPropertyControlViewModel
    {
        private readonly CanvasElement _canvasElement;
        private readonly Views.Panes.ModuleInstance _moduleInstance;

        public CanvasElementViewModel(CanvasElement canvasElement, Views.Panes.ModuleInstance moduleInstance)
        {
            _canvasElement = canvasElement;
            _moduleInstance = moduleInstance;
            Designer = moduleInstance.Designer;
            Design = moduleInstance.ModuleDesign;
            MainControlManager = moduleInstance.MainControlManager;
            ModuleWindowType = moduleInstance.ModuleWindowType;

            // The items are built from the canvas element in the Layout scope. UpdateProperty
            // later finds them by property name.
            PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _canvasElement, DesignerScope.Layout);
        }

        public override DesignerViewModel Designer { get; }
        public override ModuleDesign Design { get; }
        public override MainControlManager MainControlManager { get; }
        public override object SourceObject { get => _canvasElement; }

        /// <summary>
        /// Only Width, Height, Top and Left are handled, by comparing against their nameof strings.
        /// Any other name does nothing. For example, UpdateProperty("Top") finds the
        /// nullable-double item named Top and sets its value to _canvasElement.Top, so a null Top
        /// shows as an empty value. If no such item exists, the method returns early.
        /// </summary>
        public override void UpdateProperty(string name)
        {
            if (name == nameof(_canvasElement.Width))
            {
                NullableDoublePropertyItem? item = GetPropertyItem<NullableDoublePropertyItem>(name);
                if (item == null) return;
                item.Value.Value = _canvasElement.Width;
            }

            if (name == nameof(_canvasElement.Height))
            {
                NullableDoublePropertyItem? item = GetPropertyItem<NullableDoublePropertyItem>(name);
                if (item == null) return;
                item.Value.Value = _canvasElement.Height;
            }

            if (name == nameof(_canvasElement.Top))
            {
                NullableDoublePropertyItem? item = GetPropertyItem<NullableDoublePropertyItem>(name);
                if (item == null) return;
                item.Value.Value = _canvasElement.Top;
            }

            if (name == nameof(_canvasElement.Left))
            {
                NullableDoublePropertyItem? item = GetPropertyItem<NullableDoublePropertyItem>(name);
                if (item == null) return;
                item.Value.Value = _canvasElement.Left;
            }
        }
    }
}
