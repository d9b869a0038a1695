/*
 * License activation window for the designer. Open checks whether a license is installed and opens
 * either this window or the deactivation window, relaunching elevated through RunasTrampoline when
 * the process is not running as administrator. Activation works online, by calling the license
 * server and storing the signed result, or offline, by copying a request to the clipboard and
 * later importing the pasted response. Every successful path stores the license, refreshes the
 * app's license status and closes the window.
 */
using Codeer.LowCode.Blazor.Designer.Models;
using Codeer.LowCode.Blazor.Designer.Properties;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Licensing;
using System;
using System.Security.Principal;
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    /// <summary>
    /// Interaction logic for RegisterLicense.xaml
    /// </summary>
    public partial class RegisterLicense
    {
        /// <summary>
        /// Trimmed so that stray whitespace from a pasted key is not sent or stored.
        /// </summary>
        private string LicenseKeyString => LicenseKey.Text.Trim();

        public RegisterLicense()
        {
            InitializeComponent();
        }

        /// <summary>
        /// First step of offline activation: builds a request from this machine's unique id, the
        /// key and the comment, and puts it on the clipboard; nothing is stored locally.
        /// </summary>
        private void CreateRegistrationData(object sender, RoutedEventArgs e)
        {
            try
            {
                Clipboard.SetText(LicenseLogic.CreateActivationRequestString(LocalLicenseManager.GetUniqueId(), LicenseKeyString, Comment.Text));
                MessageWindow.Show(Properties.Resources.LicenseManager_CreateRegistrationData_Registration_data_has_been_copied_to_the_clipboard_);

            }
            catch (Exception ex)
            {
                MessageWindow.Show(Properties.Resources.LicenseManager_Register_Failed_to_activate_your_license + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// async void event handler: every failure, including one from the awaited server call,
        /// must be caught here or it would escape to the dispatcher.
        /// </summary>
        private async void Register(object sender, RoutedEventArgs e)
        {
            try
            {
                var info = await new LicenseClient(HttpClientManager.HttpClient).Activate(LocalLicenseManager.GetUniqueId(), LicenseKeyString, Comment.Text);
                // The key is stored as typed, together with the type, expiry and signature
                // returned by the server.
                LocalLicenseManager.StoreLicense(LicenseKeyString, info.LicenseType, info.ExpireDate, info.Signature);
                MessageWindow.Show(Properties.Resources.LicenseManager_Register_Your_license_has_been_activated_);
                DesignerApp.UpdateLicenseStatus();
                Close();
            }
            catch (Exception ex)
            {
                MessageWindow.Show(Properties.Resources.LicenseManager_Register_Failed_to_activate_your_license + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Second step of offline activation: the pasted response is checked against this machine's
        /// unique id, and the key stored comes from that response rather than from the key box.
        /// </summary>
        private void Import(object sender, RoutedEventArgs e)
        {
            try
            {
                var info = LicenseLogic.CheckActivateResultString(LocalLicenseManager.GetUniqueId(), License.Text);
                LocalLicenseManager.StoreLicense(info.LicenseKey, info.LicenseType, info.ExpireDate, info.Signature);
                MessageWindow.Show(Properties.Resources.LicenseManager_Register_Your_license_has_been_activated_);
                DesignerApp.UpdateLicenseStatus();
                Close();
            }
            catch (Exception ex)
            {
                MessageWindow.Show(Properties.Resources.LicenseManager_Register_Failed_to_activate_your_license + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Each size change reapplies WidthAndHeight, so the window goes back to fitting its
        /// content.
        /// </summary>
        private void LicenseManager_OnSizeChanged(object sender, SizeChangedEventArgs e) => SizeToContent = SizeToContent.WidthAndHeight;

        public static void Open() => Open(null);

        /// <summary>
        /// GetInstalledLicense is used only as a probe: if it returns, a license exists and the
        /// unregister window opens; if it throws, the register window opens. The status refresh in
        /// finally runs on both paths.
        /// </summary>
        internal static void Open(Window? owner)
        {
            try
            {
                LocalLicenseManager.GetInstalledLicense();
                OpenUnregisterLicense(owner);
            }
            catch
            {
                OpenRegisterLicense(owner);
            }
            finally
            {
                DesignerApp.UpdateLicenseStatus();
            }
        }

        private static void OpenRegisterLicense(Window? owner)
        {
            if (IsElevated())
            {
                new RegisterLicense { Owner = owner }.ShowDialog();
                return;
            }
            // The elevated copy of the app is started with "//register"; RunasTrampoline adds the
            // owner handle.
            RunasTrampoline.RunAsAdministrator(owner, "//register");
        }
        private static void OpenUnregisterLicense(Window? owner)
        {
            if (IsElevated())
            {
                new UnregisterLicense { Owner = owner }.ShowDialog();
                return;
            }
            RunasTrampoline.RunAsAdministrator(owner, "//unregister");
        }
        /// <summary>
        /// True only when the current Windows identity belongs to the Administrators role.
        /// </summary>
        private static bool IsElevated()
        {
            using (var currentIdentity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(currentIdentity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
