/*
 * Property pane view model for one field. It copies the designer, module design, manager and
 * window type from the module instance and builds the field's property items once, in the
 * constructor, filtered by the scope of the screen being edited.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// フィールドのビューモデル
    /// </summary>
    internal class FieldPropertyViewModel : AbstractPropertyControlViewModel
    {
        private readonly FieldDesignBase _field;

        public FieldPropertyViewModel(FieldDesignBase field, ModuleInstance moduleInstance)
        {
            _field = field;
            Designer = moduleInstance.Designer;
            Design = moduleInstance.ModuleDesign;
            MainControlManager = moduleInstance.MainControlManager;
            ModuleWindowType = moduleInstance.ModuleWindowType;
            // GetScope reads ModuleWindowType, which is assigned just above. In the search layout,
            // only properties scoped to search parts or to all screens are listed, and the list
            // layout likewise narrows to list elements.
            PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _field, GetScope(ModuleWindowType));
        }

        public override DesignerViewModel Designer { get; }
        public override ModuleDesign Design { get; }
        public override MainControlManager MainControlManager { get; }
        public override object SourceObject => _field;

        /// <summary>
        /// 編集している画面の範囲
        /// </summary>
        internal static DesignerScope GetScope(ModuleWindowType type) => type switch
        {
            ModuleWindowType.SearchLayout => DesignerScope.SearchParts,
            ModuleWindowType.ListLayout => DesignerScope.ListElement,
            _ => DesignerScope.All,
        };
    }
}
