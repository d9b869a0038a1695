// Replaces part of the runtime library Codeer.LowCode.Blazor: one finding of the design check.
namespace Codeer.LowCode.Blazor.DesignLogic.Check;

public enum DesignCheckType
{
    AppSettings,
    PageFrameDesign,
    Module,
    Layout,
    Field,
    Script,
}

public enum ModuleLayoutType
{
    DetailLayout,
    ListLayout,
    SearchLayout,
}

public abstract class DesignCheckInfo
{
    protected DesignCheckInfo(DesignCheckType designCheckType, string message)
    {
        DesignCheckType = designCheckType;
        Message = message;
    }

    public DesignCheckType DesignCheckType { get; }

    public string Message { get; }

    /// <summary>
    /// 指摘箇所の表示文字列
    /// </summary>
    public abstract string GetPositionText();

    protected static string Join(params string[] parts)
        => string.Join(".", parts.Where(p => !string.IsNullOrEmpty(p)));
}
