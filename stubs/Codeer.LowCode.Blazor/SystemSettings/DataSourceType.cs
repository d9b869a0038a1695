// Replaces part of the runtime library Codeer.LowCode.Blazor: the kinds of database a data source is.
namespace Codeer.LowCode.Blazor.SystemSettings;

public enum DataSourceType
{
    SQLServer,
    Oracle,
    MySQL,
}
