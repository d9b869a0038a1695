/*
 * Draws the design surface shared by the grid-based layouts of one module. It looks up the module
 * design, then cascades three values to its children: the design, an app context and a
 * drag-and-drop context. Inside them it draws a layout picker, a page frame picker and a grid
 * designer for the active layout. Subclasses choose which layout kind is edited and which registry
 * holds the instance, which registers itself by module name on init and unregisters on dispose. A
 * drop goes through the drag-and-drop context, and only a drop that changed the layout updates
 * shared state and pushes an undo step.
 */
using Codeer.LowCode.Blazor.Components.AppParts.PageFrame;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.Designer.Views.WebComponents;
using Codeer.LowCode.Blazor.Designer.Views.WebComponents.Consts;
using Codeer.LowCode.Blazor.OperatingModel;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Codeer.LowCode.Blazor.Designer.Components
{
    /// <summary>
    /// 詳細・検索レイアウトのデザイン面の共通部分: アクティブなレイアウトのグリッドを描画し、ドラッグ&ドロップで移動する
    /// </summary>
    public abstract class LayoutRootDesignerBase : ComponentBase, IDisposable
    {
        /// <summary>
        /// One context object for the component's whole life; it is cascaded with IsFixed true, so
        /// children read it once and a replacement object would never reach them.
        /// </summary>
        readonly LowCodeAppContext _appContext = new();
        /// <summary>
        /// Holds the drag in progress between the OnDragStart, OnDragOver, OnDragEnd and OnDrop
        /// callbacks of the grid, so it must live as long as the component.
        /// </summary>
        readonly DragDropContext _dragDropContext;
        /// <summary>
        /// Runtime module built from _dataDesign and passed to the grid as Data; it is rebuilt only
        /// when the design object itself changes.
        /// </summary>
        Module? _data;
        ModuleDesign? _dataDesign;
        /// <summary>
        /// Page frame name reported by PageFrameSelector and handed to the font loader; it stays
        /// empty until the selector reports one.
        /// </summary>
        string _pageFrame = string.Empty;

        private protected LayoutRootDesignerBase(ModuleWindowType type)
        {
            WindowType = type;
            _dragDropContext = new DragDropContext(type);
        }

        [Inject]
        private protected MainControlManager MainControlManager { get; set; } = null!;

        /// <summary>
        /// モジュール名
        /// </summary>
        [Parameter]
        public string ModuleName { get; set; } = string.Empty;

        /// <summary>
        /// 再描画の要求(値が変わると描画し直す)
        /// </summary>
        [Parameter]
        public Guid UpdateValue { get; set; }

        /// <summary>
        /// 初回描画の通知
        /// </summary>
        [Parameter]
        public Action? Loaded { get; set; }

        private protected ModuleWindowType WindowType { get; }

        /// <summary>
        /// Also keys the undo step pushed after a drop, with an empty string when no layout is
        /// active.
        /// </summary>
        private protected abstract string? ActiveLayoutName { get; }

        private protected abstract object? ActiveLayoutObject { get; }

        /// <summary>
        /// When this is null the surface stops after the two selectors and draws no grid.
        /// </summary>
        private protected abstract GridLayoutDesign? RootLayout { get; }

        private protected abstract IEnumerable<string> GetLayoutNames(ModuleDesign module);

        /// <summary>
        /// 自分を登録するMainControlManagerの一覧 (モジュール名ごと)
        /// </summary>
        private protected abstract System.Collections.IDictionary Designers { get; }

        public abstract void SetActiveLayout(string layoutName);

        /// <summary>
        /// 描画し直す
        /// </summary>
        public void Refresh() => InvokeAsync(StateHasChanged);

        /// <summary>
        /// A later instance for the same module overwrites the entry, so MainControlManager reaches
        /// only the newest designer per module.
        /// </summary>
        protected override void OnInitialized() => Designers[ModuleName] = this;

        public void Dispose()
        {
            // Removes the entry only while it still points at this instance, so disposing an older
            // designer leaves a newer one registered.
            if (Designers[ModuleName] == this) Designers.Remove(ModuleName);
        }

        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender) Loaded?.Invoke();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no view model or no module of that name, nothing is rendered.
            var module = MainControlManager.Vm?.GetModule(ModuleName);
            if (module == null) return;
            // Compares by reference: a new design object for the module gives a fresh Module,
            // while the same object keeps the existing runtime data across renders.
            if (_data == null || _dataDesign != module) (_data, _dataDesign) = (new Module(module), module);

            // The nesting order is design, then app context, then drag context, then the body;
            // each level uses its own literal sequence numbers so the renderer's diff matches
            // positions.
            builder.OpenComponent<CascadingValue<ModuleDesign>>(0);
            builder.AddComponentParameter(1, "Name", CascadingParameterNames.CurrentModuleDesign);
            builder.AddComponentParameter(2, "Value", module);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(b1 =>
            {
                b1.OpenComponent<CascadingValue<LowCodeAppContext>>(4);
                b1.AddComponentParameter(5, "Name", "LowCodeAppContext");
                b1.AddComponentParameter(6, "Value", _appContext);
                b1.AddComponentParameter(7, "IsFixed", true);
                b1.AddComponentParameter(8, "ChildContent", (RenderFragment)(b2 =>
                {
                    b2.OpenComponent<CascadingValue<DragDropContext>>(9);
                    b2.AddComponentParameter(10, "Name", CascadingParameterNames.DragDropContext);
                    b2.AddComponentParameter(11, "Value", _dragDropContext);
                    b2.AddComponentParameter(12, "ChildContent", (RenderFragment)(b3 => BuildBody(b3, module)));
                    b2.CloseComponent();
                }));
                b1.CloseComponent();
            }));
            builder.CloseComponent();
        }

        void BuildBody(RenderTreeBuilder builder, ModuleDesign module)
        {
            builder.OpenComponent<InstallExternalRenderProviders>(0);
            builder.CloseComponent();

            builder.OpenComponent<DesignerGlobalFontLoader>(1);
            builder.AddComponentParameter(2, "PageFrame", _pageFrame);
            builder.CloseComponent();

            // Takes sequence 3 and opens a region, so the selector's inner numbers don't clash
            // with the siblings here.
            BuildLayoutSelector(builder, 3, this, GetLayoutNames(module), ActiveLayoutName, SelectLayout);

            builder.OpenComponent<PageFrameSelector>(4);
            builder.AddComponentParameter(5, "ModuleName", ModuleName);
            // The callback has this component as receiver, so after it stores the frame Blazor
            // re-renders this component and the font loader gets the new name.
            builder.AddComponentParameter(6, "PageFrameChanged", EventCallback.Factory.Create<string>(this, frame => _pageFrame = frame));
            builder.CloseComponent();

            // Stops here when the active layout has no grid root, leaving only the selectors.
            if (RootLayout is not GridLayoutDesign root) return;
            builder.OpenComponent<GridLayoutDesigner>(7);
            builder.AddComponentParameter(8, "ViewType", WindowType);
            builder.AddComponentParameter(9, "Design", root);
            builder.AddComponentParameter(10, "Data", _data);
            builder.AddComponentParameter(11, "OnChange", EventCallback.Factory.Create<GridLayoutDesign>(this, StateHasChanged));
            builder.AddComponentParameter(12, "OnDragStart", EventCallback.Factory.Create<(GridRow, int)>(this, e => _dragDropContext.Start(e.Item1, e.Item2)));
            builder.AddComponentParameter(13, "OnDragOver", EventCallback.Factory.Create<(GridRow, int)>(this, e => _dragDropContext.Over(e.Item1, e.Item2)));
            builder.AddComponentParameter(14, "OnDragEnd", EventCallback.Factory.Create(this, _dragDropContext.End));
            // The lambda captures the module and root of this render, so a drop acts on the layout
            // that was drawn.
            builder.AddComponentParameter(15, "OnDrop", EventCallback.Factory.Create(this, () => Drop(module, root)));
            builder.CloseComponent();
        }

        /// <summary>
        /// 編集するレイアウトを切り替えて、プロパティに出す
        /// </summary>
        void SelectLayout(string layoutName)
        {
            SetActiveLayout(layoutName);
            if (ActiveLayoutObject is { } layout) MainControlManager.Property?.SetDocumentItem(ModuleName, layout, WindowType);
        }

        /// <summary>
        /// ドロップされたセルや行を移動して、Undoに積む
        /// </summary>
        void Drop(ModuleDesign module, GridLayoutDesign root)
        {
            // A drop that moved nothing returns false and leaves state and undo history untouched.
            if (!_dragDropContext.Drop(module, root)) return;
            MainControlManager.UpdateState(ModuleName);
            DesignerApp.ActiveUndoManager?.Process(ModuleUndoManager.CreateRootUndoContext(ModuleName, WindowType, ActiveLayoutName ?? string.Empty));
        }

        /// <summary>
        /// レイアウトが複数ある時に、編集するレイアウトの選択を描画する
        /// </summary>
        internal static void BuildLayoutSelector(RenderTreeBuilder builder, int sequence, object receiver, IEnumerable<string> names, string? active, Action<string> select)
        {
            var list = names.ToList();
            // The region gives the options their own sequence space, so the caller only reserves
            // one number for the whole selector.
            builder.OpenRegion(sequence);
            if (list.Count > 1)
            {
                builder.OpenElement(0, "select");
                builder.AddAttribute(1, "class", "form-select d-inline-block w-auto mb-2");
                builder.AddAttribute(2, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(receiver, e => select(e.Value?.ToString() ?? string.Empty)));
                foreach (var name in list)
                {
                    builder.OpenElement(3, "option");
                    builder.AddAttribute(4, "value", name);
                    // Blazor writes a true boolean attribute as present and omits a false one, so
                    // only the option matching active is selected.
                    builder.AddAttribute(5, "selected", name == active);
                    builder.AddContent(6, name);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseRegion();
        }
    }
}
