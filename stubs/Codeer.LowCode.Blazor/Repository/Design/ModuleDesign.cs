// Replaces part of the runtime library Codeer.LowCode.Blazor: the design of a module (its fields, table and layouts).
namespace Codeer.LowCode.Blazor.Repository.Design;

public class ModuleDesign
{
    public string Name { get; set; } = string.Empty;
    public string DataSourceName { get; set; } = string.Empty;
    public string DbTable { get; set; } = string.Empty;
    public List<FieldDesignBase> Fields { get; set; } = [];

    /// <summary>
    /// レイアウト名 → 詳細レイアウト
    /// </summary>
    public Dictionary<string, DetailLayoutDesign> DetailLayouts { get; set; } = new() { [string.Empty] = new() };
    public Dictionary<string, ListLayoutDesign> ListLayouts { get; set; } = new() { [string.Empty] = new() };
    public Dictionary<string, SearchLayoutDesign> SearchLayouts { get; set; } = new() { [string.Empty] = new() };
}
