/*
 * Modal dialog for entering a name, centred on its owner. NameText reads and writes the text box
 * directly; the only handler here, for OK, sets DialogResult to true.
 */
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    /// <summary>
    /// NameInputDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class NameInputDialog
    {
        /// <summary>
        /// 名前文字列
        /// </summary>
        public string NameText
        {
            get => _name.Text;
            set => _name.Text = value;
        }

        public NameInputDialog()
        {
            InitializeComponent();
            // CenterOwner takes effect only if the caller sets Owner before showing the dialog.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
