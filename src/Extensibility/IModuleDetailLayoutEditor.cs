namespace Codeer.LowCode.Blazor.Designer.Extensibility
{
    /// <summary>
    /// 詳細レイアウトエディタのインターフェイス
    /// </summary>
    public interface IModuleDetailLayoutEditor
    {
        /// <summary>
        /// 詳細レイアウトデザインを取得する
        /// </summary>
        /// <returns>詳細レイアウトデザイン</returns>
        Repository.Design.DetailLayoutDesign GetDetailLayoutDesign();

        /// <summary>
        /// フィールドデザインを取得する
        /// </summary>
        /// <returns>フィールドデザインのリスト</returns>
        List<Repository.Design.FieldDesignBase> GetFieldDesigns();

        /// <summary>
        /// 詳細レイアウトエディタの状態を更新する
        /// </summary>
        void Update();
    }
}
