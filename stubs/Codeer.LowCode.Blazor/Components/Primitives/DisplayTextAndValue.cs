// Replaces part of the runtime library Codeer.LowCode.Blazor: a choice with the text shown and the value kept.
namespace Codeer.LowCode.Blazor.Components.Primitives;

public class DisplayTextAndValue
{
    public string DisplayText { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
}
