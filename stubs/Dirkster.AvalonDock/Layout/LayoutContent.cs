// Stand-in for AvalonDock's layout model: only the members the designer calls.
// A document or a tool pane: its content, title, selection in its pane, activation and closing.
using System.Windows.Markup;

namespace AvalonDock.Layout;

[ContentProperty(nameof(Content))]
public abstract class LayoutContent : LayoutElement
{
    object? _content;
    string? _title;
    string? _contentId;
    bool _isSelected;
    bool _isActive;
    bool _canClose = true;

    public object? Content
    {
        get => _content;
        set => SetField(ref _content, value);
    }

    public string? Title
    {
        get => _title;
        set => SetField(ref _title, value);
    }

    public string? ContentId
    {
        get => _contentId;
        set => SetField(ref _contentId, value);
    }

    public bool CanClose
    {
        get => _canClose;
        set => SetField(ref _canClose, value);
    }

    /// <summary>
    /// ペインで選ばれている (タブが前に出ている) か
    /// </summary>
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (!SetField(ref _isSelected, value)) return;
            if (value)
            {
                foreach (var sibling in Parent?.ChildElements.OfType<LayoutContent>() ?? [])
                {
                    if (sibling != this) sibling.IsSelected = false;
                }
            }
        }
    }

    /// <summary>
    /// DockingManagerのアクティブな内容か (trueにするとタブも選ぶ)
    /// </summary>
    public bool IsActive
    {
        get => _isActive;
        set
        {
            if (value == _isActive) return;
            var root = Root;
            if (root == null) SetActive(value);
            else if (value) root.ActiveContent = this;
            else if (root.ActiveContent == this) root.ActiveContent = null;
            else SetActive(false);
        }
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        // Removes the content at once; AvalonDock first raises the DockingManager's
        // DocumentClosing event, which can cancel the close of a document.
        var manager = Root?.Manager;
        Parent?.RemoveChild(this);
        if (this is LayoutDocument document) manager?.OnDocumentClosed(document);
    }

    internal void SetActive(bool value)
    {
        if (value) IsSelected = true;
        SetField(ref _isActive, value, nameof(IsActive));
    }
}

public class LayoutDocument : LayoutContent
{
}

public class LayoutAnchorable : LayoutContent
{
}
