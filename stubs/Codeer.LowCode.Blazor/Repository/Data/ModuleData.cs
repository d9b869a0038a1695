// Replaces part of the runtime library Codeer.LowCode.Blazor: the data of a module row and its submission.
namespace Codeer.LowCode.Blazor.Repository.Data;

public class ModuleData
{
    /// <summary>
    /// モジュール名
    /// </summary>
    public string Name { get; set; } = string.Empty;
}

public class ModuleSubmitData
{
}

public class ModuleSubmitResult
{
}
