/*
 * Checks go-to-definition for module scripts. A caret is placed on a word in the Sales script, the
 * symbol under it is analysed, and its definition is then looked up in the script of the module
 * the reference points to. Expected locations are zero-based line and column of the declared name.
 * The checks cover words inside strings or comments, undefined functions and a module with an
 * empty script, none of which lead anywhere.
 */
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Xunit;

namespace Codeer.LowCode.Blazor.Designer.Tests;

public class ScriptNavigationTests
{
    /// <summary>
    /// Sales uses the Order and Shop modules as variable types, so member lookups go to their
    /// scripts. Shop's script is empty, so nothing can be found in it.
    /// </summary>
    static readonly Dictionary<string, string> Scripts = new()
    {
        ["Sales"] = """
            var count = 1;
            void Save(int n) { }
            int Save(string s) => 0;
            void Run(int limit)
            {
                var order = new Order();
                order.Total = count + limit;
                Save("x");
                order.Send(limit);
                Missing();
                var text = "count"; // count
                var shop = new Shop();
                shop.Open();
            }
            """,
        ["Order"] = """
            var Total = 0;
            void Send(int n) { }
            """,
        ["Shop"] = string.Empty,
    };

    /// <summary>
    /// Salesのスクリプトのcontext内のwordにキャレットを置いて定義へ移動する (ScriptEditorControl.GoToDefinitionの流れ)
    /// </summary>
    static (ScriptReferenceInfo? Reference, ScriptDefinitionLocation? Location) GoToDefinition(string context, string word)
    {
        var script = Scripts["Sales"];
        // The caret lands on the first character of the word at its first place inside the first
        // occurrence of context. For example, "count + limit" with "limit" is the context's start
        // plus 8.
        var caret = script.IndexOf(context, StringComparison.Ordinal) + context.IndexOf(word, StringComparison.Ordinal);
        var reference = ScriptDefinitionNavigator.AnalyzeReference("Sales", script, caret);
        // A module type reference has no definition in any script, so only the analysed reference
        // is returned.
        if (reference == null || reference.Kind == ScriptSymbolKind.ModuleType) return (reference, null);
        // An empty target module name means the symbol is defined in the Sales script itself.
        var target = string.IsNullOrEmpty(reference.TargetModuleName) ? "Sales" : reference.TargetModuleName;
        return (reference, ScriptDefinitionNavigator.FindDefinitionInScript(target, Scripts.GetValueOrDefault(target)!, reference));
    }

    [Theory]
    [InlineData("order.Send", "order", "Sales", 5, 8)]     // 関数内のローカル変数
    [InlineData("count + limit", "limit", "Sales", 3, 13)] // 関数の引数
    [InlineData("count + limit", "count", "Sales", 0, 4)]  // スクリプト直下の変数
    [InlineData("Save(\"x\")", "Save", "Sales", 2, 4)]     // 引数の型が合うオーバーロード
    [InlineData("order.Send", "Send", "Order", 1, 5)]      // 変数の型のモジュールの関数
    [InlineData("order.Total", "Total", "Order", 0, 4)]    // 変数の型のモジュールの変数
    public void GoesToTheDefinition(string context, string word, string module, int line, int column)
    {
        var location = GoToDefinition(context, word).Location;

        Assert.NotNull(location);
        Assert.Equal((module, line, column), (location.ModuleName, location.Line, location.Column));
    }

    /// <summary>
    /// Order after new is reported as the module type Order, not as a symbol to look up in a
    /// script.
    /// </summary>
    [Fact]
    public void NewOfAModuleIsTheModuleType()
    {
        var reference = GoToDefinition("new Order()", "Order").Reference;

        Assert.NotNull(reference);
        Assert.Equal((ScriptSymbolKind.ModuleType, "Order"), (reference.Kind, reference.TargetModuleName));
    }

    /// <summary>
    /// In each case the reference either cannot be analysed or has no matching definition, so no
    /// location is produced.
    /// </summary>
    [Theory]
    [InlineData("Missing()", "Missing")]  // 定義の無い関数
    [InlineData("\"count\"", "count")]    // 文字列の中
    [InlineData("// count", "count")]     // コメントの中
    [InlineData("shop.Open", "Open")]     // スクリプトが空のモジュール
    public void NothingToGoTo(string context, string word)
        => Assert.Null(GoToDefinition(context, word).Location);

    /// <summary>
    /// With an empty script and the caret at 0, no reference is produced at all.
    /// </summary>
    [Fact]
    public void EmptyScriptHasNoReference()
        => Assert.Null(ScriptDefinitionNavigator.AnalyzeReference("Sales", string.Empty, 0));
}
