/*
 * Renders a text input tied to an HTML datalist, so the user can type freely or pick one of Items,
 * and reports the text through ValueChanged. Each instance gets its own list id, so several boxes
 * on one page never share suggestions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents
{
    /// <summary>
    /// 候補から選ぶこともできるテキスト入力
    /// </summary>
    public class EditableComboBox : ComponentBase
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, which is usable as an element id.
        /// </summary>
        readonly string _listId = "list-" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// 候補
        /// </summary>
        [Parameter]
        public IEnumerable<string> Items { get; set; } = [];

        /// <summary>
        /// 値
        /// </summary>
        [Parameter]
        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// 値の変更通知
        /// </summary>
        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "text");
            builder.AddAttribute(2, "class", "form-control");
            builder.AddAttribute(3, "list", _listId);
            builder.AddAttribute(4, "value", Value);
            // The change event fires when the edit is committed, not on each keystroke. A null
            // value is reported as an empty string, and the shown text follows only the Value the
            // parent passes back.
            builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ValueChanged.InvokeAsync(e.Value?.ToString() ?? string.Empty)));
            builder.CloseElement();

            builder.OpenElement(6, "datalist");
            builder.AddAttribute(7, "id", _listId);
            foreach (var item in Items)
            {
                // Reusing the same sequence numbers inside the loop is allowed because each item
                // emits the same structure.
                builder.OpenElement(8, "option");
                builder.AddAttribute(9, "value", item);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
