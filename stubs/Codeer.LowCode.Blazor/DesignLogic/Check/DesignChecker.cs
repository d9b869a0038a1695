// Replaces part of the runtime library Codeer.LowCode.Blazor: the design check. It reports each name that points at
// nothing (module, field, layout, script function, page-frame link, current-user module) and each script that does not parse.
using System.Reflection;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using Codeer.LowCode.Blazor.Script.Internal;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Codeer.LowCode.Blazor.DesignLogic.Check;

public static class DesignChecker
{
    public static List<DesignCheckInfo> Check(DesignData data) => new Run(data).Check();

    sealed class Run(DesignData data)
    {
        readonly List<DesignCheckInfo> _result = [];
        readonly Dictionary<string, SyntaxTree> _scripts = [];

        public List<DesignCheckInfo> Check()
        {
            CheckAppSettings();
            foreach (var frame in data.PageFrames) CheckPageFrame(frame);
            foreach (var module in data.Modules)
            {
                foreach (var field in module.Fields)
                {
                    foreach (var (member, message) in CheckField(field, module.Name, string.Empty))
                        _result.Add(new FieldDesignCheckInfo(new() { Module = module.Name, Field = field.Name, Member = member }, message));
                }
                CheckLayouts(module);
            }
            foreach (var module in data.Modules)
            {
                if (GetScript(module.Name) is not { } tree) continue;
                foreach (var d in tree.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error))
                {
                    var position = d.Location.GetLineSpan().StartLinePosition;
                    _result.Add(new ScriptDesignCheckInfo(new() { ModuleName = module.Name, Line = position.Line, Column = position.Character }, d.GetMessage()));
                }
            }
            return _result;
        }

        void CheckAppSettings()
        {
            var settings = data.AppSettings;
            if (IsMissingModule(settings.CurrentUserModuleDesignName))
                AddAppSettings(nameof(settings.CurrentUserModuleDesignName), NoModule(settings.CurrentUserModuleDesignName));
            foreach (var (member, message) in CheckCondition(settings.AppAccessConditions, settings.CurrentUserModuleDesignName))
                AddAppSettings($"{nameof(settings.AppAccessConditions)}.{member}", message);
        }

        void AddAppSettings(string member, string message)
            => _result.Add(new AppSettingsDesignCheckInfo(new() { Member = member }, message));

        void CheckPageFrame(PageFrameDesign frame)
        {
            var pages = new List<(string Container, ModulePageDesign? Page)> { (nameof(frame.TopPageModuleDesign), frame.TopPageModuleDesign) };
            pages.AddRange(frame.Header.Links.Select(p => (nameof(frame.Header), (ModulePageDesign?)p)));
            pages.AddRange(frame.Left.Links.Select(p => (nameof(frame.Left), (ModulePageDesign?)p)));
            pages.AddRange(frame.Right.Links.Select(p => (nameof(frame.Right), (ModulePageDesign?)p)));
            pages.AddRange(frame.OtherPageModuleDesigns.Select(p => (nameof(frame.OtherPageModuleDesigns), (ModulePageDesign?)p)));

            foreach (var (container, page) in pages)
            {
                if (page is null || string.IsNullOrEmpty(page.Module)) continue;
                void Add(string member, string message)
                    => _result.Add(new PageFrameDesignCheckInfo(new() { PageFrame = frame.Name, Module = page.Module, Member = $"{container}.{member}" }, message));

                if (IsMissingModule(page.Module))
                {
                    Add(nameof(page.Module), NoModule(page.Module));
                    continue;
                }
                var layout = page.DetailPageDesign.LayoutName;
                if (data.Modules.Find(page.Module) is { } module && !string.IsNullOrEmpty(layout) && !module.DetailLayouts.ContainsKey(layout))
                    Add(nameof(page.DetailPageDesign.LayoutName), $"Detail layout '{layout}' is not in module '{page.Module}'.");
                foreach (var (member, message) in CheckField(page.ListPageDesign.ListFieldDesign, page.Module, page.Module))
                    Add(member, message);
            }
        }

        /// <summary>
        /// フィールドデザインの参照 (条件のモジュールとフィールド、ModuleMemberのフィールド、スクリプトの関数、一覧レイアウト)
        /// </summary>
        IEnumerable<(string Member, string Message)> CheckField(FieldDesignBase field, string ownerModule, string defaultConditionModule)
        {
            foreach (var p in field.GetDesignProperties())
            {
                var value = p.GetValue(field);
                if (value is ModuleMatchCondition condition)
                {
                    foreach (var (_, message) in CheckCondition(condition, defaultConditionModule)) yield return (p.Name, message);
                }
                else if (p.GetCustomAttribute<ModuleMemberAttribute>() is { } moduleMember)
                {
                    if (GetPathValue(field, moduleMember.Member) is not string moduleName || data.Modules.Find(moduleName) is not { } module) continue;
                    var names = value switch { string s => [s], IEnumerable<string> e => e, _ => [] };
                    foreach (var name in names.Where(n => !string.IsNullOrEmpty(n) && !HasField(module, n)))
                        yield return (p.Name, NoField(name, moduleName));
                }
                else if (p.IsDefined(typeof(ScriptMethodAttribute)) && value is string { Length: > 0 } function
                    && !(GetScript(ownerModule) is { } tree && ModuleScriptDefinitions.GetFunctionNames(tree.GetRoot()).Contains(function)))
                {
                    yield return (p.Name, $"Function '{function}' is not in the script of module '{ownerModule}'.");
                }
            }

            if (field is ListFieldDesign list && !string.IsNullOrEmpty(list.LayoutName)
                && data.Modules.Find(ConditionModule(list.SearchCondition, defaultConditionModule)) is { } target
                && !target.ListLayouts.ContainsKey(list.LayoutName))
            {
                yield return (nameof(list.LayoutName), $"List layout '{list.LayoutName}' is not in module '{target.Name}'.");
            }
        }

        /// <summary>
        /// 条件のモジュールと、条件、並び順が使うフィールド
        /// </summary>
        IEnumerable<(string Member, string Message)> CheckCondition(ModuleMatchCondition condition, string defaultModule)
        {
            if (IsMissingModule(condition.ModuleName))
            {
                yield return (nameof(condition.ModuleName), NoModule(condition.ModuleName));
                yield break;
            }
            var moduleName = ConditionModule(condition, defaultModule);
            if (data.Modules.Find(moduleName) is not { } module) yield break;

            foreach (var name in ConditionFieldNames(condition.Condition).Where(n => !HasField(module, n)))
                yield return (nameof(condition.Condition), NoField(name, moduleName));
            if (condition is not SearchCondition search) yield break;
            var sorts = search.SortConditions.Select(s => s.Variable).Append(search.SortFieldVariable);
            foreach (var name in sorts.Where(n => !string.IsNullOrEmpty(n) && !HasField(module, n)))
                yield return (nameof(search.SortConditions), NoField(name, moduleName));
        }

        static IEnumerable<string> ConditionFieldNames(MatchConditionBase? condition)
        {
            var names = new List<string>();
            if (condition is FieldMatchCondition field) names.Add(field.FieldName);
            if (condition is IFieldMatchCondition target) names.Add(target.SearchTargetVariable);
            if (condition is MultiMatchCondition multi) names.AddRange(multi.Children.SelectMany(ConditionFieldNames));
            return names.Where(n => !string.IsNullOrEmpty(n));
        }

        void CheckLayouts(ModuleDesign module)
        {
            void Add(ModuleLayoutType type, string layout, string member, string name)
                => _result.Add(new LayoutDesignCheckInfo(new() { Module = module.Name, LayoutType = type, Layout = layout, Member = member }, NoField(name, module.Name)));

            var layouts = module.DetailLayouts.Select(l => (ModuleLayoutType.DetailLayout, l.Key, l.Value.Layout))
                .Concat(module.SearchLayouts.Select(l => (ModuleLayoutType.SearchLayout, l.Key, l.Value.Layout)));
            foreach (var (type, name, layout) in layouts)
                foreach (var (path, field) in FieldLayouts(layout, nameof(DetailLayoutDesign.Layout)).Where(f => !HasField(module, f.Field.FieldName)))
                    Add(type, name, $"{path}.{nameof(field.FieldName)}", field.FieldName);
            foreach (var (name, list) in module.ListLayouts)
                for (var r = 0; r < list.Elements.Count; r++)
                    for (var c = 0; c < list.Elements[r].Count; c++)
                        if (list.Elements[r][c] is { } element && !HasField(module, element.FieldName))
                            Add(ModuleLayoutType.ListLayout, name, $"{nameof(list.Elements)}[{r}][{c}].{nameof(element.FieldName)}", element.FieldName);
        }

        static IEnumerable<(string Path, FieldLayoutDesign Field)> FieldLayouts(LayoutDesignBase? layout, string path)
        {
            IEnumerable<(string, LayoutDesignBase?)> children = layout switch
            {
                GridLayoutDesign grid => grid.Rows.SelectMany((row, r) => row.Columns.Select((column, c) => ($"{path}.Rows[{r}].Columns[{c}].Layout", column.Layout))),
                CanvasLayoutDesign canvas => canvas.Elements.Select((e, i) => ($"{path}.Elements[{i}].Layout", e.Layout)),
                TabLayoutDesign tab => tab.Layouts.Select((l, i) => ($"{path}.Layouts[{i}]", (LayoutDesignBase?)l)),
                _ => [],
            };
            var found = layout is FieldLayoutDesign f ? [(path, f)] : new List<(string, FieldLayoutDesign)>();
            return found.Concat(children.SelectMany(c => FieldLayouts(c.Item2, c.Item1)));
        }

        SyntaxTree? GetScript(string moduleName)
        {
            if (_scripts.TryGetValue(moduleName, out var tree)) return tree;
            if (!data.Scripts.TryGetValue(moduleName, out var script)) return null;
            return _scripts[moduleName] = CSharpSyntaxTree.ParseText(script);
        }

        static string ConditionModule(ModuleMatchCondition condition, string defaultModule)
            => string.IsNullOrEmpty(condition.ModuleName) ? defaultModule : condition.ModuleName;

        bool IsMissingModule(string name)
            => !string.IsNullOrEmpty(name) && !SystemFieldNames.IsSystemModuleName(name) && data.Modules.Find(name) is null;

        /// <summary>
        /// 空の名前は何も指さないので、あるものとする ("Link.Name" は先頭のフィールドで見る)
        /// </summary>
        static bool HasField(ModuleDesign module, string name)
            => string.IsNullOrEmpty(name) || module.Fields.Any(f => f.Name == new FieldName(name).Root);

        static object? GetPathValue(object? target, string path)
        {
            foreach (var name in path.Split('.', StringSplitOptions.RemoveEmptyEntries))
                target = target?.GetType().GetProperty(name)?.GetValue(target);
            return target;
        }

        static string NoModule(string name) => $"Module '{name}' does not exist.";

        static string NoField(string name, string module) => $"Field '{name}' is not in module '{module}'.";
    }
}
