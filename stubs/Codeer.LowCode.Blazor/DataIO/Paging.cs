// Replaces part of the runtime library Codeer.LowCode.Blazor: one page of a search result.
namespace Codeer.LowCode.Blazor.DataIO;

public class Paging<T>
{
    public List<T> Items { get; set; } = [];
    public int PageIndex { get; set; }
    public int PageCount { get; set; }
}
