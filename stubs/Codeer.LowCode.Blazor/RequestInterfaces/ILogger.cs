// Replaces part of the runtime library Codeer.LowCode.Blazor: the log of a running app.
namespace Codeer.LowCode.Blazor.RequestInterfaces;

public interface ILogger
{
    Task Error(string message);
    Task Log(string message);
    Task Warn(string message);
}
