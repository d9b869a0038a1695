/*
 * Main designer window: it wires the docking panes into MainControlManager, runs the project
 * commands and keeps two kinds of state across runs. Window bounds and pane dock sizes go to a
 * layout file under local app data, restored at start and written on close. The titles of the open
 * documents and of the selected one are saved per project and reopened after that project loads.
 * New, Open and closing the window first ask about unsaved changes through ConfirmClose.
 */
using AvalonDock.Layout;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.DesignLogic.Check;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.Views.Controls.Base;
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Codeer.LowCode.Blazor.Designer.Views.Windows
{
    /// <summary>
    /// メインウィンドウ(ペインとドキュメントとメニュー)
    /// </summary>
    internal partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// 開いているドキュメントを覚えるファイル(プロジェクトの.ide)
        /// </summary>
        private const string OpenDocumentFileName = "OpenDocuments.json";

        /// <summary>
        /// ウィンドウとペインの配置のファイル
        /// </summary>
        private static readonly string LayoutFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Codeer.LowCode.Blazor.Designer", "layout.json");

        private readonly MainControlManager _manager;

        private DesignerViewModel Vm => _manager.Vm;

        public MainWindow()
        {
            InitializeComponent();
            _manager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            // The manager comes from the app's service provider and is handed the panes and
            // documents declared in the window's markup before any layout is restored.
            _manager.Initialize(_dockingManager, _documentPane, _propertyDoc, _property, _toolBox, _solutionTree, _references, _referencesDoc);
            RestoreLayout();
            UpdateTitle();
        }

        /// <summary>
        /// 試用モードのバナーを出すか
        /// </summary>
        public void SetTrialMode(bool trial) => _trialModeBanner.Visibility = trial ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// The tool panes whose dock sizes are saved and restored, matched by ContentId.
        /// </summary>
        private LayoutAnchorable[] Anchorables => [_solutionTreeDoc, _toolBoxDoc, _outputDoc, _referencesDoc, _sqlResultDoc, _propertyDoc];

        private void NewProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new CreateNewProjectDialog(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)) { Owner = this };
            // The dialog comes first, so canceling it never triggers the unsaved-changes prompt.
            if (dialog.ShowDialog() != true || !ConfirmClose()) return;
            try
            {
                // An existing folder with any entry is refused; a missing or empty folder is
                // accepted.
                if (Directory.Exists(dialog.FullPath) && Directory.EnumerateFileSystemEntries(dialog.FullPath).Any())
                {
                    MessageWindow.Show($"'{dialog.FullPath}' is not empty.", Title);
                    return;
                }
                // If the template fails, the error is shown and no project is opened.
                dialog.DesignerTemplate(dialog.FullPath);
            }
            catch (Exception ex)
            {
                MessageWindow.Show(ex.Message, Title);
                return;
            }
            // Opens the project file inside the newly created folder.
            OpenProject(Path.Combine(dialog.FullPath, DesignDataFileManager.ProjectFileName));
        }

        private void OpenProject_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = $"Project ({DesignDataFileManager.ProjectFileName})|{DesignDataFileManager.ProjectFileName}" };
            if (dialog.ShowDialog(this) != true || !ConfirmClose()) return;
            OpenProject(dialog.FileName);
        }

        private void Save_Executed(object sender, ExecutedRoutedEventArgs e) => Save();

        /// <summary>
        /// Project-bound commands are enabled only while a project file is loaded.
        /// </summary>
        private void ProjectOpened_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = !string.IsNullOrEmpty(Vm.CurrentFilePath);

        private void Undo_Executed(object sender, ExecutedRoutedEventArgs e) => DesignerApp.ActiveUndoManager?.Undo();

        /// <summary>
        /// Disabled when there is no active undo manager.
        /// </summary>
        private void Undo_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = DesignerApp.ActiveUndoManager?.CanUndo == true;

        private void Redo_Executed(object sender, ExecutedRoutedEventArgs e) => DesignerApp.ActiveUndoManager?.Redo();

        private void Redo_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = DesignerApp.ActiveUndoManager?.CanRedo == true;

        private void Check_Click(object sender, RoutedEventArgs e)
        {
            // The check results replace the output list, and the output pane is brought forward.
            _output.ResetDataCheckInfo(DesignChecker.Check(Vm.DesignData));
            _outputDoc.IsActive = true;
        }

        /// <summary>
        /// Opens dev tools for the first visible Blazor control in the active document; does
        /// nothing when there is none.
        /// </summary>
        private void DevTools_Click(object sender, RoutedEventArgs e) => FindBlazorControl(_manager.ActiveDocument?.Content)?.OpenDevToolsWindow();

        private void License_Click(object sender, RoutedEventArgs e) => RegisterLicense.Open(this);

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Canceling leaves the window open and skips saving documents and layout.
            if (!ConfirmClose())
            {
                e.Cancel = true;
                return;
            }
            SaveOpenDocuments();
            SaveLayout();
        }

        /// <summary>
        /// プロジェクトを開き、前回開いていたドキュメントを開き直す
        /// </summary>
        private void OpenProject(string projectFilePath)
        {
            // Records the current project's open documents before closing them, so reopening that
            // project later restores them.
            SaveOpenDocuments();
            _manager.CloseAllDocuments();
            try
            {
                // If loading fails, the documents are already closed, and neither the tree nor the
                // title is updated.
                Vm.Load(projectFilePath);
            }
            catch (Exception ex)
            {
                MessageWindow.Show(ex.Message, Title);
                return;
            }
            _solutionTree.Reload();
            UpdateTitle();

            // With no saved record nothing is reopened. Each title opens without activation, and
            // the selected one is opened again as active last so it ends up in front.
            var info = DevEnvPersistence.Load<DesignerAppOpenDocumentInfo>(OpenDocumentFileName);
            foreach (var title in info?.OpenDocumentTitles ?? []) _manager.OpenDocumentByTitle(title, false);
            if (info?.SelectedTitle != null) _manager.OpenDocumentByTitle(info.SelectedTitle, true);
        }

        private void SaveOpenDocuments()
        {
            // Without a loaded project there is nothing to record.
            if (string.IsNullOrEmpty(Vm.CurrentFilePath)) return;
            var active = _manager.ActiveDocument?.Content as IDocumentPane;
            DevEnvPersistence.Save(OpenDocumentFileName, new DesignerAppOpenDocumentInfo
            {
                OpenDocumentTitles = _manager.GetDocumentTitles(_ => true),
                SelectedTitle = active == null ? null : _manager.GetDocumentTitles(p => p == active).FirstOrDefault(),
            });
        }

        /// <summary>
        /// プロジェクトを保存して結果をトーストで知らせる
        /// </summary>
        private bool Save()
        {
            // No project counts as success, so callers such as ConfirmClose go on.
            if (string.IsNullOrEmpty(Vm.CurrentFilePath)) return true;
            // 入力中の値を確定する (テキストの入力はフォーカスを失った時に書くので、Ctrl+Sでは書かれていない)
            (Keyboard.FocusedElement as UIElement)?.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
            try
            {
                Vm.Save();
            }
            catch (Exception ex)
            {
                // A failed save returns false, so a close that chose Save is canceled.
                new ToastWindow().ShowToast(this, "Failed to save." + Environment.NewLine + ex.Message, false);
                return false;
            }
            // Change flags are cleared only after a successful save.
            _manager.ClearDocumentChanges();
            new ToastWindow().ShowToast(this, "Saved.", true);
            return true;
        }

        /// <summary>
        /// 保存していない変更があれば、保存、破棄、キャンセルを選んでもらう
        /// </summary>
        /// <returns>続けてよいか</returns>
        private bool ConfirmClose()
        {
            if (!Vm.HasChange) return true;
            var files = _manager.GetDocumentTitles(p => p.HasChange);
            // When the changes belong to no open document, the project file is listed instead.
            if (files.Count == 0) files.Add(DesignDataFileManager.ProjectFileName);
            switch (ClosingModal.ShowDialog(files, this))
            {
                case ClosingModal.Result.Save:
                    return Save();
                case ClosingModal.Result.Discard:
                    // Discard reverts each changed document and lets the action go on.
                    foreach (var document in _manager.GetDocuments<IDocumentPane>().Where(p => p.HasChange)) document.Revert();
                    return true;
                case ClosingModal.Result.Cancel:
                    return false;
                // Any other result lets the action go on.
                default:
                    return true;
            }
        }

        /// <summary>
        /// The title shows the project folder's name, for example "Shop - Codeer.LowCode.Blazor
        /// Designer".
        /// </summary>
        private void UpdateTitle()
            => Title = string.IsNullOrEmpty(Vm.CurrentFileDirectory) ? "Codeer.LowCode.Blazor Designer" : $"{Path.GetFileName(Vm.CurrentFileDirectory)} - Codeer.LowCode.Blazor Designer";

        private void RestoreLayout()
        {
            var info = DesignAppLayoutFileHelper.LoadLayoutInfo(LayoutFilePath);
            if (info == null) return;
            // Bounds are applied only when all four values were saved.
            if (info.WindowLeft != null && info.WindowTop != null && info.WindowWidth != null && info.WindowHeight != null)
            {
                WindowStartupLocation = WindowStartupLocation.Manual;
                Left = info.WindowLeft.Value;
                Top = info.WindowTop.Value;
                Width = info.WindowWidth.Value;
                Height = info.WindowHeight.Value;
            }
            foreach (var pane in info.DockLayout ?? [])
            {
                // Entries whose ContentId matches no pane, or whose pane has no
                // LayoutAnchorablePane parent, are skipped.
                if (Anchorables.FirstOrDefault(a => a.ContentId == pane.ContentId)?.Parent is not LayoutAnchorablePane parent) continue;
                parent.DockWidth = pane.DockWidth;
                parent.DockHeight = pane.DockHeight;
            }
        }

        private void SaveLayout()
        {
            // When the window is maximized or minimized, RestoreBounds supplies the normal size
            // and position, so the maximized size is never saved.
            var bounds = WindowState == WindowState.Normal ? new Rect(Left, Top, Width, Height) : RestoreBounds;
            DesignAppLayoutFileHelper.SaveLayoutInfo(LayoutFilePath, new DesignerAppLayoutInfo
            {
                WindowLeft = bounds.Left,
                WindowTop = bounds.Top,
                WindowWidth = bounds.Width,
                WindowHeight = bounds.Height,
                DockLayout = Anchorables.Select(a => new DesignerAppLayoutInfo.AnchorableLayoutInfo
                {
                    ContentId = a.ContentId ?? string.Empty,
                    IsVisible = true,
                    DockWidth = (a.Parent as LayoutAnchorablePane)?.DockWidth ?? default,
                    DockHeight = (a.Parent as LayoutAnchorablePane)?.DockHeight ?? default,
                }).ToList(),
            });
        }

        /// <summary>
        /// ドキュメントの中の表示中のBlazorのコントロール
        /// </summary>
        private static IBlazorControl? FindBlazorControl(object? element)
        {
            // Hidden elements end the search along with their subtrees. The search runs
            // depth-first, and the first match in child order wins.
            if (element is UIElement { IsVisible: false }) return null;
            if (element is IBlazorControl blazor) return blazor;
            // Content that is not a visual, such as a plain object, cannot hold children and ends
            // the search.
            if (element is not Visual visual) return null;
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                if (FindBlazorControl(VisualTreeHelper.GetChild(visual, i)) is { } found) return found;
            }
            return null;
        }
    }
}
