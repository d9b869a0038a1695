// Replaces part of the runtime library Codeer.LowCode.Blazor: the application information a running app asks for.
using System.Text.Json.Nodes;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.OperatingModel;
using Codeer.LowCode.Blazor.Repository.Data;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Script;

namespace Codeer.LowCode.Blazor.RequestInterfaces;

public interface IAppInfoService
{
    bool IsDesignMode { get; }
    Module CurrentUserCache { get; set; }
    string CurrentUserId { get; }
    ModuleData CurrentUserData { get; }

    ModuleDesign GetModuleDesign(string name);
    PageFrameDesign GetPageFrameDesign(string name);
    PageFrameDesign GetMainPageFrameDesign(string app);
    void ClearApplicationSettingsCache();
    Task<JsonObject> GetConfiguration();
    Task<string> GetCurrentUserId();
    Task SetCurrentUserId(string id);
    AppSettingsDesign GetApplicationSettings();
    ScriptRuntimeTypeManager GetScriptRuntimeTypeManager();
    Task<MemoryStream> GetResourceAsync(string resourcePath);
    Task<string> GetResourceTextAsync(string resourcePath);
    DesignData GetDesignData();
    List<ModuleDesign> GetModuleDesigns();
    string GetScript(string moduleName);
    Dictionary<string, string> GetScripts();
}
