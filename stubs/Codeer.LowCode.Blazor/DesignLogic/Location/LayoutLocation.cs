// Replaces part of the runtime library Codeer.LowCode.Blazor: the path from a layout's root down to an edited element.
namespace Codeer.LowCode.Blazor.DesignLogic.Location;

/// <summary>
/// レイアウト内の位置 (Nextで下の階層へ)
/// </summary>
public class LayoutLocation
{
    public LayoutType LayoutType { get; set; }

    /// <summary>
    /// 親の中での番号 (行、列、要素、タブ、フィールド)
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// 一覧レイアウトの行
    /// </summary>
    public int ListDesignRow { get; set; }
    public LayoutLocation? Next { get; set; }
}

public enum LayoutType
{
    None,
    Root,
    GridLayout,
    GridRow,
    GridColumn,
    CanvasLayout,
    TabLayout,
    Element,
    Field,
    ConditionPage,
}
