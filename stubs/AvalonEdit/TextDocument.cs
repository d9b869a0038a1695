// Stand-in for AvalonEdit's TextDocument: only the members the designer calls; it is the text of its TextEditor.
namespace ICSharpCode.AvalonEdit.Document;

public class TextDocument
{
    readonly TextEditor _editor;

    internal TextDocument(TextEditor editor) => _editor = editor;

    /// <summary>
    /// 行と列(1始まり)から先頭からの文字数を求める (範囲外は行末・文末に寄せる)
    /// </summary>
    public int GetOffset(int line, int column)
    {
        var text = _editor.Text;
        var offset = 0;
        for (var i = 1; i < line; i++)
        {
            var newLine = text.IndexOf('\n', offset);
            if (newLine < 0) return text.Length;
            offset = newLine + 1;
        }
        var end = text.IndexOf('\n', offset);
        if (end < 0) end = text.Length;
        else if (end > offset && text[end - 1] == '\r') end--;
        return Math.Min(offset + Math.Max(column - 1, 0), end);
    }
}
