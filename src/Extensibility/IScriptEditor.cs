namespace Codeer.LowCode.Blazor.Designer.Extensibility
{
    /// <summary>
    /// スクリプトエディタのインターフェイス
    /// </summary>
    public interface IScriptEditor
    {
        /// <summary>
        /// スクリプトを取得する
        /// </summary>
        /// <returns>取得したスクリプト</returns>
        string GetScript();

        /// <summary>
        /// スクリプトを更新する
        /// </summary>
        /// <param name="script">スクリプト</param>
        void Update(string script);
    }
}
