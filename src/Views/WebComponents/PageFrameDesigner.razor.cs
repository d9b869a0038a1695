/*
 * Draws the editor of one page frame, found by name in the design data, as sections of page links:
 * top page, header, left, right and other pages. Clicking a link selects it and shows it in the
 * property pane, and the selected link gets a remove button plus an icon editor below the
 * sections. Every edit goes through Change, which alters the design, pushes the undo stack and
 * then sets the new selection. The instance registers itself in MainControlManager under its frame
 * name so that Refresh can be called from outside.
 */
using Codeer.LowCode.Blazor.Designer.Views.WebComponents;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Codeer.LowCode.Blazor.Designer.Components
{
    /// <summary>
    /// ページフレームのデザイナー(トップページ、ヘッダー・左・右のリンク、その他のページ)
    /// </summary>
    public class PageFrameDesigner : ComponentBase
    {
        /// <summary>
        /// ページフレーム名
        /// </summary>
        [Parameter]
        public string LayoutDesignName { get; set; } = string.Empty;

        /// <summary>
        /// 変更をUndoスタックに積む
        /// </summary>
        [Parameter]
        public Action? ProcessUndoStack { get; set; }

        [Inject]
        private MainControlManager MainControlManager { get; set; } = null!;

        /// <summary>
        /// Held by reference, so it must be one of the current design's objects to show as
        /// selected.
        /// </summary>
        private ModulePageDesign? _selected;

        /// <summary>
        /// Looked up on each access, so after an undo swaps in new objects the designer reads the
        /// current ones; null when no frame has this name.
        /// </summary>
        private PageFrameDesign? Design => MainControlManager.Vm.DesignData.PageFrames.Find(LayoutDesignName);

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Keyed by frame name; a second designer for the same name replaces the first entry.
            MainControlManager.PageFrameDesigners[LayoutDesignName] = this;
        }

        /// <summary>
        /// 再描画する
        /// </summary>
        public void Refresh() => InvokeAsync(StateHasChanged);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var design = Design;
            // A frame that cannot be found renders nothing.
            if (design == null) return;
            // Undoで戻したページは別のオブジェクトなので、選択から外す
            if (_selected != null && !((ModulePageDesign?[])[design.TopPageModuleDesign, .. design.Header.Links, .. design.Left.Links, .. design.Right.Links, .. design.OtherPageModuleDesigns]).Contains(_selected)) _selected = null;

            builder.OpenComponent<DesignerGlobalFontLoader>(0);
            builder.AddComponentParameter(1, nameof(DesignerGlobalFontLoader.PageFrame), LayoutDesignName);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "container-fluid");
            // The top page is shown as a list of zero or one. Its add button appears only while
            // there is no top page, and removing it sets it to null; the cast to Action lets the
            // conditional hold null.
            RenderSection(builder, "Top Page", design.TopPageModuleDesign == null ? [] : [design.TopPageModuleDesign],
                design.TopPageModuleDesign == null ? (Action)(() => design.TopPageModuleDesign = new()) : null,
                _ => design.TopPageModuleDesign = null);
            RenderSection(builder, "Header", design.Header.Links, () => design.Header.Links.Add(new()), p => design.Header.Links.Remove(p));
            RenderSection(builder, "Left", design.Left.Links, () => design.Left.Links.Add(new()), p => design.Left.Links.Remove(p));
            RenderSection(builder, "Right", design.Right.Links, () => design.Right.Links.Add(new()), p => design.Right.Links.Remove(p));
            RenderSection(builder, "Other Pages", design.OtherPageModuleDesigns, () => design.OtherPageModuleDesigns.Add(new()), p => design.OtherPageModuleDesigns.Remove(p));
            // The icon editor appears only while a link is selected.
            if (_selected is { } page)
            {
                builder.OpenElement(30, "h6");
                builder.AddContent(31, "Icon");
                builder.CloseElement();
                builder.OpenComponent<IconTextBox>(32);
                builder.AddComponentParameter(33, nameof(IconTextBox.Icon), page.Icon);
                // The selector returns the same page, so the selection stays and the property pane
                // is set again after the edit.
                builder.AddComponentParameter(34, nameof(IconTextBox.IconChanged), EventCallback.Factory.Create<string>(this, icon => Change(() => page.Icon = icon, () => page)));
                builder.AddComponentParameter(35, nameof(IconTextBox.IconType), page.IconType);
                builder.AddComponentParameter(36, nameof(IconTextBox.IconTypeChanged), EventCallback.Factory.Create<IconType>(this, type => Change(() => page.IconType = type, () => page)));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Builds one section: a heading, one clickable span per page, and an add button when add
        /// is given. Sequence numbers 10 to 29 repeat for every section and every page, which works
        /// because each repeat emits the same structure.
        /// </summary>
        private void RenderSection(RenderTreeBuilder builder, string title, List<ModulePageDesign> pages, Action? add, Action<ModulePageDesign> remove)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "pageframe-section");
            builder.OpenElement(12, "h6");
            builder.AddContent(13, title);
            builder.CloseElement();

            foreach (var page in pages)
            {
                builder.OpenElement(14, "span");
                builder.AddAttribute(15, "class", page == _selected ? "pageframe-link selected" : "pageframe-link");
                builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Select(page)));
                // Only font icons are drawn here, as an element whose class is the icon string;
                // other icon types show the text alone.
                if (page.IconType == IconType.Font && !string.IsNullOrEmpty(page.Icon))
                {
                    builder.OpenElement(17, "i");
                    builder.AddAttribute(18, "class", page.Icon + " me-1");
                    builder.CloseElement();
                }
                // For example, title "Orders" and module "OrderList" show "Orders (OrderList)",
                // while an empty title shows just "OrderList".
                builder.AddContent(19, string.IsNullOrEmpty(page.Title) ? page.Module : $"{page.Title} ({page.Module})");
                if (page == _selected)
                {
                    builder.OpenElement(20, "button");
                    builder.AddAttribute(21, "class", "btn-close ms-2 align-middle");
                    builder.AddAttribute(22, "title", "Remove");
                    // The selector is null, so after removal nothing is selected and the property
                    // pane is cleared.
                    builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Change(() => remove(page), null)));
                    // Keeps the click from reaching the span's own handler, which would select the
                    // page that was just removed.
                    builder.AddEventStopPropagationAttribute(24, "onclick", true);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            if (add != null)
            {
                builder.OpenElement(25, "button");
                builder.AddAttribute(26, "class", "btn btn-sm btn-outline-secondary ms-1");
                builder.AddAttribute(27, "title", "Add");
                // Selects the new page: the last entry of the list for appended sections. For the
                // top page the list was built empty at render time, so it falls back to the newly
                // set TopPageModuleDesign.
                builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Change(add, () => pages.LastOrDefault() ?? Design?.TopPageModuleDesign)));
                builder.AddMarkupContent(29, "<i class=\"bi bi-plus\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// ページを選択してプロパティに出す(nullなら外す)
        /// </summary>
        private void Select(ModulePageDesign? page)
        {
            _selected = page;
            // Clearing the selection also clears the property pane.
            if (page != null) MainControlManager.Property?.SetPageFrameItem(page);
            else MainControlManager.Property?.Clear();
        }

        /// <summary>
        /// ページフレームを変更してUndoスタックに積み、選択を変える
        /// </summary>
        private void Change(Action change, Func<ModulePageDesign?>? select)
        {
            // The change runs before the undo stack is pushed, and the selection is set last so
            // the property pane shows the edited or new item.
            change();
            ProcessUndoStack?.Invoke();
            Select(select?.Invoke());
        }
    }
}
