/*
 * When a grid cell enters edit mode, focuses the first ComboBox or TextBox in its editing
 * template, opening the drop-down or selecting all text, then runs the base edit preparation.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Codeer.LowCode.Blazor.Designer.Views.Tabs
{
    public class CustomDataGridTemplateColumn : DataGridTemplateColumn
    {
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            // Both searches cover the whole template, so a ComboBox wins even when a TextBox sits
            // shallower.
            var combo = Find<ComboBox>(editingElement);
            var text = Find<TextBox>(editingElement);
            if (combo is not null)
            {
                combo.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                ((ComboBox)combo).IsDropDownOpen = true;
            }
            else if (text is not null)
            {
                text.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                ((TextBox)text).SelectAll();
            }
            return base.PrepareCellForEdit(editingElement, editingEventArgs);
        }

        /// <summary>
        /// Breadth-first walk that returns the shallowest descendant of type T, or null; the source
        /// itself is never tested.
        /// </summary>
        private FrameworkElement Find<T>(FrameworkElement source)
        {
            var queue = new Queue<FrameworkElement>(new[] { source });

            while (queue.Count > 0)
            {
                var parent = queue.Dequeue();
                if (parent is null) continue;

                var childrenCount = VisualTreeHelper.GetChildrenCount(parent);

                for (int i = 0; i < childrenCount; i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i);

                    // Non-FrameworkElement children are dropped with their whole subtree, since
                    // only FrameworkElements get queued.
                    if (child is not FrameworkElement) continue;

                    if (child is T)
                    {
                        return (FrameworkElement)child;
                    }

                    queue.Enqueue((FrameworkElement)child);
                }
            }
            return null;
        }
    }
}
