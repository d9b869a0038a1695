namespace Codeer.LowCode.Blazor.Designer.Extensibility
{
    /// <summary>
    /// AIチャットを使うエディタを表すインターフェイス
    /// </summary>
    public interface IAIUser
    {
    }
}
