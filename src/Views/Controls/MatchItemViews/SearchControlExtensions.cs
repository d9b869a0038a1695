/*
 * Whenever a search control's DataContext changes to condition data, replaces its inner content's
 * DataContext with a view model built from that data. SearchControlConverter assigns such a
 * DataContext.
 */
namespace Codeer.LowCode.Blazor.Designer.Views.Controls.MatchItemViews;
using System;
using System.Windows;
using System.Windows.Controls;
using Codeer.LowCode.Blazor.Designer.Match;

internal static class SearchControlExtensions
{
    /// <summary>
    /// DataContextに設定されたIMatchConditionDataからViewModelを作り、中身のDataContextにする
    /// </summary>
    public static void UseViewModel(this UserControl control, Func<IMatchConditionData, object> create)
    {
        // Only changes after this call are observed, so it must run before the DataContext is set.
        // If Content is not yet a FrameworkElement when the event fires, nothing is assigned.
        control.DataContextChanged += (_, e) =>
        {
            if (e.NewValue is IMatchConditionData data && control.Content is FrameworkElement content)
            {
                content.DataContext = create(data);
            }
        };
    }
}
