/*
 * Answers application-info requests inside the designer from the view model's in-memory DesignData
 * instead of a server. Modules, page frames, scripts and resources come from that data. Missing
 * modules yield a temporary list-page module, and user, configuration and settings calls return
 * fixed empty values.
 */
using System.IO;
using System.Text.Json.Nodes;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.DesignLogic.Location;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Json;
using Codeer.LowCode.Blazor.OperatingModel;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Codeer.LowCode.Blazor.RequestInterfaces;
using Codeer.LowCode.Blazor.Script;

namespace Codeer.LowCode.Blazor.Designer.RequestImplement
{
    internal class DesignDataReferenceService : IAppInfoService
    {
        private readonly DesignerViewModel _viewModel;

        public bool IsDesignMode => true;

        public DesignDataReferenceService(DesignerViewModel viewModel) => _viewModel = viewModel;

        public ModuleDesign GetModuleDesign(string name)
        {
            // When no module has this name, a ListPageDesign whose list field searches the
            // requested module name is passed to DesignDataFileManager.GetTemporaryModule, so
            // callers still receive a module design.
            var m = _viewModel.DesignData.Modules.Find(name);
            if (m is not null)
            {
                return m;
            }
            var d = new ListPageDesign();
            ((ModuleMatchCondition)d.ListFieldDesign.SearchCondition).ModuleName = name;
            return DesignDataFileManager.GetTemporaryModule(_viewModel.DesignData.Modules, name, d);
        }

        public PageFrameDesign GetPageFrameDesign(string name) => _viewModel.DesignData.PageFrames.Find(name);

        public PageFrameDesign GetMainPageFrameDesign(string app)
        {
            // Returns the first frame, in Raw order, whose top page names a non-empty module, or
            // null when none does; the app argument is not consulted.
            foreach (var f in _viewModel.DesignData.PageFrames.Raw().ToList())
            {
                if (!string.IsNullOrEmpty(f.TopPageModuleDesign?.Module))
                {
                    return f;
                }
            }
            return null;
        }

        public Module CurrentUserCache { get; set; }
        /// <summary>
        /// No user is signed in while designing: the id is empty and the user data is null.
        /// </summary>
        public string CurrentUserId => string.Empty;
        public Repository.Data.ModuleData CurrentUserData => null;

        public void ClearApplicationSettingsCache() { }
        public async Task<JsonObject> GetConfiguration() { await Task.CompletedTask; return new JsonObject(); }
        public async Task<string> GetCurrentUserId() { await Task.CompletedTask; return string.Empty; }
        public async Task SetCurrentUserId(string id) => await Task.CompletedTask;
        public AppSettingsDesign GetApplicationSettings() => new AppSettingsDesign();
        public ScriptRuntimeTypeManager GetScriptRuntimeTypeManager() => DesignerApp.ScriptRuntimeTypeManager;
        public async Task<MemoryStream> GetResourceAsync(string resourcePath) => await _viewModel.GetResourceAsync(resourcePath);
        public DesignData GetDesignData() => _viewModel.DesignData;

        public async Task<string> GetResourceTextAsync(string resourcePath)
        {
            using var stream = await _viewModel.GetResourceAsync(resourcePath);
            // A missing resource yields empty text; otherwise the whole stream is read as text by
            // StreamReader and the stream is disposed.
            if (stream is null)
            {
                return string.Empty;
            }
            return new StreamReader(stream).ReadToEnd();
        }

        public List<ModuleDesign> GetModuleDesigns() => _viewModel.DesignData.Modules.Raw().ToList();
        /// <summary>
        /// A module with no script gets an empty string, not null.
        /// </summary>
        public string GetScript(string moduleName) => _viewModel.DesignData.Scripts.TryGetValue(moduleName, out var script) ? script : string.Empty;
        /// <summary>
        /// Returns a new dictionary, so callers changing it leave DesignData.Scripts as it is.
        /// </summary>
        public Dictionary<string, string> GetScripts() => _viewModel.DesignData.Scripts.ToDictionary(e => e.Key, e => e.Value);
    }
}
