/*
 * Renders a canvas layout as a relatively positioned box, with each element absolutely placed from
 * its Left, Top, Width and Height. Each element renders its nested grid, tab or field layout
 * inside it. Clicks select the canvas or an element in the property pane, and Ctrl toggles
 * multi-selection. Selected items get a blue outline. Each element has a width resizer and a
 * height resizer; a drag changes the size directly with undo recording paused, and on completion
 * one undo context for that property goes to the active undo manager.
 */
using Codeer.LowCode.Blazor.Components;
using Codeer.LowCode.Blazor.Components.Fields;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.Designer.Views.WebComponents.Consts;
using Codeer.LowCode.Blazor.OperatingModel;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Windows.Input;
using static System.FormattableString;

namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents
{
    /// <summary>
    /// キャンバスレイアウトのデザイナー: 要素を位置どおりに置き、選択と幅・高さのリサイズをする
    /// </summary>
    public class CanvasLayoutDesigner : ComponentBase
    {
        [Inject]
        private MainControlManager MainControlManager { get; set; } = null!;

        /// <summary>
        /// The cascaded module supplies the module name used for selection and undo.
        /// </summary>
        [CascadingParameter(Name = CascadingParameterNames.CurrentModuleDesign)]
        public ModuleDesign? CurrentModuleDesign { get; set; }

        [Parameter]
        public ModuleWindowType ViewType { get; set; } = ModuleWindowType.ModuleLayout;

        [Parameter]
        public CanvasLayoutDesign Design { get; set; } = new();

        [Parameter]
        public Module? Data { get; set; }

        /// <summary>
        /// This and the drag callbacks below are not used by the canvas itself; they are passed on
        /// to nested grid and tab designers.
        /// </summary>
        [Parameter]
        public EventCallback<GridLayoutDesign> OnChange { get; set; }

        [Parameter]
        public EventCallback<(GridRow row, int fieldIndex)> OnDragStart { get; set; }

        [Parameter]
        public EventCallback<(GridRow row, int fieldIndex)> OnDragOver { get; set; }

        [Parameter]
        public EventCallback OnDragEnd { get; set; }

        [Parameter]
        public EventCallback OnDrop { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The box height is the lowest element bottom, with a missing Top or Height counted as
            // 0. For example, (Top 10, Height 30) and (Top 50, Height 20) give 70; no elements
            // give 0.
            var height = Design.Elements.Select(e => (e.Top ?? 0) + (e.Height ?? 0)).DefaultIfEmpty(0).Max();
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", Design.IsBordered ? "card" : "");
            // Keeps at least 40px even when empty. Invariant formatting keeps the CSS numbers
            // independent of culture.
            builder.AddAttribute(2, "style", Invariant($"position:relative;height:100%;min-height:{Math.Max(height, 40)}px;") + Outline(Design));
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create(this, () => Select(Design)));
            // Stops the click from also reaching enclosing designers.
            builder.AddEventStopPropagationAttribute(4, "onclick", true);
            foreach (var element in Design.Elements)
            {
                builder.OpenElement(5, "div");
                // Unset Width or Height is left out of the style. The outline checks the element,
                // its layout and, for field layouts, the field design, so selecting any of them
                // highlights the element.
                builder.AddAttribute(6, "style", Invariant($"position:absolute;left:{element.Left ?? 0}px;top:{element.Top ?? 0}px;")
                    + (element.Width.HasValue ? Invariant($"width:{element.Width}px;") : "")
                    + (element.Height.HasValue ? Invariant($"height:{element.Height}px;") : "") + Outline(element, element.Layout, (element.Layout as FieldLayoutDesign) is { } fl ? Data?.GetField(fl.FieldName)?.Design : null));
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create(this, () => SelectElement(element)));
                builder.AddEventStopPropagationAttribute(8, "onclick", true);
                // The region gives BuildLayout's sequence numbers (20 to 42) their own scope apart
                // from the element's.
                builder.OpenRegion(9);
                BuildLayout(builder, element.Layout);
                builder.CloseRegion();
                // true builds the width resizer, false the height resizer.
                BuildResizer(builder, 10, element, true);
                BuildResizer(builder, 11, element, false);
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        void BuildResizer(RenderTreeBuilder builder, int sequence, CanvasElement element, bool isWidth)
        {
            // Each resizer sits in its own region, so both calls can reuse inner sequence numbers
            // 0 to 4.
            builder.OpenRegion(sequence);
            builder.OpenComponent<Resizer>(0);
            builder.AddComponentParameter(1, "IsVertical", isWidth);
            builder.AddComponentParameter(2, "OnStart", EventCallback.Factory.Create(this, () => SelectElement(element)));
            builder.AddComponentParameter(3, "OnMovement", EventCallback.Factory.Create<Resizer.MovementArgs>(this, args => Resize(element, isWidth, args)));
            // Undo is recorded once, when the drag completes, for Width or Height depending on the
            // resizer.
            builder.AddComponentParameter(4, "OnComplete", EventCallback.Factory.Create(this, () => ProcessUndo(element, isWidth ? nameof(CanvasElement.Width) : nameof(CanvasElement.Height))));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        void BuildLayout(RenderTreeBuilder builder, object? layout)
        {
            if (layout is GridLayoutDesign grid)
            {
                builder.OpenComponent<GridLayoutDesigner>(20);
                builder.AddComponentParameter(21, "ViewType", ViewType);
                builder.AddComponentParameter(22, "Design", grid);
                builder.AddComponentParameter(23, "Data", Data);
                builder.AddComponentParameter(24, "OnChange", OnChange);
                builder.AddComponentParameter(25, "OnDragStart", OnDragStart);
                builder.AddComponentParameter(26, "OnDragEnd", OnDragEnd);
                builder.AddComponentParameter(27, "OnDragOver", OnDragOver);
                builder.AddComponentParameter(28, "OnDrop", OnDrop);
                // Only the nested grid designer gets IsNested.
                builder.AddComponentParameter(29, "IsNested", true);
                builder.CloseComponent();
            }
            else if (layout is TabLayoutDesign tab)
            {
                builder.OpenComponent<TabLayoutDesigner>(30);
                builder.AddComponentParameter(31, "ViewType", ViewType);
                builder.AddComponentParameter(32, "Design", tab);
                builder.AddComponentParameter(33, "Data", Data);
                builder.AddComponentParameter(34, "OnChange", OnChange);
                builder.AddComponentParameter(35, "OnDragStart", OnDragStart);
                builder.AddComponentParameter(36, "OnDragEnd", OnDragEnd);
                builder.AddComponentParameter(37, "OnDragOver", OnDragOver);
                builder.AddComponentParameter(38, "OnDrop", OnDrop);
                builder.CloseComponent();
            }
            else if (layout is FieldLayoutDesign fieldLayout && Data?.GetField(fieldLayout.FieldName) is FieldBase field)
            {
                builder.OpenComponent<DynamicComponent>(40);
                // Detail layouts and view-only fields use the normal presenter, and other views
                // use the search presenter. EmptyFieldComponent is used when no type is given.
                builder.AddComponentParameter(41, "Type", (ViewType == ModuleWindowType.ModuleLayout || fieldLayout.IsViewOnly
                    ? field.Design.GetPresenterType() : field.Design.GetSearchPresenterType()) ?? typeof(EmptyFieldComponent));
                builder.AddComponentParameter(42, "Parameters", field.Design.BindModule(field));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// The outline appears when any of the non-null items is selected.
        /// </summary>
        string Outline(params object?[] items) => MainControlManager.Property?.IsSelected(items!) == true ? "outline:2px solid #0d6efd;outline-offset:-2px;" : "";

        /// <summary>
        /// プロパティに出す (Ctrlで複数選択)
        /// </summary>
        void Select(object item)
        {
            var property = MainControlManager.Property;
            // Clicks are ignored when there is no property pane.
            if (property == null) return;
            var module = CurrentModuleDesign?.Name;
            // Without Ctrl the item replaces the selection; with Ctrl it is removed if selected,
            // or added otherwise.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control)) property.SetDocumentItem(module, item, ViewType);
            else if (property.IsSelected(item)) property.RemoveDocumentItem(module, item, ViewType);
            else property.AppendDocumentItem(module, item, ViewType);
        }

        /// <summary>
        /// 要素を選ぶ (フィールドはグリッドと同じくフィールドとして選ぶ)
        /// </summary>
        void SelectElement(CanvasElement element)
        {
            // A non-field element selects its layout, or the canvas itself when the element has no
            // layout.
            if (element.Layout is not FieldLayoutDesign fieldLayout)
            {
                Select(element.Layout ?? Design);
                return;
            }
            var property = MainControlManager.Property;
            if (property == null) return;
            var module = CurrentModuleDesign?.Name;
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control)) property.SetFieldProperty(module, fieldLayout.FieldName, ViewType);
            else if (property.GetSelectedNames().Contains(fieldLayout.FieldName)) property.RemoveFieldProperty(module, fieldLayout.FieldName, ViewType);
            else property.AppendFieldProperty(module, fieldLayout.FieldName, ViewType);
        }

        void Resize(CanvasElement element, bool isWidth, Resizer.MovementArgs args)
        {
            var value = isWidth ? element.Width : element.Height;
            // The delta is added to the current size, clamped at 0; an unset size starts from
            // args.From. For example, Width 120 with Delta -150 gives 0; Width null with From 80
            // gives 80.
            value = value.HasValue ? Math.Max(0, value.Value + (int)args.Delta) : (int)args.From;
            if (isWidth) element.Width = value;
            else element.Height = value;
            // Only the pane refresh runs during a drag, inside Pause(); the undo entry is made in
            // ProcessUndo on completion.
            using (DesignerApp.ActiveUndoManager?.Pause())
            {
                MainControlManager.Property?.UpdateProperty(element, isWidth ? nameof(CanvasElement.Width) : nameof(CanvasElement.Height));
            }
        }

        void ProcessUndo(CanvasElement element, string propertyName)
        {
            var module = CurrentModuleDesign?.Name ?? string.Empty;
            // Search views use the active search layout name; every other view type uses the
            // detail layout name.
            var layoutName = ViewType == ModuleWindowType.SearchLayout
                ? MainControlManager.GetActiveSearchLayoutName(module) : MainControlManager.GetActiveDetailLayoutName(module);
            // A missing module or layout name is passed as an empty string.
            DesignerApp.ActiveUndoManager?.Process(ModuleUndoManager.CreateDocumentItemUndoContext(module, ViewType, layoutName ?? string.Empty, element, propertyName));
        }
    }
}
