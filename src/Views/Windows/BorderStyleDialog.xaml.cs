/*
 * Modal dialog for editing the designer's shared border thickness and border color. The
 * constructor copies the current DesignerApp values into reactive properties that the window binds
 * to. Edits stay in those properties until OK writes them back to DesignerApp; Cancel discards
 * them. The color button turns the stored color string into RGB for a picker, then stores the
 * chosen color as hex.
 */
using Codeer.LowCode.Blazor.Designer.Interop;
using Codeer.LowCode.Blazor.Utils;
using MahApps.Metro.Controls;
using Reactive.Bindings;
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    /// <summary>
    /// BorderStyleDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class BorderStyleDialog : MetroWindow
    {
        public ReactiveProperty<double> CurrentBorderThickness { get; set; }
        public ReactiveProperty<string> CurrentBorderColor { get; set; }

        public BorderStyleDialog()
        {
            InitializeComponent();
            // Both properties must exist before DataContext is assigned, so the bindings see the
            // seeded values.
            CurrentBorderThickness = new ReactiveProperty<double>(DesignerApp.CurrentBorderThickness);
            CurrentBorderColor = new ReactiveProperty<string>(DesignerApp.CurrentBorderColor);
            DataContext = this;
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // Only this handler copies values back, so Cancel or closing the window leaves
            // DesignerApp unchanged.
            DesignerApp.CurrentBorderThickness = CurrentBorderThickness.Value;
            DesignerApp.CurrentBorderColor = CurrentBorderColor.Value;
            this.DialogResult = true;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ChooseColorClick(object sender, RoutedEventArgs e)
        {
            // The stored color string is parsed into a three-part tuple, and each part is narrowed
            // to a byte to set the picker's starting color.
            var color = Colors.ParseKnownColor(CurrentBorderColor.Value);
            var dialog = new ColorDialog
            {
                Color = System.Windows.Media.Color.FromRgb((byte)color.Item1, (byte)color.Item2, (byte)color.Item3),
            };
            // A picker that returns false or null keeps the current color.
            if (!dialog.ShowDialog().GetValueOrDefault()) return;
            CurrentBorderColor.Value = Colors.ColorToHex(ToRgb(dialog.Color));
        }

        public static void CreateDialog()
        {
            var dialog = new BorderStyleDialog
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            dialog.ShowDialog();
        }

        /// <summary>
        /// Alpha is dropped, so only red, green and blue reach ColorToHex.
        /// </summary>
        internal static (int, int, int) ToRgb(System.Windows.Media.Color color)
            => (color.R, color.G, color.B);
    }
}
