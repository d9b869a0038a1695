namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    /// <summary>
    /// スクリプトのシンボルの種類を表す列挙型
    /// </summary>
    internal enum ScriptSymbolKind
    {
        /// <summary>
        /// メソッド
        /// </summary>
        Method,

        /// <summary>
        /// 変数
        /// </summary>
        Variable,

        /// <summary>
        /// モジュールタイプ
        /// </summary>
        ModuleType
    }
}
