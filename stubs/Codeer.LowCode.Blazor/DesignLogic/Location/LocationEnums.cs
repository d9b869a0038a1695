// Replaces part of the runtime library Codeer.LowCode.Blazor: the kinds of designer locations.
namespace Codeer.LowCode.Blazor.DesignLogic.Location;

/// <summary>
/// モジュールエディタのタブ
/// </summary>
public enum ModuleDesignTab
{
    OverallSettings,
    Detail,
    List,
    Search,
}

public enum DesignDataType
{
    DirectProperty,
    GridLayout,
    Design,
}

public enum DesignerLocationType
{
    Module,
    Script,
}
