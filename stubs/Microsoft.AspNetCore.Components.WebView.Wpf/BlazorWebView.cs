// Stand-in for the WPF BlazorWebView: only the members the designer calls. It holds the settings of the
// real control and a blank WebView2 (started when loaded, so that CoreWebView2 is there); it renders no component.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Web.WebView2.Wpf;

namespace Microsoft.AspNetCore.Components.WebView.Wpf;

public class BlazorWebView : Control
{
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
            }
        };
    }

    public string? HostPage { get; set; }

    public IServiceProvider? Services { get; set; }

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
