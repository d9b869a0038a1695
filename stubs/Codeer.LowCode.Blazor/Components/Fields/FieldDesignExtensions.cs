// Replaces part of the runtime library Codeer.LowCode.Blazor: which component presents a field design, and its parameters.
using Codeer.LowCode.Blazor.OperatingModel;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Components.Fields;

public static class FieldDesignExtensions
{
    public static Type GetPresenterType(this FieldDesignBase design) => typeof(FieldComponent);

    public static Type GetSearchPresenterType(this FieldDesignBase design) => typeof(SearchFieldComponent);

    /// <summary>
    /// 表示コンポーネント(GetPresenterType/GetSearchPresenterType)に渡すパラメータ
    /// </summary>
    public static IDictionary<string, object> BindModule(this FieldDesignBase design, FieldBase data)
        => new Dictionary<string, object> { [nameof(FieldComponent.Field)] = data };
}
