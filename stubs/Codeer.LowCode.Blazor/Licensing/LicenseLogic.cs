// Replaces part of the runtime library Codeer.LowCode.Blazor: the offline activation and deactivation texts.
// No answer of the licence server can be verified here, so every activation answer is refused.
using System.Text;
using System.Text.Json;

namespace Codeer.LowCode.Blazor.Licensing;

public static class LicenseLogic
{
    public static string CreateActivationRequestString(string uniqueId, string licenseKey, string comment)
        => Encode(new { Request = "Activate", UniqueId = uniqueId, LicenseKey = licenseKey, Comment = comment });

    public static string CreateDeactivationRequestString(string uniqueId, LicenseInfo installedLicense)
        => Encode(new { Request = "Deactivate", UniqueId = uniqueId, installedLicense.LicenseKey, installedLicense.Signature });

    public static LicenseInfo CheckActivateResultString(string uniqueId, string activateResult)
        => throw new InvalidOperationException("The activation data could not be verified.");

    // The signature of an installed licence cannot be verified here either: no licence is valid.
    public static bool IsValidLicense(string uniqueId, LicenseInfo installedLicense) => false;

    static string Encode(object request)
        => Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(request)));
}
