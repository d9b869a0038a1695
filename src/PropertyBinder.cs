using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Reactive.Bindings;
using System.Reactive.Linq;
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Codeer.LowCode.Blazor.Designer
{
    internal static class PropertyBinder
    {
        public static ReactiveProperty<T> ToReactiveProperty<T>(Func<T> getter, Action<T> setter)
        {
            var ret = new ReactiveProperty<T>(getter(), ReactivePropertyMode.DistinctUntilChanged);
            ret.Subscribe(setter);
            return ret;
        }

        /// <summary>
        /// プロパティのBind
        /// </summary>
        /// <typeparam name="T">バインドする値の型</typeparam>
        /// <typeparam name="U">対象値の型</typeparam>
        /// <param name="that">呼び出し元</param>
        /// <param name="target">対象のオブジェクト</param>
        /// <param name="expr">プロパティやフィールドの指定</param>
        /// <returns></returns>
        public static PropertyBinderImpl<T> Bind<T, U>(this PropertyItemBase that, U target, Expression<Func<U, T>> expr)
            => new(that.Parent.ModuleName, that.Parent.MainControlManager, target!, ClrPropertyInfo.From((PropertyInfo)((MemberExpression)expr.Body).Member));

        /// <summary>
        /// プロパティのBind
        /// </summary>
        /// <typeparam name="T">バインドする値の型</typeparam>
        /// <typeparam name="U">対象値の型</typeparam>
        /// <param name="that">呼び出し元</param>
        /// <param name="target">対象のオブジェクト</param>
        /// <param name="propertyInfo">プロパティ情報</param>
        /// <returns></returns>
        public static PropertyBinderImpl<T> Bind<T, U>(this PropertyItemBase<T> that, U target, IPropertyInfo propertyInfo)
            => new(that.Parent.ModuleName, that.Parent.MainControlManager, target!, propertyInfo);

        /// <summary>
        /// プロパティのBind
        /// </summary>
        /// <typeparam name="T">バインドする値の型</typeparam>
        /// <typeparam name="U">対象値の型</typeparam>
        /// <param name="that">呼び出し元</param>
        /// <param name="target">対象のオブジェクト</param>
        /// <param name="propertyInfo">プロパティ情報</param>
        /// <returns></returns>
        public static PropertyBinderImpl<U> Bind<T, U, V>(this PropertyItemBase<T, U> that, V target, IPropertyInfo propertyInfo)
            => new(that.Parent.ModuleName, that.Parent.MainControlManager, target!, propertyInfo);
    }

    /// <summary>
    /// ToReactivePropertyの実装
    /// </summary>
    /// <typeparam name="TSource">バインド値の型</typeparam>
    internal class PropertyBinderImpl<TSource>
    {
        /// <summary>
        /// モジュール名
        /// </summary>
        private readonly string _moduleName;

        /// <summary>
        /// メインコントロールマネージャー
        /// </summary>
        private readonly MainControlManager _mainControlManager;

        /// <summary>
        /// 対象のオブジェクト
        /// </summary>
        private readonly object _theObject;

        /// <summary>
        /// プロパティ情報
        /// </summary>
        private readonly IPropertyInfo _propertyInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="moduleName">モジュール名</param>
        /// <param name="mainControlManager">メインコントロールマネージャー</param>
        /// <param name="theObject">対象のオブジェクト</param>
        /// <param name="propertyInfo">プロパティ情報</param>
        public PropertyBinderImpl(string moduleName, MainControlManager mainControlManager, object theObject, IPropertyInfo propertyInfo)
        {
            _moduleName = moduleName;
            _mainControlManager = mainControlManager;
            _theObject = theObject;
            _propertyInfo = propertyInfo;
        }

        /// <summary>
        /// リアクティブなプロパティに変換
        /// </summary>
        /// <returns>リアクティブなプロパティ</returns>
        public ReactiveProperty<TSource> ToReactiveProperty()
            => ToReactiveProperty(a => a, a => a);

        /// <summary>
        /// リアクティブなプロパティに変換
        /// </summary>
        /// <typeparam name="TTarget">リアクティブなプロパティに変換後の型</typeparam>
        /// <param name="convert">変換方法</param>
        /// <param name="convertBack">変換を元に戻す方法</param>
        /// <returns></returns>
        public ReactiveProperty<TTarget> ToReactiveProperty<TTarget>(Func<TSource, TTarget> convert, Func<TTarget, TSource> convertBack)
        {
            var ret = new ReactiveProperty<TTarget>(convert((TSource)_propertyInfo.GetValue(_theObject)), ReactivePropertyMode.DistinctUntilChanged);

            ret.Select(convertBack).Subscribe(newValue =>
            {
                _propertyInfo.SetValue(_theObject, newValue);
                _mainControlManager.UpdateState(_moduleName);
                _mainControlManager.ToolBox?.UpdateTree();
                _mainControlManager.SolutionTree?.Reload();
            });

            return ret;
        }
    }
}
