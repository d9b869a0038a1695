/*
 * Binds the shared grid layout designer to a module's search layouts. It fixes the window type to
 * the search layout and reads and sets the active search layout through MainControlManager. It
 * also lists the module's search layout names for the selector and registers in
 * MainControlManager's search layout designer registry. When the active layout's Layout is not a
 * GridLayoutDesign, the grid root is null and only the selectors are drawn.
 */
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.Components
{
    /// <summary>
    /// 検索レイアウトのデザイン面
    /// </summary>
    public class SearchLayoutDesigner : LayoutRootDesignerBase
    {
        public SearchLayoutDesigner() : base(ModuleWindowType.SearchLayout) { }

        /// <summary>
        /// 編集中のレイアウト
        /// </summary>
        public SearchLayoutDesign? ActiveLayout => MainControlManager.GetActiveSearchLayout(ModuleName);

        public override void SetActiveLayout(string layoutName) => MainControlManager.SetActiveSearchLayout(ModuleName, layoutName);

        private protected override string? ActiveLayoutName => MainControlManager.GetActiveSearchLayoutName(ModuleName);

        private protected override object? ActiveLayoutObject => ActiveLayout;

        private protected override GridLayoutDesign? RootLayout => ActiveLayout?.Layout as GridLayoutDesign;

        private protected override IEnumerable<string> GetLayoutNames(ModuleDesign module) => module.SearchLayouts.Keys;

        private protected override System.Collections.IDictionary Designers => MainControlManager.SearchLayoutDesigners;
    }
}
