/*
 * Turns a plain action into an ICommand backed by a ReactiveCommand.
 */
using System;
using System.Windows.Input;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer
{
    static class CommandHelper
    {
        internal static ICommand Create(Action<object> action) {
            var command = new ReactiveCommand();
            // Each Execute call passes its parameter on to this action.
            command.Subscribe(action);
            return command;
        }
    }
}
