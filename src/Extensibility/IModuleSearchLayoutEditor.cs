namespace Codeer.LowCode.Blazor.Designer.Extensibility
{
    /// <summary>
    /// 検索レイアウトエディタのインターフェイス
    /// </summary>
    public interface IModuleSearchLayoutEditor
    {
        /// <summary>
        /// 検索レイアウトデザインを取得する
        /// </summary>
        /// <returns>検索レイアウトデザイン</returns>
        Repository.Design.SearchLayoutDesign GetSearchLayoutDesign();

        /// <summary>
        /// フィールドデザインを取得する
        /// </summary>
        /// <returns>フィールドデザインのリスト</returns>
        List<Repository.Design.FieldDesignBase> GetFieldDesigns();

        /// <summary>
        /// 検索レイアウトエディタの状態を更新する
        /// </summary>
        void Update();
    }
}
