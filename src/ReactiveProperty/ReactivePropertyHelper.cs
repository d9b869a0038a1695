/*
 * Helpers that wire reactive values to model data: a reactive property that reports changes to a
 * callback, and an observable collection whose adds and removes are copied into a backing list.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.ReactiveProperty
{
    public static class ReactivePropertyHelper
    {
        public static Reactive.Bindings.ReactiveProperty<T> Create<T>(T value, Action<T> onChange)
        {
            // RaiseLatestValueOnSubscribe makes onChange run at once with the initial value, then
            // again only on distinct changes.
            var r = new Reactive.Bindings.ReactiveProperty<T>(value, ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
            r.Subscribe(onChange);
            return r;
        }

        public static ObservableCollection<U> Create<T, U>(List<T> value, Func<T, U> getViewModel, Func<U, T> getModel) where T : new()
        {
            var r = new ObservableCollection<U>();
            foreach (var e in value)
            {
                r.Add(getViewModel(e));
            }
            r.CollectionChanged += (sender, e) =>
            {
                // Only Add and Remove reach the list; Add appends at the list's end whatever the
                // insert index. Remove relies on List.Remove equality, so getModel must return an
                // equal object. Replace, Move and Reset are ignored.
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (U i in e.NewItems)
                    {
                        value.Add(getModel(i));
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (U i in e.OldItems)
                    {
                        value.Remove(getModel(i));
                    }
                }
            };
            return r;
        }
    }
}
