using Microsoft.AspNetCore.Components.WebView.Wpf;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls.Base;

/// <summary>
/// Blazor関連のユーザーコントロールを表すインターフェース
/// </summary>
internal interface IBlazorControl
{
    /// <summary>
    /// Webブラウザとして使用している<see cref="WebView2"/>のDevToolsウィンドウを開きます。
    /// </summary>
    void OpenDevToolsWindow();
}
