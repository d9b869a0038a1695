// Stand-in for AvalonDock's DockingManager: only the members the designer calls. It shows its LayoutRoot on plain
// WPF containers: a LayoutPanel as a Grid with splitters, each pane as a TabControl (documents with a close button).
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using AvalonDock.Controls;
using AvalonDock.Layout;

namespace AvalonDock;

[ContentProperty(nameof(Layout))]
public class DockingManager : Control
{
    readonly ConditionalWeakTable<LayoutElement, FrameworkElement> _views = new();
    LayoutRoot? _layout;
    FrameworkElement? _child;

    /// <summary>
    /// A plain property, so it cannot be a binding or style target; in AvalonDock, Layout is a
    /// dependency property.
    /// </summary>
    public LayoutRoot? Layout
    {
        get => _layout;
        set
        {
            if (_layout != null) _layout.Manager = null;
            _layout = value;
            if (value != null) value.Manager = this;
            UpdateLayoutView();
        }
    }

    public event EventHandler? ActiveContentChanged;

    public event EventHandler<DocumentClosedEventArgs>? DocumentClosed;

    protected override int VisualChildrenCount => _child == null ? 0 : 1;

    protected override Visual GetVisualChild(int index) => _child ?? throw new ArgumentOutOfRangeException(nameof(index));

    protected override Size MeasureOverride(Size constraint)
    {
        if (_child == null) return default;
        _child.Measure(constraint);
        return _child.DesiredSize;
    }

    protected override Size ArrangeOverride(Size arrangeBounds)
    {
        _child?.Arrange(new Rect(arrangeBounds));
        return arrangeBounds;
    }

    internal void UpdateLayoutView()
    {
        if (_child != null) RemoveVisualChild(_child);
        // Only the root panel gets a view; AvalonDock's DockingManager also shows the auto-hide
        // sides and floating windows of its LayoutRoot.
        _child = _layout == null ? null : GetView(_layout.RootPanel);
        if (_child != null) AddVisualChild(_child);
        InvalidateMeasure();
    }

    internal FrameworkElement GetView(LayoutElement element) => _views.GetValue(element, CreateView);

    internal void OnActiveContentChanged() => ActiveContentChanged?.Invoke(this, EventArgs.Empty);

    internal void OnDocumentClosed(LayoutDocument document) => DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(document));

    FrameworkElement CreateView(LayoutElement element) => element switch
    {
        LayoutPanel panel => new LayoutPanelControl(this, panel),
        LayoutDocumentPane or LayoutAnchorablePane => new LayoutPaneControl(element.ChildElements),
        _ => throw new NotSupportedException($"{element.GetType().Name} can only be placed in a pane."),
    };
}

public class DocumentClosedEventArgs(LayoutDocument document) : EventArgs
{
    public LayoutDocument Document { get; } = document;
}
