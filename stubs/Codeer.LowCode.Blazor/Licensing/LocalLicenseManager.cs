// Replaces part of the runtime library Codeer.LowCode.Blazor: the licence file of this machine and user.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Codeer.LowCode.Blazor.Licensing;

public static class LocalLicenseManager
{
    static string LicenseFilePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
        "Codeer.LowCode.Blazor", "license.json");

    public static string GetUniqueId()
    {
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes($"{Environment.MachineName}/{Environment.UserName}"));
        return Convert.ToHexString(hash);
    }

    public static void StoreLicense(string licenseKey, string licenseType, string expireDate, string signature)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(LicenseFilePath)!);
        var info = new LicenseInfo { LicenseKey = licenseKey, LicenseType = licenseType, ExpireDate = expireDate, Signature = signature };
        File.WriteAllText(LicenseFilePath, JsonSerializer.Serialize(info));
    }

    public static LicenseInfo GetInstalledLicense()
    {
        if (!File.Exists(LicenseFilePath)) throw new InvalidOperationException("No license is installed.");
        return JsonSerializer.Deserialize<LicenseInfo>(File.ReadAllText(LicenseFilePath))
            ?? throw new InvalidOperationException("The license file is broken.");
    }

    public static void RemoveLicense()
    {
        if (File.Exists(LicenseFilePath)) File.Delete(LicenseFilePath);
    }
}
