namespace Codeer.LowCode.Blazor.Designer.Extensibility
{
    /// <summary>
    /// ページフレームエディタのインターフェイス
    /// </summary>
    public interface IPageFrameEditor
    {
        /// <summary>
        /// ページフレームデザインを取得する
        /// </summary>
        /// <returns>ページフレームデザイン</returns>
        Repository.Design.PageFrameDesign GetPageFrameDesign();

        /// <summary>
        /// ページフレームエディタの状態を更新する
        /// </summary>
        void Update();
    }
}
