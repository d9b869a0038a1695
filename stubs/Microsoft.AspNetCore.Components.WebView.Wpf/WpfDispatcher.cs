// Part of the BlazorWebView stand-in: a Blazor Dispatcher that runs the components' work on the control's WPF thread.
namespace Microsoft.AspNetCore.Components.WebView.Wpf;

internal sealed class WpfDispatcher(System.Windows.Threading.Dispatcher dispatcher) : Dispatcher
{
    public override bool CheckAccess() => dispatcher.CheckAccess();

    public override Task InvokeAsync(Action workItem) => InvokeAsync(() => { workItem(); return true; });

    public override Task InvokeAsync(Func<Task> workItem) => InvokeAsync(async () => { await workItem(); return true; });

    public override Task<TResult> InvokeAsync<TResult>(Func<TResult> workItem)
    {
        if (!CheckAccess()) return dispatcher.InvokeAsync(workItem).Task;
        try
        {
            return Task.FromResult(workItem());
        }
        catch (Exception e)
        {
            return Task.FromException<TResult>(e);
        }
    }

    public override Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> workItem)
        => CheckAccess() ? workItem() : dispatcher.InvokeAsync(workItem).Task.Unwrap();
}
