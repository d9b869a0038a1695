namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// Undoの状態に添える情報(変更の場所など)
    /// </summary>
    public interface IUndoContext
    {
    }
}
