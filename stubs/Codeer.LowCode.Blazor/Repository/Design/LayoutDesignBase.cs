// Replaces part of the runtime library Codeer.LowCode.Blazor: the base of the layouts a grid cell, a canvas element or a tab holds.
namespace Codeer.LowCode.Blazor.Repository.Design;

/// <summary>
/// レイアウトの基底
/// </summary>
public abstract class LayoutDesignBase
{
}
