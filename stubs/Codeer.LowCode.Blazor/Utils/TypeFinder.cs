// Replaces part of the runtime library Codeer.LowCode.Blazor: finding a type by its full name in the loaded assemblies,
// and the types an assembly can load.
using System.Reflection;

namespace Codeer.LowCode.Blazor.Utils;

public static class TypeFinder
{
    public static Type? GetType(string fullName)
        => Type.GetType(fullName)
           ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);

    /// <summary>
    /// アセンブリの型 (読めない型は除く)
    /// </summary>
    internal static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            return e.Types.OfType<Type>();
        }
    }
}
