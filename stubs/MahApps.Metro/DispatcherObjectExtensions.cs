// Stand-in for MahApps.Metro's dispatcher extension: only the members the designer calls.
using System.Windows.Threading;

namespace MahApps.Metro.Controls;

public static class DispatcherObjectExtensions
{
    /// <summary>
    /// オブジェクトのDispatcherで後から実行する
    /// </summary>
    public static void BeginInvoke(this DispatcherObject dispatcherObject, Action invokeAction, DispatcherPriority priority = DispatcherPriority.Background)
        => dispatcherObject.Dispatcher.BeginInvoke(priority, invokeAction);
}
