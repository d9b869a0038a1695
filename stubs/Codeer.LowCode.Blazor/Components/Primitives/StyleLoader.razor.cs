// Replaces part of the runtime library Codeer.LowCode.Blazor: renders its content as a style sheet.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Codeer.LowCode.Blazor.Components.Primitives;

public class StyleLoader : ComponentBase
{
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "style");
        builder.AddContent(1, ChildContent);
        builder.CloseElement();
    }
}
