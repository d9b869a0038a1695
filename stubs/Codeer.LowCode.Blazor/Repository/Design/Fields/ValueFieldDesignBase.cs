// Replaces part of the runtime library Codeer.LowCode.Blazor: the base of the fields that hold a value stored in a column.
namespace Codeer.LowCode.Blazor.Repository.Design;

public abstract class ValueFieldDesignBase : FieldDesignBase
{
    public string DbColumn { get; set; } = string.Empty;
    public bool IsRequired { get; set; }

    public override IEnumerable<string> GetSearchVariables() => [$"{Name}.Value"];
}
