/*
 * Shows the open project as a tree with two roots: settings with its page frames, and the modules
 * root with nested folders, each module and its script. Reload rebuilds every view model from
 * DesignData, carrying expansion and selection across by item key. Double click opens documents
 * through MainControlManager. The context menu creates modules, folders and page frames or finds
 * module references. Drag and drop is checked and carried out by TreeViewDragDropContext, then the
 * tree reloads.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.Designer.Views.Windows;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.Extensions.DependencyInjection;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
    /// <summary>
    /// 開いているプロジェクトの設定、ページフレーム、モジュール、スクリプトのツリー
    /// </summary>
    internal partial class SolutionTreeControl : UserControl
    {
        /// <summary>
        /// Decides which items may be dragged and where they may drop, and performs the drop.
        /// </summary>
        private readonly TreeViewDragDropContext _dragDropContext = new();

        /// <summary>
        /// 項目のキー → 展開しているか
        /// </summary>
        private readonly Dictionary<string, bool> _expanded = [];

        /// <summary>
        /// The root nodes currently bound to the tree; Reload replaces the list.
        /// </summary>
        private List<SolutionTreeItemViewModel> _items = [];

        /// <summary>
        /// Pointer position relative to the tree at the last left press.
        /// </summary>
        private Point _dragStart;

        /// <summary>
        /// Item under the last left press; cleared once a drag starts, so one press starts at most
        /// one drag.
        /// </summary>
        private SolutionTreeItemViewModel? _dragItem;

        /// <summary>
        /// Resolved from the service provider on every access.
        /// </summary>
        private static MainControlManager MainControlManager => DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();

        public SolutionTreeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// プロジェクトの状態からツリーを作り直す
        /// </summary>
        public void Reload()
        {
            // Expansion is recorded before rebuilding. _expanded also keeps entries for items that
            // no longer exist, so an item that comes back with the same key regains its old state.
            var all = Descendants(_items).ToList();
            foreach (var item in all) _expanded[item.Key] = item.IsExpanded;
            // Only the key of one selected item is carried over.
            var selected = all.FirstOrDefault(e => e.IsSelected)?.Key;

            var vm = MainControlManager.Vm;
            // Without a project directory the tree is empty.
            _items = string.IsNullOrEmpty(vm.CurrentFileDirectory) ? [] : Build(vm.DesignData, vm.CurrentFileDirectory);
            foreach (var item in Descendants(_items))
            {
                // Items seen for the first time start expanded only if they are the settings node
                // or the modules root.
                item.IsExpanded = _expanded.TryGetValue(item.Key, out var expanded)
                    ? expanded
                    : item.TreeViewItemType is SolutionTreeItemType.Settings or SolutionTreeItemType.ModuleRoot;
                item.IsSelected = item.Key == selected;
            }
            _tree.ItemsSource = _items;
        }

        private static List<SolutionTreeItemViewModel> Build(DesignData data, string projectDirectory)
        {
            var settings = new SolutionTreeItemViewModel(SolutionTreeItemType.Settings, DesignDataFileManager.ProjectFileName,
                Path.Combine(projectDirectory, DesignDataFileManager.ProjectFileName));
            // Page frames are listed in ordinal, case-sensitive name order.
            foreach (var frame in data.PageFrames.Raw().OrderBy(e => e.Name, StringComparer.Ordinal))
            {
                settings.Children.Add(new(SolutionTreeItemType.PageFrame, frame.Name,
                    Path.Combine(projectDirectory, DesignDataFileManager.PageFramesFolderName, frame.Name + DesignDataFileManager.PageFrameExtension)));
            }

            var modulesRoot = ModuleTreeHelper.GetModulesRoot(projectDirectory);
            var root = new SolutionTreeItemViewModel(SolutionTreeItemType.ModuleRoot, DesignDataFileManager.ModulesFolderName, modulesRoot) { ModuleRootPath = modulesRoot };
            // Caches folder nodes by "/"-relative folder, with "" mapped to the modules root.
            var folders = new Dictionary<string, SolutionTreeItemViewModel> { [string.Empty] = root };
            // Creates missing ancestors recursively. For "A/B" not yet cached: index is 1, node
            // "B" is created, and GetFolder("A") creates "A" under the root if needed before "B"
            // is added to it.
            SolutionTreeItemViewModel GetFolder(string folder)
            {
                if (folders.TryGetValue(folder, out var found)) return found;
                var index = folder.LastIndexOf('/');
                var item = new SolutionTreeItemViewModel(SolutionTreeItemType.Folder, folder[(index + 1)..], ModuleTreeHelper.ToFullPath(modulesRoot, folder))
                {
                    ModuleRootPath = modulesRoot,
                    RelativePathToModuleRoot = ToRelativePath(folder),
                };
                GetFolder(index < 0 ? string.Empty : folder[..index]).Children.Add(item);
                return folders[folder] = item;
            }
            // Covers both listed folders and folders known only from module placement. Sorting
            // keeps siblings in ordinal order, and parents are created on demand whatever the
            // order.
            foreach (var folder in data.Folders.Concat(data.ModuleFolders.Values).Distinct().Order(StringComparer.Ordinal)) GetFolder(folder);

            // System modules are left out of the tree.
            foreach (var module in data.Modules.Raw().Where(e => !SystemFieldNames.IsSystemModuleName(e.Name)).OrderBy(e => e.Name, StringComparer.Ordinal))
            {
                // A module with no recorded folder goes under the modules root.
                var folder = data.ModuleFolders.GetValueOrDefault(module.Name, string.Empty);
                var dir = ModuleTreeHelper.ToFullPath(modulesRoot, folder);
                var item = new SolutionTreeItemViewModel(SolutionTreeItemType.Module, module.Name, Path.Combine(dir, module.Name + DesignDataFileManager.ModuleExtension))
                {
                    ModuleRootPath = modulesRoot,
                    RelativePathToModuleRoot = ToRelativePath(folder),
                };
                // The script node shares the module's name, so opening it uses the module name,
                // but its label adds the script extension.
                item.Children.Add(new(SolutionTreeItemType.Script, module.Name, Path.Combine(dir, module.Name + DesignDataFileManager.ScriptExtension))
                {
                    Label = module.Name + DesignDataFileManager.ScriptExtension,
                    ModuleRootPath = modulesRoot,
                    RelativePathToModuleRoot = ToRelativePath(folder),
                });
                GetFolder(folder).Children.Add(item);
            }
            return [settings, root];
        }

        private static string ToRelativePath(string folder) => folder.Replace('/', Path.DirectorySeparatorChar);

        private static IEnumerable<SolutionTreeItemViewModel> Descendants(IEnumerable<SolutionTreeItemViewModel> items)
            => items.SelectMany(e => Descendants(e.Children).Prepend(e));

        internal static TreeViewItem? FindTreeViewItem(object source)
        {
            var current = source as DependencyObject;
            while (current != null && current is not TreeViewItem)
            {
                // Visual parents are followed for visuals. Logical parents are followed for
                // content elements such as text runs, which have no visual parent.
                current = current is Visual ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current);
            }
            return current as TreeViewItem;
        }

        private static SolutionTreeItemViewModel? ItemFromSource(object source) => FindTreeViewItem(source)?.DataContext as SolutionTreeItemViewModel;

        private SolutionTreeItemViewModel? SelectedItem => _tree.SelectedItem as SolutionTreeItemViewModel;

        private void Tree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = ItemFromSource(e.OriginalSource);
            // Folders and the modules root open nothing, and the event is left unhandled for them.
            if (item == null || item.TreeViewItemType is SolutionTreeItemType.Folder or SolutionTreeItemType.ModuleRoot) return;
            e.Handled = true;
            MainControlManager.OpenDocument(item.TreeViewItemType, item.Name, true);
        }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) => _tree.BlockSelectedItemChangedAfterHorizontalScroll();

        private void Tree_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var treeViewItem = FindTreeViewItem(e.OriginalSource);
            if (treeViewItem == null) return;
            // Selecting on right press makes the context menu commands, which act on SelectedItem,
            // target the clicked item.
            treeViewItem.IsSelected = true;
            treeViewItem.Focus();
        }

        private void Tree_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var type = SelectedItem?.TreeViewItemType;
            _menuFindReferences.Visibility = ToVisibility(type == SolutionTreeItemType.Module);
            _menuNewModule.Visibility = ToVisibility(type is SolutionTreeItemType.ModuleRoot or SolutionTreeItemType.Folder);
            _menuNewFolder.Visibility = _menuNewModule.Visibility;
            _menuNewPageFrame.Visibility = ToVisibility(type == SolutionTreeItemType.Settings);
            // For no selection, page frames and scripts no menu entry is visible, so the menu is
            // suppressed.
            if (type is null or SolutionTreeItemType.PageFrame or SolutionTreeItemType.Script) e.Handled = true;
        }

        private static Visibility ToVisibility(bool visible) => visible ? Visibility.Visible : Visibility.Collapsed;

        private void Tree_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStart = e.GetPosition(_tree);
            _dragItem = ItemFromSource(e.OriginalSource);
        }

        private void Tree_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || _dragItem == null) return;
            var delta = e.GetPosition(_tree) - _dragStart;
            // A drag starts only once movement reaches the system drag threshold on either axis.
            if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance) return;

            var items = new List<SolutionTreeItemViewModel?> { _dragItem };
            // Cleared before DoDragDrop, which blocks until the drop ends; a new drag needs a new
            // press.
            _dragItem = null;
            if (!_dragDropContext.CanDragAll(items)) return;
            // The data is stored under the list type, the same key GetDraggedItems reads back.
            DragDrop.DoDragDrop(_tree, new DataObject(typeof(List<SolutionTreeItemViewModel?>), items), DragDropEffects.Move);
        }

        private static IList<SolutionTreeItemViewModel?>? GetDraggedItems(DragEventArgs e)
            => e.Data.GetData(typeof(List<SolutionTreeItemViewModel?>)) as IList<SolutionTreeItemViewModel?>;

        private void Tree_DragOver(object sender, DragEventArgs e)
        {
            // The target is the item under the pointer, which may be null when over empty space.
            e.Effects = _dragDropContext.CanDropAll(GetDraggedItems(e), ItemFromSource(e.OriginalSource)) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void Tree_Drop(object sender, DragEventArgs e)
        {
            e.Handled = true;
            // The tree is rebuilt only when the drop was actually carried out.
            if (_dragDropContext.HandleDrop(GetDraggedItems(e), ItemFromSource(e.OriginalSource))) Reload();
        }

        private void FindReferences_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItem is not { TreeViewItemType: SolutionTreeItemType.Module } item) return;
            var results = new ModuleReferenceSearcher(MainControlManager.Vm.DesignData).FindModuleReferences(item.Name);
            MainControlManager.References.SetResults("Module", item.Name, results);
            MainControlManager.ReferencesDoc.IsActive = true;
        }

        private void NewModule_Click(object sender, RoutedEventArgs e)
        {
            var data = MainControlManager.Vm.DesignData;
            if (SelectedItem is not { } item) return;
            var name = AskName("New Module", data.Modules.Raw().Select(m => m.Name));
            if (name == null) return;

            // Only the design data is changed here; no module file is written at this point.
            data.Modules.Add(new ModuleDesign { Name = name });
            data.ModuleFolders[name] = ToFolder(item);
            Reload();
            MainControlManager.OpenDocument(SolutionTreeItemType.Module, name, true);
        }

        private void NewFolder_Click(object sender, RoutedEventArgs e)
        {
            var data = MainControlManager.Vm.DesignData;
            if (SelectedItem is not { } item) return;
            // A folder name is checked only against the selected node's own child folders.
            var name = AskName("New Folder", item.Children.Where(c => c.TreeViewItemType == SolutionTreeItemType.Folder).Select(c => c.Name));
            if (name == null) return;

            var folder = ModuleTreeHelper.Combine(ToFolder(item), name);
            if (!data.Folders.Contains(folder)) data.Folders.Add(folder);
            // Unlike a new module, a new folder is created on disk at once.
            Directory.CreateDirectory(ModuleTreeHelper.ToFullPath(item.ModuleRootPath, folder));
            // Set before Reload so the snapshot records the parent as expanded and the new folder
            // shows.
            item.IsExpanded = true;
            Reload();
        }

        private void NewPageFrame_Click(object sender, RoutedEventArgs e)
        {
            var data = MainControlManager.Vm.DesignData;
            var name = AskName("New Page Frame", data.PageFrames.Raw().Select(f => f.Name));
            if (name == null) return;

            data.PageFrames.Add(new PageFrameDesign { Name = name });
            Reload();
            MainControlManager.OpenDocument(SolutionTreeItemType.PageFrame, name, true);
        }

        /// <summary>
        /// フォルダ(またはモジュールのルート)のDesignData上のフォルダ
        /// </summary>
        private static string ToFolder(SolutionTreeItemViewModel item) => item.RelativePathToModuleRoot.Replace(Path.DirectorySeparatorChar, '/');

        /// <summary>
        /// 名前を入力してもらう(識別子として使えて、既存と重ならないもの)
        /// </summary>
        private string? AskName(string title, IEnumerable<string> existing)
        {
            // Owned by the window hosting this tree, so the dialog stays over it.
            var dialog = new NameInputDialog { Owner = Window.GetWindow(this), Title = title };
            if (dialog.ShowDialog() != true) return null;

            var name = dialog.NameText.Trim();
            // Names must be valid C# identifiers, so "New Module" or "1Order" is rejected.
            if (!SyntaxFacts.IsValidIdentifier(name))
            {
                MessageWindow.Show($"'{name}' is not a valid name.", title);
                return null;
            }
            // The comparison ignores case: "order" is rejected when "Order" exists.
            if (existing.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                MessageWindow.Show($"'{name}' already exists.", title);
                return null;
            }
            return name;
        }
    }
}
