using System;

namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// ドキュメントのUndoマネージャ
    /// </summary>
    public interface IUndoManagerInstance
    {
        /// <summary>
        /// Undoできるか
        /// </summary>
        bool CanUndo { get; }

        /// <summary>
        /// Redoできるか
        /// </summary>
        bool CanRedo { get; }

        /// <summary>
        /// 保存後に変更があるか
        /// </summary>
        bool HasChange { get; set; }

        /// <summary>
        /// 新しい状態を保持する
        /// </summary>
        void Process();

        /// <summary>
        /// 新しい状態を保持する
        /// </summary>
        /// <param name="context">コンテキスト</param>
        void Process(IUndoContext? context);

        /// <summary>
        /// 前のアクションに戻る
        /// </summary>
        void Undo();

        /// <summary>
        /// 元に戻したアクションに進む
        /// </summary>
        void Redo();

        /// <summary>
        /// 一時停止(Disposeで再開)
        /// </summary>
        IDisposable Pause();
    }
}
