/*
 * Acts as a multi-binding converter that builds the search-value control for a condition. The
 * first bound value must be the condition data. Its field design gives the full name of a control
 * type, which is resolved, instantiated and handed the condition as its DataContext.
 */
namespace Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Codeer.LowCode.Blazor.Designer.Match;
using Codeer.LowCode.Blazor.Utils;

/// <summary>
/// 条件項目(IMatchConditionData)から検索対象フィールドの検索値コントロールを作る。2つ目の値は検索対象の変更通知用
/// </summary>
internal class SearchControlConverter : IMultiValueConverter
{
    public object? Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values[0] is not IMatchConditionData data)
        {
            return null;
        }
        var controlTypeFullName = data.FieldDesign?.GetSearchControlTypeFullName();
        // No control is produced when the field has no search control type or the name does not
        // resolve to a type.
        if (string.IsNullOrEmpty(controlTypeFullName) || TypeFinder.GetType(controlTypeFullName) is not { } type)
        {
            return null;
        }
        // The cast requires the resolved type to be a FrameworkElement with a public parameterless
        // constructor; otherwise this throws.
        var control = (FrameworkElement)Activator.CreateInstance(type)!;
        control.DataContext = data;
        return control;
    }
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
