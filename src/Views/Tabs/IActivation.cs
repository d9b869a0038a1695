namespace Codeer.LowCode.Blazor.Designer.Views.Tabs
{
    /// <summary>
    /// タブのアクティベーションのインターフェイス
    /// </summary>
    internal interface IActivation
    {
        /// <summary>
        /// アクティベートされた時に呼ばれます
        /// </summary>
        internal void OnActivate();

        /// <summary>
        /// フォーカスをセットする
        /// </summary>
        internal void SetFocus();
    }
}
