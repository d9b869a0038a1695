// Stand-in for the service registration of the WPF BlazorWebView: the stand-in view renders nothing, so it registers nothing.
namespace Microsoft.Extensions.DependencyInjection;

public static class BlazorWebViewServiceCollectionExtensions
{
    public static IServiceCollection AddWpfBlazorWebView(this IServiceCollection services) => services;
}
