namespace Codeer.LowCode.Blazor.Designer.Extensibility
{
    /// <summary>
    /// SQLクエリエディタのインターフェイス
    /// </summary>
    public interface IQueryEditor
    {
        /// <summary>
        /// データソース名を取得する
        /// </summary>
        /// <returns>データソース名</returns>
        string GetDataSourceName();

        /// <summary>
        /// 現在のSQLクエリを取得する
        /// </summary>
        /// <returns>現在のSQLクエリ</returns>
        string GetCurrentSql();

        /// <summary>
        /// SQLクエリとパラメータを適用する
        /// </summary>
        /// <param name="sql">SQLクエリ</param>
        /// <param name="parameters">引数情報リスト</param>
        void ApplySqlAndParameters(string sql, List<Codeer.LowCode.Blazor.Repository.Design.DbParameterSetting> parameters);
    }
}
