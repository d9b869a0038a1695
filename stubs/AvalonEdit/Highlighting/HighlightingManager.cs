// Stand-in for AvalonEdit's highlighting registry: only the members the designer calls.
// The stand-in editor draws plain text, so it knows no definition.
namespace ICSharpCode.AvalonEdit.Highlighting;

public interface IHighlightingDefinition
{
}

public class HighlightingManager
{
    public static HighlightingManager Instance { get; } = new();

    /// <summary>
    /// 名前の定義 (この代替には無いのでnull)
    /// </summary>
    public IHighlightingDefinition? GetDefinition(string name) => null;
}
