/*
 * Navigation service for design time: every URL is an empty string, navigation and logout do
 * nothing, and CanLogout is false.
 */
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.RequestInterfaces;

namespace Codeer.LowCode.Blazor.Designer.RequestImplement
{
    internal class NavigationServiceDummy : INavigationService
    {
        public string GetModuleDataUrl(string module, string id) => string.Empty;
        public string GetModuleDataUrl(string pageFrame, string module, string id) => string.Empty;
        public string GetModuleUrl(string module) => string.Empty;
        public string GetModuleUrl(string pageFrame, string module) => string.Empty;
        public string GetTopPageUrl() => string.Empty;
        public string GetUrl(PageLink pageLink) => string.Empty;
        public async Task Logout() => await Task.CompletedTask;
        public void NavigateTo(string url) { }
        public void ReplaceTo(string url) { }
        /// <summary>
        /// A new empty dictionary is returned on each call, so no query parameters are ever seen.
        /// </summary>
        public Dictionary<string, List<string>> GetQueryParameters() => new();
        public bool CanLogout => false;
    }
}
