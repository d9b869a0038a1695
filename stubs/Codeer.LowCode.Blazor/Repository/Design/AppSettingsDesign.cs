// Replaces part of the runtime library Codeer.LowCode.Blazor: the settings of the whole application.
using Codeer.LowCode.Blazor.Repository.Match;

namespace Codeer.LowCode.Blazor.Repository.Design;

public class AppSettingsDesign
{
    /// <summary>
    /// ログインユーザーを表すモジュール
    /// </summary>
    public string CurrentUserModuleDesignName { get; set; } = string.Empty;

    /// <summary>
    /// アプリを使えるユーザーの条件
    /// </summary>
    public ModuleMatchCondition AppAccessConditions { get; set; } = new();
    public string FontFamily { get; set; } = string.Empty;
    public int? FontSize { get; set; }
}
