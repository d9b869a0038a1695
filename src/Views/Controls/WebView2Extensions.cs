/*
 * Adjusts the designer's embedded WebView2 once its core finishes initializing. It turns off
 * browser accelerator keys, the default context menu and zoom. It also registers a script, run on
 * each new document, that cancels dragover and drop events carrying files. Nothing is changed when
 * initialization fails.
 */
using Microsoft.AspNetCore.Components.WebView.Wpf;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls
{
    /// <summary>
    /// デザイナーのBlazorWebViewの拡張
    /// </summary>
    internal static class WebView2Extensions
    {
        /// <summary>
        /// ファイルのドロップでページが遷移しないようにするスクリプト
        /// </summary>
        private const string PreventFileDropScript =
            "window.addEventListener('dragover', e => { if (e.dataTransfer && e.dataTransfer.types.includes('Files')) e.preventDefault(); });" +
            "window.addEventListener('drop', e => { if (e.dataTransfer && e.dataTransfer.types.includes('Files')) e.preventDefault(); });";

        /// <summary>
        /// ブラウザのショートカットとメニューを止め、デザイナー用のスクリプトを入れる
        /// </summary>
        public static void InstallExtraScripts(this BlazorWebView view)
        {
            // The handler fires only on completion, so this must be installed before the WebView2
            // finishes initializing.
            view.WebView.CoreWebView2InitializationCompleted += (_, e) =>
            {
                // A failed initialization leaves CoreWebView2 unusable, so settings are not
                // touched.
                if (!e.IsSuccess) return;
                var core = view.WebView.CoreWebView2;
                // Ctrl+Z / Ctrl+S などはデザイナー(WPF)側で処理する
                core.Settings.AreBrowserAcceleratorKeysEnabled = false;
                core.Settings.AreDefaultContextMenusEnabled = false;
                core.Settings.IsZoomControlEnabled = false;
                // The returned task is discarded. The script applies to documents created after
                // registration, not to one already loaded.
                _ = core.AddScriptToExecuteOnDocumentCreatedAsync(PreventFileDropScript);
            };
        }
    }
}
