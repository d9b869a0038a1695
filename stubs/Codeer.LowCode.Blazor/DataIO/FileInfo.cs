// Replaces part of the runtime library Codeer.LowCode.Blazor: a file kept in a file storage.
namespace Codeer.LowCode.Blazor.DataIO;

public class FileInfo
{
}
