/*
 * Renders one module's list layout as an HTML table: each row of the active list layout becomes a
 * table row, and each element becomes a cell with its field name and a width resizer. Clicking a
 * cell selects the element in the property panel, and Ctrl toggles it within a multi-selection. A
 * "+" cell after the last row appends an empty element. While alive, the instance is registered
 * under its module name in MainControlManager.ListLayoutDesigners. Width edits and added elements
 * are recorded through the active undo manager.
 */
using Codeer.LowCode.Blazor.Components;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Windows.Input;
using static System.FormattableString;

namespace Codeer.LowCode.Blazor.Designer.Components
{
    /// <summary>
    /// 一覧レイアウトのデザイン面: 要素を表で並べ、選択した要素をプロパティに出す
    /// </summary>
    public class ListLayoutDesigner : ComponentBase, IDisposable
    {
        [Inject]
        private MainControlManager MainControlManager { get; set; } = null!;

        /// <summary>
        /// モジュール名
        /// </summary>
        [Parameter]
        public string ModuleName { get; set; } = string.Empty;

        /// <summary>
        /// デザイナーのビューモデル
        /// </summary>
        [Parameter]
        public DesignerViewModel? ViewModel { get; set; }

        /// <summary>
        /// 初回描画の通知
        /// </summary>
        [Parameter]
        public Action? Loaded { get; set; }

        /// <summary>
        /// 編集中のレイアウト
        /// </summary>
        public ListLayoutDesign? ActiveLayout => MainControlManager.GetActiveListLayout(ModuleName);

        public void SetActiveLayout(string layoutName) => MainControlManager.SetActiveListLayout(ModuleName, layoutName);

        /// <summary>
        /// 描画し直す
        /// </summary>
        public void Refresh() => InvokeAsync(StateHasChanged);

        protected override void OnInitialized() => MainControlManager.ListLayoutDesigners[ModuleName] = this;

        public void Dispose()
        {
            // Removes the entry only if it still points at this instance, so a newer designer for
            // the same module stays registered.
            if (MainControlManager.ListLayoutDesigners.TryGetValue(ModuleName, out var designer) && designer == this) MainControlManager.ListLayoutDesigners.Remove(ModuleName);
        }

        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender) Loaded?.Invoke();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The ViewModel parameter wins over the manager's view model, and with neither nothing
            // is rendered.
            var module = (ViewModel ?? MainControlManager.Vm)?.GetModule(ModuleName);
            if (module == null) return;
            LayoutRootDesignerBase.BuildLayoutSelector(builder, 0, this, module.ListLayouts.Keys, MainControlManager.GetActiveListLayoutName(ModuleName), SelectLayout);
            // Without an active layout only the selector is drawn.
            if (ActiveLayout is not ListLayoutDesign layout) return;

            builder.OpenElement(1, "table");
            builder.AddAttribute(2, "class", "table table-bordered w-auto");
            // Fixed table layout makes the cells keep the widths set below instead of sizing to
            // their content.
            builder.AddAttribute(3, "style", "table-layout:fixed;");
            foreach (var row in layout.Elements)
            {
                builder.OpenElement(4, "tr");
                foreach (var element in row)
                {
                    // A width of 120 gives "width:120px;min-width:120px;max-width:120px;", with
                    // Invariant keeping the digits culture-independent; no width gives only a 4rem
                    // minimum.
                    var width = element.Width.HasValue ? Invariant($"width:{element.Width}px;min-width:{element.Width}px;max-width:{element.Width}px;") : "min-width:4rem;";
                    // With no property panel, IsSelected yields null, which is not true, so no
                    // cell is outlined.
                    var active = MainControlManager.Property?.IsSelected(element) == true ? "outline:2px solid #0d6efd;outline-offset:-2px;" : "";
                    builder.OpenElement(5, "td");
                    builder.AddAttribute(6, "style", "position:relative;cursor:pointer;" + width + active);
                    builder.AddAttribute(7, "onclick", EventCallback.Factory.Create(this, () => Select(element)));
                    builder.AddContent(8, element.FieldName);

                    builder.OpenComponent<Resizer>(9);
                    builder.AddComponentParameter(10, "IsVertical", true);
                    // Starting a resize first puts the element in the property panel, so the width
                    // shown there follows the drag.
                    builder.AddComponentParameter(11, "OnStart", EventCallback.Factory.Create(this, () => MainControlManager.Property?.SetDocumentItem(ModuleName, element, ModuleWindowType.ListLayout)));
                    builder.AddComponentParameter(12, "OnMovement", EventCallback.Factory.Create<Resizer.MovementArgs>(this, args => Resize(element, args)));
                    // Records one undo step for the Width property when the drag ends, because
                    // each movement is applied with undo paused.
                    builder.AddComponentParameter(13, "OnComplete", EventCallback.Factory.Create(this, () => DesignerApp.ActiveUndoManager?.Process(
                        ModuleUndoManager.CreateDocumentItemUndoContext(ModuleName, ModuleWindowType.ListLayout, MainControlManager.GetActiveListLayoutName(ModuleName) ?? string.Empty, element, nameof(ListElement.Width)))));
                    builder.CloseComponent();

                    builder.CloseElement();
                }
                // 最後の行の末尾に空の要素が無ければ、空の要素を足す欄を出す (ツールボックスのPasteでフィールドを置く先)
                if (row == layout.Elements[^1] && row.LastOrDefault()?.FieldName is not "")
                {
                    builder.OpenElement(14, "td");
                    builder.AddAttribute(15, "class", "text-muted text-center");
                    builder.AddAttribute(16, "style", "cursor:pointer;min-width:4rem;");
                    builder.AddAttribute(17, "onclick", EventCallback.Factory.Create(this, () => AddElement(row)));
                    builder.AddContent(18, "+");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// 行の末尾に空の要素を足して選択する
        /// </summary>
        void AddElement(List<ListElement> row)
        {
            // Adds the element, refreshes shared state, pushes a whole-layout undo step, and only
            // then selects the new element.
            var element = new ListElement();
            row.Add(element);
            MainControlManager.UpdateState(ModuleName);
            DesignerApp.ActiveUndoManager?.Process(ModuleUndoManager.CreateRootUndoContext(ModuleName, ModuleWindowType.ListLayout, MainControlManager.GetActiveListLayoutName(ModuleName) ?? string.Empty));
            MainControlManager.Property?.SetDocumentItem(ModuleName, element, ModuleWindowType.ListLayout);
        }

        /// <summary>
        /// 編集するレイアウトを切り替えて、プロパティに出す
        /// </summary>
        void SelectLayout(string layoutName)
        {
            SetActiveLayout(layoutName);
            if (ActiveLayout is { } layout) MainControlManager.Property?.SetDocumentItem(ModuleName, layout, ModuleWindowType.ListLayout);
        }

        /// <summary>
        /// 要素をプロパティに出す (Ctrlで複数選択)
        /// </summary>
        void Select(ListElement element)
        {
            var property = MainControlManager.Property;
            if (property == null) return;
            // Keyboard.Modifiers reads the keyboard state at the moment of the click. Without Ctrl
            // the element replaces the selection; with Ctrl a selected element is removed and an
            // unselected one appended.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control)) property.SetDocumentItem(ModuleName, element, ModuleWindowType.ListLayout);
            else if (property.IsSelected(element)) property.RemoveDocumentItem(ModuleName, element, ModuleWindowType.ListLayout);
            else property.AppendDocumentItem(ModuleName, element, ModuleWindowType.ListLayout);
        }

        /// <summary>
        /// 幅のリサイズ
        /// </summary>
        void Resize(ListElement element, Resizer.MovementArgs args)
        {
            // Width 100 with Delta -30 gives 70, and Delta -150 is clamped to 0; with no width yet
            // it starts from From, truncated to int.
            element.Width = element.Width.HasValue ? Math.Max(0, element.Width.Value + (int)args.Delta) : (int)args.From;
            // A using over null is allowed, so this also runs with no active undo manager; the
            // pause keeps each movement from becoming an undo step.
            using (DesignerApp.ActiveUndoManager?.Pause())
            {
                MainControlManager.Property?.UpdateProperty(element, nameof(ListElement.Width));
            }
        }
    }
}
