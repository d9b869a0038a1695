// Replaces part of the runtime library Codeer.LowCode.Blazor: the parts of a field name and of a variable name.
namespace Codeer.LowCode.Blazor.DesignLogic;

/// <summary>
/// フィールド名 ("Link.Name" はリンク先のフィールド)
/// </summary>
public class FieldName(string name)
{
    public string FullName { get; } = name ?? string.Empty;

    /// <summary>
    /// リンク先を指すか
    /// </summary>
    public bool IsLink => FullName.Contains('.');

    /// <summary>
    /// 先頭のフィールド名
    /// </summary>
    public string Root => FullName.Split('.')[0];
}

/// <summary>
/// 変数名 ("Name.Value" = フィールド名 + メンバー)
/// </summary>
public class VariableName
{
    public VariableName(string variable)
    {
        var text = variable ?? string.Empty;
        var dot = text.LastIndexOf('.');
        FieldName = new FieldName(dot < 0 ? text : text[..dot]);
    }

    public FieldName FieldName { get; }
}
