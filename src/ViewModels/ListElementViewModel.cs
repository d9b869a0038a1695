/*
 * Wraps a list element so the designer can edit it as a set of properties. The constructor takes
 * the designer, module design, control manager and window type from the module instance, then
 * builds property items from the element. UpdateProperty pushes a changed element value back into
 * its property item, and only for Width. PasteFromClipboard binds a field from the clipboard to an
 * element that has none, then records an undo step and refreshes the designer state and the
 * property pane.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.PropertyItems;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// ListElementViewModel
    /// </summary>
    internal class ListElementViewModel : AbstractPropertyControlViewModel
    {
        private readonly ListElement _listElement;

        public ListElementViewModel(ListElement listElement, ModuleInstance moduleInstance)
        {
            _listElement = listElement;
            Designer = moduleInstance.Designer;
            Design = moduleInstance.ModuleDesign;
            MainControlManager = moduleInstance.MainControlManager;
            ModuleWindowType = moduleInstance.ModuleWindowType;
            // Property items are built last, after the values they may read through this are set.
            PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _listElement);
        }

        public override void UpdateProperty(string name)
        {
            // Any name other than Width is ignored.
            switch (name)
            {
                case nameof(_listElement.Width):
                    // If no nullable double item has that name, nothing is updated.
                    if (GetPropertyItem<NullableDoublePropertyItem>(name) is not NullableDoublePropertyItem item)
                    {
                        return;
                    }
                    item.Value.Value = _listElement.Width;
                    return;
            }
        }

        public override DesignerViewModel Designer { get; }
        public override ModuleDesign Design { get; }
        public override MainControlManager MainControlManager { get; }
        public override object SourceObject => _listElement;
        public void PasteFromClipboard()
        {
            // A paste only fills an element that has no field yet; an element that already has a
            // field name is left unchanged.
            if (!string.IsNullOrEmpty(_listElement.FieldName))
            {
                return;
            }

            FieldClipboardData clip = MainControlManager.CreateFieldFromClipboard(ModuleName);
            // Missing clipboard data, or data without a field design, ends the paste with nothing
            // changed.
            if (clip?.FieldDesign == null)
            {
                return;
            }

            _listElement.FieldName = clip.FieldDesign.Name;
            // Other element settings are copied only when the clipboard holds a list element.
            if (clip.ListElement != null)
            {
                _listElement.SetData(clip.ListElement);
            }

            // The undo step is recorded after the element changes, and before the state and the
            // property pane are refreshed for the new field.
            DesignerApp.ActiveUndoManager?.Process();
            MainControlManager.UpdateState(Design.Name);
            MainControlManager.Property.SetFieldProperty(ModuleName, clip.FieldDesign.Name, ModuleWindowType);
        }
    }
}
