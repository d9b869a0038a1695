/*
 * Defines the property item hierarchy: an untyped base pairs the owning property view model with
 * the edited property. A typed layer exposes the value as a reactive property plus an Effect hook
 * that defaults to doing nothing. A two-type layer serves items whose displayed type differs from
 * the target's. PropertyName and Name are both the property's own name.
 */
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Reactive.Bindings;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems.Base
{
    /// <summary>
    /// プロパティ項目の基底
    /// </summary>
    internal abstract class PropertyItemBase
    {
        protected PropertyItemBase(AbstractPropertyControlViewModel parent, IPropertyInfo propertyInfo)
        {
            Parent = parent;
            PropertyInfo = propertyInfo;
        }

        public AbstractPropertyControlViewModel Parent { get; }

        public IPropertyInfo PropertyInfo { get; }

        /// <summary>
        /// 編集するメンバー名 (エディタのTag、Undoの位置)
        /// </summary>
        public string PropertyName => PropertyInfo.Name;

        /// <summary>
        /// 表示名
        /// </summary>
        public string Name => PropertyInfo.Name;
    }

    /// <summary>
    /// 値を持つプロパティ項目
    /// </summary>
    /// <typeparam name="T">値の型</typeparam>
    internal abstract class PropertyItemBase<T> : PropertyItemBase
    {
        protected PropertyItemBase(AbstractPropertyControlViewModel parent, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
        }

        /// <summary>
        /// Subclasses supply the bound value; T is the displayed type, not necessarily the
        /// target's.
        /// </summary>
        public abstract ReactiveProperty<T> Value { get; }

        /// <summary>
        /// 値の変更時に行う追加の処理
        /// </summary>
        public Action<T> Effect { get; set; } = _ => { };
    }

    /// <summary>
    /// 表示の型と対象の型が異なるプロパティ項目
    /// </summary>
    /// <typeparam name="T">表示の値の型</typeparam>
    /// <typeparam name="U">対象の値の型</typeparam>
    internal abstract class PropertyItemBase<T, U> : PropertyItemBase<T>
    {
        protected PropertyItemBase(AbstractPropertyControlViewModel parent, IPropertyInfo propertyInfo) : base(parent, propertyInfo)
        {
        }
    }
}
