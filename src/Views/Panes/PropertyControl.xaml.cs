/*
 * Drives the property pane from a selection of layout elements or fields that all belong to one
 * module and window type. It builds a chain of outline nodes from the active layout root down to
 * the selection and binds a PropertyControlViewModel, whose tree switches the shown properties.
 * Condition and page frame views set a _reload delegate instead of a selection; while it is set,
 * append calls start a new selection and Update re-runs the delegate. After a design is replaced,
 * Update maps each selected object to the one at the same child-index path in the new layout, or
 * resets to the layout root.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.Models;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
    /// <summary>
    /// プロパティペイン (選択したもののドキュメントアウトライン、コマンド、プロパティ)
    /// </summary>
    partial class PropertyControl
    {
        /// <summary>
        /// 選択しているもの (レイアウトの要素かフィールド)
        /// </summary>
        private readonly List<object> _selection = [];
        /// <summary>
        /// Together with _type this scopes the selection; null means no module-based selection is
        /// shown.
        /// </summary>
        private string? _moduleName;
        private ModuleWindowType _type;

        /// <summary>
        /// 選択を探すレイアウトのルート
        /// </summary>
        private object? _root;

        /// <summary>
        /// フィールドを置いている列 (SetFieldPropertyで指定されたとき)
        /// </summary>
        private object? _anchor;

        /// <summary>
        /// 条件、ページフレームの表示を作り直す
        /// </summary>
        private Action? _reload;

        public PropertyControl() => InitializeComponent();

        /// <summary>
        /// Resolved from the service provider on every access.
        /// </summary>
        private static MainControlManager Main => DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();

        private PropertyControlViewModel? ViewModel => DataContext as PropertyControlViewModel;

        public void SetDocumentItem(string? module, object item, ModuleWindowType type) => Select(module, type, null, item);

        public void AppendDocumentItem(string? module, object item, ModuleWindowType type)
        {
            // Appending only extends a selection in the same module and window type outside reload
            // mode; otherwise the item becomes the whole selection.
            if (module != _moduleName || type != _type || _reload != null)
            {
                SetDocumentItem(module, item, type);
                return;
            }
            // An item that is already selected is not added twice.
            if (!_selection.Contains(item)) _selection.Add(item);
            // The anchor only applies to a single field, so it is dropped whenever the selection
            // grows or shrinks.
            _anchor = null;
            Show();
        }

        public void RemoveDocumentItem(string? module, object item, ModuleWindowType type)
        {
            // Items from another module or window type, or items not selected, leave the pane
            // unchanged.
            if (module != _moduleName || type != _type || !_selection.Remove(item)) return;
            _anchor = null;
            // Removing the last item selects the layout root instead of leaving the pane empty.
            if (_selection.Count == 0) Reset();
            else Show();
        }

        public void SetFieldProperty(string? module, string fieldName, ModuleWindowType type)
        {
            // An unknown field name or a null module leaves the pane unchanged.
            if (FindField(module, fieldName) is { } field) Select(module, type, null, field);
        }

        /// <summary>
        /// itemに置いたフィールドを選択する
        /// </summary>
        public void SetFieldProperty(string? module, string fieldName, object item, ModuleWindowType type)
        {
            // The item is kept as the anchor, so the outline goes through the column that holds
            // the field.
            if (FindField(module, fieldName) is { } field) Select(module, type, item, field);
        }

        public void AppendFieldProperty(string? module, string fieldName, ModuleWindowType type)
        {
            if (FindField(module, fieldName) is { } field) AppendDocumentItem(module, field, type);
        }

        public void RemoveFieldProperty(string? module, string fieldName, ModuleWindowType type)
        {
            if (FindField(module, fieldName) is { } field) RemoveDocumentItem(module, field, type);
        }

        /// <summary>
        /// デザイン(AppSettingsDesign、ModuleDesign)の条件のプロパティを表示する
        /// </summary>
        public void SetConditionProperty(object? design, string propertyName, string defaultModuleName)
        {
            // Nothing happens when design is null or has no property with that name.
            if (design?.GetType().GetProperty(propertyName) is not { } info) return;
            Clear();
            // For AppSettingsDesign, a reload reads AppSettings from the current design data and
            // uses the captured object only when that is null; other designs are reused as
            // captured.
            _reload = () => SetConditionProperty(design is AppSettingsDesign ? Main.Vm?.DesignData.AppSettings ?? design : design, propertyName, defaultModuleName);
            DataContext = new PropertyControlViewModel(new ConditionPropertyViewModel(design, info.AsPropertyInfo(), defaultModuleName));
        }

        public void SetPageFrameItem(ModulePageDesign design)
        {
            Clear();
            // A reload rebuilds the view for the same design object.
            _reload = () => SetPageFrameItem(design);
            DataContext = new PropertyControlViewModel(new PageFramePropertyViewModel(design)) { ModuleWindowType = ModuleWindowType.PageFrame };
        }

        /// <summary>
        /// いずれかが選択されているか
        /// </summary>
        public bool IsSelected(params object[] items)
            => ViewModel?.SelectedInstances is { } selected && items.Any(e => e != null && selected.Contains(e));

        /// <summary>
        /// Counts selected objects, not outline nodes.
        /// </summary>
        public bool IsSingleSelect() => _selection.Count == 1;

        /// <summary>
        /// An item also counts when it is one of the items grouped in a multi-selection node.
        /// </summary>
        public bool IsInDocumentOutline(object item)
            => Nodes().Any(e => e.Instance == item || e.Instance is MultiFieldItem m && m.ActualItems.Contains(item));

        /// <summary>
        /// Only selected fields give names; layout elements are skipped.
        /// </summary>
        public IEnumerable<string> GetSelectedNames() => _selection.OfType<FieldDesignBase>().Select(e => e.Name);

        /// <summary>
        /// 複数選択しているTのアイテム
        /// </summary>
        public IEnumerable<T> GetSimilarItems<T>()
            => Nodes().Select(e => e.Instance).OfType<MultiFieldItem>().SelectMany(e => e.ActualItems).OfType<T>().Distinct();

        /// <summary>
        /// ドキュメントアウトラインのitem (fieldNameがあればitemに置いたそのフィールド) を選択する。
        /// 選択していたものが削除されていたら、itemを選択し直す。
        /// </summary>
        public bool SelectVisualTree(object item, string? fieldName)
        {
            // Returns false when no view model is bound.
            if (ViewModel is not { } vm) return false;
            if (fieldName != null)
            {
                // With a field name, the item must be in the outline and the field must still
                // exist in the module.
                return IsInDocumentOutline(item) && FindField(_moduleName, fieldName) is { } field && vm.SelectVisualTree(field);
            }
            // If any selected object is gone from the module, the item is selected alone and true
            // is returned.
            if (!IsAttached())
            {
                SetDocumentItem(_moduleName, item, _type);
                return true;
            }
            return vm.SelectVisualTree(item);
        }

        public void UpdateProperty(object item, string propertyName) => ViewModel?.UpdateProperty(item, propertyName);

        /// <summary>
        /// レイアウトが変わった後に、同じ選択でビューモデルを作り直す
        /// </summary>
        public void UpdateViewModel()
        {
            // Does nothing in condition or page frame mode or when no module is shown.
            if (_reload != null || _moduleName == null) return;
            if (IsAttached()) Show();
            else Reset();
        }

        /// <summary>
        /// Undoなどでデザインが置き換わった後に、同じ位置のものを選択し直す
        /// </summary>
        public void Update()
        {
            // In reload mode the delegate rebuilds the view, and the selection is not resolved.
            if (_reload != null)
            {
                _reload();
                return;
            }
            if (_moduleName == null) return;
            // The pane is cleared when the module no longer exists.
            if (Main.Vm?.GetModule(_moduleName) is not { } design)
            {
                Clear();
                return;
            }
            var root = GetRoot(_moduleName, _type);
            // This must run before Show, because Resolve walks paths from the old _root, which
            // Show overwrites.
            var selection = _selection.Select(e => Resolve(design, root, e)).ToList();
            // A partial selection is never kept; any unresolved object resets the pane to the
            // layout root.
            if (selection.Any(e => e == null))
            {
                Reset();
                return;
            }
            // An anchor that cannot be resolved becomes null, so the outline then starts from the
            // root.
            _anchor = _anchor == null ? null : Resolve(design, root, _anchor);
            _selection.Clear();
            _selection.AddRange(selection!);
            Show();
        }

        /// <summary>
        /// 現在のレイアウトのルートを選択する
        /// </summary>
        public void Reset()
        {
            // Window types without a layout root, or no module, clear the pane.
            if (_moduleName != null && GetRoot(_moduleName, _type) is { } root) SetDocumentItem(_moduleName, root, _type);
            else Clear();
        }

        /// <summary>
        /// 編集中の値を確定する (Blazorの画面をクリックしたときはLostFocusが来ない)
        /// </summary>
        private void CommitEdit(object sender, KeyboardFocusChangedEventArgs e)
        {
            // An editable ComboBox shows its text in a TextBox inside its template, so the
            // ComboBox Text binding is committed instead of the inner one.
            if (e.OriginalSource is not TextBox textBox) return;
            if (textBox.TemplatedParent is ComboBox comboBox) comboBox.GetBindingExpression(ComboBox.TextProperty)?.UpdateSource();
            else textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        /// <summary>
        /// Replaces the whole state with one item and leaves reload mode.
        /// </summary>
        private void Select(string? module, ModuleWindowType type, object? anchor, object item)
        {
            _moduleName = module;
            _type = type;
            _anchor = anchor;
            _reload = null;
            _selection.Clear();
            _selection.Add(item);
            Show();
        }

        public void Clear()
        {
            _selection.Clear();
            _moduleName = null;
            _root = null;
            _anchor = null;
            _reload = null;
            DataContext = null;
        }

        /// <summary>
        /// 選択からドキュメントアウトラインとビューモデルを作って表示する
        /// </summary>
        private void Show()
        {
            var main = Main;
            // The pane is cleared when there is no designer, the module is missing, or nothing is
            // selected.
            if (main.Vm is not { } designer || _moduleName == null || designer.GetModule(_moduleName) is not { } design || _selection.Count == 0)
            {
                Clear();
                return;
            }
            // The root is read again on every Show so it follows the active layout.
            _root = GetRoot(_moduleName, _type);
            // RootGrid is taken from the root through FindRootGrid, and RootList is set only when
            // the root is a list layout.
            var instance = new ModuleInstance(designer, main, design, _type)
            {
                RootGrid = _root == null ? null : DocumentOutlineVisitor.FindRootGrid(_root),
                RootList = _root as ListLayoutDesign,
            };
            // Outline items with no matching view model type are dropped; each remaining node gets
            // a label and a context menu.
            var nodes = GetOutline(design)
                .Select(e => CreateViewModel(e, instance) is { } vm ? new ColumnTreeItemViewModel(e, vm, GetLabel(e)) { MenuCommands = CreateMenu(e, vm, instance) } : null)
                .OfType<ColumnTreeItemViewModel>().ToList();
            if (nodes.Count == 0)
            {
                Clear();
                return;
            }
            // The flat list becomes one path: each node is the only child of the one before it.
            // For example, [Detail, Grid, Row, Column, Field] becomes five nested levels.
            for (var i = 1; i < nodes.Count; i++) nodes[i - 1].Children.Add(nodes[i]);
            // The deepest node is the selection itself and starts selected.
            nodes[^1].IsSelected = true;

            // Only the first node is a tree root; the rest hang below it.
            var viewModel = new PropertyControlViewModel([nodes[0]]) { ModuleName = _moduleName, ModuleWindowType = _type };
            foreach (var node in nodes)
            {
                // ツリーの選択 (画面またはSelectVisualTree) で表示するビューモデルを切り替える
                node.PropertyChanged += (_, _) =>
                {
                    // Deselecting the other nodes raises their own handlers, which stop here
                    // because IsSelected is then false.
                    if (!node.IsSelected) return;
                    foreach (var other in nodes.Where(e => e != node)) other.IsSelected = false;
                    viewModel.SelectedItemChangedCommand.Execute(node);
                };
            }
            DataContext = viewModel;
            main.UpdateState(_moduleName);
        }

        private List<object> GetOutline(ModuleDesign design)
        {
            // Several selected objects are wrapped in one MultiFieldItem, which becomes the
            // outline target.
            var target = _selection[0];
            if (_selection.Count > 1)
            {
                var multi = new MultiFieldItem(Main);
                multi.AddRange([.. _selection]);
                target = multi;
            }
            // Without a layout root, the outline is only the target.
            if (_root == null) return [target];
            // With an anchor, the path to the anchor is joined with the path from the anchor, and
            // the repeated anchor is skipped. For example, [Grid, Row, Column] + [Column, Field]
            // gives [Grid, Row, Column, Field].
            var outline = _anchor == null || _selection.Count > 1
                ? DocumentOutlineVisitor.GetDocumentOutline(design, _root, target)
                : [.. DocumentOutlineVisitor.GetDocumentOutline(design, _root, _anchor), .. DocumentOutlineVisitor.GetDocumentOutline(design, _anchor, target).Skip(1)];
            // A target that is not found under the root is shown alone.
            return outline.Count == 0 ? [target] : outline;
        }

        private bool IsAttached()
        {
            // With no module selected, the selection counts as attached.
            if (_moduleName == null) return true;
            if (Main.Vm?.GetModule(_moduleName) is not { } design) return false;
            // Fields must be in the module's field list; layout elements must be reachable from
            // the root, or pass when there is no root.
            return _selection.All(e => e is FieldDesignBase field
                ? design.Fields.Contains(field)
                : _root == null || DocumentOutlineVisitor.GetDocumentOutline(design, _root, e).Count > 0);
        }

        /// <summary>
        /// 置き換わる前のルートでのitemの位置にあるものを、rootから探す
        /// </summary>
        private object? Resolve(ModuleDesign design, object? root, object item)
        {
            // Fields are matched by name in the new design, not by reference.
            if (item is FieldDesignBase field) return design.Fields.FirstOrDefault(e => e.Name == field.Name);
            // Layout elements need both the old root and the new root to be mapped.
            if (_root == null || root == null) return null;
            var path = DocumentOutlineVisitor.GetDocumentOutline(design, _root, item);
            var current = path.Count == 0 ? null : root;
            for (var i = 1; i < path.Count && current != null; i++)
            {
                // Each step takes the child index in the old parent and uses it in the new parent.
                // For example, old path [Grid, Row2, Col0] gives new Rows[2].Columns[0]. An index
                // that is missing or out of range gives null and ends the walk.
                current = Children(current).ElementAtOrDefault(Children(path[i - 1]).ToList().IndexOf(path[i]));
            }
            return current;
        }

        /// <summary>
        /// Children are listed in a fixed order, with list elements flattened row by row, so
        /// indexes in old and new layouts line up when the structure is unchanged.
        /// </summary>
        private static IEnumerable<object?> Children(object layout) => layout switch
        {
            DetailLayoutDesign e => [e.Layout],
            SearchLayoutDesign e => [e.Layout],
            ListLayoutDesign e => e.Elements.SelectMany(x => x),
            GridLayoutDesign e => e.Rows,
            GridRow e => e.Columns,
            GridColumn e => [e.Layout],
            CanvasLayoutDesign e => e.Elements,
            CanvasElement e => [e.Layout],
            TabLayoutDesign e => e.Layouts,
            _ => [],
        };

        /// <summary>
        /// Flattens the outline tree into every node at every depth.
        /// </summary>
        private IEnumerable<ColumnTreeItemViewModel> Nodes()
            => ViewModel?.DocumentOutline.OfType<ColumnTreeItemViewModel>().DescendantsAll(e => e.Children) ?? [];

        private static FieldDesignBase? FindField(string? module, string fieldName)
            => module == null ? null : Main.Vm?.GetModule(module)?.Fields.FirstOrDefault(e => e.Name == fieldName);

        /// <summary>
        /// Only detail, list and search layouts have a root; other window types return null.
        /// </summary>
        private static object? GetRoot(string module, ModuleWindowType type) => type switch
        {
            ModuleWindowType.ModuleLayout => Main.GetActiveDetailLayout(module),
            ModuleWindowType.ListLayout => Main.GetActiveListLayout(module),
            ModuleWindowType.SearchLayout => Main.GetActiveSearchLayout(module),
            _ => null,
        };

        /// <summary>
        /// Arms are tested in order, so SearchGridLayoutDesign is matched before the
        /// GridLayoutDesign arm. Unknown types return null.
        /// </summary>
        private static AbstractPropertyControlViewModel? CreateViewModel(object item, ModuleInstance instance) => item switch
        {
            DetailLayoutDesign e => new DetailLayoutDesignViewModel(e, instance),
            SearchLayoutDesign e => new SearchLayoutDesignViewModel(e, instance),
            ListLayoutDesign e => new ListLayoutDesignViewModel(e, instance),
            SearchGridLayoutDesign e => new SearchGridLayoutDesignViewModel(e, instance),
            GridLayoutDesign e => new GridLayoutDesignViewModel(e, instance),
            GridRow e => new GridRowViewModel(e, instance),
            GridColumn e => new GridColumnViewModel(e, instance),
            CanvasLayoutDesign e => new CanvasLayoutDesignViewModel(e, instance),
            CanvasElement e => new CanvasElementViewModel(e, instance),
            TabLayoutDesign e => new TabLayoutDesignViewModel(e, instance),
            FieldLayoutDesign e => new FieldLayoutDesignViewModel(e, instance),
            ListElement e => new ListElementViewModel(e, instance),
            FieldDesignBase e => new FieldPropertyViewModel(e, instance),
            MultiFieldItem e => new MultiFieldPropertyViewModel(e, instance),
            _ => null,
        };

        /// <summary>
        /// A multi-selection label is the first item's type name and the count, for example
        /// "GridRow ×3".
        /// </summary>
        private static string GetLabel(object item) => item switch
        {
            FieldDesignBase e => e.Name,
            FieldLayoutDesign e => $"{nameof(FieldLayoutDesign)} ({e.FieldName})",
            ListElement e => $"{nameof(ListElement)} ({e.FieldName})",
            MultiFieldItem e => $"{e.Items.FirstOrDefault()?.GetType().Name} ×{e.Items.Length}",
            _ => item.GetType().Name,
        };

        /// <summary>
        /// Each view model type gets its own menu; types not listed get an empty menu.
        /// </summary>
        private List<ILabeledCommand> CreateMenu(object item, AbstractPropertyControlViewModel vm, ModuleInstance instance) => vm switch
        {
            GridLayoutDesignViewModel e =>
            [
                Command("Add Row", e.AddRowCommand), Command("Border All", e.BorderAll), Command("Border Inside", e.BorderInside),
                Command("Border None", e.BorderNone), Command("Border Style...", e.BorderColor), Command("Delete", e.DeleteCommand),
            ],
            GridRowViewModel e =>
            [
                Command("Insert Above", e.InsertAboveCommand), Command("Insert Below", e.InsertBelowCommand),
                Command("Move Up", e.MoveUpCommand), Command("Move Down", e.MoveDownCommand),
                Command("Border All", e.BorderAll), Command("Border Outside", e.BorderOutside), Command("Border Bottom", e.BorderBottom),
                Command("Border None", e.BorderNone), Command("Border Style...", e.BorderColor), Command("Delete", e.DeleteCommand),
            ],
            GridColumnViewModel e =>
            [
                Command("Insert Before", e.InsertBeforeCommand), Command("Insert After", e.InsertAfterCommand),
                Command("Paste", e.PasteFromClipboard), Command("Delete", e.DeleteCommand),
            ],
            CanvasLayoutDesignViewModel e => [Command("Delete", e.DeleteCommand)],
            FieldLayoutDesignViewModel e => [Command("Delete", e.DeleteCommand)],
            TabLayoutDesignViewModel e => [Command("Delete", e.DeleteCommand)],
            ListElementViewModel e => [Command("Paste", e.PasteFromClipboard)],
            MultiFieldPropertyViewModel when item is MultiFieldItem multi => CreateMultiMenu(multi, instance),
            _ => [],
        };

        /// <summary>
        /// Batch commands are offered only when every grouped item has the same type; mixed
        /// selections get no menu.
        /// </summary>
        private List<ILabeledCommand> CreateMultiMenu(MultiFieldItem multi, ModuleInstance instance)
        {
            var items = multi.ActualItems.ToList();
            if (items.All(e => e is GridRow))
            {
                var vm = new MultiGridRowViewModel(items.Cast<GridRow>(), instance);
                return
                [
                    Command("Border All", vm.BorderAll), Command("Border Outside", vm.BorderOutside), Command("Border Bottom", vm.BorderBottom),
                    Command("Border None", vm.BorderNone), Command("Border Style...", vm.BorderColor),
                ];
            }
            if (items.All(e => e is GridColumn))
            {
                var vm = new MultiGridColumnViewModel(items.Cast<GridColumn>(), instance);
                return [Command("Insert Before", vm.InsertBefore), Command("Insert After", vm.InsertAfter)];
            }
            if (items.All(e => e is CanvasElement))
            {
                var vm = new MultiCanvasElementViewModel(multi, items.Cast<CanvasElement>(), instance);
                return [Command("Align Top", vm.AlignTop), Command("Align Left", vm.AlignLeft)];
            }
            return [];
        }

        /// <summary>
        /// Wraps a plain action as an ICommand that ignores its parameter.
        /// </summary>
        private ILabeledCommand Command(string label, Action action) => Command(label, CommandHelper.Create(_ => action()));

        /// <summary>
        /// Every menu command rebuilds the view model after it runs, through UpdateViewModel.
        /// </summary>
        private ILabeledCommand Command(string label, ICommand command) => new LabeledCommand(label, command, UpdateViewModel);

        /// <summary>
        /// ラベル付きのコマンド (実行後にプロパティを作り直す)
        /// </summary>
        private class LabeledCommand(string label, ICommand command, Action executed) : ILabeledCommand
        {
            public FrameworkElement Icon { get; set; } = null!;
            public string Label { get; set; } = label;

            /// <summary>
            /// Subscribers are attached directly to the wrapped command's event.
            /// </summary>
            public event EventHandler? CanExecuteChanged
            {
                add => command.CanExecuteChanged += value;
                remove => command.CanExecuteChanged -= value;
            }

            public bool CanExecute(object? parameter) => command.CanExecute(parameter);

            public void Execute(object? parameter)
            {
                command.Execute(parameter);
                // Runs after the command so the pane reflects the changed layout.
                executed();
            }
        }
    }
}
