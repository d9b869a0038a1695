/*
 * Replacement for the system message box, owned by the main window. Show maps the requested button
 * set onto visibility flags in an anonymous data context, blocks until a button closes the window,
 * then hands focus back to the main window. Each button handler stores its result before closing,
 * so Show can read it once ShowDialog returns.
 */
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow
    {
        /// <summary>
        /// Stays at its default, MessageBoxResult.None, if the window is closed without pressing a
        /// button.
        /// </summary>
        public MessageBoxResult MessageBoxResult { get; set; }

        public MessageWindow()
        {
            InitializeComponent();
        }

        private void OkClick(object sender, RoutedEventArgs e)
            => Close(MessageBoxResult.OK);

        private void CancelClick(object sender, RoutedEventArgs e)
            => Close(MessageBoxResult.Cancel);

        private void YesClick(object sender, RoutedEventArgs e)
            => Close(MessageBoxResult.Yes);

        private void NoClick(object sender, RoutedEventArgs e)
            => Close(MessageBoxResult.No);

        /// <summary>
        /// The result is stored before Close, because Show reads it as soon as ShowDialog returns.
        /// </summary>
        private void Close(MessageBoxResult result)
        {
            MessageBoxResult = result;
            Close();
        }

        public static MessageBoxResult Show(string message, string title = "", MessageBoxButton buttons = MessageBoxButton.OK)
        {
            // Button flags: OK shows only OK; OKCancel shows OK and Cancel; YesNo shows Yes and
            // No; YesNoCancel shows Yes, No and Cancel.
            var view = new MessageWindow { Title = title,DataContext=new { Message = message, IsCancelButtonVisible = buttons == MessageBoxButton.OKCancel || buttons == MessageBoxButton.YesNoCancel, IsNoButtonVisible = buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel, IsOkButtonVisible = buttons == MessageBoxButton.OK || buttons == MessageBoxButton.OKCancel, IsYesButtonVisible = buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel }, Owner=App.Current.MainWindow};
            view.ShowDialog();
            // Activate and Focus run after the modal dialog has closed and return focus to the
            // main window.
            Application.Current.MainWindow?.Activate();
            Application.Current.MainWindow?.Focus();
            return view.MessageBoxResult;
        }
    }
}
