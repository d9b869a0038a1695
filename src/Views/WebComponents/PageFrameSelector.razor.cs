/*
 * Shows a dropdown of the page frames that reference a given module and reports the chosen frame
 * to the parent. Each time parameters are set, it rebuilds the list of matching frame names from
 * the main control manager's design data. The select element appears only when more than one frame
 * matches. The current choice is kept while it still matches; otherwise it falls to the first
 * match, or empty, and the parent is told.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents
{
    public class PageFrameSelector : ComponentBase
    {
        [Parameter]
        public string ModuleName { get; set; } = string.Empty;

        [Inject]
        private MainControlManager MainControlManager { get; set; } = null!;

        [Parameter]
        public EventCallback<string> PageFrameChanged { get; set; }

        /// <summary>
        /// Names of the frames that reference ModuleName; this stays empty until parameters are
        /// first set.
        /// </summary>
        private string[] _pageFrames = [];
        private string _currentPageFrame = string.Empty;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With zero or one match nothing is rendered, but a single match is still reported
            // through PageFrameChanged.
            if (_pageFrames.Length > 1)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "row mt-3 mb-2");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "col d-flex justify-content-end align-items-center");
                builder.OpenElement(4, "select");
                builder.AddAttribute(5, "class", "form-select d-inline-block w-auto me-2");
                builder.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
                foreach (var frame in _pageFrames)
                {
                    builder.OpenElement(7, "option");
                    builder.AddAttribute(8, "value", frame);
                    // Marks the option equal to the stored choice so the dropdown shows it after a
                    // re-render.
                    builder.AddAttribute(9, "selected", frame == _currentPageFrame);
                    builder.AddContent(10, frame);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // A frame matches if its top page or any header, left or right link names ModuleName;
            // a null Vm gives no frames.
            var frames = (MainControlManager.Vm?.DesignData.PageFrames.Raw().ToList().Where(frame =>
            {
                if (frame.TopPageModuleDesign?.Module == ModuleName)
                {
                    return true;
                }
                if (frame.Header.Links.Any(link => link.Module == ModuleName))
                {
                    return true;
                }
                if (frame.Left.Links.Any(link => link.Module == ModuleName))
                {
                    return true;
                }
                if (frame.Right.Links.Any(link => link.Module == ModuleName))
                {
                    return true;
                }
                return false;
            })) ?? [];
            _pageFrames = frames.Select(frame => frame.Name).ToArray();
            if (!_pageFrames.Contains(_currentPageFrame))
            {
                var newPageFrame = _pageFrames.FirstOrDefault() ?? "";
                // Skips a repeat callback, for example when nothing matches and the choice is
                // already empty.
                if (newPageFrame == _currentPageFrame)
                {
                    return;
                }
                _currentPageFrame = newPageFrame;
                // The callback's task is not awaited.
                PageFrameChanged.InvokeAsync(newPageFrame);
            }
        }

        private void OnChange(ChangeEventArgs e)
        {
            // A null value is stored as an empty string.
            _currentPageFrame = e.Value?.ToString() ?? "";
            PageFrameChanged.InvokeAsync(_currentPageFrame);
        }
    }
}
