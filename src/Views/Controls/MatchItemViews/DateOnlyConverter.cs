/*
 * Converts between DateOnly and DateTime in WPF bindings, so a control that works in DateTime can
 * edit a DateOnly value. Any other input, including null, converts to null.
 */
namespace Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews;
using System;
using System.Globalization;
using System.Windows.Data;
internal class DateOnlyConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not DateOnly dateOnly)
        {
            return null;
        }
        // The result is midnight of that day with Kind left Unspecified.
        return new DateTime(dateOnly.Year, dateOnly.Month, dateOnly.Day);
    }
    public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not DateTime dateTime)
        {
            return null;
        }
        // The time of day is dropped, so 14:30 on a given day converts back to that day alone.
        return new DateOnly(dateTime.Year, dateTime.Month, dateTime.Day);
    }
}
