// Replaces part of the runtime library Codeer.LowCode.Blazor: where a panel opens (only named as a parameter type).
namespace Codeer.LowCode.Blazor.Components.Dialog;

public enum PanelAlignment
{
}
