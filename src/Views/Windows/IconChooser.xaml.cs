/*
 * Dialog that hosts a Blazor IconChooserView and hands it a HostInterface, through which the view
 * reports the current icon and can close the dialog with a pick. IconString reads the last value
 * the view reported, and both the OK button and Select end the dialog with DialogResult true.
 * Create is the only way to build one and sets its owner.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    /// <summary>
    /// アイコン選択ダイアログ
    /// </summary>
    public partial class IconChooser : MetroWindow
    {
        private readonly HostInterface _host;

        /// <summary>
        /// 選択されたアイコン
        /// </summary>
        public string IconString => _host.Value;

        private IconChooser(string icon)
        {
            _host = new HostInterface(this, icon);
            InitializeComponent();
            // Set after InitializeComponent, since the web view element exists only then; the
            // first root component receives the host under the parameter named HostInterface.
            BlazorWebViewElement.RootComponents[0].Parameters = new Dictionary<string, object?> { { nameof(IconChooserView.HostInterface), _host } };
        }

        public static IconChooser Create(Window owner, string icon) => new(icon) { Owner = owner };

        private void OkClick(object sender, RoutedEventArgs e) => DialogResult = true;

        /// <summary>
        /// IconChooserViewとのやり取り
        /// </summary>
        public class HostInterface
        {
            private readonly IconChooser _window;

            internal HostInterface(IconChooser window, string value)
            {
                _window = window;
                Value = value;
            }

            /// <summary>
            /// 選択中のアイコン
            /// </summary>
            public string Value { get; private set; }

            /// <summary>
            /// Records the icon without closing the dialog.
            /// </summary>
            public void ValueChanged(string icon) => Value = icon;

            /// <summary>
            /// 選択して閉じる
            /// </summary>
            public void Select(string icon)
            {
                Value = icon;
                // Queued on the window's dispatcher, so the dialog result is set on the UI thread
                // whatever thread the view calls from.
                _window.Dispatcher.InvokeAsync(() => { _window.DialogResult = true; });
            }
        }
    }
}
