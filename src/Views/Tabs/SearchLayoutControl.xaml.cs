/*
 * Hosts a Blazor web view that shows and edits one module's search layout inside a dockable
 * document tab. The constructor hands the Blazor root component the module name, an update token
 * and a load callback. When that callback fires, the control marks itself loaded, makes its dock
 * document active whenever the web view gains focus, and pushes the active layout into the
 * property panel. Later refreshes only swap the update token. Edits made through the editor
 * interface record an undo step before the shared manager runs a full update.
 */
using AvalonDock.Layout;
using Codeer.LowCode.Blazor.Designer.Extensibility;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.Views.Controls;
using Codeer.LowCode.Blazor.Designer.Views.Controls.Base;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.DesignLogic.Location;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.WebView2.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Codeer.LowCode.Blazor.Designer.Views.Tabs
{
    internal partial class SearchLayoutControl : UserControl, IBlazorControl, IActivation, IAIUser, IModuleSearchLayoutEditor
    {
        private readonly LayoutDocument _document;
        private readonly DesignerViewModel _viewModel;
        private readonly string _name;
        /// <summary>
        /// Stays false until the Blazor page calls BlazorLoaded; until then UpdateCore returns
        /// without refreshing.
        /// </summary>
        private bool _loaded = false;

        /// <summary>
        /// Optional factory for the AI chat tied to this editor; while it is null, ActivateAiChat
        /// does nothing.
        /// </summary>
        public static Func<IModuleSearchLayoutEditor, IAIChat>? CreateSearchLayoutChat { get; set; }

        public SearchLayoutControl(DesignerViewModel viewModel, string name, LayoutDocument document)
        {
            _document = document;
            _viewModel = viewModel;
            _name = name;
            InitializeComponent();
            // UpdateValue gets a new Guid so the component always receives a parameter value
            // different from any before it.
            BlazorWebViewElement.RootComponents[0].Parameters = new Dictionary<string, object?>()
            {
                { "UpdateValue", Guid.NewGuid() },
                { "ModuleName", name },
                { "Loaded", new Action(BlazorLoaded) }
            };
            BlazorWebViewElement.InstallExtraScripts();
        }

        public void OpenDevToolsWindow()
        {
            BlazorWebViewElement.WebView.CoreWebView2.OpenDevToolsWindow();
        }

        public void UpdateCore()
        {
            if (!_loaded)
            {
                return;
            }
            _viewModel.AdjustLinkFields();
            // Only a fresh token is sent here; the changed Guid is what tells the page to
            // re-render.
            BlazorWebViewElement.RootComponents[0].Parameters = new Dictionary<string, object?>()
            {
                { "UpdateValue", Guid.NewGuid() }
            };
        }

        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewGotKeyboardFocus(e);
            // Focus landing on the WebView2 itself is left alone, which also stops the redirect
            // below from re-triggering this handler.
            if (e.OriginalSource is WebView2)
            {
                return;
            }
            // Focus reaching any other element of the control is moved into the web view once the
            // dispatcher is idle, then a script focuses an element inside the page.
            Dispatcher.BeginInvoke(() =>
            {
                BlazorWebViewElement.WebView.Focus();
                // CoreWebView2 can still be null before the web view finishes initializing, so the
                // script is skipped then.
                BlazorWebViewElement.WebView.CoreWebView2?.ExecuteScriptAsync(InlineScripts.FocusInternalElement);
            }, DispatcherPriority.ApplicationIdle);
        }

        private void BlazorLoaded()
        {
            var manager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            BlazorWebViewElement.WebView.GotFocus += (object? _, RoutedEventArgs _) =>
            {
                manager.SetActiveDocument(_document);
            };
            _loaded = true;
            // Runs activation right away so the property panel fills as soon as the page is ready.
            OnActivate();
        }

        public void OnActivate()
        {
            var rootLayout = GetRootLayout();
            // No designer registered under this module name leaves the property panel and AI chat
            // untouched.
            if (rootLayout is null)
            {
                return;
            }

            DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().Property.SetDocumentItem(_name, rootLayout, ModuleWindowType.SearchLayout);
            ActivateAiChat(false);
        }

        public async void SetFocus()
        {
            await KeyboardEx.ClearFocusAsync();
            await KeyboardEx.FocusAsync(BlazorWebViewElement);
            ActivateAiChat(false);
        }

        private SearchLayoutDesign? GetRootLayout()
        {
            if (DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().SearchLayoutDesigners.TryGetValue(_name, out var view))
            {
                return view.ActiveLayout;
            }
            return null;
        }


        public Repository.Design.SearchLayoutDesign GetSearchLayoutDesign()
        {
            // Falls back to a new empty design, so callers never receive null.
            return DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().GetActiveSearchLayout(_name) ?? new Repository.Design.SearchLayoutDesign();
        }

        public List<FieldDesignBase> GetFieldDesigns()
        {
            _ = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            // An unknown module yields an empty list.
            return _viewModel.GetModule(_name)?.Fields ?? new();
        }

        public void Update()
        {
            var manager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            // The undo entry points at the Search tab, this module and its active layout name, or
            // an empty string when none is active.
            var undoData = new ModuleUndoManager.UndoContextData()
            {
                Location = new DesignerLocation()
                {
                    ModuleDesignTab = ModuleDesignTab.Search,
                    DesignDataLocation = new DesignerDesignDataLocation()
                    {
                        Module = _name,
                        Layout = manager.GetActiveSearchLayoutName(_name) ?? string.Empty,
                        DesignDataType = DesignDataType.Design
                    }
                }
            };
            DesignerApp.ActiveUndoManager?.Process(undoData);

            manager.FullUpdate(_name);
        }

        private void ActivateAiChat(bool showAiOutputDoc)
        {
            if (CreateSearchLayoutChat is null) return;
            try
            {
                var manager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
                // The chat is built lazily through the factory with this control as its editor;
                // any exception is swallowed, so activation and focus go on regardless.
                manager.ActivateSearchLayoutAiChat(_name, () => CreateSearchLayoutChat.Invoke(this));
            }
            catch
            {
            }
        }
    }
}
