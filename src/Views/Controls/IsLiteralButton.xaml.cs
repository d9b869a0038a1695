/*
 * A button whose click inverts a bindable boolean IsLiteral dependency property, which starts as
 * false, so XAML bindings can read and set the literal state.
 */
using System.Windows;
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls
{
    internal partial class IsLiteralButton
    {
        public static readonly DependencyProperty IsLiteralProperty = DependencyProperty.Register(nameof(IsLiteral), typeof(bool), typeof(IsLiteralButton), new PropertyMetadata(false));

        public bool IsLiteral
        {
            get => (bool)GetValue(IsLiteralProperty);
            set => SetValue(IsLiteralProperty, value);
        }

        public IsLiteralButton()
        {
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Each click flips the value: false becomes true, and true becomes false.
            IsLiteral = !IsLiteral;
        }
    }
}
