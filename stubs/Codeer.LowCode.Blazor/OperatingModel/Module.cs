// Replaces part of the runtime library Codeer.LowCode.Blazor: a module at run time, made from its design.
using System.Runtime.CompilerServices;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.OperatingModel;

public class Module
{
    readonly ModuleDesign _design;
    readonly ConditionalWeakTable<FieldDesignBase, FieldBase> _fields = new();

    public Module(ModuleDesign design) => _design = design;

    /// <summary>
    /// フィールドを名前で取得 (デザインに無ければnull)
    /// </summary>
    public FieldBase? GetField(string fieldName)
    {
        var design = _design.Fields.FirstOrDefault(f => f.Name == fieldName);
        return design is null ? null : _fields.GetValue(design, d => new FieldBase(d));
    }
}
