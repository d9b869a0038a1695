/*
 * Hosts a BlazorWebView that edits one module's detail layout in a docked document tab. The root
 * component receives the module name, a fresh UpdateValue Guid and a load callback. After
 * BlazorLoaded sets _loaded, UpdateCore can force a re-render by assigning a new Guid. Loading
 * also hooks WebView focus so that the tab's document becomes active, and it publishes the
 * module's active detail layout to the property panel. Update records an undo entry for the detail
 * grid layout, then asks MainControlManager to rebuild the module.
 */
using AvalonDock.Layout;
using Codeer.LowCode.Blazor;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.DesignLogic.Location;
using Codeer.LowCode.Blazor.Designer.Extensibility;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.Views;
using Codeer.LowCode.Blazor.Designer.Views.Controls;
using Codeer.LowCode.Blazor.Designer.Views.Controls.Base;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.AspNetCore.Components.WebView.Wpf;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Codeer.LowCode.Blazor.Designer.Views.Tabs
{
    /// <summary>
    /// ModuleLayoutControl.xaml の相互作用ロジック
    /// </summary>
    partial class ModuleLayoutControl : UserControl, IBlazorControl, IActivation, IAIUser, IModuleDetailLayoutEditor
    {
        /// <summary>
        /// Docking document that becomes the active one whenever the WebView receives focus.
        /// </summary>
        private readonly LayoutDocument _document;

        /// <summary>
        /// ViewModel.
        /// </summary>
        private readonly DesignerViewModel _viewModel;

        /// <summary>
        /// The module name.
        /// </summary>
        private readonly string _name;

        /// <summary>
        /// Is loaded blazor?
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// CreateDetailLayoutChat
        /// </summary>
        static internal Func<IModuleDetailLayoutEditor, IAIChat> CreateDetailLayoutChat { get; set; }

        /// <summary>
        /// Create instance.
        /// </summary>
        public ModuleLayoutControl(DesignerViewModel viewModel, string name, LayoutDocument document)
        {
            _document = document;
            _viewModel = viewModel;
            _name = name;
            InitializeComponent();
            // The initial Guid gives UpdateValue a starting value that later updates replace; the
            // Loaded action lets the web side call BlazorLoaded once it has rendered.
            BlazorWebViewElement.RootComponents[0].Parameters = new Dictionary<string, object?>
            {
                { "UpdateValue", Guid.NewGuid() },
                { "ModuleName", name },
                { "Loaded", new Action(BlazorLoaded) }
            };

            // Adds the WebView2 extra scripts to this view before any content is shown.
            WebView2Extensions.InstallExtraScripts(BlazorWebViewElement);
        }

        /// <summary>
        /// Open dev tools window.
        /// </summary>
        public void OpenDevToolsWindow() => BlazorWebViewElement.WebView.CoreWebView2.OpenDevToolsWindow();

        /// <summary>
        /// Update control.
        /// </summary>
        public void UpdateCore()
        {
            // Before BlazorLoaded runs there is no rendered component to refresh, so update
            // requests are dropped rather than queued.
            if (!_loaded) return;
            // Link fields are adjusted in the view model first, so the re-render below works from
            // the adjusted state.
            _viewModel.AdjustLinkFields();
            // A fresh Guid always differs from the previous one, so the component receives a
            // changed UpdateValue on every call.
            BlazorWebViewElement.RootComponents[0].Parameters = new Dictionary<string, object?> { { "UpdateValue", Guid.NewGuid() } };
        }

        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewGotKeyboardFocus(e);
            // Focus already inside the WebView needs no redirect; otherwise the Focus call queued
            // below would come back here and queue itself again.
            if (e.OriginalSource is WebView2) return;

            // By giving the BlazorWebView focus, the focus will be automatically given to the first input element, for example form control.
            Dispatcher.BeginInvoke(new Action(() => {
                // Deferred to ApplicationIdle so the focus move runs after the dispatcher's
                // pending work instead of inside the current focus change.
                BlazorWebViewElement.WebView.Focus();

                // Sometimes the code above will leave the keyboard focus on the root of the BlazorWebView's WebView.
                // This will ensure that focus goes from there to the first tabbable element in the web content.
                BlazorWebViewElement.WebView.CoreWebView2?.ExecuteScriptAsync(InlineScripts.FocusInternalElement);
            }), DispatcherPriority.ApplicationIdle);
        }

        private void BlazorLoaded()
        {
            var mainControlManager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            // Hooked only after load, so activating the document depends on the web content being
            // present.
            BlazorWebViewElement.WebView.GotFocus += (_, _) => mainControlManager.SetActiveDocument(_document);
            // Set before OnActivate, so UpdateCore calls from this point on reach the component.
            _loaded = true;
            OnActivate();
        }

        /// <summary>
        /// On activate.
        /// </summary>
        public void OnActivate()
        {
            // Null when no detail layout designer is registered for this module name or it has no
            // active layout; nothing is published in that case.
            var module = GetRootLayout();
            if (module == null) return;
            DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().Property.SetDocumentItem(_name, module, ModuleWindowType.ModuleLayout);
            ActivateAiChat(false);
        }

        /// <summary>
        /// Set focus.
        /// </summary>
        public async void SetFocus()
        {
            // Clearing first turns the next Focus call into a real focus change even when the
            // WebView already had focus; both steps run at ApplicationIdle.
            await KeyboardEx.ClearFocusAsync();
            // Set focus to Webview2.
            await KeyboardEx.FocusAsync(BlazorWebViewElement);
            ActivateAiChat(false);
        }

        /// <summary>
        /// Gets the root layout.
        /// </summary>
        /// <returns>Root layout designer.</returns>
        private DetailLayoutDesign? GetRootLayout()
        {
            var mainControlManager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            if (!mainControlManager.ModuleLayoutDesigners.TryGetValue(_name, out var layoutDesigner)) return null;
            return layoutDesigner.ActiveLayout;
        }

        public DetailLayoutDesign GetDetailLayoutDesign()
        {
            var mainControlManager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            // Falls back to an empty DetailLayoutDesign, so IModuleDetailLayoutEditor callers
            // never receive null.
            return mainControlManager.GetActiveDetailLayout(_name) ?? new();
        }

        public List<FieldDesignBase> GetFieldDesigns()
        {
            _ = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            // An unknown module name yields an empty field list.
            return _viewModel.GetModule(_name)?.Fields ?? [];
        }

        /// <summary>
        /// Updates the GridLayout and preview.
        /// </summary>
        public void Update()
        {
            var mainControlManager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            // The undo entry points at the GridLayout of the active detail layout on the module's
            // Detail tab; an empty name is used when no layout is active.
            var undoData = new ModuleUndoManager.UndoContextData
            {
                Location = new DesignerLocation
                {
                    ModuleDesignTab = ModuleDesignTab.Detail,
                    DesignDataLocation = new DesignerDesignDataLocation
                    {
                        Module = _name,
                        Layout = mainControlManager.GetActiveDetailLayoutName(_name) ?? string.Empty,
                        DesignDataType = DesignDataType.GridLayout
                    }
                },
            };
            // With no active undo manager nothing is recorded, but the module is still rebuilt
            // below.
            DesignerApp.ActiveUndoManager?.Process(undoData);

            mainControlManager.FullUpdate(_name);
        }

        private void ActivateAiChat(bool showAiOutputDoc)
        {
            // No registered factory means there is no detail-layout AI chat to activate.
            if (CreateDetailLayoutChat == null)
            {
                return;
            }
            // Exceptions from resolving the manager or activating the chat are swallowed, so
            // activation and focus handling continue.
            try
            {
                var mainControlManager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
                // The lambda defers building the chat from this editor until MainControlManager
                // calls it.
                mainControlManager.ActivateDetailLayoutAiChat(_name, () => CreateDetailLayoutChat(this));
            }
            catch
            {
                // Ignore it for now.
            }
        }
    }
}
