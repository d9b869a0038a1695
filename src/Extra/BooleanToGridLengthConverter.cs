/*
 * Converts a bool into a grid row or column size: true takes one star share of the remaining
 * space, while false or a non-bool gives zero; converting back returns null.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Codeer.LowCode.Blazor.Designer.Extra
{
	public class BooleanToGridLengthConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool boolValue)
				return boolValue ? new GridLength(1, GridUnitType.Star) : new GridLength(0);

			return new GridLength(0); // 非対応の場合はデフォルト値を返す
		}

		public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
