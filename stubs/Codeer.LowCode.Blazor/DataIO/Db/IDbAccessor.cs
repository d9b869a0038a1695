// Replaces part of the runtime library Codeer.LowCode.Blazor: access to the data sources, and a query parameter with its raw DB type.
using Codeer.LowCode.Blazor.SystemSettings;

namespace Codeer.LowCode.Blazor.DataIO.Db;

public interface IDbAccessor
{
    DataSourceType GetDataSourceType(string dataSourceName);
}

public class ParamAndRawDbTypeName
{
}
