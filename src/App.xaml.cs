/*
 * Starts the designer: builds the service container, stores it on DesignerApp, then either shows
 * only a license register or unregister dialog and exits, or opens the main window. When the
 * process gets //register or //unregister, an optional //owner: argument carries a window handle,
 * so the dialog can be owned by and centered on the window that launched it.
 */
using Codeer.LowCode.Blazor.Designer.RequestImplement;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.Views.Windows;
using Codeer.LowCode.Blazor.RequestInterfaces;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;
using System.Windows.Interop;

namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// デザイナーの起動
    /// </summary>
    public partial class App : Application
    {
        private const string OwnerArgument = "//owner:";

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var services = new ServiceCollection();
            services.AddWpfBlazorWebView();
            services.AddSingleton<DesignerViewModel>();
            services.AddSingleton<MainControlManager>();
            services.AddSingleton<IAppInfoService, DesignDataReferenceService>();
            services.AddSingleton<IModuleDataService, ModuleDataServiceDummy>();
            services.AddSingleton<INavigationService, NavigationServiceDummy>();
            services.AddSingleton<IUIService, UIServiceDummy>();
            services.AddSingleton<ILogger, LoggerDummy>();
            // Set before any window is created, because DesignerApp resolves the view model and
            // manager through this property.
            DesignerApp.ServiceProvider = services.BuildServiceProvider();

            // 管理者として起動し直された時(RunasTrampoline)はライセンスの画面だけを出す
            if (e.Args.Contains("//register") || e.Args.Contains("//unregister"))
            {
                Window license = e.Args.Contains("//register") ? new RegisterLicense() : new UnregisterLicense();
                var owner = e.Args.FirstOrDefault(a => a.StartsWith(OwnerArgument, StringComparison.Ordinal));
                // Example: //owner:1234 gives the handle 1234; a missing or non-numeric value
                // leaves the dialog unowned at its default position.
                if (owner != null && long.TryParse(owner[OwnerArgument.Length..], out var handle))
                {
                    new WindowInteropHelper(license).Owner = new IntPtr(handle);
                    license.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                MainWindow = license;
                license.ShowDialog();
                // Shutdown followed by return keeps the main window from ever being created in
                // this mode.
                Shutdown();
                return;
            }

            MainWindow = new MainWindow();
            MainWindow.Show();
            // Runs after MainWindow is assigned, because UpdateLicenseStatus only acts on the
            // current main window.
            DesignerApp.UpdateLicenseStatus();
        }
    }
}
