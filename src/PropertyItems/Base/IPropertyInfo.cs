/*
 * Abstracts a readable and settable property, so property items can get, set and inspect
 * attributes without depending on reflection's PropertyInfo. ClrPropertyInfo forwards every member
 * to one reflected property. PropertyMapper's multi-selection implementation instead reads from
 * the first selected element and writes to all of them.
 */
using System.Reflection;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems.Base
{
    /// <summary>
    /// 編集対象のプロパティ
    /// </summary>
    internal interface IPropertyInfo
    {
        string Name { get; }
        Type PropertyType { get; }
        object? GetValue(object target);
        void SetValue(object target, object? value);
        TAttr? GetCustomAttribute<TAttr>() where TAttr : Attribute;
    }

    /// <summary>
    /// CLRのプロパティ
    /// </summary>
    internal class ClrPropertyInfo : IPropertyInfo
    {
        private readonly PropertyInfo _info;

        private ClrPropertyInfo(PropertyInfo info) => _info = info;

        public static IPropertyInfo From(PropertyInfo info) => new ClrPropertyInfo(info);

        public string Name => _info.Name;
        public Type PropertyType => _info.PropertyType;
        public object? GetValue(object target) => _info.GetValue(target);
        public void SetValue(object target, object? value) => _info.SetValue(target, value);
        public TAttr? GetCustomAttribute<TAttr>() where TAttr : Attribute => _info.GetCustomAttribute<TAttr>();
    }

    internal static class PropertyInfoExtension
    {
        /// <summary>
        /// Used by PropertyMapper to wrap a reflected property on the single-object path.
        /// </summary>
        public static IPropertyInfo AsPropertyInfo(this PropertyInfo? info) => ClrPropertyInfo.From(info!);
    }
}
