namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    /// <summary>
    /// ページフレームのセクションを表す列挙型
    /// </summary>
	internal enum PageFrameSection
	{
        /// <summary>
        /// トップバーのセクション
        /// </summary>
        Top,
        /// <summary>
        /// ヘッダーのセクション
        /// </summary>
        Header,
        /// <summary>
        /// 左メニューのセクション
        /// </summary>
        Left,
        /// <summary>
        /// 右メニューのセクション
        /// </summary>
        Right,
        /// <summary>
        /// その他
        /// </summary>
        Other
	}
}
