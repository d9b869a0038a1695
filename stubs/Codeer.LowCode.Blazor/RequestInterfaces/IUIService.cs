// Replaces part of the runtime library Codeer.LowCode.Blazor: dialogs, popups, panels and notices of a running app.
using Codeer.LowCode.Blazor.Components.Dialog;
using Codeer.LowCode.Blazor.OperatingModel;

namespace Codeer.LowCode.Blazor.RequestInterfaces;

public interface IUIService
{
    Task CloseDialog(Module module, string button);
    Task ClosePopup(Module module, string button);
    Task ClosePanel(Module module, string button);
    Task<bool> DownloadFile(MemoryStream stream, string name);
    Task NotifySuccess(string message);
    Task NotifyError(string message);
    Task<string> ShowDialog(Module module, DialogButton[] buttons);
    Task<string> ShowPopup(Module module, int x, int y, DialogButton[] buttons);
    Task<string> ShowPanel(Module module, DialogButton[] buttons, PanelAlignment alignment);
    Task<string> ShowMessageBox(string title, string message, DialogButton[] buttons);
}
