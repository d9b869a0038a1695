// Replaces part of the runtime library Codeer.LowCode.Blazor: a button of a dialog, popup or panel (only named as a parameter type).
namespace Codeer.LowCode.Blazor.Components.Dialog;

public class DialogButton
{
}
