using System.Windows.Threading;
using System.Windows;
using System.Windows.Input;

namespace Codeer.LowCode.Blazor.Designer.Views.Tabs
{
    /// <summary>
    /// Keyboard support for Blazor.
    /// </summary>
    static class KeyboardEx
    {
        /// <summary>
        /// Clear focus.
        /// </summary>
        public static async Task ClearFocusAsync() => await Dispatcher.CurrentDispatcher.BeginInvoke(new Action(Keyboard.ClearFocus), DispatcherPriority.ApplicationIdle);

        /// <summary>
        /// Give focus.
        /// </summary>
        /// <param name="control">control</param>
        public static async Task FocusAsync(IInputElement control) => await Dispatcher.CurrentDispatcher.BeginInvoke(new Func<IInputElement>(() => Keyboard.Focus(control)), DispatcherPriority.ApplicationIdle);
    }
}
