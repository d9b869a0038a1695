// Replaces part of the runtime library Codeer.LowCode.Blazor: the field kinds that hold one value (id, text, number, date, date-time, boolean).
namespace Codeer.LowCode.Blazor.Repository.Design;

public class IdFieldDesign : ValueFieldDesignBase
{
    public override string? GetSearchControlTypeFullName() => SearchControlNamespace + "IdSearchControl";
}

/// <summary>
/// 文字列 (検索は値の入力欄)
/// </summary>
public class TextFieldDesign : ValueFieldDesignBase
{
    public override string? GetSearchControlTypeFullName() => SearchControlNamespace + "IdSearchControl";
}

public class NumberFieldDesign : ValueFieldDesignBase
{
    /// <summary>
    /// 検索を範囲でなく一致の1値で行う
    /// </summary>
    [Designer(Scope = DesignerScope.SearchParts)]
    public bool IsSimpleSearchParameter { get; set; }

    public override string? GetSearchControlTypeFullName() => SearchControlNamespace + "NumberSearchControl";
}

public class DateFieldDesign : ValueFieldDesignBase
{
    [Designer(Scope = DesignerScope.SearchParts)]
    public bool IsSimpleSearchParameter { get; set; }

    public override string? GetSearchControlTypeFullName() => SearchControlNamespace + "DateSearchControl";
}

public class DateTimeFieldDesign : ValueFieldDesignBase
{
    [Designer(Scope = DesignerScope.SearchParts)]
    public bool IsSimpleSearchParameter { get; set; }

    public override string? GetSearchControlTypeFullName() => SearchControlNamespace + "DateTimeSearchControl";
}

public class BooleanFieldDesign : ValueFieldDesignBase
{
    public override string? GetSearchControlTypeFullName() => SearchControlNamespace + "BooleanSearchControl";
}
