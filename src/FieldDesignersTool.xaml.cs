using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Json;
using Codeer.LowCode.Blazor.Repository.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static Codeer.LowCode.Blazor.Designer.VsIcons;

namespace Codeer.LowCode.Blazor.Designer
{
    internal class FieldClipboardData
    {
        /// <summary>
        /// クリップボードの形式
        /// </summary>
        public const string ClipboardFormat = "Codeer.LowCode.Blazor.Property.Field";

        public FieldDesignBase? FieldDesign { get; set; }
        public FieldLayoutDesign? FieldLayout { get; set; }
        public ListElement? ListElement { get; set; }
        public CanvasElement? CanvasElement { get; set; }

        /// <summary>
        /// クリップボードに置く
        /// </summary>
        public void SetToClipboard() => Clipboard.SetData(ClipboardFormat, JsonConverterEx.SerializeObject(this, false));

        /// <summary>
        /// クリップボードから取得する
        /// </summary>
        public static FieldClipboardData? GetFromClipboard()
            => Clipboard.ContainsData(ClipboardFormat) && Clipboard.GetData(ClipboardFormat) is string json
                ? JsonConverterEx.DeserializeObject<FieldClipboardData>(json)
                : null;
    }

    /// <summary>
    /// 配置できるフィールドの種類のツールボックス
    /// </summary>
    internal partial class FieldDesignersTool : UserControl
    {
        /// <summary>
        /// フィールドの種類
        /// </summary>
        internal record FieldKindItem(Type Type, string DisplayName);

        public FieldDesignersTool()
        {
            InitializeComponent();
            UpdateTree();
        }

        /// <summary>
        /// ツリーを作り直す
        /// </summary>
        public void UpdateTree()
        {
            _tree.ItemsSource = FieldDesignManager.GetFieldDesigns()
                .Select(type => new FieldKindItem(type, FieldDesignManager.GetDisplayName(type)))
                .ToList();
        }

        /// <summary>
        /// 選択中の種類の新しいフィールドをクリップボードに置く
        /// </summary>
        private void CopySelected()
        {
            if (_tree.SelectedItem is not FieldKindItem item) return;
            var field = (FieldDesignBase)Activator.CreateInstance(item.Type)!;
            field.ApplyDefaultValues(DesignerScope.All);
            new FieldClipboardData { FieldDesign = field }.SetToClipboard();
        }

        private void Copy_Click(object sender, RoutedEventArgs e) => CopySelected();

        private void Tree_MouseDoubleClick(object sender, MouseButtonEventArgs e) => CopySelected();

        /// <summary>
        /// 右クリックした種類を選択する (Copyはその種類を置く)
        /// </summary>
        private void Tree_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (SolutionTreeControl.FindTreeViewItem(e.OriginalSource) is { } item) item.IsSelected = true;
        }

        private void Tree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.C || Keyboard.Modifiers != ModifierKeys.Control) return;
            CopySelected();
            e.Handled = true;
        }
    }
}
