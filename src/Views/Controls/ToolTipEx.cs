/*
 * Defines two attached string properties that, when set on a ToolTip, build its Content from a
 * text and an optional shortcut label. A change to either property runs the same update, which
 * reads both current values, so they can be set in any order.
 */
using System.Windows;
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls
{
    internal class ToolTipEx
    {
        /// <summary>
        /// Defaults to an empty string, so an unset property reads as empty rather than null.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached(
                "Text", typeof(string), typeof(ToolTipEx), new PropertyMetadata("", TextPropertyChanged));
        public static void SetText(DependencyObject element, string value) => element.SetValue(TextProperty, value);
        public static string GetText(DependencyObject element) => (string)element.GetValue(TextProperty);

        public static readonly DependencyProperty InputGestureTextProperty =
            DependencyProperty.RegisterAttached(
                "InputGestureText", typeof(string), typeof(ToolTipEx), new PropertyMetadata("", InputGestureTextPropertyChanged));
        public static void SetInputGestureText(DependencyObject element, string value) => element.SetValue(InputGestureTextProperty, value);
        public static string GetInputGestureText(DependencyObject element) => (string)element.GetValue(InputGestureTextProperty);

        private static void TextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Update(d);
        }
        private static void InputGestureTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Update(d);
        }

        /// <summary>
        /// Does nothing for elements that are not a ToolTip. For example, Text "Save" with
        /// InputGestureText "Ctrl+S" gives "Save (Ctrl+S)", while an empty or null gesture leaves
        /// just "Save".
        /// </summary>
        private static void Update(DependencyObject d)
        {
            if (!(d is ToolTip tooltip)) return;

            string text = GetText(d);
            string inputGestureText = GetInputGestureText(d);
            tooltip.Content = string.IsNullOrEmpty(inputGestureText) ? text : text + " (" + inputGestureText + ")";
        }
    }
}
