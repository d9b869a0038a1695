/*
 * Wraps a detail layout design so the designer's property panel can edit it. The constructor
 * copies the designer, module design, control manager and window type from the module instance,
 * then builds the property items from the wrapped design with all designer scopes. SourceObject
 * returns the wrapped design.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    internal class DetailLayoutDesignViewModel : AbstractPropertyControlViewModel
    {
        private readonly DetailLayoutDesign _detailLayoutDesign;

        public DetailLayoutDesignViewModel(DetailLayoutDesign detailLayoutDesign, Views.Panes.ModuleInstance moduleInstance)
        {
            _detailLayoutDesign = detailLayoutDesign;

            Designer = moduleInstance.Designer;
            Design = moduleInstance.ModuleDesign;
            MainControlManager = moduleInstance.MainControlManager;
            ModuleWindowType = moduleInstance.ModuleWindowType;
            // Runs last, so Designer, Design and the other members are already set when this view
            // model is passed to the generator.
            PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _detailLayoutDesign, DesignerScope.All);
        }

        public override DesignerViewModel Designer { get; }

        public override ModuleDesign Design { get; }

        public override MainControlManager MainControlManager { get; }

        public override object SourceObject { get { return _detailLayoutDesign; } }
    }
}
