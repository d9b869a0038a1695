/*
 * Modal dialog that reports OK or Cancel to its caller through DialogResult; each button handler
 * sets the result and then closes the window.
 */
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    // Interaction logic for MatchConditionDialog.xaml
    internal partial class MatchConditionDialog
    {
        public MatchConditionDialog()
        {
            InitializeComponent();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
