/*
 * Carries data about a script symbol reference: the symbol's kind, name, argument types, whether a
 * return value is expected, the referencing and target modules, and the position of use. It also
 * holds a module line and column for a definition.
 */
using System.Collections.Generic;

namespace Codeer.LowCode.Blazor.Designer.Views.Editors;

internal class ScriptReferenceInfo
{
    public string CurrentModuleName { get; init; } = string.Empty;
    public string TargetModuleName { get; init; } = string.Empty;
    public ScriptSymbolKind Kind { get; init; }
    public string Name { get; init; } = string.Empty;
    public bool ExpectsReturnValue { get; init; }
    public List<string> ArgumentTypes { get; init; } = new();
    public int UsagePosition { get; init; }
}

internal class ScriptDefinitionLocation
{
    public string ModuleName { get; init; } = string.Empty;
    public int Line { get; init; }
    public int Column { get; init; }
}
