/*
 * Bit flags for a color-choice interop call; each member uses a distinct bit, so members combine
 * with bitwise OR.
 */
using System;

namespace Codeer.LowCode.Blazor.Designer.Interop
{
    [Flags()]
    internal enum ColorFlags
    {
        RgbInit = 0x00001,
        FullOpen = 0x00002,
        PreventFullOpen = 0x00004,
        ShowHelp = 0x00008,
        EnableHook = 0x00010,
        EnableTemplate = 0x00020,
        EnableTemplateHandle = 0x00040,
        SolidColor = 0x00080,
        AnyColor = 0x00100
    }
}
