using System.Windows;
using System.Windows.Input;

namespace Codeer.LowCode.Blazor.Designer.Models
{
    /// <summary>
    /// ラベル付きのコマンドのインターフェイス
    /// </summary>
    public interface ILabeledCommand : ICommand 
    {
        /// <summary>
        /// アイコンの要素
        /// </summary>
        FrameworkElement Icon { get; set; }
        /// <summary>
        /// ラベル
        /// </summary>
        string Label { get; set; }
    }
}
