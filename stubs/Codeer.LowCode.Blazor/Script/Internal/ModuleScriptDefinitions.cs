// Replaces part of the runtime library Codeer.LowCode.Blazor: the functions a module script defines.
// A script is C# top-level code: its functions are the local functions at the top level.
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Codeer.LowCode.Blazor.Script.Internal;

public class ModuleScriptDefinitions
{
    readonly string _script;

    internal ModuleScriptDefinitions(string script) => _script = script;

    /// <summary>
    /// イベントに割り当てられる関数名の候補 (スクリプトの関数を宣言順に)
    /// </summary>
    public List<string> GetFunctionCandidates(ScriptMethodAttribute attr)
        => GetFunctionNames(CSharpSyntaxTree.ParseText(_script).GetRoot()).Distinct().ToList();

    internal static IEnumerable<string> GetFunctionNames(SyntaxNode root)
        => root.ChildNodes().OfType<GlobalStatementSyntax>()
            .Select(s => s.Statement).OfType<LocalFunctionStatementSyntax>()
            .Select(f => f.Identifier.ValueText);
}
