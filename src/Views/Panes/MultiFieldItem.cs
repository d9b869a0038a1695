/*
 * Holds the objects of a multi-selection, which may include nested MultiFieldItems that
 * ActualItems flattens recursively. Top and Left are the smallest positions among the selected
 * canvas elements. They are null when no canvas element is selected, since Min over nullable
 * doubles returns null for an empty sequence.
 */
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
    /// <summary>
    /// 複数選択されたアイテム
    /// </summary>
    internal class MultiFieldItem
    {
        public MultiFieldItem(MainControlManager mainControlManager) => MainControlManager = mainControlManager;

        public MainControlManager MainControlManager { get; }

        public object[] Items { get; private set; } = [];

        /// <summary>
        /// 入れ子の複数選択を展開したアイテム
        /// </summary>
        public IEnumerable<object> ActualItems => Items.SelectMany(e => e is MultiFieldItem m ? m.ActualItems : [e]);

        /// <summary>
        /// キャンバス要素の上端 (最小値)
        /// </summary>
        public double? Top => ActualItems.OfType<CanvasElement>().Min(e => e.Top);

        /// <summary>
        /// キャンバス要素の左端 (最小値)
        /// </summary>
        public double? Left => ActualItems.OfType<CanvasElement>().Min(e => e.Left);

        /// <summary>
        /// Each call builds a new array; duplicates are kept.
        /// </summary>
        public void AddRange(object[] items) => Items = [.. Items, .. items];
    }
}
