/*
 * Renders a visual designer for a grid layout: rows of columns, each column showing a nested
 * layout designer, a field preview or an empty drop cell. Markup is built by hand in
 * BuildRenderTree, and grid, search-grid, canvas and tab layouts are delegated to child designer
 * components. Those children receive the same drag callbacks and report changes back through
 * RaiseOnChange. Clicks go to the MainControlManager property pane, which selects rows, columns,
 * fields or the grid itself; holding Control adds to or removes from the selection instead of
 * replacing it. Resizers change column widths and row heights live while undo is paused, then
 * record one undo entry when the drag completes.
 */
using Codeer.LowCode.Blazor.Components;
using Codeer.LowCode.Blazor.Components.AppParts.PageFrame;
using Codeer.LowCode.Blazor.Components.Fields;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Designer.Views.WebComponents.Consts;
using Codeer.LowCode.Blazor.OperatingModel;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.RequestInterfaces;
using Codeer.LowCode.Blazor.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace Codeer.LowCode.Blazor.Designer.Views.WebComponents
{
    public class GridLayoutDesigner : ComponentBase
    {
        /// <summary>
        /// Added as a bare attribute to every element and to the caret markup this component emits,
        /// so style rules keyed to that attribute match the hand-built markup.
        /// </summary>
        const string ScopeId = "b-r1kq5cgonj";

        /// <summary>
        /// Passed to FontAppearanceExtension when building font classes and styles for field
        /// previews.
        /// </summary>
        [Inject] IAppInfoService AppInfoService { get; set; }

        /// <summary>
        /// Owns the property pane (Property) and the active layout names; Property is always
        /// reached through null-conditional calls, so a missing pane makes selection and resize
        /// propagation do nothing rather than throw.
        /// </summary>
        [Inject] MainControlManager MainControlManager { get; set; }

        /// <summary>
        /// Supplies the module's field list, used to resolve each column's FieldName, and the
        /// module name passed to every selection and undo call.
        /// </summary>
        [CascadingParameter(Name = CascadingParameterNames.CurrentModuleDesign)]
        public ModuleDesign CurrentModuleDesign { get; set; }

        [CascadingParameter(Name = "LowCodeAppContext")]
        public LowCodeAppContext AppContext { get; set; }

        /// <summary>
        /// デザイン
        /// </summary>
        [Parameter]
        public GridLayoutDesign Design { get; set; } = new GridLayoutDesign();

        /// <summary>
        /// モジュールの種類
        /// </summary>
        [Parameter]
        public ModuleWindowType ViewType { get; set; } = ModuleWindowType.ModuleLayout;

        /// <summary>
        /// 業務モジュールデータ
        /// </summary>
        [Parameter]
        public Module Data { get; set; }

        /// <summary>
        /// 更新通知
        /// </summary>
        [Parameter]
        public EventCallback<GridLayoutDesign> OnChange { get; set; }

        /// <summary>
        /// ドラッグ開始通知
        /// </summary>
        [Parameter]
        public EventCallback<(GridRow row, int fieldIndex)> OnDragStart { get; set; }

        /// <summary>
        /// ドラッグ終了通知
        /// </summary>
        [Parameter]
        public EventCallback OnDragEnd { get; set; }

        /// <summary>
        /// ドラッグオーバー通知
        /// </summary>
        [Parameter]
        public EventCallback<(GridRow row, int fieldIndex)> OnDragOver { get; set; }

        /// <summary>
        /// ドロップ通知
        /// </summary>
        [Parameter]
        public EventCallback OnDrop { get; set; }

        /// <summary>
        /// When no DragDropContext is cascaded, a fresh module-layout context is used, so Dragging
        /// and the drop-target comparison still have an object to read.
        /// </summary>
        [CascadingParameter(Name = CascadingParameterNames.DragDropContext)]
        internal DragDropContext DragDropContext { get; set; } = new DragDropContext(ModuleWindowType.ModuleLayout);

        /// <summary>
        /// Set to true only when this designer is created by a parent grid designer; it switches
        /// non-scrolling overflow from visible to hidden in GetOverFlow and is exposed as
        /// data-is-nested.
        /// </summary>
        [Parameter]
        public bool IsNested { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per source position and are reused on every loop iteration,
        /// as Blazor's diffing expects; adding elements means giving them new, unique numbers
        /// rather than renumbering by count.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // In a module layout nothing is drawn until module data exists; search layouts render
            // even when Data is null.
            if (ViewType == ModuleWindowType.ModuleLayout && Data == null) return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", StringExtension.On("has-expander", Design.IsExpandable));
            builder.AddAttribute(2, ScopeId);
            // The expander heading is clickable on its own and selects the same Design as the grid
            // body.
            if (Design.IsExpandable)
            {
                builder.OpenElement(3, "p");
                builder.AddAttribute(4, "class", "expander-heading pb-2 mb-0");
                builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OpenProperty(Design)));
                // Stopping propagation on every clickable level keeps a click on an inner row,
                // column or nested grid from bubbling up to an outer OpenProperty, which would
                // replace the selection with the outer item.
                builder.AddEventStopPropagationAttribute(6, "onclick", true);
                builder.AddAttribute(7, ScopeId);
                builder.AddMarkupContent(8, $"<i class=\"bi bi-caret-down-fill\" {ScopeId}></i>\r\n      ");
                builder.AddContent(9, Design.ExpanderLabel);
                builder.CloseElement();
            }

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", GetGridClass() + " mb-0 bg");
            // The dragging and active flags are emitted as data attributes so styling can react
            // without changing classes.
            builder.AddAttribute(12, "data-is-dragging", DragDropContext.Dragging);
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OpenProperty(Design)));
            builder.AddEventStopPropagationAttribute(14, "onclick", true);
            builder.AddAttribute(15, "data-is-active", IsActive(Design));
            builder.AddAttribute(16, "data-is-nested", IsNested);
            // The style string concatenates fixed sizing, the padding from Design.Padding, an
            // optional --bg variable when a background colour is set, and the overflow rules from
            // GetOverFlow.
            builder.AddAttribute(17, "style", "min-height:0; height:100%; --parent-height: 63 !important;"
                + Design.Padding.ToString("padding") + ";"
                + StringExtension.On("--bg:" + Design.BackgroundColor, !string.IsNullOrEmpty(Design.BackgroundColor)) + ";"
                + GetOverFlow());
            builder.AddAttribute(18, ScopeId);

            // A search grid whose Operator is Or gets an extra form-select whose only option is
            // OR, placed above its rows.
            if (Design is SearchGridLayoutDesign search && search.Operator == SearchOperator.Or)
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, ScopeId);
                builder.OpenElement(21, "select");
                builder.AddAttribute(22, "class", "form-select");
                builder.AddAttribute(23, ScopeId);
                builder.OpenElement(24, "option");
                builder.AddAttribute(25, ScopeId);
                builder.AddContent(26, "OR");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, ScopeId);
            // Each row and column lambda below captures that iteration's row, column and index,
            // because C# foreach variables are fresh per iteration, so clicks and drags act on the
            // cell they were rendered for.
            foreach (var row in Design.Rows)
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "row ms-0 me-0 " + StringExtension.Off("flex-nowrap", row.IsWrap));
                builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OpenProperty(row)));
                builder.AddEventStopPropagationAttribute(32, "onclick", true);
                builder.AddAttribute(33, "data-is-active", IsActive(row));
                builder.AddAttribute(34, "style", GetRowStyle(row));
                builder.AddAttribute(35, ScopeId);

                // The zero-based column index is what the drag callbacks report and what the
                // drop-target check compares with DragDropContext.TargetFieldIndex.
                foreach (var (index, column) in EnumerableEx.WithIndex(row.Columns))
                {
                    var layout = column.Layout;
                    // When the layout is a FieldLayoutDesign, this looks up the module field with
                    // the same name; the result feeds the field-preview branch, data-internal-name
                    // and the field-aware click selection.
                    var field = CurrentModuleDesign.Fields.FirstOrDefault(e => e.Name == (layout as FieldLayoutDesign)?.FieldName);

                    builder.OpenElement(36, "div");
                    builder.AddAttribute(37, "class", "droppable border border-1");
                    builder.AddAttribute(38, "data-is-active", IsActive(column));
                    builder.AddAttribute(39, "style", GetColStyle(row, column));
                    // Plain JavaScript rather than a .NET callback: the browser only allows a drop
                    // on an element whose dragover default is prevented, and the move effect is
                    // set at the same time.
                    builder.AddAttribute(40, "ondragover", "event.preventDefault();event.dataTransfer.dropEffect='move';");
                    // Entering a cell reports its row and index through OnDragOver; preventDefault
                    // and stopPropagation keep an outer cell from also claiming the drag.
                    builder.AddAttribute(41, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, e => DragEnter(e, row, index)));
                    builder.AddEventPreventDefaultAttribute(42, "ondragenter", true);
                    builder.AddEventStopPropagationAttribute(43, "ondragenter", true);
                    builder.AddAttribute(44, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, Drop));
                    builder.AddEventPreventDefaultAttribute(45, "ondrop", true);
                    builder.AddEventStopPropagationAttribute(46, "ondrop", true);
                    builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OpenProperty(column, field?.Name)));
                    builder.AddEventStopPropagationAttribute(48, "onclick", true);
                    // Highlights the cell only when both the row reference and the index match the
                    // target held in the shared DragDropContext.
                    builder.AddAttribute(49, "data-is-dropTarget", row == DragDropContext.TargetRow && index == DragDropContext.TargetFieldIndex);
                    builder.AddAttribute(50, "data-is-layoutElement", layout is GridLayoutDesign || layout is CanvasLayoutDesign);
                    builder.AddAttribute(51, ScopeId);

                    // The inner div is the draggable handle; dragstart is stopped here so a drag
                    // starting inside a nested designer reports only the innermost cell.
                    builder.OpenElement(52, "div");
                    builder.AddAttribute(53, "class", "grid-column draggable h-100 d-grid " + GetCellPadding(layout));
                    builder.AddAttribute(54, "draggable", "true");
                    builder.AddAttribute(55, "style", column.BorderStyle.ToString("--border"));
                    builder.AddAttribute(56, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, e => DragStart(e, row, index)));
                    builder.AddEventStopPropagationAttribute(57, "ondragstart", true);
                    builder.AddAttribute(58, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, DragEnd));
                    builder.AddAttribute(59, "data-layoutElementType", layout?.GetType().Name);
                    builder.AddAttribute(60, "data-internal-name", field?.Name);
                    builder.AddAttribute(61, "data-ha", column.HorizontalAlignment);
                    builder.AddAttribute(62, "data-va", column.VerticalAlignment);
                    builder.AddAttribute(63, "data-border", GetColumnBorder(column));
                    builder.AddAttribute(64, ScopeId);

                    // SearchGridLayoutDesign is tested before GridLayoutDesign because it is also
                    // a GridLayoutDesign. Both branches create this same component with IsNested
                    // set, forward the drag callbacks unchanged and route change notifications
                    // through RaiseOnChange.
                    if (layout is SearchGridLayoutDesign searchGrid)
                    {
                        builder.OpenComponent<GridLayoutDesigner>(65);
                        builder.AddComponentParameter(66, nameof(ViewType), ViewType);
                        builder.AddComponentParameter(67, nameof(Design), searchGrid);
                        builder.AddComponentParameter(68, nameof(Data), Data);
                        // The child's OnChange argument is dropped; RaiseOnChange reports this
                        // designer's own Design upward, so each level passes its own design to its
                        // parent.
                        builder.AddComponentParameter(69, nameof(OnChange), EventCallback.Factory.Create<GridLayoutDesign>(this, RaiseOnChange));
                        builder.AddComponentParameter(70, nameof(OnDragStart), OnDragStart);
                        builder.AddComponentParameter(71, nameof(OnDragEnd), OnDragEnd);
                        builder.AddComponentParameter(72, nameof(OnDragOver), OnDragOver);
                        builder.AddComponentParameter(73, nameof(OnDrop), OnDrop);
                        builder.AddComponentParameter(74, nameof(IsNested), true);
                        builder.CloseComponent();
                    }
                    else if (layout is GridLayoutDesign grid)
                    {
                        builder.OpenComponent<GridLayoutDesigner>(75);
                        builder.AddComponentParameter(76, nameof(ViewType), ViewType);
                        builder.AddComponentParameter(77, nameof(Design), grid);
                        builder.AddComponentParameter(78, nameof(Data), Data);
                        builder.AddComponentParameter(79, nameof(OnChange), EventCallback.Factory.Create<GridLayoutDesign>(this, RaiseOnChange));
                        builder.AddComponentParameter(80, nameof(OnDragStart), OnDragStart);
                        builder.AddComponentParameter(81, nameof(OnDragEnd), OnDragEnd);
                        builder.AddComponentParameter(82, nameof(OnDragOver), OnDragOver);
                        builder.AddComponentParameter(83, nameof(OnDrop), OnDrop);
                        builder.AddComponentParameter(84, nameof(IsNested), true);
                        builder.CloseComponent();
                    }
                    else if (layout is CanvasLayoutDesign canvas)
                    {
                        builder.OpenComponent<CanvasLayoutDesigner>(85);
                        builder.AddComponentParameter(86, "ViewType", ViewType);
                        builder.AddComponentParameter(87, "Design", canvas);
                        builder.AddComponentParameter(88, "Data", Data);
                        builder.AddComponentParameter(89, "OnChange", EventCallback.Factory.Create<GridLayoutDesign>(this, RaiseOnChange));
                        builder.AddComponentParameter(90, "OnDragStart", OnDragStart);
                        builder.AddComponentParameter(91, "OnDragEnd", OnDragEnd);
                        builder.AddComponentParameter(92, "OnDragOver", OnDragOver);
                        builder.AddComponentParameter(93, "OnDrop", OnDrop);
                        builder.CloseComponent();
                    }
                    else if (layout is TabLayoutDesign tab)
                    {
                        builder.OpenComponent<TabLayoutDesigner>(94);
                        builder.AddComponentParameter(95, "ViewType", ViewType);
                        builder.AddComponentParameter(96, "Design", tab);
                        builder.AddComponentParameter(97, "Data", Data);
                        builder.AddComponentParameter(98, "OnChange", EventCallback.Factory.Create<GridLayoutDesign>(this, RaiseOnChange));
                        builder.AddComponentParameter(99, "OnDragStart", OnDragStart);
                        builder.AddComponentParameter(100, "OnDragEnd", OnDragEnd);
                        builder.AddComponentParameter(101, "OnDragOver", OnDragOver);
                        builder.AddComponentParameter(102, "OnDrop", OnDrop);
                        builder.CloseComponent();
                    }
                    else if (field != null)
                    {
                        var fieldLayout = column.Layout as FieldLayoutDesign;
                        var fieldData = Data?.GetField(field.Name);
                        // The vertical margin class depends on the row's bottom margin, for
                        // example a bottom margin of 0 gives my-1 and a bottom margin of 8 gives
                        // my-2; d-grid is added only for a Stretch vertical alignment.
                        var fieldClass = "my-" + (row.Margin.Bottom == 0d ? "1" : "2")
                            + " field-container "
                            + (fieldLayout != null ? FontAppearanceExtension.GetFontClasses(fieldLayout, AppInfoService, AppContext, true) : null)
                            + StringExtension.On("d-grid ", column.VerticalAlignment.GetValueOrDefault() == VerticalAlignment.Stretch);

                        builder.OpenElement(103, "div");
                        builder.AddAttribute(104, "class", fieldClass);
                        builder.AddAttribute(105, "data-is-active", IsActive(field, fieldLayout));
                        builder.AddAttribute(106, "style", fieldLayout != null ? FontAppearanceExtension.GetFontStyles(fieldLayout, AppInfoService, AppContext, true) : null);
                        builder.AddAttribute(107, ScopeId);
                        // Without field data the container div is still emitted but stays empty.
                        if (fieldData != null)
                        {
                            builder.OpenComponent<DynamicComponent>(108);
                            // The presenter type comes from the field data's design when
                            // available, otherwise from the field; when GetPresenterType returns
                            // null, EmptyFieldComponent is shown instead.
                            builder.AddComponentParameter(109, "Type", GetPresenterType(fieldData?.Design ?? field, fieldLayout?.IsViewOnly ?? false) ?? typeof(EmptyFieldComponent));
                            builder.AddComponentParameter(110, "Parameters", GetPresenterParameters(field, fieldData));
                            builder.CloseComponent();
                        }
                        builder.CloseElement();
                    }

                    // A fixed-width column shows its width as a dashed arrow; clicking it selects
                    // the column, or the field when one is bound.
                    if (column.Width.HasValue)
                    {
                        builder.OpenComponent<CellGeometryDashedArrow>(111);
                        builder.AddComponentParameter(112, "Value", column.Width.Value);
                        builder.AddComponentParameter(113, "OnClick", EventCallback.Factory.Create(this, () => SelectVisualTree(column, field?.Name)));
                        builder.CloseComponent();
                    }

                    // This resizer changes the column's Width. OnStart selects the column,
                    // OnMovement applies each movement, and OnComplete records one undo entry for
                    // Width.
                    builder.OpenComponent<Resizer>(114);
                    builder.AddComponentParameter(115, "IsVertical", true);
                    builder.AddComponentParameter(116, "OnStart", EventCallback.Factory.Create(this, () => SelectVisualTree(column, field?.Name)));
                    builder.AddComponentParameter(117, "OnMovement", EventCallback.Factory.Create<Resizer.MovementArgs>(this, d => OnVerticalResizerMovement(column, d)));
                    builder.AddComponentParameter(118, "OnComplete", EventCallback.Factory.Create(this, () => ProcessMovementUndo(column, "Width")));
                    builder.CloseComponent();

                    // Closes the inner draggable div and then the droppable cell div.
                    builder.CloseElement();
                    builder.CloseElement();
                }

                // Rows with a fixed height show that height as a vertical dashed arrow that
                // selects the row.
                if (row.Height.HasValue)
                {
                    builder.OpenComponent<CellGeometryDashedArrow>(119);
                    builder.AddComponentParameter(120, "Value", row.Height.Value);
                    builder.AddComponentParameter(121, "Orientation", CellGeometryDashedArrow.OrientationType.Vertical);
                    builder.AddComponentParameter(122, "OnClick", EventCallback.Factory.Create(this, () => SelectVisualTree(row, null)));
                    builder.CloseComponent();
                }

                // The row resizer works like the column one but changes Height, and its selection
                // passes no field name.
                builder.OpenComponent<Resizer>(123);
                builder.AddComponentParameter(124, "OnStart", EventCallback.Factory.Create(this, () => SelectVisualTree(row, null)));
                builder.AddComponentParameter(125, "OnMovement", EventCallback.Factory.Create<Resizer.MovementArgs>(this, d => OnHorizontalResizerMovement(row, d)));
                builder.AddComponentParameter(126, "OnComplete", EventCallback.Factory.Create(this, () => ProcessMovementUndo(row, "Height")));
                builder.CloseComponent();

                builder.CloseElement();
            }
            // Closes the rows container, the grid body div and the outermost div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Returns an empty string for an unbordered grid, card for a bordered one, and card
        /// card_shrink_wrap when UseBorderedShrinkWrap is also set.
        /// </summary>
        string GetGridClass()
        {
            if (!Design.IsBordered) return string.Empty;

            string result = "card";
            if (Design.UseBorderedShrinkWrap) result += " card_shrink_wrap";
            return result;
        }


        /// <summary>
        /// Used as the OnChange handler of every child designer: it passes this level's Design to
        /// its own parent without awaiting, then re-renders so the child's change shows here.
        /// </summary>
        void RaiseOnChange()
        {
            {
                _ = OnChange.InvokeAsync(Design);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Only the row and index go upward; what a drag does is decided by whoever supplied
        /// OnDragStart at the top level.
        /// </summary>
        void DragStart(DragEventArgs dragEventArgs, GridRow row, int fieldIndex)
        {
            _ = OnDragStart.InvokeAsync((row, fieldIndex));
        }

        void DragEnd() => _ = OnDragEnd.InvokeAsync();

        void DragOver(DragEventArgs e) { }

        void DragEnter(DragEventArgs obj, GridRow row, int fieldIndex) => _ = this.OnDragOver.InvokeAsync((row, fieldIndex));

        /// <summary>
        /// async void because it is bound to a DOM event. After the drop handler finishes, the
        /// property pane view model is refreshed and the grid re-rendered, so both show the moved
        /// item.
        /// </summary>
        async void Drop(DragEventArgs e)
        {
            await OnDrop.InvokeAsync();
            this.MainControlManager?.Property?.UpdateViewModel();
            StateHasChanged();
        }

        /// <summary>
        /// Without Control the item replaces the selection; with Control it is removed when already
        /// selected and appended otherwise.
        /// </summary>
        private void OpenProperty(object item)
        {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                if (this.MainControlManager.Property?.IsSelected(item) == true)
                {
                    MainControlManager.Property?.RemoveDocumentItem(CurrentModuleDesign?.Name, item, ViewType);
                }
                else
                {
                    MainControlManager.Property?.AppendDocumentItem(CurrentModuleDesign?.Name, item, ViewType);
                }
            }
            else
            {
                MainControlManager.Property?.SetDocumentItem(CurrentModuleDesign?.Name, item, ViewType);
            }
        }

        /// <summary>
        /// Reached from SelectVisualTree. A null field name falls back to selecting the object
        /// itself. With a field name, the field is appended when it is not among the selected names
        /// and removed otherwise. Unlike OpenProperty(GridColumn, string), a plain click also
        /// passes the column object to SetFieldProperty.
        /// </summary>
        private void OpenPropertyFocused(object column, string fieldName)
        {
            if (fieldName == null)
            {
                OpenProperty(column);
                return;
            }

            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                // If Property is null the comparison is false, so the else branch runs; there the
                // null-conditional call also does nothing.
                if (this.MainControlManager.Property?.GetSelectedNames().Contains(fieldName) == false)
                {
                    MainControlManager.Property?.AppendFieldProperty(CurrentModuleDesign?.Name, fieldName, ViewType);
                }
                else
                {
                    MainControlManager.Property?.RemoveFieldProperty(CurrentModuleDesign?.Name, fieldName, ViewType);
                }
            }
            else
            {
                MainControlManager.Property?.SetFieldProperty(CurrentModuleDesign?.Name, fieldName, column, ViewType);
            }
        }

        /// <summary>
        /// A column click with no bound field behaves like OpenProperty(object) on the column. With
        /// a bound field, selection works by field name, so Control toggles the field rather than
        /// the column.
        /// </summary>
        private void OpenProperty(GridColumn column, string fieldName)
        {
            if (fieldName == null)
            {
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    if (this.MainControlManager.Property?.IsSelected(column) == true)
                    {
                        MainControlManager.Property?.RemoveDocumentItem(CurrentModuleDesign?.Name, column, ViewType);
                    }
                    else
                    {
                        MainControlManager.Property?.AppendDocumentItem(CurrentModuleDesign?.Name, column, ViewType);
                    }
                }
                else
                {
                    MainControlManager.Property?.SetDocumentItem(CurrentModuleDesign?.Name, column, ViewType);
                }
                return;
            }

            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                if (this.MainControlManager.Property?.GetSelectedNames().Contains(fieldName) == false)
                {
                    MainControlManager.Property?.AppendFieldProperty(CurrentModuleDesign?.Name, fieldName, ViewType);
                }
                else
                {
                    MainControlManager.Property?.RemoveFieldProperty(CurrentModuleDesign?.Name, fieldName, ViewType);
                }
            }
            else
            {
                MainControlManager.Property?.SetFieldProperty(CurrentModuleDesign?.Name, fieldName, ViewType);
            }
        }

        /// <summary>
        /// Lets the property pane choose the row or column in its visual tree first; when that call
        /// does not return true, including when Property is null, the normal click selection is
        /// used.
        /// </summary>
        private void SelectVisualTree<T>(T rowOrColumn, string fieldName = null)
            where T : class
        {
            if (MainControlManager.Property?.SelectVisualTree(rowOrColumn, fieldName) != true) OpenPropertyFocused(rowOrColumn, fieldName);
        }

        /// <summary>
        /// All arguments are passed as one array, so a field preview can be checked against both
        /// its field and its field layout at once.
        /// </summary>
        private bool IsActive(params object[] obj) => MainControlManager.Property?.IsSelected(obj) ?? false;

        private bool IsSingleSelect() => MainControlManager.Property?.IsSingleSelect() ?? false;

        /// <summary>
        /// Module layouts and view-only fields use the normal presenter; search layouts use the
        /// search presenter unless the field layout is view-only.
        /// </summary>
        private Type GetPresenterType(FieldDesignBase field, bool isViewOnly)
        {
            return ViewType == ModuleWindowType.ModuleLayout || isViewOnly ? field?.GetPresenterType() : field?.GetSearchPresenterType();
        }

        /// <summary>
        /// The field parameter is not used; the parameters come from binding the field data's own
        /// design to that data. Callers only reach this when fieldData is not null.
        /// </summary>
        private IDictionary<string, object> GetPresenterParameters(FieldDesignBase field, FieldBase fieldData)
        {
            return fieldData.Design.BindModule(fieldData);
        }

        /// <summary>
        /// Each axis gets auto when its ScrollDirection flag is set, otherwise hidden when nested
        /// and visible at top level. For example, Vertical only at top level gives
        /// overflow-y:auto;overflow-x:visible;.
        /// </summary>
        string GetOverFlow()
        {
            var buf = new StringBuilder();
            var outside = this.IsNested ? "hidden" : "visible";

            if (Design.ScrollDirection.HasFlag(ScrollDirection.Vertical))
            {
                buf.Append("overflow-y:auto;");
            }
            else
            {
                buf.Append($"overflow-y:{outside};");
            }

            if (Design.ScrollDirection.HasFlag(ScrollDirection.Horizontal))
            {
                buf.Append("overflow-x:auto;");
            }
            else
            {
                buf.Append($"overflow-x:{outside};");
            }

            return buf.ToString();
        }

        /// <summary>
        /// With a height of 40 the result is height: 40px !important; --parent-height: 40; followed
        /// by the margin and background text. Without a height, --parent-height: auto is added only
        /// when some column has a layout; otherwise only the margin and background text is
        /// returned.
        /// </summary>
        string GetRowStyle(GridRow row)
        {
            string margin = row.Margin.ToString("margin");
            if (!string.IsNullOrWhiteSpace(row.BackgroundColor))
            {
                margin += "background-color:" + row.BackgroundColor;
            }
            if (!row.Height.HasValue)
            {
                if (row.Columns.Any(c => !(c.Layout is null)))
                {
                    return $"--parent-height: auto;{margin};";
                }
                return margin;
            }
            return $"height: {row.Height}px !important; --parent-height: {row.Height};{margin};";
        }

        /// <summary>
        /// Padding is dropped when the column holds an unbordered grid. A width of 120 gives
        /// max-width and min-width of 120px; with no width the column flexes to share the row.
        /// </summary>
        string GetColStyle(GridRow row, GridColumn column)
        {
            var buf = new StringBuilder(column.Padding.ToString("padding"));
            if (column.Layout is GridLayoutDesign c && !c.IsBordered)
            {
                buf.Clear();
            }
            if (column.Width.HasValue)
            {
                buf.Append($"max-width: {column.Width}px !important; min-width: {column.Width}px !important;");
            }
            else
            {
                buf.Append("; flex: 1; width: auto;");
            }
            if (!string.IsNullOrEmpty(column.BackgroundColor))
            {
                buf.Append($"background-color: {column.BackgroundColor};");
            }
            return buf.ToString();
        }

        /// <summary>
        /// One letter per side that has a border style, in top, right, bottom, left order; Top and
        /// Left give "t l", and no borders give an empty string.
        /// </summary>
        string GetColumnBorder(GridColumn column)
        {
            string result = "";
            if (column.BorderStyle.Top != null) result += "t ";
            if (column.BorderStyle.Right != null) result += "r ";
            if (column.BorderStyle.Bottom != null) result += "b ";
            if (column.BorderStyle.Left != null) result += "l ";
            return result.TrimEnd(' ');
        }


        /// <summary>
        /// Called once when a resize completes. It finds the active detail or search layout name
        /// and hands the undo manager a context for the item's changed property. Any other ViewType
        /// throws InvalidOperationException.
        /// </summary>
        void ProcessMovementUndo(object item, string propertyName)
        {
            var layoutName = ViewType switch
            {
                ModuleWindowType.ModuleLayout => MainControlManager.GetActiveDetailLayoutName(CurrentModuleDesign.Name),
                ModuleWindowType.SearchLayout => MainControlManager.GetActiveSearchLayoutName(CurrentModuleDesign.Name),
                _ => throw new InvalidOperationException()
            };

            DesignerApp.ActiveUndoManager?.Process(Editors.ModuleUndoManager.CreateDocumentItemUndoContext(CurrentModuleDesign.Name, ViewType, layoutName, item, propertyName));
        }

        /// <summary>
        /// 縦軸リサイズ移動通知
        /// </summary>
        /// <param name="column">列</param>
        /// <param name="args">移動情報</param>
        void OnVerticalResizerMovement(GridColumn column, Resizer.MovementArgs args)
        {
            // An auto-width column takes its first width from the movement's starting position;
            // after that each Delta is added and the result is clamped at 0, so a width of 100
            // moved by -130 becomes 0.
            if (!column.Width.HasValue)
            {
                column.Width = (int)args.From;
            }
            else
            {
                column.Width = Math.Max(0, column.Width.Value + (int)args.Delta);
            }
            // When the column is in the document outline, the new width is copied to every column
            // that GetSimilarItems returns, so similar items resize together.
            if (MainControlManager.Property?.IsInDocumentOutline(column) == true)
            {
                foreach (var c in MainControlManager.Property?.GetSimilarItems<GridColumn>() ?? Array.Empty<GridColumn>())
                {
                    c.Width = column.Width;
                }
            }
            // Property updates during the drag run inside the undo manager's Pause scope; the undo
            // record is made by ProcessMovementUndo on completion.
            using (DesignerApp.ActiveUndoManager?.Pause())
            {
                MainControlManager.Property?.UpdateProperty(column, "Width");
            }
        }
        /// <summary>
        /// Same steps as the column resizer applied to Height: the first value comes from From,
        /// later values add Delta with a floor of 0, and the height is copied to similar rows
        /// before the pane is updated while undo is paused.
        /// </summary>
        void OnHorizontalResizerMovement(GridRow row, Resizer.MovementArgs args)
        {
            if (!row.Height.HasValue)
            {
                row.Height = (int)args.From;
            }
            else
            {
                row.Height = Math.Max(0, row.Height.Value + (int)args.Delta);
            }
            if (MainControlManager.Property?.IsInDocumentOutline(row) == true)
            {
                foreach (var r in MainControlManager.Property?.GetSimilarItems<GridRow>() ?? Array.Empty<GridRow>())
                {
                    r.Height = row.Height;
                }
            }
            using (DesignerApp.ActiveUndoManager?.Pause())
            {
                MainControlManager.Property?.UpdateProperty(row, "Height");
            }
        }

        /// <summary>
        /// Bordered nested grids and canvases get inner padding classes inside the cell; every
        /// other layout, including null, gets none.
        /// </summary>
        string GetCellPadding(LayoutDesignBase layout)
        {
            return layout switch
            {
                GridLayoutDesign c => c.IsBordered ? "px-3 py-2" : "",
                CanvasLayoutDesign c => c.IsBordered ? "px-3 py-2" : "",
                _ => "",
            };
        }
    }
}
