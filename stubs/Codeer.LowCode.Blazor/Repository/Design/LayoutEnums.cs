// Replaces part of the runtime library Codeer.LowCode.Blazor: the enums of the layout designs.
namespace Codeer.LowCode.Blazor.Repository.Design;

[Flags]
public enum ScrollDirection
{
    None = 0,
    Vertical = 1,
    Horizontal = 2,
}

public enum HorizontalAlignment
{
    Left,
    Center,
    Right,
    Stretch,
}

public enum VerticalAlignment
{
    Top,
    Center,
    Bottom,
    Stretch,
}

/// <summary>
/// 検索条件の結合
/// </summary>
public enum SearchOperator
{
    And,
    Or,
}

public enum IconType
{
    Font,
    Image,
}
