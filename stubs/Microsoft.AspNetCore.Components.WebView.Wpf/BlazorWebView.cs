// Stand-in for the WPF BlazorWebView: only the members the designer calls. It holds a WebView2, started when loaded;
// once its core is ready, the served WebViewManager (WpfWebViewManager) renders the root components into it.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Web.WebView2.Wpf;

namespace Microsoft.AspNetCore.Components.WebView.Wpf;

public class BlazorWebView : Control
{
    WpfWebViewManager? _manager;

    public BlazorWebView()
    {
        AddVisualChild(WebView);
        Loaded += async (_, _) =>
        {
            try
            {
                await WebView.EnsureCoreWebView2Async();
            }
            catch (Exception)
            {
                // WebView2ランタイムが無い環境では空のまま
                return;
            }
            if (_manager != null) return;
            _manager = new WpfWebViewManager(WebView.CoreWebView2, this);
            await _manager.StartAsync(RootComponents);
        };
        // タブの切り替えでは残し、閉じたドキュメントやウィンドウから外れた時に片付ける
        Unloaded += (_, _) => Dispatcher.BeginInvoke(async () =>
        {
            if (IsLoaded || Window.GetWindow(this)?.IsVisible == true || _manager == null) return;
            var manager = _manager;
            _manager = null;
            await manager.DisposeAsync();
        });
    }

    public string? HostPage { get; set; }

    public IServiceProvider? Services { get; set; }

    /// <summary>
    /// Read only once, when the page starts, so later changes aren't rendered, unlike the real
    /// control, which follows this collection.
    /// </summary>
    public ObservableCollection<RootComponent> RootComponents { get; } = [];

    public WebView2 WebView { get; } = new();

    protected override int VisualChildrenCount => 1;

    protected override Visual GetVisualChild(int index) => WebView;

    protected override Size MeasureOverride(Size constraint)
    {
        WebView.Measure(constraint);
        return WebView.DesiredSize;
    }

    protected override Size ArrangeOverride(Size arrangeBounds)
    {
        WebView.Arrange(new Rect(arrangeBounds));
        return arrangeBounds;
    }
}
