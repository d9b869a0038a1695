/*
 * Turns an object's public settable properties into the property items shown in the property pane.
 * GeneratePropertiesUnsafe filters properties by designer scope, orders them by how deep their
 * declaring type sits, and asks Create for an item per property, dropping any property Create
 * cannot handle. Create tries an exact type match in Factories first, then enums, then strings and
 * string lists by attribute and name, and it recurses into ThicknessDesign values to build nested
 * items. For a multi-selection, MultiPropertyInfo reads from the first element and writes to all
 * of them.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;
using Codeer.LowCode.Blazor.Repository.Match;
using System.Reflection;

namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// 対象のプロパティからプロパティ項目を作る
    /// </summary>
    internal static class PropertyMapper
    {
        /// <summary>
        /// Builds one item for a target object and one of its properties.
        /// </summary>
        private delegate PropertyItemBase Factory(AbstractPropertyControlViewModel parent, object target, IPropertyInfo info);

        /// <summary>
        /// 型ごとの項目 (文字列とList&lt;string&gt;は属性と名前で決める)
        /// </summary>
        private static readonly Dictionary<Type, Factory> Factories = new()
        {
            [typeof(bool)] = (p, t, i) => new BooleanPropertyItem(p, t, i),
            [typeof(bool?)] = (p, t, i) => new NullableBooleanPropertyItem(p, t, i),
            [typeof(int)] = (p, t, i) => new IntegerPropertyItem(p, t, i),
            [typeof(int?)] = (p, t, i) => new NullableIntegerPropertyItem(p, t, i),
            [typeof(long)] = (p, t, i) => new LongPropertyItem(p, t, i),
            [typeof(double)] = (p, t, i) => new DoublePropertyItem(p, t, i),
            [typeof(double?)] = (p, t, i) => new NullableDoublePropertyItem(p, t, i),
            [typeof(decimal)] = (p, t, i) => new DecimalPropertyItem(p, t, i),
            [typeof(decimal?)] = (p, t, i) => new NullableDecimalPropertyItem(p, t, i),
            [typeof(BorderStyleDesign)] = (p, t, i) => new BorderStylePropertyItem(p, t, i),
        };

        /// <summary>
        /// 対象の公開プロパティのうち範囲に合うものの項目を、対象の型名の分類にまとめて作る。
        /// 対象がMultiFieldItemなら、全要素に共通するプロパティを全要素へ書き込む項目にする。
        /// </summary>
        public static List<KeyValuePair<string, List<PropertyItemBase>>> GeneratePropertiesUnsafe(AbstractPropertyControlViewModel parent, object target, DesignerScope scope = default)
        {
            // A MultiFieldItem stands for its ActualItems; any other target is treated as a
            // one-element selection.
            var multi = target as MultiFieldItem;
            var items = multi?.ActualItems.ToArray() ?? [target];
            // The first element's type decides which properties are listed and names the single
            // category that is returned.
            var type = items[0].GetType();
            // Keeps readable, publicly settable, non-indexer properties within the scope. For a
            // multi-selection, Name is excluded, and a property is kept only if every element has
            // one with the same name and type; a property found on two of three selected fields is
            // dropped. Sorting puts base-class properties before derived ones, and ties keep the
            // order GetProperties returned.
            var list = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.SetMethod?.IsPublic == true && p.GetIndexParameters().Length == 0 && FitsScope(p, scope))
                .Where(p => multi == null || (p.Name != nameof(FieldDesignBase.Name) && items.All(e => e.GetType().GetProperty(p.Name)?.PropertyType == p.PropertyType)))
                .OrderBy(p => Depth(p.DeclaringType))
                .Select(p => Create(parent, target, multi == null ? p.AsPropertyInfo() : new MultiPropertyInfo(p), scope))
                .OfType<PropertyItemBase>()
                .ToList();
            // Always exactly one category, named after the first element's type.
            return [KeyValuePair.Create(type.Name, list)];
        }

        private static PropertyItemBase? Create(AbstractPropertyControlViewModel parent, object target, IPropertyInfo info, DesignerScope scope)
        {
            var type = info.PropertyType;
            var name = info.Name;
            // Strings and string lists marked with ModuleMemberAttribute are treated as references
            // to the module's fields or variables.
            var moduleMember = info.GetCustomAttribute<ModuleMemberAttribute>() != null;
            // An exact type match wins first, so bool? reaches its nullable boolean item and never
            // the enum check below.
            if (Factories.TryGetValue(type, out var factory)) return factory(parent, target, info);
            // Plain and nullable enums both use the nullable enum item.
            if ((Nullable.GetUnderlyingType(type) ?? type).IsEnum) return new NullableEnumPropertyItem(parent, target, info);
            if (type == typeof(string))
            {
                // Example: a module-member string named SortVariable gets a variable item, while
                // one without the Variable suffix gets a field item.
                if (moduleMember) return name.EndsWith("Variable") ? new VariablePropertyItem(parent, target, info) : new FieldPropertyItem(parent, target, info);
                if (name == nameof(FieldLayoutDesign.FieldName)) return new FieldPropertyItem(parent, target, info);
                // Checked after the module-member and FieldName rules, so a module-member string
                // whose name ends in Color still becomes a field or variable item.
                if (name.EndsWith("Color")) return new NullableColorPropertyItem(parent, target, info);
                if (name == nameof(PageLink.Module)) return new ModulePropertyItem(parent, target, info);
                return new StringPropertyItem(parent, target, info);
            }
            if (type == typeof(List<string>))
            {
                if (moduleMember) return name.EndsWith("Variables") ? new VariableListPropertyItem(parent, target, info) : new FieldListPropertyItem(parent, target, info);
                return new StringListPropertyItem(parent, target, info);
            }
            // For a multi-selection, each element's thickness is gathered into a new
            // MultiFieldItem, so the nested items edit all of them; a null value produces no item.
            if (type == typeof(ThicknessDesign))
            {
                var value = target is MultiFieldItem m ? ToMulti(parent, m.ActualItems.Select(e => e.GetType().GetProperty(name)!.GetValue(e))) : info.GetValue(target);
                return value == null ? null : new NestedPropertyItem(info, GeneratePropertiesUnsafe(parent, value, scope));
            }
            // 条件は対象のオブジェクトをその場で書き換えるので、複数選択では扱わない
            if (target is MultiFieldItem) return null;
            // Search conditions and module match conditions get their own editors; any other
            // property type is not shown.
            if (type == typeof(SearchCondition)) return new SearchConditionsPropertyItem(parent, target, info);
            if (type == typeof(ModuleMatchCondition)) return new ModuleMatchConditionPropertyItem(parent, target, info, null!);
            return null;
        }

        private static MultiFieldItem ToMulti(AbstractPropertyControlViewModel parent, IEnumerable<object?> values)
        {
            // The new multi-selection shares the parent's MainControlManager.
            var multi = new MultiFieldItem(parent.MainControlManager);
            multi.AddRange(values.OfType<object>().ToArray());
            return multi;
        }

        private static bool FitsScope(PropertyInfo p, DesignerScope scope)
        {
            // A property without DesignerAttribute shows on every screen; otherwise it shows when
            // its scope is All or shares a flag with the requested scope. With the default
            // requested scope of zero, only unmarked or All-scoped properties pass.
            var s = p.GetCustomAttribute<DesignerAttribute>()?.Scope ?? DesignerScope.All;
            return s == DesignerScope.All || (s & scope) != 0;
        }

        /// <summary>
        /// Counts the type and all its base types; a class deriving directly from object has depth
        /// 2.
        /// </summary>
        private static int Depth(Type? type) => type == null ? 0 : 1 + Depth(type.BaseType);

        /// <summary>
        /// 複数選択の全要素のプロパティ (読むのは先頭)
        /// </summary>
        internal class MultiPropertyInfo(PropertyInfo first) : IPropertyInfo
        {
            /// <summary>
            /// Name, type and attributes come from the first element's property, which the filter
            /// in GeneratePropertiesUnsafe has already matched by name and type on every element.
            /// </summary>
            public string Name => first.Name;
            public Type PropertyType => first.PropertyType;
            /// <summary>
            /// Only the first element is read, so a mixed selection shows the first element's
            /// value.
            /// </summary>
            public object? GetValue(object target) => first.GetValue(((MultiFieldItem)target).ActualItems.First());
            public TAttr? GetCustomAttribute<TAttr>() where TAttr : Attribute => first.GetCustomAttribute<TAttr>();

            public void SetValue(object target, object? value)
            {
                // The old value is read from the first element before any write and becomes the
                // baseline for detecting which border sides changed.
                var before = GetValue(target);
                foreach (var item in ((MultiFieldItem)target).ActualItems)
                {
                    // The property is looked up on each element, because the elements may be
                    // different types that each declare it.
                    var property = item.GetType().GetProperty(Name)!;
                    // Non-border values overwrite every element; border values go through
                    // ChangedSides, so each element keeps the sides that were not edited.
                    property.SetValue(item, value is BorderStyleDesign border ? ChangedSides(property.GetValue(item) as BorderStyleDesign, before as BorderStyleDesign, border) : value);
                }
            }

            /// <summary>
            /// 枠線は先頭の要素から変わった辺だけを、各要素の枠線の写しに書く
            /// </summary>
            private static BorderStyleDesign ChangedSides(BorderStyleDesign? own, BorderStyleDesign? before, BorderStyleDesign value)
            {
                // Starts from a copy of the element's own border, or of the new value when it has
                // none; with no baseline that copy is returned as is.
                var result = new BorderStyleDesign(own ?? value);
                if (before == null) return result;
                // Compares every writable property, colors included. Example: the first element
                // has Left=1 and the new value has Left=2 with everything else equal, so every
                // element gets Left=2 and keeps its own Top, Right and Bottom.
                foreach (var side in typeof(BorderStyleDesign).GetProperties().Where(p => p.CanWrite && !Equals(p.GetValue(before), p.GetValue(value))))
                {
                    side.SetValue(result, side.GetValue(value));
                }
                return result;
            }
        }
    }
}
