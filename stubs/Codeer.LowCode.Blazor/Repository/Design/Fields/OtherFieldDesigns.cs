// Replaces part of the runtime library Codeer.LowCode.Blazor: the field kinds without a value (label, button).
using Codeer.LowCode.Blazor.Script.Internal;

namespace Codeer.LowCode.Blazor.Repository.Design;

public class LabelFieldDesign : FieldDesignBase
{
    public string Text { get; set; } = string.Empty;
}

public class ButtonFieldDesign : FieldDesignBase
{
    public string Text { get; set; } = string.Empty;

    /// <summary>
    /// クリックで呼ぶスクリプトの関数名
    /// </summary>
    [ScriptMethod]
    public string OnClick { get; set; } = string.Empty;
}
