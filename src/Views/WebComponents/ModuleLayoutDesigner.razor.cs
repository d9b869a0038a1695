/*
 * Fills in the hooks of LayoutRootDesignerBase for a module's detail layouts. The active layout
 * name and object come from MainControlManager per module name, the selectable names are the keys
 * of the module's DetailLayouts, and the instances are kept in the manager's ModuleLayoutDesigners
 * dictionary.
 */
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.Components
{
    /// <summary>
    /// 詳細レイアウトのデザイン面
    /// </summary>
    public class ModuleLayoutDesigner : LayoutRootDesignerBase
    {
        public ModuleLayoutDesigner() : base(ModuleWindowType.ModuleLayout) { }

        /// <summary>
        /// 編集中のレイアウト
        /// </summary>
        public DetailLayoutDesign? ActiveLayout => MainControlManager.GetActiveDetailLayout(ModuleName);

        public override void SetActiveLayout(string layoutName) => MainControlManager.SetActiveDetailLayout(ModuleName, layoutName);

        private protected override string? ActiveLayoutName => MainControlManager.GetActiveDetailLayoutName(ModuleName);

        private protected override object? ActiveLayoutObject => ActiveLayout;

        /// <summary>
        /// Null when no layout is active or when its root is not a grid.
        /// </summary>
        private protected override GridLayoutDesign? RootLayout => ActiveLayout?.Layout as GridLayoutDesign;

        private protected override IEnumerable<string> GetLayoutNames(ModuleDesign module) => module.DetailLayouts.Keys;

        private protected override System.Collections.IDictionary Designers => MainControlManager.ModuleLayoutDesigners;
    }
}
