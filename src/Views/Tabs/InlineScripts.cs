namespace Codeer.LowCode.Blazor.Designer.Views.Tabs
{
    /// <summary>
    /// ブレイザーモードのWebブラウザのエディタで使用するスクリプト群のクラス
    /// </summary>
    internal static class InlineScripts
    {
        /// <summary>
        ///  ブレイザーモードのWebブラウザのエディタにフォーカスを戻すスクリプト
        /// </summary>
        internal const string FocusInternalElement = "document.getElementById('blazor_focuselement').focus({preventScroll:true});";
    }
}
