// Replaces part of the runtime library Codeer.LowCode.Blazor: the field kinds that choose a value among candidates (select, radio group).
namespace Codeer.LowCode.Blazor.Repository.Design;

public class SelectFieldDesign : ValueFieldDesignBase
{
    public List<string> Candidates { get; set; } = [];

    public override string? GetSearchControlTypeFullName() => SearchControlNamespace + "SelectSearchControl";
}

public class RadioGroupFieldDesign : ValueFieldDesignBase
{
    public List<string> Candidates { get; set; } = [];

    public override string? GetSearchControlTypeFullName() => SearchControlNamespace + "RadioGroupSearchControl";
}
