/*
 * Hosts a Blazor WebView in a WPF control for editing one page frame. The control gives the Blazor
 * root component the frame name and a callback that records an undo step. Undoing or redoing
 * refreshes the frame through MainControlManager. When the WebView gets focus, the docking
 * document it sits in becomes active. AI chat is offered only when the static CreatePageFrameChat
 * factory has been set.
 */
using AvalonDock.Layout;
using Codeer.LowCode.Blazor.Designer.Extensibility;
using Codeer.LowCode.Blazor.Designer.Views.Controls;
using Codeer.LowCode.Blazor.Designer.Views.Controls.Base;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.AspNetCore.Components.WebView.Wpf;
using Microsoft.Extensions.DependencyInjection;

namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    internal partial class PageFrameEditorControl : UserControl, IBlazorControl, IDocumentPane, IPageFrameEditor
    {
        string _name;

        private readonly LayoutDocument _document;

        private readonly PageFrameUndoManager _undoManager;

        public string PageFrameName => _name;

        public IUndoManagerInstance UndoManager { get => _undoManager; }

        public bool HasChange => _undoManager.HasChange;

        public void Revert() => _undoManager.Revert();

        public static Func<IPageFrameEditor, IAIChat>? CreatePageFrameChat { get; internal set; }

        public PageFrameEditorControl(string name, LayoutDocument document)
        {
            _name = name;
            _document = document;
            _undoManager = new PageFrameUndoManager(name);
            // The handler reads the _name field when it runs, so a rename made through
            // SetPageFrameName is used for later refreshes.
            _undoManager.OnExecute += (_, _) => DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().UpdatePageFrame(_name);
            InitializeComponent();
            // Set after InitializeComponent because the WebView element is created there; the
            // parameters go to its first root component.
            _blazorWebViewElement.RootComponents[0].Parameters = new Dictionary<string, object?>
            {
                { "LayoutDesignName", name },
                { "ProcessUndoStack", new Action(_undoManager.Process) }
            };
            _blazorWebViewElement.InstallExtraScripts();
            Loaded += PageFrameEditorControl_Loaded;
        }

        public void SetPageFrameName(string name)
        {
            _name = name;
            // The undo manager keeps its own copy of the name, so both must be changed together.
            _undoManager.ChangeFrameName(name);
        }

        private void PageFrameEditorControl_Loaded(object sender, RoutedEventArgs e)
        {
            var manager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            _blazorWebViewElement.WebView.GotFocus += (_, _) =>
            {
                // Ignored while the active document is being switched, so focus events cannot
                // re-activate this pane during that switch.
                if (manager.IsDocumentActiveChanging) return;
                if (!_document.IsActive)
                {
                    _document.IsActive = true;
                }
            };
        }

        public void OpenDevToolsWindow()
        {
            _blazorWebViewElement.WebView.CoreWebView2.OpenDevToolsWindow();
        }

        public void OnActivate()
        {
            ActivateAiChat(false);
        }

        private void ActivateAiChat(bool showAiOutputDoc)
        {
            // With no factory set, nothing happens, and any failure during activation is silently
            // ignored.
            if (CreatePageFrameChat == null) return;
            try
            {
                DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>()
                    .ActivatePageFrameAiChat(_name, () => CreatePageFrameChat(this));
            }
            catch { }
        }

        public PageFrameDesign GetPageFrameDesign()
        {
            var mainControlManager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            // Found by the current name, so this works after a rename made through
            // SetPageFrameName.
            return mainControlManager.Vm.DesignData.PageFrames.Find(_name);
        }

        public void Update()
        {
            DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().UpdatePageFrame(_name);
            // The view is refreshed before the undo step is recorded.
            _undoManager.Process();
        }

    }
}
