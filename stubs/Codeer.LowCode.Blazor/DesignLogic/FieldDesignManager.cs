// Replaces part of the runtime library Codeer.LowCode.Blazor: the field design kinds found by reflection, with their display names.
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Utils;

namespace Codeer.LowCode.Blazor.DesignLogic;

public static class FieldDesignManager
{
    const string Suffix = "FieldDesign";
    static readonly System.Reflection.Assembly Runtime = typeof(FieldDesignBase).Assembly;

    /// <summary>
    /// すべてのフィールドの種類 (このライブラリとそれを参照するアセンブリから、表示名順)
    /// </summary>
    public static List<Type> GetFieldDesigns() => Find(typeof(FieldDesignBase));

    /// <summary>
    /// 一覧フィールドの種類
    /// </summary>
    public static List<Type> GetListFieldDesigns() => Find(typeof(ListFieldDesign));

    public static string GetDisplayName(Type t)
        => t.Name.EndsWith(Suffix, StringComparison.Ordinal) && t.Name.Length > Suffix.Length ? t.Name[..^Suffix.Length] : t.Name;

    /// <summary>
    /// 表示名から型のフルネーム (無ければnull)
    /// </summary>
    public static string? GetTypeNameFromDisplayName(string displayName)
        => GetFieldDesigns().FirstOrDefault(t => GetDisplayName(t) == displayName)?.FullName;

    static List<Type> Find(Type baseType)
        => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => a == Runtime || a.GetReferencedAssemblies().Any(r => r.Name == Runtime.GetName().Name))
            .SelectMany(TypeFinder.GetLoadableTypes)
            .Where(t => t.IsClass && !t.IsAbstract && baseType.IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
            .OrderBy(GetDisplayName, StringComparer.Ordinal)
            .ToList();
}
