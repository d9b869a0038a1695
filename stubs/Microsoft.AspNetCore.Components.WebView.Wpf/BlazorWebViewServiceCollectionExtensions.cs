// Stand-in for the service registration of the WPF BlazorWebView: the services of the served Components.WebView package.
namespace Microsoft.Extensions.DependencyInjection;

public static class BlazorWebViewServiceCollectionExtensions
{
    public static IServiceCollection AddWpfBlazorWebView(this IServiceCollection services) => services.AddBlazorWebView();
}
