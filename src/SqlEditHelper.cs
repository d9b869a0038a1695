using static Codeer.LowCode.Blazor.Designer.Properties.Resources;

namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// Sql編集ヘルパー
    /// </summary>
    public static class SqlEditHelper
    {
        /// <summary>
        /// SQLの一般的なキーワードのハイライトルール
        /// </summary>
        public static string SqlCommonXshd => CommonSQL;

        /// <summary>
        /// SQLServerのキーワードのハイライトルール
        /// </summary>
        public static string SqlServerXshd => SQLServer;
    }
}
