// Replaces part of the runtime library Codeer.LowCode.Blazor: where in the design data an edited member is.
namespace Codeer.LowCode.Blazor.DesignLogic.Location;

/// <summary>
/// モジュールのメンバーの場所
/// </summary>
public class FieldDesignDataLocation
{
    public string Module { get; set; } = string.Empty;

    /// <summary>
    /// プロパティパス ("BorderStyle.Top" など)
    /// </summary>
    public string Member { get; set; } = string.Empty;
}

/// <summary>
/// デザイナでの場所 (全体設定のプロパティ、レイアウトとその中の位置)
/// </summary>
public class DesignerDesignDataLocation : FieldDesignDataLocation
{
    public string ModuleProperty { get; set; } = string.Empty;
    public string Layout { get; set; } = string.Empty;
    public LayoutLocation LayoutLocation { get; set; } = new();
    public DesignDataType DesignDataType { get; set; }
}
