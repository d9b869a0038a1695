// Replaces part of the runtime library Codeer.LowCode.Blazor: a drag handle on the far edge of its host element
// (the host must be positioned) that reports the start, each movement and the end of a drag.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Codeer.LowCode.Blazor.Components;

public class Resizer : ComponentBase
{
    /// <summary>
    /// 移動情報 (From: 移動後の位置 = ホスト先端からの距離, Delta: 移動量)
    /// </summary>
    public class MovementArgs
    {
        public double From { get; init; }
        public double Delta { get; init; }
    }

    /// <summary>
    /// trueなら右端の縦のハンドルで幅を、falseなら下端の横のハンドルで高さを変える
    /// </summary>
    [Parameter]
    public bool IsVertical { get; set; }

    [Parameter]
    public EventCallback OnStart { get; set; }

    [Parameter]
    public EventCallback<MovementArgs> OnMovement { get; set; }

    [Parameter]
    public EventCallback OnComplete { get; set; }

    bool _dragging;
    double _position;
    double _pointer;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The handle spans the host from its start edge, clipped to its far edge: the offset of a press is the host's size.
        var cursor = IsVertical ? "col-resize" : "row-resize";
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "resizer");
        builder.AddAttribute(2, "style", IsVertical
            ? $"position:absolute; left:0; top:0; width:calc(100% + 3px); height:100%; clip-path:inset(0 0 0 calc(100% - 6px)); cursor:{cursor}; z-index:1;"
            : $"position:absolute; left:0; top:0; width:100%; height:calc(100% + 3px); clip-path:inset(calc(100% - 6px) 0 0 0); cursor:{cursor}; z-index:1;");
        builder.AddAttribute(3, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, Start));
        builder.AddEventPreventDefaultAttribute(4, "onmousedown", true);
        builder.AddEventStopPropagationAttribute(5, "onmousedown", true);
        builder.CloseElement();

        if (_dragging)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "style", $"position:fixed; inset:0; cursor:{cursor}; z-index:10000;");
            builder.AddAttribute(8, "onmousemove", EventCallback.Factory.Create<MouseEventArgs>(this, Move));
            builder.AddAttribute(9, "onmouseup", EventCallback.Factory.Create<MouseEventArgs>(this, End));
            builder.AddAttribute(10, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, End));
            builder.CloseElement();
        }
    }

    async Task Start(MouseEventArgs e)
    {
        if (e.Button != 0) return;
        _dragging = true;
        _position = IsVertical ? e.OffsetX : e.OffsetY;
        _pointer = IsVertical ? e.ClientX : e.ClientY;
        await OnStart.InvokeAsync();
    }

    async Task Move(MouseEventArgs e)
    {
        if (!_dragging) return;
        var pointer = IsVertical ? e.ClientX : e.ClientY;
        var delta = pointer - _pointer;
        if (delta == 0) return;
        _pointer = pointer;
        _position += delta;
        await OnMovement.InvokeAsync(new MovementArgs { From = _position, Delta = delta });
    }

    async Task End(MouseEventArgs e)
    {
        if (!_dragging) return;
        await Move(e);
        _dragging = false;
        await OnComplete.InvokeAsync();
    }
}
