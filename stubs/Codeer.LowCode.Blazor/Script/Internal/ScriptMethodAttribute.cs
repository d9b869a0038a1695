// Replaces part of the runtime library Codeer.LowCode.Blazor: marks a design property that names a script function.
namespace Codeer.LowCode.Blazor.Script.Internal;

[AttributeUsage(AttributeTargets.Property)]
public class ScriptMethodAttribute : Attribute
{
}
