/*
 * Displays an SQL execution result by binding a DataTable to the _sqlExecResult element declared
 * in the XAML.
 */
using System.Data;
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
    /// <summary>
    /// SQL結果のコントロール
    /// </summary>
    internal partial class SqlResultControl : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SqlResultControl()
        {
            // Creates _sqlExecResult from the XAML, which SetSqlExecResult needs.
            InitializeComponent();
        }

        /// <summary>
        /// SQL実行結果を設定
        /// </summary>
        /// <param name="table">SQL実行結果</param>
        internal void SetSqlExecResult(DataTable table)
        {
            // Each call replaces the previous result; a null table throws NullReferenceException.
            _sqlExecResult.ItemsSource = table.DefaultView;
        }
    }
}
