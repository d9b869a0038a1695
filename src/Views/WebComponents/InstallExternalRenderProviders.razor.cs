/*
 * Renders one DynamicComponent for each type in DesignerApp.ExternalProviders, in list order,
 * passing only that type. An empty list renders nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents
{
    public class InstallExternalRenderProviders : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            foreach (var providerType in DesignerApp.ExternalProviders)
            {
                builder.OpenComponent<DynamicComponent>(0);
                builder.AddComponentParameter(1, "Type", providerType);
                builder.CloseComponent();
            }
        }
    }
}
