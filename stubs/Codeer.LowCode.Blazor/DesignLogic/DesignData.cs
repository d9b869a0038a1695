// Replaces part of the runtime library Codeer.LowCode.Blazor: all the designs of a project (modules, page frames, scripts, settings).
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.DesignLogic;

public class DesignData
{
    public DesignCollection<ModuleDesign> Modules { get; } = new(m => m.Name);
    public DesignCollection<PageFrameDesign> PageFrames { get; } = new(f => f.Name);

    /// <summary>
    /// モジュール名 → スクリプト
    /// </summary>
    public Dictionary<string, string> Scripts { get; } = [];

    /// <summary>
    /// モジュール名 → モジュールのフォルダ (Modulesからの相対パス、"/"区切り、直下は "" または無し)
    /// </summary>
    public Dictionary<string, string> ModuleFolders { get; } = [];

    /// <summary>
    /// Modules以下のフォルダ (空のものも含む、"/"区切り)
    /// </summary>
    public List<string> Folders { get; } = [];

    public AppSettingsDesign AppSettings { get; set; } = new();
}

/// <summary>
/// 名前で引けるデザインの集まり
/// </summary>
public class DesignCollection<T>(Func<T, string> getName) : IEnumerable<T> where T : class
{
    readonly List<T> _items = [];

    public T? Find(string name) => _items.FirstOrDefault(e => getName(e) == name);

    /// <summary>
    /// 全件 (今の時点の写し)
    /// </summary>
    public IEnumerable<T> Raw() => _items.ToList();

    public void Add(T item) => _items.Add(item);

    public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}
