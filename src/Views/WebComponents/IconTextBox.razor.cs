/*
 * Renders a Bootstrap input group for editing an icon that is either a font class string or an
 * image resource path, chosen by IconType. In font mode a text box and a browse button opening a
 * WPF chooser window supply the value; in image mode an EditableComboBox lists resources from the
 * injected designer view model. Every edit writes Icon locally and raises IconChanged for a
 * two-way bound parent, and the toggle button, hidden when FontOnly is set, flips IconType, clears
 * Icon and raises both callbacks.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.Views.Windows;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Windows;

namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents;

public class IconTextBox : ComponentBase
{
    [Parameter]
    public string Icon { get; set; } = "";

    [Parameter]
    public bool FontOnly { get; set; }

    [Parameter]
    public EventCallback<string> IconChanged { get; set; }

    [Parameter]
    public IconType IconType { get; set; }

    [Parameter]
    public EventCallback<IconType> IconTypeChanged { get; set; }

    private string _imagePath = string.Empty;
    /// <summary>
    /// Fetched from the view model on every access, so each render in image mode passes the current
    /// list.
    /// </summary>
    private IEnumerable<string> Resources => ViewModel.GetResources();

    /// <summary>
    /// Alias for Icon used by the combo box binding; the setter updates and notifies like the other
    /// edit paths.
    /// </summary>
    public string ImagePath
    {
        get => Icon;
        set
        {
            Icon = value;
            IconChanged.InvokeAsync(Icon);
        }
    }

    /// <summary>
    /// Glyph for the toggle button: the font glyph in font mode, the image glyph for any other
    /// value.
    /// </summary>
    private string IconClass => IconType switch
    {
        IconType.Font => "bi bi-file-font",
        _ => "bi bi-file-image",
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "input-group flex-nowrap");
        // The two branches use separate sequence number ranges, so Blazor's diff treats font and
        // image markup as different content instead of reusing elements when IconType changes.
        if (IconType == IconType.Font)
        {
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "input-group-text");
            builder.OpenElement(6, "i");
            builder.AddAttribute(7, "class", GetIconClass());
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n    ");
            builder.OpenElement(10, "input");
            builder.AddAttribute(11, "type", "text");
            builder.AddAttribute(12, "class", "form-control");
            builder.AddAttribute(13, "value", Icon);
            builder.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, SetValue));
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n    ");
            builder.OpenElement(17, "button");
            builder.AddAttribute(18, "class", "btn btn-outline-secondary");
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BrowseIcon));
            builder.AddMarkupContent(21, "<i class=\"bi bi-search\"></i>");
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "flex-grow-1");
            builder.AddAttribute(24, "style", "min-width:0;");
            builder.OpenComponent<EditableComboBox>(26);
            builder.AddComponentParameter(27, "Items", Resources);
            builder.AddComponentParameter(28, "Value", ImagePath);
            // Assigning through ImagePath makes a combo box selection update Icon and raise
            // IconChanged.
            builder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ImagePath = value));
            builder.CloseComponent();
            builder.CloseElement();
        }
        if (!FontOnly)
        {
            builder.OpenElement(30, "button");
            builder.AddAttribute(31, "class", "btn btn-outline-secondary");
            builder.AddAttribute(32, "type", "button");
            builder.AddAttribute(33, "data-bs-toggle", "dropdown");
            builder.AddAttribute(34, "aria-expanded", "false");
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleIconType));
            builder.OpenElement(37, "i");
            builder.AddAttribute(38, "class", IconClass);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    private void ToggleIconType()
    {
        // Icon is cleared so a value of one kind is not carried into the other mode; IconChanged
        // is raised before IconTypeChanged.
        IconType = IconType == IconType.Font ? IconType.Image : IconType.Font;
        Icon = string.Empty;
        IconChanged.InvokeAsync(Icon);
        IconTypeChanged.InvokeAsync(IconType);
    }

    private void SetValue(ChangeEventArgs obj)
    {
        // A null input value becomes an empty string.
        Icon = obj.Value?.ToString() ?? "";
        IconChanged.InvokeAsync(Icon);
    }

    private void BrowseIcon()
    {
        // The chooser is a WPF window, so it is shown on the main window's dispatcher; BeginInvoke
        // queues it and returns at once, and the result is applied inside the queued delegate.
        Application.Current.MainWindow.Dispatcher.BeginInvoke(() =>
        {
            var dlg = IconChooser.Create(Application.Current.MainWindow, Icon);
            // ShowDialog returns a nullable bool; only true applies the chosen icon, while false
            // or null leaves Icon unchanged.
            if (dlg.ShowDialog() ?? false)
            {
                Icon = dlg.IconString;
                IconChanged.InvokeAsync(Icon);
            }
        });
    }

    private string GetIconClass()
    {
        // An empty Icon yields a fixed placeholder class so the i element still gets a non-empty
        // class; any other value, such as "bi bi-star", is returned as is.
        if (string.IsNullOrEmpty(Icon))
        {
            return "internal __empty__";
        }
        return Icon;
    }


    [Inject]
    private DesignerViewModel ViewModel { get; set; } = default!;
}
