namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    /// <summary>
    /// 参照元のタイプを表す列挙型
    /// </summary>
	internal enum ReferenceSourceType
	{
        /// <summary>
        /// アプリケーション設定
        /// </summary>
        AppSettings,
        /// <summary>
        /// ページフレーム情報
        /// </summary>
        PageFrame,
        /// <summary>
        /// モジュールフィールド
        /// </summary>
		ModuleField,
        /// <summary>
        /// スクリプト
        /// </summary>
		Script
	}
}
