/*
 * Wraps a list layout design so the designer can edit it as a set of properties. It takes the
 * designer, module design, control manager and window type from the module instance. It builds the
 * property items from the layout, and it has no update or paste logic of its own.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// ListLayoutDesignViewModel
    /// </summary>
    internal class ListLayoutDesignViewModel : AbstractPropertyControlViewModel
    {
        private readonly ListLayoutDesign _listLayoutDesign;

        public ListLayoutDesignViewModel(ListLayoutDesign listLayoutDesign, ModuleInstance moduleInstance)
        {
            _listLayoutDesign = listLayoutDesign;
            Designer = moduleInstance.Designer;
            Design = moduleInstance.ModuleDesign;
            MainControlManager = moduleInstance.MainControlManager;
            ModuleWindowType = moduleInstance.ModuleWindowType;
            // Property items are built once here; nothing in this class rebuilds or refreshes them
            // later.
            PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _listLayoutDesign);
        }

        public override DesignerViewModel Designer { get; }
        public override ModuleDesign Design { get; }
        public override MainControlManager MainControlManager { get; }
        public override object SourceObject => _listLayoutDesign;
    }
}
