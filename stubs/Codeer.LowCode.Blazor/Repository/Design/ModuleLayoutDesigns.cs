// Replaces part of the runtime library Codeer.LowCode.Blazor: a module's named detail, search and list layouts.
namespace Codeer.LowCode.Blazor.Repository.Design;

/// <summary>
/// 詳細レイアウト
/// </summary>
public class DetailLayoutDesign
{
    public LayoutDesignBase Layout { get; set; } = new GridLayoutDesign();
}

/// <summary>
/// 検索レイアウト
/// </summary>
public class SearchLayoutDesign
{
    public LayoutDesignBase Layout { get; set; } = new SearchGridLayoutDesign();
}

/// <summary>
/// 一覧レイアウト (行ごとの要素)
/// </summary>
public class ListLayoutDesign
{
    public List<List<ListElement>> Elements { get; set; } = [[]];
}

/// <summary>
/// 一覧の1要素 (表示するフィールドと幅)
/// </summary>
public class ListElement
{
    public string FieldName { get; set; } = string.Empty;
    public double? Width { get; set; }
    /// <summary>
    /// 別の要素の設定を写す
    /// </summary>
    public void SetData(ListElement source)
    {
        FieldName = source.FieldName;
        Width = source.Width;
    }
}
