/*
 * Extends the base parameter-and-type description with a parameter direction and an optional
 * default value for the type.
 */
using Codeer.LowCode.Blazor.DataIO.Db;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.Extra
{
    internal class DirectionalParamAndRawDbTypeName : ParamAndRawDbTypeName
    {
        public DbParameterDirection DbParameterDirection { get; set; }
        public object? TypeDefaultValue { get; set; }
    }
}
