/*
 * Property editor items for number and string properties. Each class closes
 * PrimitivePropertyItemBase over one value type and passes the parent, the source object and the
 * property info to it unchanged. No class adds any behaviour of its own, so binding and editing
 * come entirely from the base class.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems
{
    /// <summary>
    /// Holds 32-bit integers.
    /// </summary>
    class IntPropertyItem : PrimitivePropertyItemBase<int>
    {
        public IntPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo)
            : base(parent, sourceObject, propertyInfo)
        {
        }
    }

    /// <summary>
    /// Holds 64-bit integers, for values beyond the range of int.
    /// </summary>
    class LongPropertyItem : PrimitivePropertyItemBase<long>
    {
        public LongPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo)
            : base(parent, sourceObject, propertyInfo)
        {
        }
    }

    /// <summary>
    /// Holds binary floating-point values.
    /// </summary>
    class DoublePropertyItem : PrimitivePropertyItemBase<double>
    {
        public DoublePropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo)
            : base(parent, sourceObject, propertyInfo)
        {
        }
    }

    /// <summary>
    /// Holds decimal values, which keep base-10 fractions exact.
    /// </summary>
    class DecimalPropertyItem : PrimitivePropertyItemBase<decimal>
    {
        public DecimalPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo)
            : base(parent, sourceObject, propertyInfo)
        {
        }
    }

    /// <summary>
    /// The nullable variants close the base over int?, double? and decimal?, so the bound value can
    /// be null as well as a number.
    /// </summary>
    class NullableIntPropertyItem : PrimitivePropertyItemBase<int?>
    {
        public NullableIntPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo)
            : base(parent, sourceObject, propertyInfo)
        {
        }
    }

    class NullableDoublePropertyItem : PrimitivePropertyItemBase<double?>
    {
        public NullableDoublePropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo)
            : base(parent, sourceObject, propertyInfo)
        {
        }
    }

    class NullableDecimalPropertyItem : PrimitivePropertyItemBase<decimal?>
    {
        public NullableDecimalPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo)
            : base(parent, sourceObject, propertyInfo)
        {
        }
    }

    /// <summary>
    /// Closes the base over plain string, since a reference type can already hold null without a
    /// Nullable wrapper.
    /// </summary>
    class NullableStringPropertyItem : PrimitivePropertyItemBase<string>
    {
        public NullableStringPropertyItem(AbstractPropertyControlViewModel parent, object sourceObject, IPropertyInfo propertyInfo)
            : base(parent, sourceObject, propertyInfo)
        {
        }
    }
}
