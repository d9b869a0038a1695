/*
 * Reads the command line into a key, a comment and a mode, then runs one of two local functions
 * that talk to a license server over HTTP. Activation sends this machine's unique id, the key and
 * the comment, then stores the returned type, expiry date and signature locally. Deactivation
 * sends the id and the installed license, and removes the local license only when the server
 * returns true.
 */
namespace Codeer.LowCode.Blazor.Designer;

public static class ConsoleMain
{
    public static async Task Main(string[] args)
    {
        string licenseKeyString = "";
        string mode = "";
        string comment = "";

        // The loop moves one position at a time, so a flag's value is checked again on the next
        // pass and can itself match a command word. A repeated flag keeps its last value, and a
        // flag in the last position is ignored because no value follows it.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "-k" && (i + 1) < args.Length)
            {
                licenseKeyString = args[i + 1];
            }
            else if (args[i] == "-c" && (i + 1) < args.Length)
            {
                comment = args[i + 1];
            }
            else if (args[i] == "activate")
            {
                mode = "Activate";
            }
            else if (args[i] == "deactivate")
            {
                mode = "Deactivate";
            }
            else if (args[i] == "-h" || args[i] == "--help")
            {
                Console.WriteLine("CodeerLowCode License Registration Tool");
                Console.WriteLine("");
                Console.WriteLine("Commands:");
                Console.WriteLine("  RegisterLicenseCli -k license-file-name [-c comment] activate");
                Console.WriteLine("  RegisterLicenseCli deactivate");
                Console.WriteLine("");
                Console.WriteLine("Arguments:");
                Console.WriteLine("  -k license-key-file-name    Set license key file name. (default: license.key)");
                Console.WriteLine("  -c comment                  Set comment. (default: )");
                return;
            }
        }

        // The last command word seen decides the mode; for example, "activate deactivate" runs
        // Deactivate.
        switch (mode)
        {
            case "Activate":
                await Activate();
                return;
            case "Deactivate":
                await Deactivate();
                return;
            default:
                Console.WriteLine("No mode specified.");
                break;
        }

        // ライセンス認証とライセンスサーバーの通信
        async Task Activate()
        {
            if (String.IsNullOrEmpty(licenseKeyString))
            {
                Console.WriteLine("Missing license key.");
                return;
            }
            try
            {
                var licenseInfo = await new Codeer.LowCode.Blazor.Licensing.LicenseClient(new HttpClient())
                    .Activate(Codeer.LowCode.Blazor.Licensing.LocalLicenseManager.GetUniqueId(), licenseKeyString, comment);

                // Storing happens only after the server call completes; any exception skips it and
                // reaches the catch below.
                Codeer.LowCode.Blazor.Licensing.LocalLicenseManager.StoreLicense(licenseKeyString, licenseInfo.LicenseType, licenseInfo.ExpireDate, licenseInfo.Signature);

                Console.WriteLine("Your license has been activated");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Console.WriteLine("Failed to activate your license");
            }
        }

        async Task Deactivate()
        {
            try
            {
                var uniqueId = Codeer.LowCode.Blazor.Licensing.LocalLicenseManager.GetUniqueId();
                // A false result prints nothing and leaves the local license in place.
                if (await new Codeer.LowCode.Blazor.Licensing.LicenseClient(new HttpClient()).Deactivate(uniqueId, Codeer.LowCode.Blazor.Licensing.LocalLicenseManager.GetInstalledLicense()))
                {
                    Codeer.LowCode.Blazor.Licensing.LocalLicenseManager.RemoveLicense();
                    Console.WriteLine("Your license has been deactivated");
                }
            }
            catch
            {
                // Unlike activation, the exception details are not printed here.
                Console.WriteLine("Failed to deactivate your license");
            }
        }
    }
}
