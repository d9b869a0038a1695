// Replaces part of the runtime library Codeer.LowCode.Blazor: one page of a search result.
namespace Codeer.LowCode.Blazor.DataIO;

public class Paging<T>
{
}
