/*
 * Provides a dockable editor for one module's script, kept in step with the design data through an
 * undo manager. Typing writes the whole text into DesignData.Scripts and records a state. Undo and
 * redo write a stored state back and raise OnExecute, which pushes the text into the editor; the
 * _updating flag keeps that push from being recorded as a new edit. F12 or the menu command
 * resolves the reference at the caret and jumps to its definition, or opens a referenced module.
 */
using AvalonDock.Layout;
using Codeer.LowCode.Blazor.DesignLogic.Check;
using Codeer.LowCode.Blazor.Designer.Extensibility;
using Codeer.LowCode.Blazor.Designer.Views.Controls.Base;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    /// <summary>
    /// モジュールのスクリプトのエディタ
    /// </summary>
    internal partial class ScriptEditorControl : UserControl, IDocumentPane, IScriptEditor
    {
        /// <summary>
        /// Owns the undo history and stored script for ModuleName; each editor creates its own.
        /// </summary>
        private readonly ScriptUndoManager _undoManager;

        /// <summary>
        /// Undoの反映中
        /// </summary>
        private bool _updating;

        public string ModuleName { get; }

        public IUndoManagerInstance UndoManager => _undoManager;

        public bool HasChange => _undoManager.HasChange;

        public void Revert() => _undoManager.Revert();

        public ScriptEditorControl(string moduleName, LayoutDocument document)
        {
            ModuleName = moduleName;
            _undoManager = new ScriptUndoManager(moduleName);
            // Subscribing before the first load means every later undo or redo refreshes the
            // editor text.
            _undoManager.OnExecute += (_, _) => SetText(_undoManager.Script);
            InitializeComponent();
            // The stored script is loaded before the TextChanged handler is attached, so the
            // initial text is not recorded as an edit.
            SetText(_undoManager.Script);
            _editor.TextChanged += (_, _) =>
            {
                if (_updating) return;
                // Each change passes the full editor text, not a diff, to the undo manager.
                _undoManager.SetScript(_editor.Text);
            };
            _editor.PreviewKeyDown += (_, e) =>
            {
                if (e.Key != Key.F12) return;
                // Handled in PreviewKeyDown so the editor itself does not also process F12.
                e.Handled = true;
                GoToDefinition();
            };
        }

        /// <summary>
        /// 指定位置(0始まり)を選択する
        /// </summary>
        public void Select(int line, int column) => ScriptDefinitionNavigator.SelectLineColumn(_editor, line, column);

        /// <summary>
        /// デザインチェックの指摘位置を選択する
        /// </summary>
        public void Select(ScriptCheckLocation location) => Select(location.Line, location.Column);

        public string GetScript() => _editor.Text;

        /// <summary>
        /// Unlike SetText, this does not set _updating, so any TextChanged it raises is treated as
        /// a user edit and recorded.
        /// </summary>
        public void Update(string script) => _editor.Text = script;

        private void SetText(string text)
        {
            // Skips the replacement when the text is already shown, for example when an edit made
            // here comes back through OnExecute.
            if (_editor.Text == text) return;
            _updating = true;
            try
            {
                _editor.Text = text;
            }
            finally
            {
                // Cleared in finally so a failure while setting text cannot leave later user edits
                // ignored.
                _updating = false;
            }
        }

        private void GoToDefinition_Click(object sender, RoutedEventArgs e) => GoToDefinition();

        /// <summary>
        /// キャレット位置の参照の定義へ移動する
        /// </summary>
        private void GoToDefinition()
        {
            var manager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            var reference = ScriptDefinitionNavigator.AnalyzeReference(ModuleName, _editor.Text, _editor.CaretOffset);
            if (reference == null) return;

            // A module-type reference opens that module's designer if the module exists; no script
            // is searched.
            if (reference.Kind == ScriptSymbolKind.ModuleType)
            {
                if (manager.Vm.DesignData.Modules.Find(reference.TargetModuleName) != null)
                {
                    manager.OpenDocument(SolutionTreeItemType.Module, reference.TargetModuleName, true);
                }
                return;
            }

            // An empty target means the symbol belongs to this module. Otherwise, for a target
            // such as "Customer", DesignData.Scripts["Customer"] is searched.
            var target = string.IsNullOrEmpty(reference.TargetModuleName) ? ModuleName : reference.TargetModuleName;
            // For this module the live editor text is used; a module with no stored script ends
            // the search.
            var script = target == ModuleName ? _editor.Text : manager.Vm.DesignData.Scripts.GetValueOrDefault(target);
            if (string.IsNullOrEmpty(script)) return;

            var location = ScriptDefinitionNavigator.FindDefinitionInScript(target, script, reference);
            if (location == null) return;

            // Definitions in this module are selected in place; others are opened in their own
            // script editor.
            if (location.ModuleName == ModuleName)
            {
                Select(location.Line, location.Column);
            }
            else
            {
                ScriptDefinitionNavigator.OpenScriptAtLocation(manager, location);
            }
        }
    }

    /// <summary>
    /// スクリプトのUndoマネージャ
    /// </summary>
    internal class ScriptUndoManager : BaseUndoManagerInstance<string>
    {
        private readonly string _moduleName;

        /// <summary>
        /// Raised after a stored state has been written back, so the editor can reload its text.
        /// </summary>
        public event EventHandler? OnExecute;

        public ScriptUndoManager(string moduleName)
        {
            _moduleName = moduleName;
            Init();
        }

        /// <summary>
        /// 現在のスクリプト
        /// </summary>
        public string Script => Designer.DesignData.Scripts.GetValueOrDefault(_moduleName) ?? string.Empty;

        /// <summary>
        /// スクリプトを更新して状態を保持する
        /// </summary>
        public void SetScript(string script)
        {
            // The design data is updated before Process so the state recorded through
            // CreateContext is the new text.
            Designer.DesignData.Scripts[_moduleName] = script;
            Process();
        }

        /// <summary>
        /// The undo state is the whole script text read from the design data.
        /// </summary>
        protected override string CreateContext(IUndoContext? context) => Script;

        protected override void UpdateCore(string? prevContext)
        {
            // Peek supplies the state being restored. It must be written before OnExecute, because
            // the editor's handler reads Script back from the design data.
            Designer.DesignData.Scripts[_moduleName] = Peek();
            MainControlManager.UpdateDocumentState();
            OnExecute?.Invoke(this, EventArgs.Empty);
        }
    }
}
