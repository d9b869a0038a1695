/*
 * Hosts the application settings editor and its undo history. The undo manager stores JSON clones
 * of the designer's settings. When it applies one, it writes a clone back, refreshes the main
 * document state and property panel, and raises OnExecute, which makes the control build a fresh
 * view model.
 */
using System;
using Codeer.LowCode.Blazor.Designer.Pages.AppSettings;
using Codeer.LowCode.Blazor.Designer.Views.Controls.Base;
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    internal partial class AppSettingsEditorControl : UserControl, IDocumentPane
    {
        private readonly AppSettingsUndoManager _undoManager;

        //for xaml
        public AppSettingsEditorControl()
        {
            _undoManager = new AppSettingsUndoManager();
            // A new view model makes the bindings reread the settings just written back.
            _undoManager.OnExecute += (_, _) =>
            {
                DataContext = new AppSettingsDesignerViewModel();
            };

            InitializeComponent();
            DataContext = new AppSettingsDesignerViewModel();
        }

        public IUndoManagerInstance UndoManager => _undoManager;

        public bool HasChange => _undoManager.HasChange;

        public void Revert() => _undoManager.Revert();

        public void UpdateViewModel() => DataContext = new AppSettingsDesignerViewModel();
    }

    internal class AppSettingsUndoManager : BaseUndoManagerInstance<Repository.Design.AppSettingsDesign>
    {
        public event EventHandler? OnExecute;

        public AppSettingsUndoManager() => Init();

        /// <summary>
        /// Cloning keeps later edits to the live settings out of the stored snapshot.
        /// </summary>
        protected override Repository.Design.AppSettingsDesign CreateContext(IUndoContext context) => Blazor.Json.JsonConverterEx.JsonClone(Designer.GetApplicationSettings());

        protected override void UpdateCore(Repository.Design.AppSettingsDesign prevContext)
        {
            // Writing a clone keeps the stored snapshot unchanged by later edits.
            Designer.SetApplicationSettings(Blazor.Json.JsonConverterEx.JsonClone(Peek()));
            MainControlManager.UpdateDocumentState();
            MainControlManager.Property.Update();
            // Raised last, so the new view model reads the restored values.
            OnExecute?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnProcess()
        {
            base.OnProcess();
            MainControlManager.UpdateDocumentState();
        }
    }
}
