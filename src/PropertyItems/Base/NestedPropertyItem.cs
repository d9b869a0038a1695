/*
 * Groups the property items of a nested object under one entry; its parent view model is taken
 * from the first child item, so with no children the parent comes out null.
 */
namespace Codeer.LowCode.Blazor.Designer.PropertyItems.Base
{
    /// <summary>
    /// 入れ子のオブジェクトのプロパティ項目群
    /// </summary>
    internal class NestedPropertyItem : PropertyItemBase
    {
        public NestedPropertyItem(IPropertyInfo propertyInfo, List<KeyValuePair<string, List<PropertyItemBase>>> children)
            : base(children.SelectMany(e => e.Value).FirstOrDefault()?.Parent!, propertyInfo)
        {
            Children = children;
        }

        public List<KeyValuePair<string, List<PropertyItemBase>>> Children { get; }
    }
}
