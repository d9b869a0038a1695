// Replaces part of the runtime library Codeer.LowCode.Blazor: page navigation of a running app.
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.RequestInterfaces;

public interface INavigationService
{
    bool CanLogout { get; }

    string GetModuleDataUrl(string module, string id);
    string GetModuleDataUrl(string pageFrame, string module, string id);
    string GetModuleUrl(string module);
    string GetModuleUrl(string pageFrame, string module);
    string GetTopPageUrl();
    string GetUrl(PageLink pageLink);
    Task Logout();
    void NavigateTo(string url);
    void ReplaceTo(string url);
    Dictionary<string, List<string>> GetQueryParameters();
}
