namespace Codeer.LowCode.Blazor.Designer.Extensibility
{
    /// <summary>
    /// エディタに付くAIチャットのインターフェイス(プラグインが実装する)
    /// </summary>
    public interface IAIChat
    {
    }
}
