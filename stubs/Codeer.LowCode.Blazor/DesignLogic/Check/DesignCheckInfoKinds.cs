// Replaces part of the runtime library Codeer.LowCode.Blazor: the kinds of design-check findings and where each points.
// Member is the property path inside the located object ("Property.Member" where a condition holds it).
namespace Codeer.LowCode.Blazor.DesignLogic.Check;

public class AppSettingsCheckLocation
{
    public string Member { get; init; } = string.Empty;
}

public class AppSettingsDesignCheckInfo(AppSettingsCheckLocation location, string message)
    : DesignCheckInfo(DesignCheckType.AppSettings, message)
{
    public AppSettingsCheckLocation Location { get; } = location;

    public override string GetPositionText() => Join("AppSettings", Location.Member);
}

public class PageFrameCheckLocation
{
    public string PageFrame { get; init; } = string.Empty;
    public string Module { get; init; } = string.Empty;
    public string Member { get; init; } = string.Empty;
}

public class PageFrameDesignCheckInfo(PageFrameCheckLocation location, string message)
    : DesignCheckInfo(DesignCheckType.PageFrameDesign, message)
{
    public PageFrameCheckLocation Location { get; } = location;

    public override string GetPositionText() => Join(Location.PageFrame, Location.Member);
}

public class ModuleCheckLocation
{
    public string Module { get; init; } = string.Empty;
    public string Member { get; init; } = string.Empty;
}

public class ModuleDesignCheckInfo(ModuleCheckLocation location, string message)
    : DesignCheckInfo(DesignCheckType.Module, message)
{
    public ModuleCheckLocation Location { get; } = location;

    public override string GetPositionText() => Join(Location.Module, Location.Member);
}

public class LayoutCheckLocation
{
    public string Module { get; init; } = string.Empty;
    public ModuleLayoutType LayoutType { get; init; }
    public string Layout { get; init; } = string.Empty;
    public string Member { get; init; } = string.Empty;
}

public class LayoutDesignCheckInfo(LayoutCheckLocation location, string message)
    : DesignCheckInfo(DesignCheckType.Layout, message)
{
    public LayoutCheckLocation Location { get; } = location;

    public override string GetPositionText()
        => Join(Location.Module, Location.LayoutType.ToString(), Location.Layout, Location.Member);
}

public class FieldCheckLocation
{
    public string Module { get; init; } = string.Empty;
    public string Field { get; init; } = string.Empty;
    public string Member { get; init; } = string.Empty;
}

public class FieldDesignCheckInfo(FieldCheckLocation location, string message)
    : DesignCheckInfo(DesignCheckType.Field, message)
{
    public FieldCheckLocation Location { get; } = location;

    public override string GetPositionText() => Join(Location.Module, Location.Field, Location.Member);
}

/// <summary>
/// スクリプトの位置 (Line, Column は Roslyn と同じ0始まり)
/// </summary>
public class ScriptCheckLocation
{
    public string ModuleName { get; init; } = string.Empty;
    public int Line { get; init; }
    public int Column { get; init; }
}

public class ScriptDesignCheckInfo(ScriptCheckLocation location, string message)
    : DesignCheckInfo(DesignCheckType.Script, message)
{
    public ScriptCheckLocation Location { get; } = location;

    public override string GetPositionText() => $"{Location.ModuleName} ({Location.Line + 1}, {Location.Column + 1})";
}
