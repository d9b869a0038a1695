// Stand-in for AvalonDock's layout model: only the members the designer calls.
// An element that holds children (panels and panes) and its size in the parent panel.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Markup;

namespace AvalonDock.Layout;

[ContentProperty(nameof(Children))]
public abstract class LayoutGroup<T> : LayoutElement where T : LayoutElement
{
    GridLength _dockWidth = new(1, GridUnitType.Star);
    GridLength _dockHeight = new(1, GridUnitType.Star);

    protected LayoutGroup() => Children.CollectionChanged += OnChildrenChanged;

    public ObservableCollection<T> Children { get; } = [];

    /// <summary>
    /// 横並びのパネルでの幅
    /// </summary>
    public GridLength DockWidth
    {
        get => _dockWidth;
        set => SetField(ref _dockWidth, value);
    }

    /// <summary>
    /// 縦並びのパネルでの高さ
    /// </summary>
    public GridLength DockHeight
    {
        get => _dockHeight;
        set => SetField(ref _dockHeight, value);
    }

    internal override IEnumerable<LayoutElement> ChildElements => Children;

    internal override void RemoveChild(LayoutElement child)
    {
        if (child is T item) Children.Remove(item);
    }

    void OnChildrenChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Move) return;
        var root = Root;
        foreach (var child in e.OldItems?.OfType<T>() ?? [])
        {
            if (child is LayoutContent content)
            {
                var wasActive = content.IsActive;
                if (wasActive && root != null) root.ActiveContent = null;
                // 選択中の内容が外れたら隣を選ぶ (アクティブだったらアクティブにする)
                if (content.IsSelected && Children.Count > 0 && Children[Math.Min(e.OldStartingIndex, Children.Count - 1)] is LayoutContent next)
                {
                    content.IsSelected = false;
                    if (wasActive) next.IsActive = true;
                    else next.IsSelected = true;
                }
            }
            child.Parent = null;
        }
        foreach (var child in e.NewItems?.OfType<T>() ?? [])
        {
            child.Parent = this;
            if (child is LayoutContent { IsActive: true } content && root != null) root.ActiveContent = content;
        }
    }
}
