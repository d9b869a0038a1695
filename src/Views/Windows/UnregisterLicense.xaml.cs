/*
 * License deactivation window for the designer. On load it shows the installed key and expiry
 * date. Online deactivation asks the license server and removes the local license only if the
 * server confirms. Offline deactivation saves a request to a file and the clipboard, and then
 * removes the local license.
 */
using Codeer.LowCode.Blazor.Designer.Models;
using Codeer.LowCode.Blazor.Designer.Properties;
using Codeer.LowCode.Blazor.Licensing;
using Microsoft.Win32;
using System.IO;
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    /// <summary>
    /// Interaction logic for UnregisterLicense.xaml
    /// </summary>
    public partial class UnregisterLicense
    {
        public UnregisterLicense()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Errors are swallowed, so if no license can be read, both boxes stay empty.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var info = LocalLicenseManager.GetInstalledLicense();
                LicenseKey.Text = info.LicenseKey;
                // The Comment box displays the expiry date here, not a comment.
                Comment.Text = info.ExpireDate;
            }
            catch { }
        }

        private async void Unregister(object sender, RoutedEventArgs e)
        {
            try
            {
                var result = await new LicenseClient(HttpClientManager.HttpClient).Deactivate(LocalLicenseManager.GetUniqueId(), LocalLicenseManager.GetInstalledLicense());
                // When the server returns false, nothing is removed, no message appears and the
                // window stays open.
                if (result)
                {
                    LocalLicenseManager.RemoveLicense();
                    MessageWindow.Show(Properties.Resources.LicenseManager_Deactivate_Your_license_has_been_deactivated_);
                    DesignerApp.UpdateLicenseStatus();
                    Close();
                }
            }
            catch
            {
                MessageWindow.Show(Properties.Resources.LicenseManager_Deactivate_Failed_to_deactivate_your_license);
            }
        }

        public void CreateUnregistrationData(object sender, RoutedEventArgs e)
        {
            try
            {
                var info = LocalLicenseManager.GetInstalledLicense();
                var text = LicenseLogic.CreateDeactivationRequestString(LocalLicenseManager.GetUniqueId(), info);
                var saveFileDialog = new SaveFileDialog { FileName = "deactivation.txt", Filter = "Text files (*.txt)|*.txt" };
                // Cancelling the save dialog returns before anything is written or removed.
                if (saveFileDialog.ShowDialog() != true) return;
                File.WriteAllText(saveFileDialog.FileName, text);
                Clipboard.SetText(text);
                // Removal comes after the file write and clipboard copy, so if either of those
                // throws, the license stays installed.
                LocalLicenseManager.RemoveLicense();
                MessageWindow.Show(Properties.Resources.LicenseManager_OfflineDeactivation_Deactivation_data_has_been_copied_to_the_clipboard_);
                DesignerApp.UpdateLicenseStatus();
                Close();
            }
            catch
            {
                MessageWindow.Show(Properties.Resources.LicenseManager_Deactivate_Failed_to_deactivate_your_license);
            }
        }

        private void LicenseManager_OnSizeChanged(object sender, SizeChangedEventArgs e) => SizeToContent = SizeToContent.WidthAndHeight;
    }
}
