/*
 * Logger whose methods discard every message and finish immediately, so logging calls succeed
 * without recording anything.
 */
using Codeer.LowCode.Blazor.RequestInterfaces;

namespace Codeer.LowCode.Blazor.Designer.RequestImplement
{
    internal class LoggerDummy : ILogger
    {
        public async Task Error(string message) => await Task.CompletedTask;
        public async Task Log(string message) => await Task.CompletedTask;
        public async Task Warn(string message) => await Task.CompletedTask;
    }
}
