// Replaces part of the runtime library Codeer.LowCode.Blazor: the parameters of a query and the id a query returns.
namespace Codeer.LowCode.Blazor.Repository.Design;

public enum DbParameterDirection
{
    Input,
    Output,
    InputOutput,
    ReturnValue,
}

public class DbParameterSetting
{
    public string Name { get; set; } = string.Empty;
    public string DbType { get; set; } = string.Empty;
    public bool IsParameter { get; set; }
    public DbParameterDirection DbParameterDirection { get; set; }
}

/// <summary>
/// 新規IDの受け取り方 (メソッドの戻り値か、出力パラメータか)
/// </summary>
public class NewId
{
    public bool? IsMethodReturn { get; set; }
    public string ParameterName { get; set; } = string.Empty;
}

public static class DbParameterNameValidator
{
    /// <summary>
    /// パラメータ名の検証 (正しければnull、誤りはそのメッセージ)
    /// </summary>
    public static string? ValidateName(string? name, Func<IEnumerable<string>> allNames)
    {
        if (string.IsNullOrWhiteSpace(name)) return "Name is required.";
        if (!(char.IsLetter(name[0]) || name[0] == '_') || !name.All(c => char.IsLetterOrDigit(c) || c == '_'))
            return "Use letters, digits and '_' (not starting with a digit).";
        if (allNames().Count(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) > 1) return "The name is duplicated.";
        return null;
    }
}
