// Replaces part of the runtime library Codeer.LowCode.Blazor: the names the system gives to its own modules.
namespace Codeer.LowCode.Blazor.DesignLogic;

public static class SystemFieldNames
{
    /// <summary>
    /// システムが作るモジュール名の接頭辞 (識別子に使えない文字なので利用者のモジュールと重ならない)
    /// </summary>
    public const string SystemModulePrefix = "$";

    public static bool IsSystemModuleName(string name) => name?.StartsWith(SystemModulePrefix, StringComparison.Ordinal) == true;
}
