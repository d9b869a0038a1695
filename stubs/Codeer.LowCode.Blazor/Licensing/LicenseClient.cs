// Stand-in for the client of the licence server (part of the runtime library Codeer.LowCode.Blazor).
// The licence server cannot be had here: every request is refused, and no network call is made.
namespace Codeer.LowCode.Blazor.Licensing;

public class LicenseClient
{
    public const string RefusalMessage = "The license server refused the request.";

    public LicenseClient(HttpClient httpClient) { }

    public Task<LicenseInfo> Activate(string uniqueId, string licenseKey, string comment)
        => Task.FromException<LicenseInfo>(new InvalidOperationException(RefusalMessage));

    public Task<bool> Deactivate(string uniqueId, LicenseInfo installedLicense)
        => Task.FromException<bool>(new InvalidOperationException(RefusalMessage));
}
