// Stand-in for AvalonDock's panel view: a LayoutPanel as a Grid of its children's views, split by GridSplitters.
// Each column (row) follows the child's DockWidth (DockHeight) both ways.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AvalonDock.Layout;

namespace AvalonDock.Controls;

internal sealed class LayoutPanelControl : Grid
{
    readonly DockingManager _manager;
    readonly LayoutPanel _panel;

    public LayoutPanelControl(DockingManager manager, LayoutPanel panel)
    {
        _manager = manager;
        _panel = panel;
        panel.Children.CollectionChanged += (_, _) => Rebuild();
        Rebuild();
    }

    void Rebuild()
    {
        Children.Clear();
        ColumnDefinitions.Clear();
        RowDefinitions.Clear();
        var horizontal = _panel.Orientation == Orientation.Horizontal;
        foreach (var child in _panel.Children)
        {
            if (Children.Count > 0)
            {
                var splitter = new GridSplitter
                {
                    ResizeBehavior = GridResizeBehavior.PreviousAndNext,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                };
                if (horizontal) splitter.Width = 4;
                else splitter.Height = 4;
                Add(splitter, horizontal, null);
            }
            // Every child gets a column or row and a splitter, even a pane with no contents;
            // AvalonDock lays out only its visible children.
            Add(_manager.GetView(child), horizontal, child);
        }
    }

    void Add(UIElement element, bool horizontal, LayoutElement? size)
    {
        var index = Children.Count;
        if (horizontal)
        {
            var column = new ColumnDefinition { Width = GridLength.Auto };
            if (size != null) column.SetBinding(ColumnDefinition.WidthProperty, new Binding("DockWidth") { Source = size, Mode = BindingMode.TwoWay });
            ColumnDefinitions.Add(column);
            SetColumn(element, index);
        }
        else
        {
            var row = new RowDefinition { Height = GridLength.Auto };
            if (size != null) row.SetBinding(RowDefinition.HeightProperty, new Binding("DockHeight") { Source = size, Mode = BindingMode.TwoWay });
            RowDefinitions.Add(row);
            SetRow(element, index);
        }
        Children.Add(element);
    }
}
