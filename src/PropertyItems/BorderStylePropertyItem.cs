/*
 * Edits a border style held by a source object through eight reactive values, one width and one
 * color per side. Each change builds a new BorderStyleDesign from the stored one with that side
 * replaced, writes it back, refreshes the module state and tool box, and records an undo step
 * named after the side. OpenColorPickerCommand only assigns the matching color property, so a
 * picked color takes the same path. UpdateProperty pulls the stored values back into the eight
 * properties.
 */
using Codeer.LowCode.Blazor.DesignLogic.Location;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.Interop;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ReactiveProperty;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Utils;
using Reactive.Bindings;
using System.Windows.Media;
using Colors = Codeer.LowCode.Blazor.Utils.Colors;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    internal class BorderStylePropertyItem : PropertyItemBase
    {
        private readonly object _sourceObject;

        /// <summary>
        /// The parameter is a side name, "Top", "Right", "Bottom" or "Left"; any other text makes
        /// OpenColorPicker throw ArgumentOutOfRangeException.
        /// </summary>
        public ReactiveCommand<string> OpenColorPickerCommand { get; } = new ReactiveCommand<string>();

        public BorderStylePropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
            _sourceObject = sourceObject;
            var value = (BorderStyleDesign)propertyInfo.GetValue(sourceObject);
            // A missing style is replaced by a default one and stored at once, so the reactive
            // values start from real fields and GetBorderStyle has an object to build from.
            if (value is null)
            {
                value = new BorderStyleDesign();
                propertyInfo.SetValue(sourceObject, value);
            }

            // Only DistinctUntilChanged is set, without RaiseLatestValueOnSubscribe, so the
            // subscriptions below do not fire for these initial values; constructing the item
            // writes nothing and records no undo step.
            Left = new ReactiveProperty<double?>(value.Left, ReactivePropertyMode.DistinctUntilChanged);
            Top = new ReactiveProperty<double?>(value.Top, ReactivePropertyMode.DistinctUntilChanged);
            Right = new ReactiveProperty<double?>(value.Right, ReactivePropertyMode.DistinctUntilChanged);
            Bottom = new ReactiveProperty<double?>(value.Bottom, ReactivePropertyMode.DistinctUntilChanged);
            LeftColor = new ReactiveProperty<string>(value.LeftColor, ReactivePropertyMode.DistinctUntilChanged);
            TopColor = new ReactiveProperty<string>(value.TopColor, ReactivePropertyMode.DistinctUntilChanged);
            RightColor = new ReactiveProperty<string>(value.RightColor, ReactivePropertyMode.DistinctUntilChanged);
            BottomColor = new ReactiveProperty<string>(value.BottomColor, ReactivePropertyMode.DistinctUntilChanged);

            // Each handler starts from the currently stored style, so changing one side keeps the
            // other seven fields as they are in the source object.
            Left.Subscribe(e => { SetBorderStyle(SetLeft(e)); ProcessUndo(nameof(Left)); });
            Top.Subscribe(e => { SetBorderStyle(SetTop(e)); ProcessUndo(nameof(Top)); });
            Right.Subscribe(e => { SetBorderStyle(SetRight(e)); ProcessUndo(nameof(Right)); });
            Bottom.Subscribe(e => { SetBorderStyle(SetBottom(e)); ProcessUndo(nameof(Bottom)); });
            LeftColor.Subscribe(e => { SetBorderStyle(SetLeftColor(e)); ProcessUndo(nameof(LeftColor)); });
            TopColor.Subscribe(e => { SetBorderStyle(SetTopColor(e)); ProcessUndo(nameof(TopColor)); });
            RightColor.Subscribe(e => { SetBorderStyle(SetRightColor(e)); ProcessUndo(nameof(RightColor)); });
            BottomColor.Subscribe(e => { SetBorderStyle(SetBottomColor(e)); ProcessUndo(nameof(BottomColor)); });
            OpenColorPickerCommand.Subscribe(OpenColorPicker);
        }

        private BorderStyleDesign GetBorderStyle() => (BorderStyleDesign)PropertyInfo.GetValue(_sourceObject);

        private void SetBorderStyle(BorderStyleDesign value)
        {
            PropertyInfo.SetValue(_sourceObject, value);
            // The module state is updated by name and the tool box tree, when present, is
            // refreshed so other views show the new border.
            Parent.MainControlManager.UpdateState(Parent.ModuleName);
            Parent.MainControlManager.ToolBox?.UpdateTree();
        }

        private void OpenColorPicker(string side)
        {
            var currentValue = side switch
            {
                "Top" => TopColor.Value,
                "Right" => RightColor.Value,
                "Bottom" => BottomColor.Value,
                "Left" => LeftColor.Value,
                _ => throw new ArgumentOutOfRangeException(nameof(side)),
            };
            // The current color text is parsed to an RGB triple that preselects the dialog; for
            // example a parsed (255, 0, 0) opens the dialog on red.
            var v = Colors.ParseKnownColor(currentValue);
            var dlg = new ColorDialog { Color = Color.FromRgb((byte)v.Item1, (byte)v.Item2, (byte)v.Item3) };
            if (!dlg.ShowDialog().GetValueOrDefault())
            {
                return;
            }
            // On OK the chosen color becomes a hex string assigned to the side's property, whose
            // subscription then stores it and records undo; Cancel changes nothing.
            var c = Colors.ColorToHex(ToRgb(dlg.Color));
            switch (side)
            {
                case "Top": TopColor.Value = c; break;
                case "Right": RightColor.Value = c; break;
                case "Bottom": BottomColor.Value = c; break;
                case "Left": LeftColor.Value = c; break;
                default: break;
            }
        }

        public ReactiveProperty<double?> Left { get; }
        public ReactiveProperty<double?> Top { get; }
        public ReactiveProperty<double?> Right { get; }
        public ReactiveProperty<double?> Bottom { get; }
        public ReactiveProperty<string> LeftColor { get; }
        public ReactiveProperty<string> TopColor { get; }
        public ReactiveProperty<string> RightColor { get; }
        public ReactiveProperty<string> BottomColor { get; }

        private void ProcessUndo(string name)
        {
            // The location is cast to FieldDesignDataLocation, and the side name is appended to
            // its Member, so a member M becomes M.Left and the undo step points at that sub-field.
            var context = this.CreateContext();
            ((FieldDesignDataLocation)context.Location.DesignDataLocation).Member += "." + name;
            DesignerApp.ActiveUndoManager?.Process(context);
        }

        /// <summary>
        /// Each setter builds a new style from the stored one and overrides a single field, so the
        /// stored instance is replaced rather than changed in place.
        /// </summary>
        private BorderStyleDesign SetLeft(double? value) => new BorderStyleDesign(GetBorderStyle()) { Left = value };
        private BorderStyleDesign SetTop(double? value) => new BorderStyleDesign(GetBorderStyle()) { Top = value };
        private BorderStyleDesign SetRight(double? value) => new BorderStyleDesign(GetBorderStyle()) { Right = value };
        private BorderStyleDesign SetBottom(double? value) => new BorderStyleDesign(GetBorderStyle()) { Bottom = value };
        private BorderStyleDesign SetLeftColor(string value) => new BorderStyleDesign(GetBorderStyle()) { LeftColor = value };
        private BorderStyleDesign SetTopColor(string value) => new BorderStyleDesign(GetBorderStyle()) { TopColor = value };
        private BorderStyleDesign SetRightColor(string value) => new BorderStyleDesign(GetBorderStyle()) { RightColor = value };
        private BorderStyleDesign SetBottomColor(string value) => new BorderStyleDesign(GetBorderStyle()) { BottomColor = value };

        internal void UpdateProperty()
        {
            // Equal values emit nothing because of DistinctUntilChanged; changed ones run the
            // subscriptions, which write back and process undo while this pause scope is open.
            // With no active undo manager the using block pauses nothing.
            using (Parent.MainControlManager.ActiveUndoManager?.Pause())
            {
                var value = (BorderStyleDesign)PropertyInfo.GetValue(_sourceObject);
                Left.Value = value.Left;
                Top.Value = value.Top;
                Right.Value = value.Right;
                Bottom.Value = value.Bottom;
                LeftColor.Value = value.LeftColor;
                TopColor.Value = value.TopColor;
                RightColor.Value = value.RightColor;
                BottomColor.Value = value.BottomColor;
            }
        }

        /// <summary>
        /// Drops the alpha channel; for example R=16, G=32, B=48 yields (16, 32, 48) for
        /// Colors.ColorToHex.
        /// </summary>
        internal static (int R, int G, int B) ToRgb(Color color) => (color.R, color.G, color.B);
    }
}
