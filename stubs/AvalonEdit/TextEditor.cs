// Stand-in for AvalonEdit's TextEditor: only the members the designer calls, on a plain TextBox
// (no syntax highlighting, no line numbers). Text, Select(start, length), Focus() and the TextChanged event are the TextBox's.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit;

public class TextEditor : TextBox
{
    public TextEditor()
    {
        Document = new TextDocument(this);
        AcceptsReturn = true;
        AcceptsTab = true;
        TextWrapping = TextWrapping.NoWrap;
        HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
        VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        FontFamily = new FontFamily("Consolas");
    }

    public TextDocument Document { get; }

    /// <summary>
    /// キャレットの位置 (先頭からの文字数)
    /// </summary>
    public int CaretOffset
    {
        get => CaretIndex;
        set => CaretIndex = value;
    }

    /// <summary>
    /// 指定行(1始まり)が見えるようにスクロールする
    /// </summary>
    public void ScrollTo(int line, int column)
    {
        // LineCountはレイアウト前には-1
        if (line >= 1 && line <= LineCount) ScrollToLine(line - 1);
    }
}
