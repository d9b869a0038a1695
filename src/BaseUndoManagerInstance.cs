using Codeer.LowCode.Blazor.Designer.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// Undoマネージャの本体の抽象
    /// </summary>
    /// <typeparam name="T">Undoコンテキストの型</typeparam>
    internal abstract class BaseUndoManagerInstance<T> : IUndoManagerInstance where T : class
    {
        /// <summary>
        /// Undoスタック
        /// </summary>
        private readonly Stack<T> _undoStack = new();

        /// <summary>
        /// Redoスタック
        /// </summary>
        private readonly Stack<T> _redoStack = [];

        /// <summary>
        /// 初期化されたか
        /// </summary>
        private bool _init = false;

        /// <summary>
        /// デザイナービューモデル
        /// </summary>
        protected DesignerViewModel Designer => DesignerApp.ServiceProvider.GetRequiredService<DesignerViewModel>();

        /// <summary>
        /// メインコントロールマネージャー
        /// </summary>
        protected MainControlManager MainControlManager => DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();

        /// <summary>
        /// Undoできるか
        /// </summary>
        public bool CanUndo => _undoStack.Count > 1;

        /// <summary>
        /// Redoできるか
        /// </summary>
        public bool CanRedo => _redoStack.Count > 0;

        /// <summary>
        /// 変更があるか
        /// </summary>
        /// <remarks>
        /// Undo/Redo操作はmanager.Process()を呼び出していないので、Undo/Redo操作ではHasChangeはtrueにならない。
        /// しかし、Undo/Redoスタック上が変更されているので、それをclearするまではHasChangeはtrueのまま。
        /// </remarks>
        public bool HasChange { get; set; } = false;

        /// <summary>
        /// 一時停止中か
        /// </summary>
        protected bool Paused { get; private set; }

        /// <summary>
        /// 新しい状態を保持する
        /// </summary>
        public void Process()
            => Process(null);

        /// <summary>
        /// 新しい状態を保持する
        /// </summary>
        public void Process(IUndoContext? context)
        {
            if (!_init)
            {
                throw new InvalidOperationException("Call Init() first.");
            }

            if (Paused)
            {
                return;
            }

            _undoStack.Push(CreateContext(context));

            // 戻ることはできるが、やり直しできないように
            // resetではなくclear
            _redoStack.Clear();

            HasChange = true;

            OnProcess();

            MainControlManager.OnUndoProcessed();
        }

        /// <summary>
        /// 前のアクションに戻る
        /// </summary>
        public void Undo()
        {
            if (!_init)
            {
                throw new InvalidOperationException("Call Init() first.");
            }

            if (!CanUndo)
            {
                return;
            }

            var prevContext = _undoStack.Peek();

            _redoStack.Push(_undoStack.Pop());

            UpdateCore(prevContext);

            MainControlManager.OnUndoProcessed();
        }

        /// <summary>
        /// 元に戻したアクションに進む
        /// </summary>
        public void Redo()
        {
            if (!_init)
            {
                throw new InvalidOperationException("Call Init() first.");
            }

            if (!CanRedo)
            {
                return;
            }

            var prevContext = _redoStack.Peek();

            _undoStack.Push(_redoStack.Pop());

            UpdateCore(prevContext);

            MainControlManager.OnUndoProcessed();
        }

        /// <summary>
        /// アクションを取り消し
        /// </summary>
        public void Pop()
        {
            if (!_init)
            {
                throw new InvalidOperationException("Call Init() first.");
            }

            if (_undoStack.Count > 1)
            {
                _undoStack.Pop();
            }
        }

        /// <summary>
        /// 最後の保存状態で復元
        /// </summary>
        public void Revert()
        {
            if (!_init)
            {
                throw new InvalidOperationException("Call Init() first.");
            }

            var revertState = _undoStack.Last();

            _undoStack.Clear();
            _redoStack.Clear();
            _undoStack.Push(revertState);

            HasChange = false;

            UpdateCore();
        }

        /// <summary>
        /// 初期状態で復元
        /// </summary>
        public void Reset()
        {
            if (!_init)
            {
                throw new InvalidOperationException("Call Init() first.");
            }

            _undoStack.Clear();
            _redoStack.Clear();
            _undoStack.Push(CreateContext());

            HasChange = false;

            UpdateCore();
        }

        /// <summary>
        /// 一時停止
        /// </summary>
        public IDisposable Pause()
            => new PauseDisposable(this);

        /// <summary>
        /// 初期状態を保持する
        /// </summary>
        protected void Init()
        {
            _init = true;
            _undoStack.Clear();
            _redoStack.Clear();
            _undoStack.Push(CreateContext());
        }

        /// <summary>
        /// Undoスタックの最新の状態を見る
        /// </summary>
        /// <returns>Undoスタックの最新の状態</returns>
        protected T Peek()
            => _undoStack.Peek();

        /// <summary>
        /// 現在の状態を取得
        /// </summary>
        /// <returns>現在の状態</returns>
        protected T CreateContext()
            => CreateContext(null);

        /// <summary>
        /// 状態を更新
        /// </summary>
        protected void UpdateCore()
            => UpdateCore(null);

        /// <summary>
        /// 現在の状態を取得
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <returns>現在の状態</returns>
        protected abstract T CreateContext(IUndoContext? context);

        /// <summary>
        /// 処理された
        /// </summary>
        protected virtual void OnProcess()
        {
        }

        /// <summary>
        /// 状態を更新
        /// </summary>
        /// <param name="prevContext">前のコンテキスト</param>
        protected abstract void UpdateCore(T? prevContext);

        /// <summary>
        /// ポーズの判定に使うリソースハンドラ
        /// </summary>
        private class PauseDisposable : IDisposable
        {
            /// <summary>
            /// マネージャー
            /// </summary>
            private BaseUndoManagerInstance<T> Manager { get; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="manager"></param>
            public PauseDisposable(BaseUndoManagerInstance<T> manager)
            {
                Manager = manager;
                Manager.Paused = true;
            }

            /// <summary>
            /// Dispose処理
            /// </summary>
            public void Dispose()
            {
                Manager.Paused = false;
            }
        }
    }
}
