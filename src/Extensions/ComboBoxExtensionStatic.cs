/*
 * Adds a ComboBox helper that selects all text in its inner TextBox, doing nothing if none is
 * found.
 */
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Extensions
{
	internal static class ComboBoxExtensionStatic
	{
		internal static void SelectAllText(this ComboBox comboBox)
		{
			TextBox? textBox = comboBox.FindVisualChild<TextBox>();

			if (textBox == null)
				return;

			textBox.SelectAll();
		}
	}
}
