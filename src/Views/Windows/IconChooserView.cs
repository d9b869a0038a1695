/*
 * Renders a searchable grid of icon buttons and reports choices to a host through its
 * HostInterface parameter. Typing in the text box stores the text in _search, and the next render
 * keeps only the icon names from IconCandidate.Icons that contain it. A single click passes the
 * icon to HostInterface.ValueChanged, and a double click passes it to HostInterface.Select. The
 * icon equal to HostInterface.Value gets the "selected" class.
 */
using System.Linq;
using Codeer.LowCode.Blazor.Designer.Models;
using Codeer.LowCode.Blazor.Designer.Properties;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    public class IconChooserView : ComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute on every element, including inside the markup strings, so
        /// scoped CSS rules match them.
        /// </summary>
        private const string ScopeId = "b-svith2zvlj";

        /// <summary>
        /// Starts empty, and Contains("") is true, so every icon shows until the user types.
        /// </summary>
        private string _search = "";

        [Parameter]
        public IconChooser.HostInterface? HostInterface { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "search-bar");
            builder.AddAttribute(2, ScopeId);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "input-group");
            builder.AddAttribute(5, ScopeId);
            builder.AddMarkupContent(6, "<span class=\"input-group-text\" " + ScopeId + "><i class=\"bi bi-search\" " + ScopeId + "></i></span>\r\n    ");

            builder.OpenElement(7, "input");
            builder.AddAttribute(8, "type", "text");
            builder.AddAttribute(9, "class", "form-control");
            builder.AddAttribute(10, "placeholder", Resources.IconChooser_Search);
            // Fires on each keystroke, and the callback re-renders this component after Search
            // runs, so the list filters as the user types.
            builder.AddAttribute(11, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, Search));
            builder.AddAttribute(12, ScopeId);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(13, "\r\n");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "root");
            builder.AddAttribute(16, ScopeId);

            // string.Contains is ordinal and case-sensitive: "Arrow" does not match "bi-arrow-up".
            foreach (var icon in IconCandidate.Icons.Where(i => i.Contains(_search)))
            {
                builder.OpenElement(17, "button");
                // If HostInterface is null, no button is marked selected.
                builder.AddAttribute(18, "class", icon == HostInterface?.Value ? "selected" : "");
                builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetValue(icon)));
                builder.AddAttribute(20, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Select(icon)));
                builder.AddAttribute(21, ScopeId);

                builder.OpenElement(22, "i");
                builder.AddAttribute(23, "class", icon);
                builder.AddAttribute(24, ScopeId);
                builder.CloseElement();

                builder.AddMarkupContent(25, "\r\n      ");

                builder.OpenElement(26, "span");
                builder.AddAttribute(27, ScopeId);
                builder.AddContent(28, icon);
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        private void SetValue(string value)
        {
            // Assumes the host supplied HostInterface; a click without it throws.
            HostInterface!.ValueChanged(value);
        }

        private void Select(string value)
        {
            HostInterface!.Select(value);
        }

        /// <summary>
        /// Updates the search text from the provided ChangeEventArgs object.
        /// </summary>
        private void Search(ChangeEventArgs obj)
        {
            // A null input value resets the filter to show all icons.
            _search = obj.Value?.ToString() ?? "";
        }
    }
}
