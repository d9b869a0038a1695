/*
 * Records each value a ReactiveProperty publishes with the active undo manager. Both overloads
 * build one undo context when bound and reuse it for every value, running the optional effect
 * before handing the context over.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.Views.Tabs
{
    internal static class ReactivePropertyExtension
    {
        public static ReactiveProperty<T> BindUndo<T>(this ReactiveProperty<T> source, PropertyItemBase that, Func<Action<T>>? effect = null)
        {
            var context = UndoContextFactory.CreateContext(that);
            source.Subscribe(t =>
            {
                // The factory is called for each value, so a fresh action is fetched every time; a
                // null factory or a null action skips the effect.
                effect?.Invoke()?.Invoke(t);
                DesignerApp.ActiveUndoManager?.Process(context);
            });
            return source;
        }

        public static ReactiveProperty<T> BindUndo<T>(this ReactiveProperty<T> source, string moduleName, ModuleWindowType type, string propertyName, Func<Action<T>>? effect = null)
        {
            var context = ModuleUndoContextFactory.CreateRootContext(moduleName, type, propertyName, string.Empty);
            source.Subscribe(t =>
            {
                effect?.Invoke()?.Invoke(t);
                DesignerApp.ActiveUndoManager?.Process(context);
            });
            return source;
        }
    }
}
