/*
 * Shows one of two elements depending on a boolean. When True, False or Binding changes, the
 * static callback passes the change to the instance method, which sets Content to True when
 * Binding is true and to False otherwise. The defaults are null for both elements and false for
 * Binding, so an unset control shows nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views
{
    class When : ContentControl
    {
        /// <summary>
        /// All three properties share the same change callback, so swapping the element of the
        /// shown branch updates Content at once.
        /// </summary>
        public static readonly DependencyProperty TrueProperty = DependencyProperty.Register(
            nameof(True), typeof(FrameworkElement), typeof(When), new PropertyMetadata(null, new PropertyChangedCallback(Evaluate)));

        public static readonly DependencyProperty FalseProperty = DependencyProperty.Register(
            nameof(False), typeof(FrameworkElement), typeof(When), new PropertyMetadata(null, new PropertyChangedCallback(Evaluate)));

        public static readonly DependencyProperty BindingProperty = DependencyProperty.Register(
            nameof(Binding), typeof(bool), typeof(When), new PropertyMetadata(false, new PropertyChangedCallback(Evaluate)));

        public FrameworkElement True
        {
            get { return (FrameworkElement)GetValue(TrueProperty); }
            set { SetValue(TrueProperty, value); }
        }

        public FrameworkElement False
        {
            get { return (FrameworkElement)GetValue(FalseProperty); }
            set { SetValue(FalseProperty, value); }
        }

        public bool Binding
        {
            get { return (bool)GetValue(BindingProperty); }
            set { SetValue(BindingProperty, value); }
        }

        static void Evaluate(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ((When)dependencyObject).Evaluate();
        }

        void Evaluate()
        {
            // Example: Binding false with False unset gives Content null, an empty control.
            Content = Binding ? True : False;
        }
    }
}
