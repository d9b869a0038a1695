/*
 * UI service for design time that shows nothing: closes and notifications finish immediately. Each
 * Show method returns an empty string as the pressed button, and DownloadFile reports false.
 */
using System.IO;
using Codeer.LowCode.Blazor.Components.Dialog;
using Codeer.LowCode.Blazor.OperatingModel;
using Codeer.LowCode.Blazor.RequestInterfaces;

namespace Codeer.LowCode.Blazor.Designer.RequestImplement
{
    internal class UIServiceDummy : IUIService
    {
        public async Task CloseDialog(Module moduleData, string button) => await Task.CompletedTask;
        public async Task ClosePopup(Module moduleData, string button) => await Task.CompletedTask;
        public async Task ClosePanel(Module module, string button) => await Task.CompletedTask;
        public async Task<bool> DownloadFile(MemoryStream stream, string name) { await Task.CompletedTask; return false; }
        public async Task NotifySuccess(string message) => await Task.CompletedTask;
        public async Task NotifyError(string message) => await Task.CompletedTask;
        public async Task<string> ShowDialog(Module moduleData, DialogButton[] buttons) { await Task.CompletedTask; return string.Empty; }
        /// <summary>
        /// Returns a completed task directly rather than through async, with the same empty-button
        /// result as the other Show methods.
        /// </summary>
        public Task<string> ShowPopup(Module moduleData, int x, int y, DialogButton[] buttons) => Task.FromResult(string.Empty);
        public async Task<string> ShowPanel(Module moduleData, DialogButton[] buttons, PanelAlignment alignment) { await Task.CompletedTask; return string.Empty; }
        public async Task<string> ShowMessageBox(string title, string message, DialogButton[] buttons) { await Task.CompletedTask; return string.Empty; }
    }
}
