// Replaces part of the runtime library Codeer.LowCode.Blazor: what the scripts of the modules define, read from the design data.
using Codeer.LowCode.Blazor.DesignLogic;

namespace Codeer.LowCode.Blazor.Script;

public class ScriptRuntimeTypeManager
{
    /// <param name="designData">現在のデザインデータを返す (開いていなければnull)</param>
    public ScriptRuntimeTypeManager(Func<DesignData?> designData) => ModuleDesignInfo = new ModuleDesignInfo(designData);

    public ModuleDesignInfo ModuleDesignInfo { get; }
}
