/*
 * Classifies the identifier under the caret in a C# script as a module type, a method or a
 * variable, then finds where it is declared in a module's script and moves an AvalonEdit editor
 * there. The work is done from Roslyn syntax trees alone, with no semantic model, so types and
 * owners are matched by their written names. AnalyzeReference turns a script and caret offset into
 * a ScriptReferenceInfo. FindDefinitionInScript takes that info plus a module's script and sends
 * it to a method or variable finder that returns a 0-based line and column. OpenScriptAtLocation
 * opens that module's script document and hands the position to SelectLineColumn. The class has no
 * fields, and every public call parses its script again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using ICSharpCode.AvalonEdit;
using MahApps.Metro.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    /// <summary>
    /// スクリプト用コンテキストメニューの参照解析／定義ジャンプ処理。
    /// </summary>
    static class ScriptDefinitionNavigator
    {
        /// <summary>
        /// 指定位置の要素を静的解析し、参照種別
        /// （モジュール名／メソッド名／変数名）を判定する。
        /// 解析に使うのは識別子のみで、文字列・コメント内は判定しない。
        /// </summary>
        internal static ScriptReferenceInfo AnalyzeReference(string currentModuleName, string script, int caretOffset)
        {
            // A null or empty script gives no reference, so nothing is parsed.
            if (string.IsNullOrEmpty(script)) return null;

            // ParseText always returns a tree, even for code that is incomplete or invalid, so
            // analysis still works while the user is typing.
            SyntaxTree tree = CSharpSyntaxTree.ParseText(script);
            SyntaxNode root = tree.GetRoot();
            // FindToken matches on the full span, which includes leading and trailing trivia such
            // as whitespace and comments. A caret inside a comment therefore still returns the
            // neighbouring token, which the Span check below rejects. IntersectsWith also accepts
            // the end position, so a caret just after the last letter still counts.
            var token = root.FindToken(caretOffset);

            // 識別子上にカーソルがある場合のみ判定する（文字列・コメント内等は対象外）。
            if (!token.Span.IntersectsWith(caretOffset)) return null;
            if (!token.IsKind(SyntaxKind.IdentifierToken)) return null;

            // ValueText drops a verbatim prefix, so @value and value give the same name.
            string name = token.ValueText;
            // The start of the identifier is later used as a cutoff, so that "declared before use"
            // searches look only at declarations at or before this point.
            int usagePos = token.SpanStart;

            // 「new moduleName();」のオブジェクト生成部分
            var objCreation = FindAncestor<ObjectCreationExpressionSyntax>(token.Parent);
            // Only a plain identifier type matches. Qualified or generic types such as A.B or
            // List<T> give null here and fall through. The identity check below also stops
            // identifiers inside the constructor arguments from matching.
            IdentifierNameSyntax objCreationType = objCreation?.Type as IdentifierNameSyntax;
            if (objCreationType != null && objCreationType.Identifier == token)
            {
                return new ScriptReferenceInfo
                {
                    CurrentModuleName = currentModuleName,
                    TargetModuleName = name,
                    Kind = ScriptSymbolKind.ModuleType,
                    Name = name,
                    UsagePosition = usagePos
                };
            }

            // This is the nearest enclosing call, which may be an outer call. In Foo(x) with the
            // caret on x, the call's expression is not x, so neither method branch matches and x
            // goes on to the variable checks.
            var invocation = FindAncestor<InvocationExpressionSyntax>(token.Parent);
            // The flag is true when the call's result is used, as in var a = Foo();, and false for
            // a standalone Foo(); statement. It later breaks ties between overloads that differ
            // only in return type.
            bool expectsReturnValue = invocation != null && !(invocation.Parent is ExpressionStatementSyntax);

            // 呼び出し対象がメソッド
            if (invocation != null)
            {
                // モジュール名.メソッド() 形式ではない場合
                if (invocation.Expression is IdentifierNameSyntax simpleCall
                    && simpleCall.Identifier == token)
                {
                    // There is one entry per argument, and an entry is null when its type cannot
                    // be inferred. The list's count is the arity that FindMethodDefinition filters
                    // on.
                    List<string> argTypes = invocation.ArgumentList.Arguments
                        .Select(a => InferExpressionTypeName(a.Expression, root, usagePos))
                        .ToList();
                    return new ScriptReferenceInfo
                    {
                        CurrentModuleName = currentModuleName,
                        TargetModuleName = currentModuleName,
                        Kind = ScriptSymbolKind.Method,
                        Name = name,
                        ArgumentTypes = argTypes,
                        ExpectsReturnValue = expectsReturnValue,
                        UsagePosition = usagePos
                    };
                }

                // This branch covers owner.Method() with the caret on Method. With the caret on
                // owner, Name differs from the token and the call is handled further down.
                if (invocation.Expression is MemberAccessExpressionSyntax memberCall
                    && memberCall.Name.Identifier == token)
                {
                    // this.xxx() はモジュール名省略記法。
                    if (IsThisExpression(memberCall.Expression))
                    {
                        List<string> argTypes = invocation.ArgumentList.Arguments
                            .Select(a => InferExpressionTypeName(a.Expression, root, usagePos))
                            .ToList();
                        return new ScriptReferenceInfo
                        {
                            CurrentModuleName = currentModuleName,
                            TargetModuleName = currentModuleName,
                            Kind = ScriptSymbolKind.Method,
                            Name = name,
                            ArgumentTypes = argTypes,
                            ExpectsReturnValue = expectsReturnValue,
                            UsagePosition = usagePos
                        };
                    }

                    // モジュール名.メソッド() 呼び出し。
                    string ownerModule = InferOwnerModuleName(root, memberCall.Expression, usagePos);
                    // ownerModule is null when the owner is not a local variable with a written or
                    // new-inferred type, and the reference then has no target module.
                    List<string> argTypesQualified = invocation.ArgumentList.Arguments
                        .Select(a => InferExpressionTypeName(a.Expression, root, usagePos))
                        .ToList();
                    return new ScriptReferenceInfo
                    {
                        CurrentModuleName = currentModuleName,
                        TargetModuleName = ownerModule,
                        Kind = ScriptSymbolKind.Method,
                        Name = name,
                        ArgumentTypes = argTypesQualified,
                        ExpectsReturnValue = expectsReturnValue,
                        UsagePosition = usagePos
                    };
                }
            }

            // 所有者が識別子で参照される種別
            var pa = FindAncestor<MemberAccessExpressionSyntax>(token.Parent);
            // With the caret on the left side of a.b, the name check fails and the identifier ends
            // up as a plain variable of the current module.
            if (pa != null && pa.Name.Identifier == token)
            {
                // Because invocations returned earlier, this.x reaching this point is never a
                // method call.
                if (IsThisExpression(pa.Expression))
                {
                    // 呼び出し対象がメソッドだった時点で処理済みのため、ここではフィールド／プロパティ
                    return new ScriptReferenceInfo
                    {
                        CurrentModuleName = currentModuleName,
                        TargetModuleName = currentModuleName,
                        Kind = ScriptSymbolKind.Variable,
                        Name = name,
                        UsagePosition = usagePos
                    };
                }
                // モジュール名.変数 形式
                string ownerModule = InferOwnerModuleName(root, pa.Expression, usagePos);
                // This uses the same owner inference as qualified method calls, so a variable
                // typed by a module name leads into that module.
                return new ScriptReferenceInfo
                {
                    CurrentModuleName = currentModuleName,
                    TargetModuleName = ownerModule,
                    Kind = ScriptSymbolKind.Variable,
                    Name = name,
                    UsagePosition = usagePos
                };
            }

            // それ以外は変数とみなす
            return new ScriptReferenceInfo
            {
                CurrentModuleName = currentModuleName,
                TargetModuleName = currentModuleName,
                Kind = ScriptSymbolKind.Variable,
                Name = name,
                UsagePosition = usagePos
            };
        }

        /// <summary>
        /// 参照情報から、定義位置を静的解析で特定する。
        /// 見つからない場合は null を返す。
        /// </summary>
        internal static ScriptDefinitionLocation FindDefinitionInScript(string moduleName, string script, ScriptReferenceInfo reference)
        {
            // As in AnalyzeReference, an empty script yields no location.
            if (string.IsNullOrEmpty(script)) return null;

            SyntaxTree tree = CSharpSyntaxTree.ParseText(script);
            SyntaxNode root = tree.GetRoot();

            // ModuleType has no case here, so a new Module() reference falls to default and
            // returns null.
            switch (reference.Kind)
            {
                case ScriptSymbolKind.Method:
                    {
                        // Method lookup uses argument types rather than the usage position, so it
                        // runs the same way in the current module and in other modules.
                        return FindMethodDefinition(root, moduleName, reference);
                    }

                case ScriptSymbolKind.Variable:
                    // UsagePosition is an offset into the current module's script and is only
                    // meaningful there, so scope-aware lookup is limited to that case.
                    if (moduleName == reference.CurrentModuleName)
                    {
                        return FindVariableDefinitionInSameScript(root, moduleName, reference.Name, reference.UsagePosition);
                    }
                    else
                    {
                        // 別モジュールでは、スクリプト全体から宣言を探す。
                        return FindVariableDefinitionInExternalScript(root, moduleName, reference.Name);
                    }

                default:
                    return null;
            }
        }

        /// <summary>
        /// メソッドの定義を静的解析で特定する。
        /// 引数の型と戻り値の有無が一致する定義を優先する。
        /// </summary>
        static ScriptDefinitionLocation FindMethodDefinition(SyntaxNode root, string moduleName, ScriptReferenceInfo reference)
        {
            // 同名のローカル関数を収集し、引数の数と一致度スコアで評価する
            List<LocalFunctionStatementSyntax> localFuncs = root.DescendantNodes()
                .OfType<LocalFunctionStatementSyntax>()
                .Where(f => f.Identifier.ValueText == reference.Name)
                .ToList();

            // Only local function statements count as methods, and if no function has this name
            // there is no definition.
            if (localFuncs.Count == 0) return null;

            // Arity filtering comes first. For example, Foo(1, "a") only keeps Foo declarations
            // with exactly two parameters.
            List<LocalFunctionStatementSyntax> sameArity = localFuncs
                .Where(f => f.ParameterList.Parameters.Count == reference.ArgumentTypes.Count)
                .ToList();
            // A single candidate with the right arity is taken without scoring.
            if (sameArity.Count == 1)
            {
                var loc = sameArity[0].Identifier.GetLocation().GetLineSpan().StartLinePosition;
                return new ScriptDefinitionLocation { ModuleName = moduleName, Line = loc.Line, Column = loc.Character };
            }
            // When no overload has the right arity, a named function is still returned, so
            // navigation lands somewhere rather than failing.
            if (sameArity.Count == 0)
            {
                // 引数の数が一致しない場合は最初の同名定義を返す
                var loc = localFuncs[0].Identifier.GetLocation().GetLineSpan().StartLinePosition;
                return new ScriptDefinitionLocation { ModuleName = moduleName, Line = loc.Line, Column = loc.Character };
            }

            // 型・戻り値スコアの最も良い / 初回登場したものを採用。
            LocalFunctionStatementSyntax best = null;
            // Starting at MinValue lets the first candidate always take the lead. Because the
            // comparison below is strict, equal scores keep the earlier declaration.
            int bestScore = int.MinValue;
            foreach (var f in sameArity)
            {
                List<string> paramTypes = f.ParameterList.Parameters
                    .Select(p => p.Type?.ToString())
                    .ToList();

                // Each parameter whose type text matches the argument's inferred type adds 2, and
                // a matching return kind adds 1, so type matches count for more. Example: for args
                // ["string", null] in a used call, (string s, int n) returning int scores 2+1=3,
                // while (object o, int n) returning void scores 0.
                int score = 0;
                for (int i = 0; i < reference.ArgumentTypes.Count; i++)
                {
                    string argType = reference.ArgumentTypes[i];
                    string paramType = i < paramTypes.Count ? paramTypes[i] : null;
                    // The comparison is plain text that ignores case. "String" matches "string",
                    // but "int" never matches "Int32", and a null argument type adds nothing.
                    if (!string.IsNullOrEmpty(argType) && !string.IsNullOrEmpty(paramType)
                        && string.Equals(argType, paramType, StringComparison.OrdinalIgnoreCase))
                    {
                        score += 2;
                    }
                }

                // The return type is judged by its text, so only a literal void counts as
                // returning nothing.
                bool voidReturn = string.Equals(f.ReturnType?.ToString(), "void", StringComparison.OrdinalIgnoreCase);
                if (reference.ExpectsReturnValue)
                {
                    // A call whose value is used rewards functions that return something, and a
                    // standalone call rewards void functions.
                    if (!voidReturn) score += 1;
                }
                else if (voidReturn)
                {
                    score += 1;
                }

                if (score > bestScore)
                {
                    bestScore = score;
                    best = f;
                }
            }

            // 候補が決まらない場合は先頭を採用
            if (best == null) best = sameArity[0];

            // The identifier's start is converted to a 0-based line and character, the same shape
            // every finder returns.
            var pos = best.Identifier.GetLocation().GetLineSpan().StartLinePosition;
            return new ScriptDefinitionLocation { ModuleName = moduleName, Line = pos.Line, Column = pos.Character };
        }

        /// <summary>
        /// 変数の定義を静的解析で特定する。
        /// ローカル変数、引数(ワークフロー引数・ローカル関数引数)をこの順で参照定義から探す。
        /// 見つからない場合は null を返す。
        /// </summary>
        static ScriptDefinitionLocation FindVariableDefinitionInSameScript(SyntaxNode root, string moduleName, string name, int usagePos)
        {
            // usagePos is the start of the identifier, so this finds the usage token itself.
            var token = root.FindToken(usagePos);
            // This is the innermost local function around the usage, or null when the usage is in
            // top-level script code.
            var localFunc = token.Parent?.AncestorsAndSelf().OfType<LocalFunctionStatementSyntax>().FirstOrDefault();

            // 1) ローカル変数
            var localScope = localFunc ?? root;
            // A declarator qualifies when it has the same name, starts at or before the usage, and
            // has the same innermost local function as the usage. Declarations in nested or
            // sibling functions are therefore excluded. Among matches the last one wins, so with
            // int x = 1; and later int x = 2; before the usage, the second is chosen.
            VariableDeclaratorSyntax localDecl = localScope.DescendantNodes()
                .OfType<VariableDeclaratorSyntax>()
                .Where(v => v.Identifier.ValueText == name && v.SpanStart <= usagePos)
                .Where(v => v.Ancestors().OfType<LocalFunctionStatementSyntax>().FirstOrDefault() == localFunc)
                .OrderByDescending(v => v.SpanStart)
                .FirstOrDefault();

            // Local variables are checked before parameters, so a local declared before the usage
            // takes the place of a same-named parameter.
            if (localDecl != null)
            {
                var pos = localDecl.Identifier.GetLocation().GetLineSpan().StartLinePosition;
                return new ScriptDefinitionLocation { ModuleName = moduleName, Line = pos.Line, Column = pos.Character };
            }

            // 2) ローカル関数の引数
            if (localFunc != null)
            {
                // Only the innermost function's own parameters are checked here. Parameters of
                // outer functions and of lambdas are left to the next step.
                var param = localFunc.ParameterList.Parameters.FirstOrDefault(p => p.Identifier.ValueText == name);
                if (param != null)
                {
                    var pos = param.Identifier.GetLocation().GetLineSpan().StartLinePosition;
                    return new ScriptDefinitionLocation { ModuleName = moduleName, Line = pos.Line, Column = pos.Character };
                }
            }

            // 3) ワークフロー引数 (使っている位置を含む関数・ラムダのもの)
            var wfParam = root.DescendantNodes().OfType<ParameterSyntax>()
                .FirstOrDefault(p => p.Identifier.ValueText == name && (p.Parent is ParameterListSyntax ? p.Parent.Parent : p.Parent)?.Span.Contains(usagePos) == true);
            // A parameter's owner is the node around its parameter list, or its direct parent for
            // a simple lambda such as x => x. The parameter only matches when that owner's span
            // contains the usage.
            if (wfParam != null)
            {
                var pos = wfParam.Identifier.GetLocation().GetLineSpan().StartLinePosition;
                return new ScriptDefinitionLocation { ModuleName = moduleName, Line = pos.Line, Column = pos.Character };
            }

            // 4) スクリプト全体の変数宣言 (関数の中の宣言は除く)
            var field = root.DescendantNodes().OfType<VariableDeclaratorSyntax>()
                .FirstOrDefault(v => v.Identifier.ValueText == name && !v.Ancestors().OfType<LocalFunctionStatementSyntax>().Any());
            // Top-level declarations match without any position check, so a field declared after
            // the usage is still found, and the first such declaration in the script wins.
            if (field != null)
            {
                var pos = field.Identifier.GetLocation().GetLineSpan().StartLinePosition;
                return new ScriptDefinitionLocation { ModuleName = moduleName, Line = pos.Line, Column = pos.Character };
            }

            // A name with no declarator or parameter anywhere in scope, for example a global
            // supplied by the host, gives no location.
            return null;
        }

        /// <summary>
        /// 別モジュールのスクリプトから変数の宣言位置を特定する。
        /// 見つからない場合は null を返す。
        /// </summary>
        static ScriptDefinitionLocation FindVariableDefinitionInExternalScript(SyntaxNode root, string moduleName, string name)
        {
            // An offset in another script means nothing here, so the first top-level declaration
            // with the name is returned no matter where it sits.
            VariableDeclaratorSyntax decl = root.DescendantNodes()
                .OfType<VariableDeclaratorSyntax>()
                .FirstOrDefault(v => v.Identifier.ValueText == name && !v.Ancestors().OfType<LocalFunctionStatementSyntax>().Any());

            if (decl != null)
            {
                var pos = decl.Identifier.GetLocation().GetLineSpan().StartLinePosition;
                return new ScriptDefinitionLocation { ModuleName = moduleName, Line = pos.Line, Column = pos.Character };
            }

            return null;
        }

        /// <summary>
        /// 式から型を推測する（一致する定義への絞り込みに使用）。
        /// 推測できない場合は null を返す。
        /// </summary>
        static string InferExpressionTypeName(ExpressionSyntax expr, SyntaxNode root, int usagePos)
        {
            // Only the shapes below can be inferred. Member accesses, calls and operators fall
            // through to null.
            switch (expr)
            {
                case LiteralExpressionSyntax lit:
                    switch (lit.Kind())
                    {
                        case SyntaxKind.StringLiteralExpression: return "string";
                        case SyntaxKind.CharacterLiteralExpression: return "char";
                        case SyntaxKind.TrueLiteralExpression:
                        case SyntaxKind.FalseLiteralExpression: return "bool";
                        case SyntaxKind.NumericLiteralExpression:
                            // Token.Value holds the parsed number, so 1.5f and 1.5 both give
                            // "double". Anything that is not floating or decimal, including 10L,
                            // gives "int".
                            var value = lit.Token.Value;
                            if (value is float || value is double) return "double";
                            if (value is decimal) return "decimal";
                            return "int";
                        // A null literal has no type, so it never adds to a method's score.
                        case SyntaxKind.NullLiteralExpression: return null;
                    }
                    // Other literal kinds, such as default, reach here and give null.
                    break;
                case ParenthesizedExpressionSyntax par:
                    return InferExpressionTypeName(par.Expression, root, usagePos);
                case CastExpressionSyntax cast:
                    // The type is reported as written, so (long)x gives "long".
                    return cast.Type.ToString();
                case ObjectCreationExpressionSyntax newExpr:
                    return newExpr.Type.ToString();
                case IdentifierNameSyntax idName:
                {
                    // Parameters are searched over the whole tree, not just the enclosing scope.
                    // The latest parameter with this name at or before the usage is chosen.
                    string vname = idName.Identifier.ValueText;
                    // 引数
                    var param = root.DescendantNodes().OfType<ParameterSyntax>()
                        .Where(p => p.Identifier.ValueText == vname && p.SpanStart <= usagePos)
                        .OrderByDescending(p => p.SpanStart)
                        .FirstOrDefault();
                    // A parameter with no written type, as in a simple lambda, falls through to
                    // the variable search.
                    if (param?.Type != null) return param.Type.ToString();

                    // ローカル変数
                    var varDecl = root.DescendantNodes().OfType<VariableDeclaratorSyntax>()
                        .Where(v => v.Identifier.ValueText == vname && v.SpanStart <= usagePos)
                        .OrderByDescending(v => v.SpanStart)
                        .FirstOrDefault();

                    // The declarator's parent declaration holds the type as written, which is
                    // shared by every declarator in int a, b;.
                    var typeSyntax = (varDecl?.Parent as VariableDeclarationSyntax)?.Type;
                    // Keyword types such as int or string are returned by their keyword text.
                    if (typeSyntax is PredefinedTypeSyntax pd) return pd.Keyword.ValueText;
                    // A named type other than var is returned by its simple name. Qualified and
                    // generic types are not identifier names, so they end up as null.
                    if (typeSyntax is IdentifierNameSyntax idType
                        && !string.Equals(idType.Identifier.ValueText, "var", StringComparison.OrdinalIgnoreCase))
                        return idType.Identifier.ValueText;

                    // var 宣言は初期化式から推測
                    if (typeSyntax is IdentifierNameSyntax idVar
                        && string.Equals(idVar.Identifier.ValueText, "var", StringComparison.OrdinalIgnoreCase)
                        && varDecl.Initializer?.Value is ObjectCreationExpressionSyntax newExpr2)
                    {
                        return newExpr2.Type.ToString();
                    }

                    break;
                }
            }
            // Null means no type is known, and FindMethodDefinition then treats that argument as
            // matching nothing.
            return null;
        }

        /// <summary>
        /// 呼び出し元の式を解析し、所有者のモジュール名を取得する。
        /// 推測できない場合は null を返す。
        /// </summary>
        static string InferOwnerModuleName(SyntaxNode root, ExpressionSyntax expr, int usagePos)
        {
            // Only a bare identifier owner is resolved. Owners such as this.a.b or GetX().y give
            // null.
            switch (expr)
            {
                // モジュール変数の場合
                case IdentifierNameSyntax id:
                    {
                        // The owner's declared type name is taken to be the module name. For
                        // example, Order o = ...; o.Save() targets "Order". Unlike type inference
                        // for arguments, parameters are not searched here.
                        string name = id.Identifier.ValueText;
                        var varDecl = root.DescendantNodes().OfType<VariableDeclaratorSyntax>()
                            .Where(v => v.Identifier.ValueText == name && v.SpanStart <= usagePos)
                            .OrderByDescending(v => v.SpanStart)
                            .FirstOrDefault();

                        var typeSyntax = (varDecl?.Parent as VariableDeclarationSyntax)?.Type;
                        if (typeSyntax is IdentifierNameSyntax idType
                            && !string.Equals(idType.Identifier.ValueText, "var", StringComparison.OrdinalIgnoreCase))
                        {
                            return idType.Identifier.ValueText;
                        }

                        // var の場合は初期化式を参照
                        if (typeSyntax is IdentifierNameSyntax idVar
                            && string.Equals(idVar.Identifier.ValueText, "var", StringComparison.OrdinalIgnoreCase)
                            && varDecl?.Initializer?.Value is ObjectCreationExpressionSyntax newExpr)
                        {
                            // var o = new Order() resolves the same way as an explicit Order type.
                            return newExpr.Type.ToString();
                        }
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// 呼び出し対象がthisで呼び出しているか
        /// </summary>
        static bool IsThisExpression(ExpressionSyntax expr)
        {
            // Besides the this keyword, an identifier whose text is this in any casing is also
            // accepted.
            return expr is ThisExpressionSyntax
                || (expr is IdentifierNameSyntax id && string.Equals(id.Identifier.ValueText, "this", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The search starts with the node itself and walks up through parents, returning the
        /// nearest match, or null when the root is passed or node is null.
        /// </summary>
        static T FindAncestor<T>(SyntaxNode node) where T : SyntaxNode
        {
            while (node != null)
            {
                if (node is T typed) return typed;
                node = node.Parent;
            }
            return null;
        }

        /// <summary>
        /// 見つけ出したソースを持っているペインを開いて、定義位置にジャンプする。
        /// </summary>
        public static void OpenScriptAtLocation(MainControlManager mainControlManager, ScriptDefinitionLocation loc)
        {
            // Without a manager there is nowhere to open the document.
            if (mainControlManager == null) return;
            // Navigation only goes ahead when the target module has registered script definitions.
            if (DesignerApp.ScriptRuntimeTypeManager.ModuleDesignInfo.GetModuleScriptDefinitions(loc.ModuleName) == null) return;

            // The result is cast with as, so a document that is not a script editor stops
            // navigation.
            var doc = mainControlManager.OpenDocument(Views.Panes.SolutionTreeItemType.Script, loc.ModuleName, true) as ScriptEditorControl;
            // The position is applied later at background priority, which waits until the editor
            // has been initialised.
            if (doc == null) return;

            // エディタの初期化を待ってから遷移する。
            doc.BeginInvoke(() =>
            { SelectLineColumn(doc._editor, loc.Line, loc.Column); }, DispatcherPriority.Background);
        }

        /// <summary>
        /// 0始まりの行／列を1始まりに変換し、AvalonEditの指定位置へ遷移する。
        /// </summary>
        public static void SelectLineColumn(TextEditor editor, int line, int column)
        {
            // AvalonEditの行番号・カラム番号は1始まりのため、外部からの0始まりの値を変換する。
            line++;
            // Both values are shifted first and then clamped, so an input of -1 becomes 0 and then
            // 1.
            column++;
            if (line < 1) line = 1;
            if (column < 1) column = 1;

            // The 1-based line and column are turned into a character offset in the document for
            // the caret.
            int caretOffset = editor.Document.GetOffset(line, column);
            // The editor gets focus first so the caret shown after selection is visible and ready
            // for typing.
            editor.Focus();
            // Scrolling brings the target line into view before the caret is placed.
            editor.ScrollTo(line, column);
            // A zero-length selection puts the caret at the offset without highlighting any text.
            editor.Select(caretOffset, 0);
        }
    }
}
