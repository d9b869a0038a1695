/*
 * Provides an attached bool property that, when set to true on a ComboBox, hooks DropDownOpened so
 * each opening refreshes the ItemsSource binding from its source; setting it back to false unhooks
 * the handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Codeer.LowCode.Blazor.Designer.Extensions
{
	internal class ComboBoxExtension
	{
		public static readonly DependencyProperty InvalidateItemsSourceOnOpeningProperty =
		DependencyProperty.RegisterAttached(
			"InvalidateItemsSourceOnOpening",
			typeof(bool),
			typeof(ComboBoxExtension),
			new PropertyMetadata(false, OnInvalidateItemsSourceOnOpeningChanged));

		private static void OnInvalidateItemsSourceOnOpeningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is not ComboBox comboBox)
				return;

			// The callback runs only when the value actually changes, so repeated true assignments
			// do not subscribe the handler twice.
			if ((bool)e.NewValue)
			{
				comboBox.DropDownOpened += OnDropDownOpened;
			}
			else
			{
				comboBox.DropDownOpened -= OnDropDownOpened;
			}
		}
		private static void OnDropDownOpened(object? sender, EventArgs e)
		{
			if (sender is not ComboBox comboBox)
				return;

			BindingExpression? bindingExpression = comboBox.GetBindingExpression(ComboBox.ItemsSourceProperty);
			// The expression is null when ItemsSource has no binding, and then opening changes
			// nothing.
			bindingExpression?.UpdateTarget();
		}

		// AttachedPropertyのsetter
		internal static void SetInvalidateItemsSourceOnOpening(DependencyObject element, bool value)
		{
			element.SetValue(InvalidateItemsSourceOnOpeningProperty, value);
		}
		// AttachedPropertyのgetter
		internal static bool GetInvalidateItemsSourceOnOpening(DependencyObject element)
		{
			return (bool)element.GetValue(InvalidateItemsSourceOnOpeningProperty);
		}
	}
}
