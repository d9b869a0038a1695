// Part of the BlazorWebView stand-in: the served WebViewManager over a WebView2. It answers the app origin's requests
// from the host page's folder (and the package's own _framework files) and carries the page's messages both ways.
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.FileProviders;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.AspNetCore.Components.WebView.Wpf;

internal sealed class WpfWebViewManager : WebViewManager
{
    // デザイナーのページの仮想のオリジン(WebResourceRequestedで答えるので、通信はしない)
    static readonly Uri AppOrigin = new("https://designer.localhost/");

    // blazor.webview.jsが呼ぶwindow.externalをchrome.webviewで渡す
    const string ExternalScript =
        "window.external = { sendMessage: m => window.chrome.webview.postMessage(m), " +
        "receiveMessage: c => window.chrome.webview.addEventListener('message', e => c(e.data)) };";

    readonly CoreWebView2 _core;

    /// <summary>
    /// HostPageのフォルダー(プログラムの隣)を配る
    /// </summary>
    internal WpfWebViewManager(CoreWebView2 core, BlazorWebView view)
        : base(view.Services!, new WpfDispatcher(view.Dispatcher), AppOrigin, new PhysicalFileProvider(ContentRoot(view)),
            new JSComponentConfigurationStore(), System.IO.Path.GetFileName(view.HostPage ?? string.Empty))
    {
        _core = core;
        _core.AddWebResourceRequestedFilter($"{AppOrigin}*", CoreWebView2WebResourceContext.All);
        // Only resource requests and messages are hooked here, not navigation, so a link that
        // leaves the app origin loads inside the view, whereas the real control by default opens
        // such links in the system browser.
        _core.WebResourceRequested += OnWebResourceRequested;
        _core.WebMessageReceived += OnWebMessageReceived;
    }

    static string ContentRoot(BlazorWebView view)
        => System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(System.IO.Path.Combine(AppContext.BaseDirectory, view.HostPage ?? string.Empty)))!;

    /// <summary>
    /// ルートコンポーネントを(その時のParametersで)渡して、ホストページを開く
    /// </summary>
    internal async Task StartAsync(IEnumerable<RootComponent> rootComponents)
    {
        await _core.AddScriptToExecuteOnDocumentCreatedAsync(ExternalScript);
        foreach (var component in rootComponents)
        {
            if (component.ComponentType == null) continue;
            _ = AddRootComponentAsync(component.ComponentType, component.Selector,
                ParameterView.FromDictionary(component.Parameters ?? new Dictionary<string, object?>()));
        }
        Navigate("/");
    }

    protected override void NavigateCore(Uri absoluteUri) => _core.Navigate(absoluteUri.AbsoluteUri);

    protected override void SendMessage(string message) => _core.PostWebMessageAsString(message);

    void OnWebMessageReceived(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
        => MessageReceived(new Uri(e.Source), e.TryGetWebMessageAsString());

    void OnWebResourceRequested(object? sender, CoreWebView2WebResourceRequestedEventArgs e)
    {
        var uri = e.Request.Uri.Split('?')[0];
        var allowFallbackOnHostPage = e.ResourceContext is CoreWebView2WebResourceContext.Document or CoreWebView2WebResourceContext.Other;
        if (!TryGetResponseContent(uri, allowFallbackOnHostPage, out var statusCode, out var statusMessage, out var content, out var headers)) return;
        var headerText = string.Join("\r\n", headers.Select(h => $"{h.Key}: {h.Value}"));
        e.Response = _core.Environment.CreateWebResourceResponse(content, statusCode, statusMessage, headerText);
    }

    protected override ValueTask DisposeAsyncCore()
    {
        _core.WebResourceRequested -= OnWebResourceRequested;
        _core.WebMessageReceived -= OnWebMessageReceived;
        return base.DisposeAsyncCore();
    }
}
