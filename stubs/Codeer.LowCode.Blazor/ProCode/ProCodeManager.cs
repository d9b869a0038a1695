// Replaces part of the runtime library Codeer.LowCode.Blazor: the pro-code components a design can name,
// found by their marker attributes in the assemblies loaded in the process (none when no such assembly is loaded).
using Codeer.LowCode.Blazor.Utils;

namespace Codeer.LowCode.Blazor.ProCode;

public static class ProCodeManager
{
    public static IEnumerable<string> GetProCodeComponents() => FindTypeNames<ProCodeComponentAttribute>();

    public static IEnumerable<string> GetListElementComponents() => FindTypeNames<ListElementComponentAttribute>();

    static List<string> FindTypeNames<TMarker>() where TMarker : Attribute
        => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic)
            .SelectMany(TypeFinder.GetLoadableTypes)
            .Where(t => t is { IsAbstract: false, FullName: not null } && t.IsDefined(typeof(TMarker), false))
            .Select(t => t.FullName!)
            .Order()
            .ToList();
}

/// <summary>
/// 画面に配置できるプロコードのコンポーネント
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ProCodeComponentAttribute : Attribute
{
}

/// <summary>
/// 一覧の要素に使えるプロコードのコンポーネント
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ListElementComponentAttribute : Attribute
{
}
