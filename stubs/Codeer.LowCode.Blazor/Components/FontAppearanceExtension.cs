// Replaces part of the runtime library Codeer.LowCode.Blazor: the font classes and styles of a field in a layout.
// A field layout of this model holds no font of its own (the app's and page frame's fonts apply to the whole page),
// so it adds no class and no style.
using Codeer.LowCode.Blazor.Components.AppParts.PageFrame;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.RequestInterfaces;

namespace Codeer.LowCode.Blazor.Components;

public static class FontAppearanceExtension
{
    public static string GetFontClasses(FieldLayoutDesign layout, IAppInfoService appInfoService, LowCodeAppContext? appContext, bool isDesignMode)
        => string.Empty;

    public static string GetFontStyles(FieldLayoutDesign layout, IAppInfoService appInfoService, LowCodeAppContext? appContext, bool isDesignMode)
        => string.Empty;
}
