// Replaces part of the runtime library Codeer.LowCode.Blazor: the licence data kept on this machine.
namespace Codeer.LowCode.Blazor.Licensing;

public class LicenseInfo
{
    public string LicenseKey { get; set; } = string.Empty;
    public string LicenseType { get; set; } = string.Empty;
    public string ExpireDate { get; set; } = string.Empty;
    public string Signature { get; set; } = string.Empty;
}
