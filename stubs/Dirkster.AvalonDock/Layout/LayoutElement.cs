// Stand-in for AvalonDock's layout model: only the members the designer calls.
// The base of every layout element: its parent, its root and change notification.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://github.com/Dirkster99/AvalonDock", "AvalonDock")]
[assembly: XmlnsDefinition("https://github.com/Dirkster99/AvalonDock", "AvalonDock.Layout")]

namespace AvalonDock.Layout;

public abstract class LayoutElement : DependencyObject, INotifyPropertyChanged
{
    public LayoutElement? Parent { get; internal set; }

    public LayoutRoot? Root => this as LayoutRoot ?? Parent?.Root;

    public event PropertyChangedEventHandler? PropertyChanged;

    internal virtual IEnumerable<LayoutElement> ChildElements => [];

    internal virtual void RemoveChild(LayoutElement child)
    {
    }

    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        return true;
    }
}
