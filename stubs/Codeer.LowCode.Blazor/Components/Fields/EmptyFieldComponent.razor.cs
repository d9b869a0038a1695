// Replaces part of the runtime library Codeer.LowCode.Blazor: the presenter of a field that has none: it renders nothing.
using Codeer.LowCode.Blazor.OperatingModel;
using Microsoft.AspNetCore.Components;

namespace Codeer.LowCode.Blazor.Components.Fields;

public class EmptyFieldComponent : ComponentBase
{
    [Parameter]
    public FieldBase? Field { get; set; }
}
