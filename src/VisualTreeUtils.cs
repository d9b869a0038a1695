using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// VisualTreeのユーティリティ
    /// </summary>
    internal static class VisualTreeUtils
    {
        /// <summary>
        /// ビジュアルの子要素を探す
        /// </summary>
        /// <typeparam name="T">子要素の型</typeparam>
        /// <param name="visual">ビジュアル</param>
        /// <returns>子要素</returns>
        internal static T? FindVisualChild<T>(this Visual visual) where T : Visual
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                var child = (Visual)VisualTreeHelper.GetChild(visual, i);
                if (child is T result)
                {
                    return result;
                }

                var ret = FindVisualChild<T>(child);
                if (ret != null)
                {
                    return ret;
                }
            }

            return default;
        }

        internal static void BlockSelectedItemChangedAfterHorizontalScroll(this TreeView tree)
        {
            var scrollViewer = tree.FindVisualChild<ScrollViewer>();
            if (scrollViewer == null) return;

            var horizontalOffset = scrollViewer.HorizontalOffset;

            scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;

            void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
            {
                scrollViewer.ScrollToHorizontalOffset(horizontalOffset);
                scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
            }
        }
    }
}
