// Replaces part of the runtime library Codeer.LowCode.Blazor: finding a type by its full name in the loaded assemblies.
namespace Codeer.LowCode.Blazor.Utils;

public static class TypeFinder
{
    public static Type? GetType(string fullName)
        => Type.GetType(fullName)
           ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
}
