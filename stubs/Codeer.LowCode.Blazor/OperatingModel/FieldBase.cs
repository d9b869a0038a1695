// Replaces part of the runtime library Codeer.LowCode.Blazor: a field of a module at run time.
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.OperatingModel;

public class FieldBase
{
    public FieldBase(FieldDesignBase design) => Design = design;

    public FieldDesignBase Design { get; }
}
