/*
 * Edits a colour property held as a "#RRGGBB" string and bound to the source object. The command
 * subscribed in the constructor opens a colour dialog seeded from the current string. Only when
 * ShowDialog returns true is the chosen colour written back as hex through the bound reactive
 * value, so cancelling leaves the value unchanged. Empty or malformed strings open the dialog at
 * black.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using Codeer.LowCode.Blazor.Designer.Interop;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Reactive.Bindings;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    class NullableColorPropertyItem : PropertyItemBase<string>
    {
        public ReactiveCommand OpenColorPickerCommand { get; } = new ReactiveCommand();
        public NullableColorPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
            Value = PropertyBinder.Bind(this, sourceObject, propertyInfo).ToReactiveProperty().BindUndo(this, () => Effect);
            OpenColorPickerCommand.Subscribe(OpenColorPicker);
        }

        private void OpenColorPicker()
        {
            var form = new ColorDialog
            {
                Color = HexStringToColor(Value.Value)
            };

            if (form.ShowDialog() == true)
            {
                Value.Value = ColorToHexString(form.Color);
            }
        }

        public override ReactiveProperty<string> Value { get; }

        private string ColorToHexString(Color color)
        {
            // Alpha is dropped and each channel becomes two uppercase hex digits, e.g. R=255,
            // G=128, B=0 gives "#FF8000".
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        private Color HexStringToColor(string hex)
        {
            if (string.IsNullOrEmpty(hex))
            {
                return Colors.Black;
            }
            // Only the exact seven-character form passes, so "#FFF" or "FF8000" fall back to
            // black.
            if (hex.Length != 7 || hex[0] != '#')
            {
                return Colors.Black;
            }
            if (!byte.TryParse(hex.Substring(1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var r) ||
                !byte.TryParse(hex.Substring(3, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var g) ||
                !byte.TryParse(hex.Substring(5, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var b))
            {
                return Colors.Black;
            }
            return Color.FromRgb(r, g, b);
        }
    }
}
