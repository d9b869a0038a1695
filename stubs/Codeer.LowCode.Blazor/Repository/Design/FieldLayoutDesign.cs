// Replaces part of the runtime library Codeer.LowCode.Blazor: the placing of a field in a layout.
namespace Codeer.LowCode.Blazor.Repository.Design;

public class FieldLayoutDesign : LayoutDesignBase
{
    public FieldLayoutDesign() { }

    public FieldLayoutDesign(string fieldName) => FieldName = fieldName;

    public string FieldName { get; set; } = string.Empty;
    public bool IsViewOnly { get; set; }
}
