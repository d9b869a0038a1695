/*
 * Writes global CSS font rules for the root, html and body elements inside a StyleLoader
 * component. Font family and size are read on every render from the page frame named by PageFrame
 * when it sets them, otherwise from the app settings of the current view model. Nothing is cached,
 * so each render reflects the current design data.
 */
using Codeer.LowCode.Blazor.Components.Primitives;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents
{
    public class DesignerGlobalFontLoader : ComponentBase
    {
        [Inject]
        private MainControlManager MainControlManager { get; set; } = null!;

        [Parameter]
        public string PageFrame { get; set; } = string.Empty;

        private string FontFamily => GetFontFamily();
        private int? FontSize => GetFontSize();
        /// <summary>
        /// Null when there is no view model or no frame matches the name, which sends both getters
        /// to the app settings.
        /// </summary>
        private Repository.Design.PageFrameDesign? PageFrameDesign => MainControlManager.Vm?.DesignData.PageFrames.Find(PageFrame);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<StyleLoader>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
            {
                // An empty family emits no rule, so the inherited font stays in effect.
                if (!string.IsNullOrEmpty(FontFamily))
                {
                    content.AddMarkupContent(2, "\r\n      :root, html, body { font-family: \"");
                    content.AddContent(3, FontFamily);
                    content.AddMarkupContent(4, "\"; }\r\n    ");
                }
                if (FontSize.HasValue)
                {
                    // A size of 14 produces "font-size: 14px".
                    content.AddMarkupContent(5, "\r\n      :root, html, body { font-size: ");
                    content.AddContent(6, FontSize);
                    content.AddMarkupContent(7, "px; }\r\n    ");
                }
            }));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Requests a re-render so the style block follows a changed PageFrame.
            StateHasChanged();
        }

        private string GetFontFamily()
        {
            // An empty frame family counts as unset and falls back to the app setting, or to ""
            // without a view model.
            if (!string.IsNullOrEmpty(PageFrameDesign?.FontFamily))
            {
                return PageFrameDesign.FontFamily;
            }
            return MainControlManager.Vm?.DesignData.AppSettings.FontFamily ?? "";
        }

        private int? GetFontSize()
        {
            // Null when neither the frame nor the app settings give a size, and then no size rule
            // is written.
            if (PageFrameDesign?.FontSize != null)
            {
                return PageFrameDesign.FontSize;
            }
            return MainControlManager.Vm?.DesignData.AppSettings.FontSize;
        }
    }
}
