// Replaces part of the runtime library Codeer.LowCode.Blazor: a project folder on disk read into DesignData and written back.
// Layout: <folder>/project.clprj (the AppSettingsDesign), Modules/<DesignData.ModuleFolders[name]>/<Name>.mod.json with its
// script <Name>.cs beside it, PageFrames/<Name>.frame.json. All JSON through JsonConverterEx; a module's name is its file name.
using Codeer.LowCode.Blazor.Json;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.DesignLogic;

public static class DesignDataFileManager
{
    public const string ProjectFileName = "project.clprj";
    public const string ModulesFolderName = "Modules";
    public const string PageFramesFolderName = "PageFrames";
    public const string ModuleExtension = ".mod.json";
    public const string PageFrameExtension = ".frame.json";
    public const string ScriptExtension = ".cs";

    public static DesignData Load(string projectFilePath)
    {
        var root = Path.GetDirectoryName(Path.GetFullPath(projectFilePath))!;
        var data = new DesignData();
        var settings = File.ReadAllText(projectFilePath);
        if (!string.IsNullOrWhiteSpace(settings)) data.AppSettings = JsonConverterEx.DeserializeObject<AppSettingsDesign>(settings);

        var modules = Path.Combine(root, ModulesFolderName);
        if (Directory.Exists(modules))
        {
            foreach (var dir in Directory.GetDirectories(modules, "*", SearchOption.AllDirectories).Order(StringComparer.Ordinal))
                data.Folders.Add(ToFolder(modules, dir));
            foreach (var file in Directory.GetFiles(modules, "*" + ModuleExtension, SearchOption.AllDirectories).Order(StringComparer.Ordinal))
            {
                var module = JsonConverterEx.DeserializeObject<ModuleDesign>(File.ReadAllText(file));
                module.Name = NameOf(file, ModuleExtension);
                data.Modules.Add(module);
                var dir = Path.GetDirectoryName(file)!;
                data.ModuleFolders[module.Name] = ToFolder(modules, dir);
                var script = ScriptPath(dir, module.Name);
                if (File.Exists(script)) data.Scripts[module.Name] = File.ReadAllText(script);
            }
        }

        var frames = Path.Combine(root, PageFramesFolderName);
        if (Directory.Exists(frames))
        {
            foreach (var file in Directory.GetFiles(frames, "*" + PageFrameExtension).Order(StringComparer.Ordinal))
            {
                var frame = JsonConverterEx.DeserializeObject<PageFrameDesign>(File.ReadAllText(file));
                frame.Name = NameOf(file, PageFrameExtension);
                data.PageFrames.Add(frame);
            }
        }
        return data;
    }

    /// <summary>
    /// DesignDataをフォルダへ書く (変わったファイルだけ書き、無くなったモジュール (とそのスクリプト)、スクリプト、ページフレーム、
    /// Folders にもモジュールにも無い空のフォルダは消す)
    /// </summary>
    public static void Save(string projectFilePath, DesignData data)
    {
        var root = Path.GetDirectoryName(Path.GetFullPath(projectFilePath))!;
        Directory.CreateDirectory(root);
        Write(projectFilePath, JsonConverterEx.SerializeObject(data.AppSettings, true));

        var modules = Path.Combine(root, ModulesFolderName);
        var folders = data.Folders.Concat(data.ModuleFolders.Values).Select(f => FromFolder(modules, f)).Append(modules).ToHashSet();
        foreach (var dir in folders) Directory.CreateDirectory(dir);

        var written = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var module in data.Modules)
        {
            var dir = FromFolder(modules, data.ModuleFolders.GetValueOrDefault(module.Name, string.Empty));
            var file = Path.Combine(dir, module.Name + ModuleExtension);
            Write(file, JsonConverterEx.SerializeObject(module, true));
            written.Add(file);
            var script = ScriptPath(dir, module.Name);
            if (data.Scripts.TryGetValue(module.Name, out var text)) Write(script, text);
            else File.Delete(script);
        }
        foreach (var file in Directory.GetFiles(modules, "*" + ModuleExtension, SearchOption.AllDirectories).Where(f => !written.Contains(f)))
        {
            File.Delete(file);
            File.Delete(ScriptPath(Path.GetDirectoryName(file)!, NameOf(file, ModuleExtension)));
        }
        foreach (var dir in Directory.GetDirectories(modules, "*", SearchOption.AllDirectories).OrderByDescending(d => d.Length))
        {
            if (!folders.Contains(dir) && !Directory.EnumerateFileSystemEntries(dir).Any()) Directory.Delete(dir);
        }

        var frames = Path.Combine(root, PageFramesFolderName);
        Directory.CreateDirectory(frames);
        var frameFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var frame in data.PageFrames)
        {
            var file = Path.Combine(frames, frame.Name + PageFrameExtension);
            Write(file, JsonConverterEx.SerializeObject(frame, true));
            frameFiles.Add(file);
        }
        foreach (var file in Directory.GetFiles(frames, "*" + PageFrameExtension).Where(f => !frameFiles.Contains(f))) File.Delete(file);
    }

    /// <summary>
    /// 一覧ページを表示するための一時モジュール (一覧フィールド1つを詳細レイアウトに置く)
    /// </summary>
    public static ModuleDesign GetTemporaryModule(DesignCollection<ModuleDesign> modules, string name, ListPageDesign design)
    {
        var list = JsonConverterEx.JsonClone(design.ListFieldDesign);
        if (string.IsNullOrEmpty(list.Name)) list.Name = "List";
        var target = modules.Find(list.SearchCondition.ModuleName);
        if (target != null && !target.ListLayouts.ContainsKey(list.LayoutName))
            list.LayoutName = target.ListLayouts.Keys.FirstOrDefault() ?? string.Empty;

        var grid = new GridLayoutDesign();
        grid.Rows[0].Columns[0].Layout = new FieldLayoutDesign(list.Name);
        return new ModuleDesign
        {
            Name = name,
            Fields = [list],
            DetailLayouts = new() { [string.Empty] = new DetailLayoutDesign { Layout = grid } },
        };
    }

    static string NameOf(string file, string extension) => Path.GetFileName(file)[..^extension.Length];

    static string ScriptPath(string dir, string moduleName) => Path.Combine(dir, moduleName + ScriptExtension);

    static string ToFolder(string modules, string dir) => Path.GetRelativePath(modules, dir).Replace('\\', '/') is var f && f == "." ? string.Empty : f;

    static string FromFolder(string modules, string folder)
        => string.IsNullOrEmpty(folder) ? modules : Path.GetFullPath(Path.Combine(modules, folder.Replace('/', Path.DirectorySeparatorChar)));

    static void Write(string path, string text)
    {
        if (File.Exists(path) && File.ReadAllText(path) == text) return;
        File.WriteAllText(path, text);
    }
}
