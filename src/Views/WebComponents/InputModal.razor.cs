using Codeer.LowCode.Blazor.Components.Dialog;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents
{
    /// <summary>
    /// Shows a text prompt inside ModalBase and gives the caller's awaited task the entered text on
    /// OK, or null on Cancel or when the modal reports it closed.
    /// </summary>
    public class InputModal : ComponentBase
    {
        private string _title = "";
        private string _value = "";
        private bool _isOpen;
        /// <summary>
        /// Pending result of the current OpenAsync call; it is set to null once completed, so each
        /// prompt completes its task at most once.
        /// </summary>
        private TaskCompletionSource<string?>? _tcs;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalBase>(0);
            builder.AddComponentParameter(1, "IsOpen", _isOpen);
            // ModalBase raises this callback with false when it closes through its own controls,
            // which routes into Close and completes the pending task with null.
            builder.AddComponentParameter(2, "IsOpenChanged", EventCallback.Factory.Create<bool>(this, Close));
            builder.AddComponentParameter(3, "Title", _title);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(5, "div");
                content.AddAttribute(6, "class", "mb-3");
                content.OpenElement(7, "input");
                content.AddAttribute(8, "type", "text");
                content.AddAttribute(9, "class", "form-control");
                content.AddAttribute(10, "value", BindConverter.FormatValue(_value));
                // The binder writes the box text into _value only on the change event, so OK
                // returns the last committed text; SetUpdatesAttributeName keeps the value
                // attribute in step with that edit.
                content.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, newValue => _value = newValue, _value));
                content.SetUpdatesAttributeName("value");
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(12, "\r\n  ");
                content.OpenElement(13, "div");
                content.AddAttribute(14, "class", "text-end");
                content.OpenElement(15, "button");
                content.AddAttribute(16, "type", "button");
                content.AddAttribute(17, "class", "btn btn-outline-secondary me-2");
                content.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                content.AddContent(19, "Cancel");
                content.CloseElement();
                content.AddMarkupContent(20, "\r\n    ");
                content.OpenElement(21, "button");
                content.AddAttribute(22, "type", "button");
                content.AddAttribute(23, "class", "btn btn-primary");
                content.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OK));
                content.AddContent(25, "OK");
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Calling this again before the earlier prompt finishes replaces _tcs, so the earlier task
        /// is never completed.
        /// </summary>
        public Task<string?> OpenAsync(string title, string value)
        {
            _title = title;
            _value = value;
            _isOpen = true;
            _tcs = new TaskCompletionSource<string?>();
            StateHasChanged();
            return _tcs.Task;
        }

        /// <summary>
        /// Only a closing (false) value completes the task; an opening value just updates _isOpen.
        /// </summary>
        private void Close(bool isOpen)
        {
            if (!isOpen && _tcs != null)
            {
                _tcs.SetResult(null);
                _tcs = null;
            }
            _isOpen = isOpen;
        }

        private void Cancel()
        {
            if (_tcs != null)
            {
                _tcs.SetResult(null);
                _tcs = null;
            }
            _isOpen = false;
        }

        /// <summary>
        /// Typing "abc", leaving the box, then clicking OK yields "abc". The event callback
        /// re-renders this component afterwards, so clearing _isOpen closes the modal.
        /// </summary>
        private void OK()
        {
            if (_tcs != null)
            {
                _tcs.SetResult(_value);
                _tcs = null;
            }
            _isOpen = false;
        }
    }
}
