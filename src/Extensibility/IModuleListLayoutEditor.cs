namespace Codeer.LowCode.Blazor.Designer.Extensibility
{
    /// <summary>
    /// 一覧レイアウトエディタのインターフェイス
    /// </summary>
    public interface IModuleListLayoutEditor
    {
        /// <summary>
        /// 一覧レイアウトデザインを取得する
        /// </summary>
        /// <returns>一覧レイアウトデザイン</returns>
        Repository.Design.ListLayoutDesign GetListLayoutDesign();

        /// <summary>
        /// フィールドデザインを取得する
        /// </summary>
        /// <returns>フィールドデザインのリスト</returns>
        List<Repository.Design.FieldDesignBase> GetFieldDesigns();

        /// <summary>
        /// 一覧レイアウトエディタの状態を更新する
        /// </summary>
        void Update();
    }
}
