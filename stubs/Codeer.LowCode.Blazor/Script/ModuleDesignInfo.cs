// Replaces part of the runtime library Codeer.LowCode.Blazor: the script definitions of each module of the design data.
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Script.Internal;

namespace Codeer.LowCode.Blazor.Script;

public class ModuleDesignInfo
{
    readonly Func<DesignData?> _designData;

    internal ModuleDesignInfo(Func<DesignData?> designData) => _designData = designData;

    /// <summary>
    /// モジュールのスクリプト定義 (モジュールが無ければnull)
    /// </summary>
    public ModuleScriptDefinitions? GetModuleScriptDefinitions(string moduleName)
    {
        var data = _designData();
        if (data?.Modules.Find(moduleName) is null) return null;
        return new ModuleScriptDefinitions(data.Scripts.TryGetValue(moduleName, out var script) ? script : string.Empty);
    }
}
