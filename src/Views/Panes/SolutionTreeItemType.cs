namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
    /// <summary>
    /// ソリューションツリーの項目の種類
    /// </summary>
    public enum SolutionTreeItemType
    {
        /// <summary>
        /// アプリ設定(プロジェクトファイル)
        /// </summary>
        Settings,
        Module,
        PageFrame,
        Script,
        Folder,

        /// <summary>
        /// モジュールのルートフォルダ
        /// </summary>
        ModuleRoot,
    }
}
