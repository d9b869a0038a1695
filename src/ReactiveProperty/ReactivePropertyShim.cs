namespace Codeer.LowCode.Blazor.Designer.ReactiveProperty
{
    /// <summary>
    /// 値を作る関数から作るReactiveProperty
    /// </summary>
    internal class ReactivePropertyShim<T> : Reactive.Bindings.ReactiveProperty<T>
    {
        public ReactivePropertyShim(Func<T> factory) : base(factory())
        {
        }
    }
}
