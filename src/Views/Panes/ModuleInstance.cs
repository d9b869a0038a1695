/*
 * Bundles what a module editor window works with: the designer view model, the control manager,
 * the module design being edited and which window type is shown. The root grid and list layouts
 * start null and can be assigned later.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
	internal class ModuleInstance
	{
		public DesignerViewModel Designer { get; }
		public MainControlManager MainControlManager { get; }

		public ModuleDesign ModuleDesign { get; }

		public ModuleWindowType ModuleWindowType { get; set; }
		public GridLayoutDesign? RootGrid { get; set; }

		public ListLayoutDesign? RootList { get; set; }

		public ModuleInstance(DesignerViewModel designer, MainControlManager mainControlManager , ModuleDesign moduleDesign, ModuleWindowType type)
		{
			Designer = designer;
			MainControlManager = mainControlManager;
			ModuleDesign = moduleDesign;
			ModuleWindowType = type;
		}
	}
}
