/*
 * Exposes a canvas layout design as a grid row by wrapping it in a row proxy.
 */
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.Extensions
{
	internal static class CanvasLayoutDesignExtension
	{
		internal static GridRow GetPseudoRow(this CanvasLayoutDesign design)
		{
			return new RowProxy(design);
		}

	}
}
