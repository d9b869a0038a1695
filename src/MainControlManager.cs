/*
 * Keeps the main window's docking panes, the open editor documents and the per-module designer
 * registries in step with one another. OpenDocument finds a document by its (type, name) key from
 * GetDocumentKey, or creates the matching editor when the project item exists, and GetTitle turns
 * the same key into the document title. Initialize must run first: until then DocumentPane is
 * null, so documents can't be opened and every document query comes back empty. The docking
 * manager's events drive ActiveDocument, the property pane and the removal of a closed editor's
 * designers and AI chats. The chosen detail, list and search layout of each module is remembered
 * here, and the first layout is used when the remembered one no longer exists.
 */
using AvalonDock;
using AvalonDock.Layout;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.DesignLogic.Location;
using Codeer.LowCode.Blazor.Designer.Components;
using Codeer.LowCode.Blazor.Designer.Extensibility;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.Views.Controls.Base;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Repository.Design;
using System.Windows.Input;
using System.Windows.Threading;

namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// メインウィンドウのペインとドキュメントの管理者
    /// </summary>
    internal class MainControlManager
    {
        /// <summary>
        /// ページフレームのドキュメントのタイトルに付ける印
        /// </summary>
        private const string PageFrameTitleSuffix = " (PageFrame)";

        /// <summary>
        /// モジュール名 → 選んでいるレイアウト名
        /// </summary>
        private readonly Dictionary<string, string> _activeDetailLayouts = [];
        /// <summary>
        /// Same mapping for list layouts; a name that is no longer in the module is passed over by
        /// GetActiveLayoutName, not removed.
        /// </summary>
        private readonly Dictionary<string, string> _activeListLayouts = [];
        /// <summary>
        /// Same mapping for search layouts, read the same way.
        /// </summary>
        private readonly Dictionary<string, string> _activeSearchLayouts = [];

        /// <summary>
        /// AIチャット(エディタの種類と名前 → チャット)
        /// </summary>
        private readonly Dictionary<(ModuleWindowType Type, string Name), IAIChat> _aiChats = [];

        /// <summary>
        /// Set in Initialize and read in OnActiveContentChanged to find the content that has just
        /// become active.
        /// </summary>
        private DockingManager? _dockingManager;

        public MainControlManager(DesignerViewModel vm) => Vm = vm;

        public DesignerViewModel Vm { get; }

        /// <summary>
        /// Assigned only in Initialize, so it is null before that despite its type; callers use
        /// Property?. for this reason.
        /// </summary>
        public PropertyControl Property { get; private set; } = null!;

        public LayoutAnchorable PropertyDoc { get; private set; } = null!;

        public FieldDesignersTool ToolBox { get; private set; } = null!;

        public SolutionTreeControl SolutionTree { get; private set; } = null!;

        public ReferenceSearchControl References { get; private set; } = null!;

        public LayoutAnchorable ReferencesDoc { get; private set; } = null!;

        /// <summary>
        /// Null until Initialize; the document methods treat null as no open documents.
        /// </summary>
        public LayoutDocumentPane? DocumentPane { get; private set; }

        /// <summary>
        /// Keyed by module name and registered by other code; refreshed by UpdateModule and
        /// SetActiveDetailLayout, and removed when the module's editor document closes.
        /// </summary>
        public Dictionary<string, ModuleLayoutDesigner> ModuleLayoutDesigners { get; } = [];

        public Dictionary<string, ListLayoutDesigner> ListLayoutDesigners { get; } = [];

        public Dictionary<string, SearchLayoutDesigner> SearchLayoutDesigners { get; } = [];

        /// <summary>
        /// Keyed by page frame name; removed in OnDocumentClosed when that frame's editor closes.
        /// </summary>
        public Dictionary<string, PageFrameDesigner> PageFrameDesigners { get; } = [];

        /// <summary>
        /// モジュール名 → 全体設定の入力欄(Tagはプロパティ名)を持つエディタ
        /// </summary>
        public Dictionary<string, ModuleEditorControl> ModuleOverallSettingsDesigners { get; } = [];

        /// <summary>
        /// アクティブなドキュメント
        /// </summary>
        public LayoutDocument? ActiveDocument { get; private set; }

        /// <summary>
        /// アクティブなドキュメントを切り替えている最中か
        /// </summary>
        public bool IsDocumentActiveChanging { get; private set; }

        /// <summary>
        /// Null when nothing is active or the active content is not one of the four editor types
        /// that GetUndoManager knows.
        /// </summary>
        public IUndoManagerInstance? ActiveUndoManager => GetUndoManager(ActiveDocument?.Content);

        /// <summary>
        /// メインウィンドウのペインを受け取る
        /// </summary>
        public void Initialize(DockingManager dockingManager, LayoutDocumentPane documentPane, LayoutAnchorable propertyDoc, PropertyControl property,
            FieldDesignersTool toolBox, SolutionTreeControl solutionTree, ReferenceSearchControl references, LayoutAnchorable referencesDoc)
        {
            _dockingManager = dockingManager;
            DocumentPane = documentPane;
            PropertyDoc = propertyDoc;
            Property = property;
            ToolBox = toolBox;
            SolutionTree = solutionTree;
            References = references;
            ReferencesDoc = referencesDoc;
            // These two handlers are the only path that sets and clears ActiveDocument and cleans
            // the registries, so those stay empty until Initialize has run.
            dockingManager.ActiveContentChanged += (_, _) => OnActiveContentChanged();
            dockingManager.DocumentClosed += (_, e) => OnDocumentClosed(e.Document);
        }

        /// <summary>
        /// Returns a new list, so callers may open or close documents while enumerating it; empty
        /// before Initialize.
        /// </summary>
        public IEnumerable<T> GetDocuments<T>() => DocumentPane?.Children.Select(d => d.Content).OfType<T>().ToList() ?? [];

        /// <summary>
        /// ドキュメントを開く(開いていればそれを使う)
        /// </summary>
        /// <returns>エディタ(開けなければnull)</returns>
        public object? OpenDocument(SolutionTreeItemType type, string name, bool activate)
        {
            if (DocumentPane == null) return null;
            // There is a single settings document, so it matches on type alone; every other type
            // must also match the name, e.g. (Module, "Order") does not match the script document
            // of "Order".
            var document = DocumentPane.Children.OfType<LayoutDocument>().FirstOrDefault(d => GetDocumentKey(d.Content) is { } key
                && key.Type == type && (type == SolutionTreeItemType.Settings || key.Name == name));
            if (document == null)
            {
                // A document is created only for an existing item: settings need an open project
                // file, a page frame must be in PageFrames, and a module or script needs its
                // module; any other type returns null.
                var exists = type switch
                {
                    SolutionTreeItemType.Settings => !string.IsNullOrEmpty(Vm.CurrentFilePath),
                    SolutionTreeItemType.PageFrame => Vm.DesignData.PageFrames.Find(name) != null,
                    SolutionTreeItemType.Module or SolutionTreeItemType.Script => Vm.GetModule(name) != null,
                    _ => false,
                };
                if (!exists) return null;

                document = new LayoutDocument();
                // The default arm can only be Script, because the exists check has already
                // rejected every other type.
                document.Content = type switch
                {
                    SolutionTreeItemType.Settings => new AppSettingsEditorControl(),
                    SolutionTreeItemType.PageFrame => new PageFrameEditorControl(name, document),
                    SolutionTreeItemType.Module => new ModuleEditorControl(name, document),
                    _ => new ScriptEditorControl(name, document),
                };
                DocumentPane.Children.Add(document);
                // A new document has no title until this runs.
                UpdateDocumentState();
            }
            // An existing document is activated here too, so reopening an item only brings it to
            // the front.
            if (activate) ActivateDocument(document);
            return document.Content;
        }

        /// <summary>
        /// 開いているドキュメントを全て閉じる
        /// </summary>
        public void CloseAllDocuments()
        {
            // Copied first because Close takes the document out of Children while the loop runs.
            foreach (var document in DocumentPane?.Children.OfType<LayoutDocument>().ToList() ?? []) document.Close();
        }

        /// <summary>
        /// 開いているドキュメントのタイトル(変更の印なし)
        /// </summary>
        public List<string> GetDocumentTitles(Func<IDocumentPane, bool> predicate)
            => GetDocuments<IDocumentPane>().Where(predicate).Select(p => GetTitle(GetDocumentKey(p)!.Value)).ToList();

        /// <summary>
        /// タイトルからドキュメントを開く
        /// </summary>
        public object? OpenDocumentByTitle(string title, bool activate)
        {
            // Candidate keys in order: settings, then every page frame, then module and script for
            // each module; the first one whose title equals the given title wins, so the settings
            // document is chosen over a module whose name equals the project file name.
            var keys = Vm.DesignData.PageFrames.Raw().Select(f => (SolutionTreeItemType.PageFrame, f.Name))
                .Concat(Vm.DesignData.Modules.Raw().SelectMany(m => new[] { (SolutionTreeItemType.Module, m.Name), (SolutionTreeItemType.Script, m.Name) }))
                .Prepend((SolutionTreeItemType.Settings, DesignDataFileManager.ProjectFileName));
            foreach (var key in keys)
            {
                // OpenDocument can still return null, e.g. if the item vanished after the keys
                // were built.
                if (GetTitle(key) == title) return OpenDocument(key.Item1, key.Item2, activate);
            }
            return null;
        }

        public void SetActiveDocument(LayoutDocument doc)
        {
            // Ignored while an activation begun by ActivateDocument is still pending and when the
            // document is already active.
            if (IsDocumentActiveChanging || doc.IsActive) return;
            ActivateDocument(doc);
        }

        /// <summary>
        /// ドキュメントのタイトルに変更の有無を出す
        /// </summary>
        public void UpdateDocumentState()
        {
            foreach (var document in DocumentPane?.Children.OfType<LayoutDocument>() ?? [])
            {
                if (GetDocumentKey(document.Content) is not { } key) continue;
                // E.g. a changed script of module "Order" gets the title "Order" + ScriptExtension
                // + " *"; content that is not IDocumentPane never gets the mark.
                document.Title = GetTitle(key) + ((document.Content as IDocumentPane)?.HasChange == true ? " *" : string.Empty);
            }
        }

        /// <summary>
        /// 保存したのでドキュメントの変更の印を消す
        /// </summary>
        public void ClearDocumentChanges()
        {
            foreach (var document in DocumentPane?.Children ?? [])
            {
                // Contents without an undo manager are skipped.
                if (GetUndoManager(document.Content) is { } undoManager) undoManager.HasChange = false;
            }
            OnUndoProcessed();
        }

        public void OnUndoProcessed()
        {
            UpdateDocumentState();
            // Makes WPF query CanExecute again, so command buttons follow the new undo and change
            // state.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// モジュールを表示しているエディタとレイアウトを作り直す
        /// </summary>
        public void UpdateModule(string moduleName)
        {
            // Only module editors are rebuilt; a script document of the same module is left as it
            // is.
            foreach (var editor in GetDocuments<ModuleEditorControl>().Where(e => e.ModuleName == moduleName)) editor.Update();
            if (ModuleLayoutDesigners.TryGetValue(moduleName, out var detail)) detail.Refresh();
            if (ListLayoutDesigners.TryGetValue(moduleName, out var list)) list.Refresh();
            if (SearchLayoutDesigners.TryGetValue(moduleName, out var search)) search.Refresh();
            UpdateDocumentState();
        }

        /// <summary>
        /// モジュールの表示とプロパティを作り直す
        /// </summary>
        public void FullUpdate(string moduleName)
        {
            UpdateModule(moduleName);
            // Then the property pane is rebuilt, since the edited field may be the one it shows.
            Property?.Update();
        }

        public void UpdatePageFrame(string frameName)
        {
            // Only the frame's registered designer is refreshed; titles are refreshed in every
            // case.
            if (PageFrameDesigners.TryGetValue(frameName, out var designer)) designer.Refresh();
            UpdateDocumentState();
        }

        /// <summary>
        /// 場所のモジュールのエディタ、タブ、レイアウトを表示する
        /// </summary>
        public void SetFocus(DesignerLocation location)
        {
            var module = location.DesignDataLocation.Module;
            // Opens and activates the module's editor, creating it when needed; nothing happens if
            // the module does not exist.
            if (OpenDocument(SolutionTreeItemType.Module, module, true) is not ModuleEditorControl editor) return;
            var layout = location.DesignDataLocation.Layout;
            switch (location.ModuleDesignTab)
            {
                case ModuleDesignTab.Detail:
                    editor.SetActiveTab(ModuleWindowType.ModuleLayout);
                    // The layout is chosen only if the module has it; otherwise only the tab
                    // changes and the remembered layout stays.
                    if (Vm.GetModule(module)?.DetailLayouts.ContainsKey(layout) == true) SetActiveDetailLayout(module, layout);
                    break;
                case ModuleDesignTab.List:
                    editor.SetActiveTab(ModuleWindowType.ListLayout);
                    if (Vm.GetModule(module)?.ListLayouts.ContainsKey(layout) == true) SetActiveListLayout(module, layout);
                    break;
                case ModuleDesignTab.Search:
                    editor.SetActiveTab(ModuleWindowType.SearchLayout);
                    if (Vm.GetModule(module)?.SearchLayouts.ContainsKey(layout) == true) SetActiveSearchLayout(module, layout);
                    break;
                // Every other tab value falls back to overall settings.
                default:
                    editor.SetActiveTab(ModuleWindowType.OverallSettings);
                    break;
            }
        }

        public string? GetActiveDetailLayoutName(string module) => GetActiveLayoutName(_activeDetailLayouts, module, Vm.GetModule(module)?.DetailLayouts);

        public string? GetActiveListLayoutName(string module) => GetActiveLayoutName(_activeListLayouts, module, Vm.GetModule(module)?.ListLayouts);

        public string? GetActiveSearchLayoutName(string module) => GetActiveLayoutName(_activeSearchLayouts, module, Vm.GetModule(module)?.SearchLayouts);

        /// <summary>
        /// Null when the module has no layouts or does not exist.
        /// </summary>
        public DetailLayoutDesign? GetActiveDetailLayout(string module)
            => GetActiveDetailLayoutName(module) is { } name ? Vm.GetModule(module)?.DetailLayouts.GetValueOrDefault(name) : null;

        public ListLayoutDesign? GetActiveListLayout(string module)
            => GetActiveListLayoutName(module) is { } name ? Vm.GetModule(module)?.ListLayouts.GetValueOrDefault(name) : null;

        public SearchLayoutDesign? GetActiveSearchLayout(string module)
            => GetActiveSearchLayoutName(module) is { } name ? Vm.GetModule(module)?.SearchLayouts.GetValueOrDefault(name) : null;

        public void SetActiveDetailLayout(string module, string layout)
        {
            // Stored without a check; a name the module lacks is skipped later by
            // GetActiveLayoutName.
            _activeDetailLayouts[module] = layout;
            if (ModuleLayoutDesigners.TryGetValue(module, out var designer)) designer.Refresh();
        }

        public void SetActiveListLayout(string module, string layout)
        {
            _activeListLayouts[module] = layout;
            if (ListLayoutDesigners.TryGetValue(module, out var designer)) designer.Refresh();
        }

        public void SetActiveSearchLayout(string module, string layout)
        {
            _activeSearchLayouts[module] = layout;
            if (SearchLayoutDesigners.TryGetValue(module, out var designer)) designer.Refresh();
        }

        /// <summary>
        /// クリップボードのフィールドをモジュールに加える(名前が重なれば番号を付ける)
        /// </summary>
        public FieldClipboardData? CreateFieldFromClipboard(string moduleName)
        {
            var design = Vm.GetModule(moduleName);
            var data = FieldClipboardData.GetFromClipboard();
            // Null when the module is missing, the clipboard holds no field data, or the data has
            // no field design.
            if (design == null || data?.FieldDesign is not { } field) return null;

            // Trailing digits are trimmed before numbering: pasting "Text3" while "Text3" exists
            // gives base "Text" and then the first free "Text1", "Text2", ...; an unnamed field
            // starts from its type's display name.
            if (string.IsNullOrEmpty(field.Name) || design.Fields.Any(f => f.Name == field.Name))
            {
                field.Name = GetNewFieldName(design, string.IsNullOrEmpty(field.Name) ? FieldDesignManager.GetDisplayName(field.GetType()) : field.Name.TrimEnd("0123456789".ToCharArray()));
                // The layout, list and canvas elements refer to the field by name, so they take
                // the new name as well.
                if (data.FieldLayout != null) data.FieldLayout.FieldName = field.Name;
                if (data.ListElement != null) data.ListElement.FieldName = field.Name;
                if (data.CanvasElement?.Layout is FieldLayoutDesign canvasField) canvasField.FieldName = field.Name;
            }
            // The field is added to the module here; the data is returned so the caller can place
            // the copied layout elements.
            design.Fields.Add(field);
            return data;
        }

        /// <summary>
        /// モジュールに無いフィールド名(名前の後に1からの番号)
        /// </summary>
        public static string GetNewFieldName(ModuleDesign design, string baseName)
        {
            // A number is always appended, even when baseName itself is free; gaps are filled,
            // e.g. with only "Text2" present the result is "Text1".
            var index = 1;
            while (design.Fields.Any(f => f.Name == baseName + index)) index++;
            return baseName + index;
        }

        public void ActivatePageFrameAiChat(string name, Func<IAIChat> factory) => ActivateAiChat((ModuleWindowType.PageFrame, name), factory);

        public void ActivateDetailLayoutAiChat(string name, Func<IAIChat> factory) => ActivateAiChat((ModuleWindowType.ModuleLayout, name), factory);

        public void ActivateListLayoutAiChat(string name, Func<IAIChat> factory) => ActivateAiChat((ModuleWindowType.ListLayout, name), factory);

        public void ActivateSearchLayoutAiChat(string name, Func<IAIChat> factory) => ActivateAiChat((ModuleWindowType.SearchLayout, name), factory);

        /// <summary>
        /// エディタのAIチャットを初めてなら作る
        /// </summary>
        private void ActivateAiChat((ModuleWindowType, string) key, Func<IAIChat> factory)
        {
            // The factory runs only the first time for a key; OnDocumentClosed drops the entry, so
            // reopening the editor makes a new chat.
            if (!_aiChats.ContainsKey(key)) _aiChats[key] = factory();
        }

        private void ActivateDocument(LayoutDocument document)
        {
            // The flag stays true until the current dispatcher reaches ApplicationIdle priority,
            // i.e. after the ActiveContentChanged handling and pending higher-priority work that
            // IsActive sets off.
            IsDocumentActiveChanging = true;
            document.IsActive = true;
            Dispatcher.CurrentDispatcher.BeginInvoke(() => IsDocumentActiveChanging = false, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// 別のドキュメントがアクティブになったらプロパティをそのドキュメントに合わせる
        /// </summary>
        private void OnActiveContentChanged()
        {
            // Tool panes and the already active document are ignored, so focusing the property
            // pane keeps its content.
            if (_dockingManager?.Layout?.ActiveContent is not LayoutDocument document || document == ActiveDocument) return;
            ActiveDocument = document;
            // Cleared first; the activated editor then fills the pane for its own selection.
            Property?.Clear();
            switch (document.Content)
            {
                // Case order matters: content that implements IActivation takes the first case.
                case IActivation activation:
                    activation.OnActivate();
                    break;
                case PageFrameEditorControl pageFrame:
                    pageFrame.OnActivate();
                    break;
            }
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// 閉じたエディタの登録を外す
        /// </summary>
        private void OnDocumentClosed(LayoutDocument document)
        {
            if (document.Content is ModuleEditorControl editor)
            {
                var name = editor.ModuleName;
                // Removed only when the entry is this editor, because the constructor of a later
                // editor of the same module overwrites it.
                if (ModuleOverallSettingsDesigners.GetValueOrDefault(name) == editor) ModuleOverallSettingsDesigners.Remove(name);
                ModuleLayoutDesigners.Remove(name);
                ListLayoutDesigners.Remove(name);
                SearchLayoutDesigners.Remove(name);
                _aiChats.Remove((ModuleWindowType.ModuleLayout, name));
                _aiChats.Remove((ModuleWindowType.ListLayout, name));
                _aiChats.Remove((ModuleWindowType.SearchLayout, name));
            }
            if (document.Content is PageFrameEditorControl pageFrame)
            {
                PageFrameDesigners.Remove(pageFrame.PageFrameName);
                _aiChats.Remove((ModuleWindowType.PageFrame, pageFrame.PageFrameName));
            }
            // Closing a document that is not active leaves the property pane as it is.
            if (document != ActiveDocument) return;
            ActiveDocument = null;
            Property?.Clear();
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Null when the module is missing; the remembered name when it still exists; otherwise the
        /// first key in the dictionary's enumeration order, or null when there are no layouts. E.g.
        /// remembered "Old" was deleted and the layouts are "Main" and "Sub": "Main" comes back if
        /// it enumerates first.
        /// </summary>
        private static string? GetActiveLayoutName<T>(Dictionary<string, string> active, string module, Dictionary<string, T>? layouts)
        {
            if (layouts == null) return null;
            if (active.TryGetValue(module, out var name) && layouts.ContainsKey(name)) return name;
            return layouts.Keys.FirstOrDefault();
        }

        private static IUndoManagerInstance? GetUndoManager(object? content) => content switch
        {
            ModuleEditorControl module => module.UndoManager,
            ScriptEditorControl script => script.UndoManager,
            PageFrameEditorControl pageFrame => pageFrame.UndoManager,
            AppSettingsEditorControl settings => settings.UndoManager,
            _ => null,
        };

        /// <summary>
        /// The settings document is keyed by the ProjectFileName constant, not by the path of the
        /// opened file.
        /// </summary>
        private static (SolutionTreeItemType Type, string Name)? GetDocumentKey(object? content) => content switch
        {
            ModuleEditorControl module => (SolutionTreeItemType.Module, module.ModuleName),
            ScriptEditorControl script => (SolutionTreeItemType.Script, script.ModuleName),
            PageFrameEditorControl pageFrame => (SolutionTreeItemType.PageFrame, pageFrame.PageFrameName),
            AppSettingsEditorControl => (SolutionTreeItemType.Settings, DesignDataFileManager.ProjectFileName),
            _ => null,
        };

        /// <summary>
        /// Page frames get PageFrameTitleSuffix so their titles can differ from a module of the
        /// same name.
        /// </summary>
        private static string GetTitle((SolutionTreeItemType Type, string Name) key) => key.Type switch
        {
            SolutionTreeItemType.Script => key.Name + DesignDataFileManager.ScriptExtension,
            SolutionTreeItemType.PageFrame => key.Name + PageFrameTitleSuffix,
            _ => key.Name,
        };
    }
}
