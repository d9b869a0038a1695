/*
 * Keeps undo snapshots of one page frame, found by name in the designer's design data. Each
 * snapshot is a JSON clone, so later edits to the live frame do not change it. Undoing copies the
 * writable properties of the stored snapshot onto the existing frame object instead of replacing
 * it. It then clears the property pane and raises OnExecute. OnProcess redraws the frame after
 * each recorded change.
 */
using Codeer.LowCode.Blazor.Json;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    /// <summary>
    /// ページフレームのUndoマネージャ
    /// </summary>
    internal class PageFrameUndoManager : BaseUndoManagerInstance<PageFrameDesign>
    {
        /// <summary>
        /// This is the lookup key for both snapshots and restores; ChangeFrameName replaces it so a
        /// renamed frame is still found.
        /// </summary>
        private string _frameName;

        public event EventHandler? OnExecute;

        public PageFrameUndoManager(string frameName)
        {
            _frameName = frameName;
            Init();
        }

        /// <summary>
        /// A missing frame yields a snapshot of a new empty PageFrameDesign rather than null.
        /// </summary>
        protected override PageFrameDesign CreateContext(IUndoContext? context)
            => JsonConverterEx.JsonClone(Designer.DesignData.PageFrames.Find(_frameName) ?? new PageFrameDesign());

        protected override void UpdateCore(PageFrameDesign? prevContext)
        {
            var current = Designer.DesignData.PageFrames.Find(_frameName);
            // If the frame no longer exists, nothing is restored and OnExecute is not raised.
            if (current == null) return;

            // 編集中のオブジェクトを差し替えずに中身を戻す
            var prev = JsonConverterEx.JsonClone(Peek());
            // The peeked snapshot is cloned again so the live frame never shares objects with the
            // stored one. Only properties with a setter are copied.
            foreach (var info in current.GetType().GetProperties().Where(e => e.CanWrite))
            {
                info.SetValue(current, info.GetValue(prev));
            }
            // 戻したページは別のオブジェクトなので、プロパティの選択を外す
            MainControlManager.Property?.Clear();
            OnExecute?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// プロパティでの変更もデザイナーに映す
        /// </summary>
        protected override void OnProcess() => MainControlManager.UpdatePageFrame(_frameName);

        public void ChangeFrameName(string newName) => _frameName = newName;
    }
}
