/*
 * Presents a multi-selection as one property sheet. The constructor takes the designer, design,
 * control manager and window type from the module instance, then builds property items from the
 * MultiFieldItem, with the scope chosen for that window type. UpdateProperty refreshes one item
 * after a change: nullable-double items re-read their value, border-style items refresh
 * themselves, and other kinds are left unchanged.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    /// <summary>
    /// 複数選択のビューモデル (共通のプロパティを全要素へ書き込む)
    /// </summary>
    internal class MultiFieldPropertyViewModel : AbstractPropertyControlViewModel
    {
        private readonly MultiFieldItem _item;

        public MultiFieldPropertyViewModel(MultiFieldItem item, ModuleInstance moduleInstance)
        {
            _item = item;
            Designer = moduleInstance.Designer;
            Design = moduleInstance.ModuleDesign;
            MainControlManager = moduleInstance.MainControlManager;
            ModuleWindowType = moduleInstance.ModuleWindowType;
            // ModuleWindowType must already be assigned here, because the property scope is
            // derived from it.
            PropertyItems.Value = PropertyMapper.GeneratePropertiesUnsafe(this, _item, FieldPropertyViewModel.GetScope(ModuleWindowType));
        }

        public override DesignerViewModel Designer { get; }
        public override ModuleDesign Design { get; }
        public override MainControlManager MainControlManager { get; }
        public override object SourceObject => _item;

        public override void UpdateProperty(string name)
        {
            switch (GetPropertyItem<PropertyItemBase>(name))
            {
                case NullableDoublePropertyItem item:
                    // Reading through the PropertyInfo picks up values computed from the current
                    // selection. Top and Left, for example, are minima over the selected canvas
                    // elements.
                    item.Value.Value = (double?)item.PropertyInfo.GetValue(_item);
                    break;
                case BorderStylePropertyItem item:
                    item.UpdateProperty();
                    break;
            }
        }
    }
}
