// Stand-in for AvalonDock's layout model: only the members the designer calls.
// The root of a layout (its panel and the active content), the panel and the two kinds of pane.
using System.Windows.Controls;
using System.Windows.Markup;

namespace AvalonDock.Layout;

[ContentProperty(nameof(RootPanel))]
public class LayoutRoot : LayoutElement
{
    LayoutPanel _rootPanel;
    LayoutContent? _activeContent;

    public LayoutRoot() => _rootPanel = new LayoutPanel { Parent = this };

    public LayoutPanel RootPanel
    {
        get => _rootPanel;
        set
        {
            _rootPanel.Parent = null;
            value.Parent = this;
            if (SetField(ref _rootPanel, value)) Manager?.UpdateLayoutView();
        }
    }

    public DockingManager? Manager { get; internal set; }

    /// <summary>
    /// アクティブな内容 (同時に一つ)
    /// </summary>
    public LayoutContent? ActiveContent
    {
        get => _activeContent;
        set
        {
            var old = _activeContent;
            if (!SetField(ref _activeContent, value)) return;
            old?.SetActive(false);
            value?.SetActive(true);
            Manager?.OnActiveContentChanged();
        }
    }
}

/// <summary>
/// 子を縦か横に並べるパネル
/// </summary>
public class LayoutPanel : LayoutGroup<LayoutElement>
{
    public Orientation Orientation { get; set; } = Orientation.Horizontal;
}

public class LayoutDocumentPane : LayoutGroup<LayoutContent>
{
}

public class LayoutAnchorablePane : LayoutGroup<LayoutAnchorable>
{
}
