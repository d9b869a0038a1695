// Stand-in for the WPF BlazorWebView's RootComponent: only the members the designer calls.
namespace Microsoft.AspNetCore.Components.WebView.Wpf;

public class RootComponent
{
    public string Selector { get; set; } = string.Empty;

    public Type? ComponentType { get; set; }

    public IDictionary<string, object?>? Parameters { get; set; }
}
