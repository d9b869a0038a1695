// Replaces part of the runtime library Codeer.LowCode.Blazor: the search presenter of a field: its name above a search box.
namespace Codeer.LowCode.Blazor.Components.Fields;

public class SearchFieldComponent : FieldComponent
{
    protected override string InputType => "search";
}
