// Replaces part of the runtime library Codeer.LowCode.Blazor: the presenter of a field: its name above an input box.
using Codeer.LowCode.Blazor.OperatingModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Codeer.LowCode.Blazor.Components.Fields;

public class FieldComponent : ComponentBase
{
    [Parameter]
    public FieldBase? Field { get; set; }

    protected virtual string InputType => "text";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "field");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddContent(4, Field?.Design.Name);
        builder.CloseElement();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "type", InputType);
        builder.AddAttribute(7, "class", "form-control");
        builder.AddAttribute(8, "readonly", true);
        builder.CloseElement();
        builder.CloseElement();
    }
}
