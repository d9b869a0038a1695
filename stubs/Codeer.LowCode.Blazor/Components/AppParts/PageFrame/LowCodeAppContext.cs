// Replaces part of the runtime library Codeer.LowCode.Blazor: the context a page frame cascades to the app's components.
namespace Codeer.LowCode.Blazor.Components.AppParts.PageFrame;

public class LowCodeAppContext
{
}
