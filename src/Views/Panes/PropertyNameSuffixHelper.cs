/*
 * Value converter that appends the binding's converter parameter to a string value, e.g. "Name"
 * with "Width" gives "NameWidth"; non-string values pass through unchanged and converting back
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
	/// <summary>
	/// プロパティ名に名前を付与して代入する
	/// </summary>
	internal class PropertyNameSuffixHelper : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is not string backName) return value;
			return backName + parameter?.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
