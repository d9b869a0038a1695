/*
 * Freezes a Freezable in place and returns that same instance, so it can be used inline.
 */
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.Extensions
{
	internal static class FreezableExtension
	{
		public static T ToFreezed<T>(this T that)
			where T : Freezable
		{
			that.Freeze();
			return that;
		}

	}
}
