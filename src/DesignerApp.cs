/*
 * Holds designer-wide state as statics: the service provider that App sets at startup, lookups
 * that reach the active undo manager and the current design data through it, the last border
 * thickness and color chosen, plugin provider types and the script type manager. The lookups use
 * null-conditional access, so they yield null instead of throwing when the provider or the service
 * is missing. UpdateLicenseStatus checks the installed license and turns the main window's trial
 * banner on or off.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.Views.Windows;
using Codeer.LowCode.Blazor.Licensing;
using Codeer.LowCode.Blazor.Script;
using Microsoft.Extensions.DependencyInjection;
using System.Globalization;
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// デザイナー全体で共有する状態
    /// </summary>
    public static class DesignerApp
    {
        /// <summary>
        /// サービスプロバイダ(XAMLが読む前にAppが設定する)
        /// </summary>
        public static IServiceProvider ServiceProvider { get; internal set; } = null!;

        /// <summary>
        /// アクティブなドキュメントのUndoマネージャ
        /// </summary>
        public static IUndoManagerInstance? ActiveUndoManager => ServiceProvider?.GetService<MainControlManager>()?.ActiveUndoManager;

        /// <summary>
        /// 枠線ダイアログで最後に選んだ太さ
        /// </summary>
        public static double CurrentBorderThickness { get; set; } = 1;

        /// <summary>
        /// 枠線ダイアログで最後に選んだ色
        /// </summary>
        public static string CurrentBorderColor { get; set; } = "#000000";

        /// <summary>
        /// プラグインが追加する描画プロバイダのコンポーネントの型
        /// </summary>
        public static List<Type> ExternalProviders { get; } = [];

        /// <summary>
        /// 開いているプロジェクトのスクリプトの型情報
        /// </summary>
        public static ScriptRuntimeTypeManager ScriptRuntimeTypeManager { get; } = new(() => ServiceProvider?.GetService<DesignerViewModel>()?.DesignData);

        /// <summary>
        /// 有効なライセンスが無い間、メインウィンドウに試用モードのバナーを出す
        /// </summary>
        public static void UpdateLicenseStatus()
        {
            // Does nothing when there is no application or when the main window is a license
            // dialog, as it is on the register and unregister startup path.
            if (Application.Current?.MainWindow is MainWindow mainWindow) mainWindow.SetTrialMode(!HasValidLicense());
        }

        /// <summary>
        /// 期限内のライセンスが入っているか
        /// </summary>
        private static bool HasValidLicense()
        {
            try
            {
                var info = LocalLicenseManager.GetInstalledLicense();
                // The license is valid only if it passes the check for this machine's id and its
                // ExpireDate parses with the invariant culture to today or later; an expiry of
                // today still counts as valid.
                return LicenseLogic.IsValidLicense(LocalLicenseManager.GetUniqueId(), info)
                    && DateTime.TryParse(info.ExpireDate, CultureInfo.InvariantCulture, out var expire) && DateTime.Today <= expire;
            }
            catch
            {
                // Any failure while reading or checking the license counts as having no license,
                // so the trial banner is shown and no exception escapes.
                return false;
            }
        }
    }
}
