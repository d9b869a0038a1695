// Stand-in for AvalonDock's pane views: a document or tool pane as a TabControl, one tab per LayoutContent.
// A tab's selection follows the content's IsSelected both ways; a tab chosen in the active pane,
// or focus entering the pane, activates the content.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AvalonDock.Layout;

namespace AvalonDock.Controls;

internal sealed class LayoutPaneControl : TabControl
{
    readonly IEnumerable<LayoutElement> _children;

    /// <param name="children">ペインのChildren (変更を通知するコレクション)</param>
    public LayoutPaneControl(IEnumerable<LayoutElement> children)
    {
        _children = children;
        ((INotifyCollectionChanged)children).CollectionChanged += (_, _) => Sync();
        Sync();
    }

    static LayoutContent? ContentOf(object? item) => (item as TabItem)?.Tag as LayoutContent;

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        if (e.RemovedItems.Cast<object>().Any(t => ContentOf(t)?.IsActive == true) && ContentOf(SelectedItem) is { } selected)
        {
            selected.IsActive = true;
        }
    }

    protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnIsKeyboardFocusWithinChanged(e);
        if (IsKeyboardFocusWithin && ContentOf(SelectedItem) is { } selected) selected.IsActive = true;
    }

    void Sync()
    {
        var contents = _children.OfType<LayoutContent>().ToList();
        foreach (var tab in Items.OfType<TabItem>().Where(t => !contents.Contains(ContentOf(t)!)).ToList())
        {
            BindingOperations.ClearAllBindings(tab);
            tab.Content = null;
            Items.Remove(tab);
        }
        for (var i = 0; i < contents.Count; i++)
        {
            var tab = Items.OfType<TabItem>().FirstOrDefault(t => ContentOf(t) == contents[i]);
            if (tab == null)
            {
                tab = CreateTab(contents[i]);
                Items.Insert(i, tab);
                // タブがTabControlに入ってから選択を結ぶ
                tab.SetBinding(TabItem.IsSelectedProperty, new Binding(nameof(LayoutContent.IsSelected)) { Source = contents[i], Mode = BindingMode.TwoWay });
            }
            else if (Items.IndexOf(tab) != i)
            {
                Items.Remove(tab);
                Items.Insert(i, tab);
            }
        }
        if (SelectedIndex < 0 && Items.Count > 0) SelectedIndex = 0;
    }

    static TabItem CreateTab(LayoutContent content)
    {
        var tab = new TabItem { Tag = content };
        tab.SetBinding(ContentControl.ContentProperty, new Binding(nameof(LayoutContent.Content)) { Source = content });
        var title = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        title.SetBinding(TextBlock.TextProperty, new Binding(nameof(LayoutContent.Title)) { Source = content });
        // Only a closable document gets a close button; in AvalonDock an anchorable pane also has
        // a title bar with hide and close buttons.
        if (content is LayoutDocument && content.CanClose)
        {
            var close = new Button { Content = "×", Padding = new Thickness(3, 0, 3, 0), Margin = new Thickness(4, 0, 0, 0), Focusable = false };
            close.Click += (_, _) => content.Close();
            tab.Header = new StackPanel { Orientation = Orientation.Horizontal, Children = { title, close } };
        }
        else
        {
            tab.Header = title;
        }
        return tab;
    }
}
