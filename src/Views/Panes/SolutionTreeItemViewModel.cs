/*
 * Holds one node of the solution tree: its kind, the name used to open it, its paths, its child
 * nodes, and the expansion and selection state the tree view binds to. The icon is picked from the
 * kind, and Key joins the kind and the full path so that a node can be matched again after the
 * tree is rebuilt.
 */
using System.Windows.Media;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
    /// <summary>
    /// ソリューションツリーの項目
    /// </summary>
    internal class SolutionTreeItemViewModel(SolutionTreeItemType type, string name, string fullPath)
    {
        public SolutionTreeItemType TreeViewItemType { get; } = type;

        /// <summary>
        /// ドキュメントを開くときの名前
        /// </summary>
        public string Name { get; } = name;

        /// <summary>
        /// Starts as the name but can be set on its own at creation, so the shown text may differ
        /// from the name used to open the document.
        /// </summary>
        public string Label { get; init; } = name;

        public string FullPath { get; } = fullPath;

        public string ModuleRootPath { get; init; } = string.Empty;

        /// <summary>
        /// モジュールのルートからのフォルダ(モジュールとスクリプトは置かれているフォルダ)
        /// </summary>
        public string RelativePathToModuleRoot { get; init; } = string.Empty;

        /// <summary>
        /// The list itself is fixed per node, so children are added to it rather than replaced.
        /// </summary>
        public List<SolutionTreeItemViewModel> Children { get; } = [];

        public bool IsExpanded { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// ModuleRoot, Folder and any kind not listed here get the folder icon.
        /// </summary>
        public Geometry Icon => TreeViewItemType switch
        {
            SolutionTreeItemType.Settings => VsIcons.Settings,
            SolutionTreeItemType.PageFrame => VsIcons.PageFrame,
            SolutionTreeItemType.Module => VsIcons.Module,
            SolutionTreeItemType.Script => VsIcons.Script,
            _ => VsIcons.Folder,
        };

        /// <summary>
        /// 再読み込みをまたいで項目を識別するキー
        /// </summary>
        public string Key => $"{TreeViewItemType}:{FullPath}";
    }
}
