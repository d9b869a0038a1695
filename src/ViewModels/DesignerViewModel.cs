/*
 * Holds the open project: its design data, its file path and lookups over modules, fields and
 * resource files. Changes are detected by serializing DesignData to JSON and comparing it with the
 * snapshot taken at the last Load or Save. Resources live in the "Resources" folder next to the
 * project file and are named by "/"-separated paths relative to it. Field names of the form
 * "Link.Field" are followed through link fields into the linked module.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Json;
using Codeer.LowCode.Blazor.Repository.Design;
using System.IO;

namespace Codeer.LowCode.Blazor.Designer.ViewModels;

/// <summary>
/// 開いているプロジェクト
/// </summary>
public class DesignerViewModel
{
    /// <summary>
    /// リソースを置くフォルダ(プロジェクトのフォルダ直下)
    /// </summary>
    private const string ResourcesFolderName = "Resources";

    /// <summary>
    /// 最後に読み書きした時のデザインデータ(変更の判定用)
    /// </summary>
    private string _savedJson = string.Empty;

    /// <summary>
    /// Replaced as a whole by Load, so references to the old object go stale after a project is
    /// opened.
    /// </summary>
    public DesignData DesignData { get; private set; } = new();

    /// <summary>
    /// プロジェクトファイルのパス(開いていなければ空)
    /// </summary>
    public string CurrentFilePath { get; private set; } = string.Empty;

    /// <summary>
    /// プロジェクトのフォルダ(開いていなければ空)
    /// </summary>
    public string CurrentFileDirectory => string.IsNullOrEmpty(CurrentFilePath) ? string.Empty : Path.GetDirectoryName(CurrentFilePath)!;

    /// <summary>
    /// 保存していない変更があるか
    /// </summary>
    public bool HasChange => !string.IsNullOrEmpty(CurrentFilePath) && JsonConverterEx.SerializeObject(DesignData) != _savedJson;

    /// <summary>
    /// プロジェクトを開く
    /// </summary>
    public void Load(string projectFilePath)
    {
        DesignData = DesignDataFileManager.Load(projectFilePath);
        CurrentFilePath = Path.GetFullPath(projectFilePath);
        // The snapshot is taken after loading, so HasChange is false right after a project opens.
        _savedJson = JsonConverterEx.SerializeObject(DesignData);
    }

    /// <summary>
    /// プロジェクトを保存する
    /// </summary>
    public void Save()
    {
        DesignDataFileManager.Save(CurrentFilePath, DesignData);
        // Taken only after DesignDataFileManager.Save returns; if saving throws, the old snapshot
        // stays and HasChange remains true.
        _savedJson = JsonConverterEx.SerializeObject(DesignData);
    }

    public ModuleDesign? GetModule(string name) => DesignData.Modules.Find(name);

    public IEnumerable<ModuleDesign> GetModules() => DesignData.Modules.Raw();

    public DesignCollection<PageFrameDesign> GetPageFrameDesigns() => DesignData.PageFrames;

    /// <summary>
    /// ファイルストレージ名(ランタイムの代替には設定が無いので空)
    /// </summary>
    public IEnumerable<string> GetFileStorages() => [];

    /// <summary>
    /// モジュールのフィールドが使っているDBの列
    /// </summary>
    public IEnumerable<string> GetDbColumns(ModuleDesign design)
        => design.Fields.OfType<ValueFieldDesignBase>().Select(f => f.DbColumn).Where(c => !string.IsNullOrEmpty(c)).Distinct();

    public AppSettingsDesign? GetApplicationSettings() => DesignData.AppSettings;

    public void SetApplicationSettings(AppSettingsDesign settings) => DesignData.AppSettings = settings;

    /// <summary>
    /// リソースのパス(Resourcesフォルダからの相対パス、"/"区切り)
    /// </summary>
    public IEnumerable<string> GetResources()
    {
        // With no project open the folder is the relative "Resources", so the path check keeps the
        // working directory out of it.
        var folder = GetResourcesFolder();
        if (string.IsNullOrEmpty(CurrentFilePath) || !Directory.Exists(folder)) return [];
        // E.g. Resources\img\logo.png becomes "img/logo.png"; ordinal sorting gives a
        // culture-independent order.
        return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
            .Select(f => Path.GetRelativePath(folder, f).Replace('\\', '/'))
            .Order(StringComparer.Ordinal)
            .ToList();
    }

    public async Task<MemoryStream?> GetResourceAsync(string path)
    {
        // Takes the "/" form that GetResources returns and turns it back into a platform path.
        var file = Path.Combine(GetResourcesFolder(), path.Replace('/', Path.DirectorySeparatorChar));
        if (string.IsNullOrEmpty(CurrentFilePath) || !File.Exists(file)) return null;
        // The whole file is read into memory; null when no project is open or the file does not
        // exist.
        return new MemoryStream(await File.ReadAllBytesAsync(file));
    }

    /// <summary>
    /// フィールドを探す("Link.Field"はリンクフィールドのリンク先モジュールから)
    /// </summary>
    public FieldDesignBase? FindField(string module, string fieldName)
    {
        // The remainder after Root and one separator character is looked up again, so
        // "Customer.Name" with Root "Customer" looks up "Name" in the module the Customer link
        // field searches; deeper names recurse further.
        var name = new FieldName(fieldName);
        var field = GetModule(module)?.Fields.FirstOrDefault(f => f.Name == name.Root);
        if (!name.IsLink) return field;
        // A dotted name whose first part is not a link field gives null.
        return field is LinkFieldDesign link ? FindField(link.SearchCondition.ModuleName, fieldName[(name.Root.Length + 1)..]) : null;
    }

    /// <summary>
    /// リンク先のフィールドを表示するフィールド("Link.Field")の種類をリンク先のフィールドに合わせる
    /// </summary>
    public void AdjustLinkFields()
    {
        foreach (var module in DesignData.Modules)
        {
            // Indexed loop because the field is replaced in place, which a foreach over
            // module.Fields would not allow.
            for (var i = 0; i < module.Fields.Count; i++)
            {
                var field = module.Fields[i];
                if (!new FieldName(field.Name).IsLink) continue;
                var target = FindField(module.Name, field.Name);
                // Fields whose target can't be found, or that already have the target's type, stay
                // unchanged.
                if (target == null || target.GetType() == field.GetType()) continue;
                // CreateAndCopy is given the target's full type name, so the field becomes the
                // target's field type.
                module.Fields[i] = field.CreateAndCopy(target.GetType().FullName!);
            }
        }
    }

    private string GetResourcesFolder() => Path.Combine(CurrentFileDirectory, ResourcesFolderName);
}
