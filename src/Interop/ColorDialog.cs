/*
 * Shows the Win32 color picker by filling a CHOOSECOLOR structure and calling ChooseColor from
 * comdlg32, converting between the WPF Color and the COLORREF byte layout. The sixteen custom
 * colors live in a static array. They are copied into unmanaged memory before each call and copied
 * back only after a confirmed choice, so they carry over between dialogs for the life of the
 * process.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Codeer.LowCode.Blazor.Designer.Interop
{
    /// <summary>
    /// 色の選択ダイアログ (Win32のChooseColor)
    /// </summary>
    internal class ColorDialog
    {
        /// <summary>
        /// 作成した色 (アプリの実行中は保持する)
        /// </summary>
        private static readonly int[] CustomColors = new int[16];

        public Color Color { get; set; }

        public bool? ShowDialog()
        {
            // Unmanaged buffer for the custom colors; the finally block frees it whether the
            // dialog is confirmed, cancelled or throws.
            var customColors = Marshal.AllocCoTaskMem(sizeof(int) * CustomColors.Length);
            try
            {
                Marshal.Copy(CustomColors, 0, customColors, CustomColors.Length);
                // The dialog is owned by the active window, or else by the main window, or else by
                // no window.
                var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current?.MainWindow;
                // COLORREF puts red in the low byte, then green, then blue; for example, R=0x12,
                // G=0x34, B=0x56 packs to 0x563412. RgbInit makes the dialog open on that color,
                // and FullOpen shows the custom color section.
                var cc = new CHOOSECOLOR
                {
                    lStructSize = Marshal.SizeOf<CHOOSECOLOR>(),
                    hwndOwner = owner == null ? IntPtr.Zero : new WindowInteropHelper(owner).Handle,
                    rgbResult = Color.R | (Color.G << 8) | (Color.B << 16),
                    lpCustColors = customColors,
                    Flags = (int)(ColorFlags.RgbInit | ColorFlags.FullOpen),
                };
                // Cancel returns false and leaves both Color and the stored custom colors
                // unchanged.
                if (!ChooseColor(ref cc)) return false;

                Marshal.Copy(customColors, CustomColors, 0, CustomColors.Length);
                // Unpacks the bytes in the same order used when packing.
                Color = Color.FromRgb((byte)cc.rgbResult, (byte)(cc.rgbResult >> 8), (byte)(cc.rgbResult >> 16));
                return true;
            }
            finally
            {
                Marshal.FreeCoTaskMem(customColors);
            }
        }

        /// <summary>
        /// Sequential layout keeps the field order identical to the native structure passed by
        /// reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CHOOSECOLOR
        {
            public int lStructSize;
            public IntPtr hwndOwner;
            public IntPtr hInstance;
            public int rgbResult;
            public IntPtr lpCustColors;
            public int Flags;
            public IntPtr lCustData;
            public IntPtr lpfnHook;
            public IntPtr lpTemplateName;
        }

        [DllImport("comdlg32.dll", CharSet = CharSet.Unicode)]
        private static extern bool ChooseColor(ref CHOOSECOLOR cc);
    }
}
