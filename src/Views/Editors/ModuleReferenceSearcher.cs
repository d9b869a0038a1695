/*
 * Collects the places in the design data where a given module name appears, from four sources: app
 * settings, page frames, fields of non-system modules and script source. FindModuleReferences runs
 * four lazy iterator searches in a fixed order and gathers them into one list, so results stay
 * grouped by source. Field checks read properties named ModuleName, Module and SearchCondition by
 * reflection instead of relying on known field types. Scripts are parsed with Roslyn, and
 * identifier tokens that match the name are then classified. Every name comparison is ordinal and
 * case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    internal sealed class ModuleReferenceSearcher
    {
        private readonly DesignData _designData;

        public ModuleReferenceSearcher(DesignData designData)
        {
            _designData = designData;
        }

        public IReadOnlyList<ReferenceResult> FindModuleReferences(string moduleName)
        {
            // A null, empty or whitespace name returns an empty array before any search runs.
            if (string.IsNullOrWhiteSpace(moduleName)) return Array.Empty<ReferenceResult>();

            var results = new List<ReferenceResult>();
            // The order of these calls sets the order of the results. Each iterator is enumerated
            // fully by AddRange, so the design data is read during this call and not later.
            results.AddRange(FindInAppSettings(moduleName));
            results.AddRange(FindInPageFrames(moduleName));
            results.AddRange(FindInModuleFields(moduleName));
            results.AddRange(FindInScripts(moduleName));
            return results;
        }

        private IEnumerable<ReferenceResult> FindInAppSettings(string moduleName)
        {
            AppSettingsDesign app = _designData.AppSettings;
            if (app is null) yield break;

            // Yields at most two results, one for each setting that names the module.
            if (string.Equals(app.CurrentUserModuleDesignName, moduleName, StringComparison.Ordinal))
                yield return ReferenceResult.ForAppSettings(moduleName, "CurrentUserModuleDesignName");

            // A null AppAccessConditions gives a null ModuleName, and string.Equals with null on
            // one side is false here because moduleName was already checked to be non-blank.
            if (string.Equals(app.AppAccessConditions?.ModuleName, moduleName, StringComparison.Ordinal))
                yield return ReferenceResult.ForAppSettings(moduleName, "AppAccessConditions");
        }

        private IEnumerable<ReferenceResult> FindInPageFrames(string moduleName)
        {
            // ToList iterates a new list built from Raw() rather than the source sequence while
            // results are yielded.
            foreach (PageFrameDesign pageFrame in _designData.PageFrames.Raw().ToList())
            {
                // Each section yields at most one result per frame, however many of its links name
                // the module. A frame that names the module in all five sections gives five
                // results.
                if (pageFrame.TopPageModuleDesign?.Module == moduleName)
                    yield return ReferenceResult.ForPageFrame(moduleName, pageFrame.Name, PageFrameSection.Top, null);

                if (pageFrame.Header?.Links is not null && pageFrame.Header.Links.Any(l => ((ModulePageDesign)l).Module == moduleName))
                    yield return ReferenceResult.ForPageFrame(moduleName, pageFrame.Name, PageFrameSection.Header, null);

                if (pageFrame.Left?.Links is not null && pageFrame.Left.Links.Any(l => ((ModulePageDesign)l).Module == moduleName))
                    yield return ReferenceResult.ForPageFrame(moduleName, pageFrame.Name, PageFrameSection.Left, null);

                if (pageFrame.Right?.Links is not null && pageFrame.Right.Links.Any(l => ((ModulePageDesign)l).Module == moduleName))
                    yield return ReferenceResult.ForPageFrame(moduleName, pageFrame.Name, PageFrameSection.Right, null);

                if (pageFrame.OtherPageModuleDesigns is not null && pageFrame.OtherPageModuleDesigns.Any(d => d.Module == moduleName))
                    yield return ReferenceResult.ForPageFrame(moduleName, pageFrame.Name, PageFrameSection.Other, null);
            }
        }

        private IEnumerable<ReferenceResult> FindInModuleFields(string moduleName)
        {
            foreach (ModuleDesign module in _designData.Modules.Raw().ToList())
            {
                // System modules are skipped, so their fields are never reported.
                if (SystemFieldNames.IsSystemModuleName(module.Name)) continue;

                // First pass: maps a field name to the path "SearchCondition.ModuleName" when the
                // field's public SearchCondition object has a string ModuleName equal to the
                // target. Fields with no such property, a null condition or a non-string
                // ModuleName become (null, null) pairs and are filtered out.
                var searchConditionPathByFieldName = module.Fields
                    .Select(field =>
                    {
                        PropertyInfo sc = field.GetType().GetProperty("SearchCondition", BindingFlags.Public | BindingFlags.Instance);
                        if (sc is null) return ((string)null, (string)null);

                        object searchCondition = sc.GetValue(field);
                        if (searchCondition is null) return ((string)null, (string)null);

                        PropertyInfo mn = searchCondition.GetType().GetProperty("ModuleName", BindingFlags.Public | BindingFlags.Instance);
                        if (mn?.PropertyType != typeof(string)) return ((string)null, (string)null);
                        if (!string.Equals(mn.GetValue(searchCondition) as string, moduleName, StringComparison.Ordinal)) return ((string)null, (string)null);

                        string path = $"{sc.Name}.{mn.Name}";
                        return (field.Name, path);
                    })
                    .Where(x => x.Item1 is not null)
                    .ToDictionary(x => x.Item1, x => x.Item2, StringComparer.Ordinal)!;

                // This set of the matched field names is used below to find link fields rooted at
                // them.
                var linkFieldNamesToTarget = new HashSet<string>(searchConditionPathByFieldName.Keys, StringComparer.Ordinal);

                // Second pass: one field can yield up to four results, one for each check below.
                foreach (FieldDesignBase field in module.Fields)
                {
                    Type type = field.GetType();

                    // Only public instance properties typed string count. A missing property makes
                    // the ?. result null, which fails the type check.
                    PropertyInfo pModuleName = type.GetProperty("ModuleName", BindingFlags.Public | BindingFlags.Instance);
                    if (pModuleName?.PropertyType == typeof(string) && string.Equals(pModuleName.GetValue(field) as string, moduleName, StringComparison.Ordinal))
                        yield return ReferenceResult.ForModuleField(moduleName, module.Name, field.Name, pModuleName.Name);

                    PropertyInfo pModule = type.GetProperty("Module", BindingFlags.Public | BindingFlags.Instance);
                    if (pModule?.PropertyType == typeof(string) && string.Equals(pModule.GetValue(field) as string, moduleName, StringComparison.Ordinal))
                        yield return ReferenceResult.ForModuleField(moduleName, module.Name, field.Name, pModule.Name);

                    // The path recorded in the first pass becomes the property path of the result.
                    if (searchConditionPathByFieldName.TryGetValue(field.Name, out string searchPath))
                        yield return ReferenceResult.ForModuleField(moduleName, module.Name, field.Name, searchPath);

                    var fieldName = new FieldName(field.Name);
                    // A field that FieldName reports as a link, whose Root is one of the matched
                    // search-condition fields, is reported with an empty property path.
                    if (fieldName.IsLink && linkFieldNamesToTarget.Contains(fieldName.Root))
                        yield return ReferenceResult.ForModuleField(moduleName, module.Name, field.Name, string.Empty);
                }
            }
        }

        private IEnumerable<ReferenceResult> FindInScripts(string targetModuleName)
        {
            // Each script is keyed by the name of the module that owns it.
            foreach (KeyValuePair<string, string> kv in _designData.Scripts)
            {
                string scriptModuleName = kv.Key;
                string code = kv.Value;

                if (string.IsNullOrWhiteSpace(code)) continue;
                if (SystemFieldNames.IsSystemModuleName(scriptModuleName)) continue;

                // Every script is parsed again on each call. Nothing is cached between searches.
                SyntaxTree tree = CSharpSyntaxTree.ParseText(code);
                // Only identifier tokens whose ValueText equals the target match. Comments are
                // trivia and string contents are literal tokens, so text in either never matches.
                foreach (SyntaxToken token in tree.GetRoot().DescendantTokens().Where(t => t.IsKind(SyntaxKind.IdentifierToken) && string.Equals(t.ValueText, targetModuleName, StringComparison.Ordinal)))
                {
                    // Three classifications are tried in order, and the first that matches wins
                    // through continue: the navigator's analysis as a module type, then a generic
                    // type argument, then a declared-type position. A token that matches none is
                    // dropped.
                    ScriptReferenceInfo reference = ScriptDefinitionNavigator.AnalyzeReference(scriptModuleName, code, token.SpanStart);
                    if (reference is not null && reference.Kind == ScriptSymbolKind.ModuleType && string.Equals(reference.Name, targetModuleName, StringComparison.Ordinal))
                    {
                        // The context is the enclosing object creation, such as "new Order()", or
                        // the bare identifier if there is none. Passing true to AncestorsAndSelf
                        // lets the climb leave structured trivia.
                        string contextText = token.Parent?.AncestorsAndSelf(true).OfType<ObjectCreationExpressionSyntax>().FirstOrDefault()?.ToString()
                            ?? token.ValueText;
                        // Roslyn line and character positions are zero-based.
                        FileLinePositionSpan lineSpan = token.GetLocation().GetLineSpan();
                        yield return ReferenceResult.ForScript(targetModuleName, scriptModuleName, lineSpan.StartLinePosition.Line, lineSpan.StartLinePosition.Character, contextText);
                        continue;
                    }

                    if (IsGenericTypeArgumentToken(token))
                    {
                        // Without an enclosing object creation, the context falls back to the
                        // generic name text, such as "List<Order>".
                        string contextText = token.Parent?.AncestorsAndSelf(true).OfType<ObjectCreationExpressionSyntax>().FirstOrDefault()?.ToString()
                            ?? token.Parent?.AncestorsAndSelf(true).OfType<GenericNameSyntax>().FirstOrDefault()?.ToString()
                            ?? token.ValueText;
                        FileLinePositionSpan lineSpan = token.GetLocation().GetLineSpan();
                        yield return ReferenceResult.ForScript(targetModuleName, scriptModuleName, lineSpan.StartLinePosition.Line, lineSpan.StartLinePosition.Character, contextText);
                        continue;
                    }

                    if (!IsTypeIdentifierToken(token)) continue;

                    // Finds the nearest enclosing node of the five kinds that
                    // IsTypeIdentifierToken accepts.
                    SyntaxNode declarationNode = token.Parent?.AncestorsAndSelf(true).FirstOrDefault(n =>
                        n is VariableDeclarationSyntax or ParameterSyntax or MethodDeclarationSyntax or LocalFunctionStatementSyntax or CastExpressionSyntax);

                    // For methods and local functions the body is left out, giving text such as
                    // "Order Find(int id)". Other nodes give their full text, such as "Order o =
                    // new Order()".
                    string context = declarationNode switch
                    {
                        MethodDeclarationSyntax m => $"{m.ReturnType} {m.Identifier}{m.ParameterList}",
                        LocalFunctionStatementSyntax l => $"{l.ReturnType} {l.Identifier}{l.ParameterList}",
                        _ => declarationNode?.ToString() ?? token.ValueText
                    };
                    FileLinePositionSpan lineSpan2 = token.GetLocation().GetLineSpan();

                    yield return ReferenceResult.ForScript(
                        targetModuleName,
                        scriptModuleName,
                        lineSpan2.StartLinePosition.Line,
                        lineSpan2.StartLinePosition.Character,
                        context);
                }
            }
        }

        /// <summary>
        /// True only when the bare identifier fills the type slot of one of these five nodes. In
        /// Ns.Order, Order[] or Order? the IdentifierName's parent is another type node, so the
        /// result is false.
        /// </summary>
        private static bool IsTypeIdentifierToken(SyntaxToken token)
        {
            if (!token.IsKind(SyntaxKind.IdentifierToken)) return false;
            if (token.Parent is not IdentifierNameSyntax identifierName) return false;

            return identifierName.Parent switch
            {
                VariableDeclarationSyntax vd => vd.Type == identifierName,
                ParameterSyntax p => p.Type == identifierName,
                MethodDeclarationSyntax m => m.ReturnType == identifierName,
                LocalFunctionStatementSyntax l => l.ReturnType == identifierName,
                CastExpressionSyntax c => c.Type == identifierName,
                _ => false
            };
        }

        private static bool IsGenericTypeArgumentToken(SyntaxToken token)
        {
            if (!token.IsKind(SyntaxKind.IdentifierToken)) return false;
            if (token.Parent is not IdentifierNameSyntax identifierName) return false;
            // True for any identifier placed directly inside angle brackets, such as Order in
            // List<Order>, whatever the identifier refers to.
            return identifierName.Parent is TypeArgumentListSyntax;
        }
    }
}
