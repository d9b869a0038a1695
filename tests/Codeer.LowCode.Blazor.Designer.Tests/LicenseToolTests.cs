/*
 * Runs the license command-line entry point with given arguments and checks its printed output;
 * activation is refused and leaves no installed license.
 */
using Codeer.LowCode.Blazor.Licensing;
using Xunit;

namespace Codeer.LowCode.Blazor.Designer.Tests;

public class LicenseToolTests
{
    static async Task<string> Run(params string[] args)
    {
        // Console output is redirected to a StringWriter and restored in finally, so a throwing
        // run does not leave later tests writing into it.
        var original = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { await ConsoleMain.Main(args); }
        finally { Console.SetOut(original); }
        return writer.ToString();
    }

    [Fact]
    public async Task HelpPrintsUsage()
    {
        var output = await Run("-h");
        Assert.Contains("RegisterLicenseCli -k license-file-name [-c comment] activate", output);
    }

    [Fact]
    public async Task ActivateIsRefusedAndStoresNothing()
    {
        var output = await Run("-k", "SOMEKEY", "-c", "note", "activate");
        Assert.Contains(LicenseClient.RefusalMessage, output);
        Assert.Contains("Failed to activate your license", output);
        // No license was stored, so reading the installed license throws.
        Assert.Throws<InvalidOperationException>(() => LocalLicenseManager.GetInstalledLicense());
    }

    [Fact]
    public async Task ActivateWithoutKeyAsksForIt()
        => Assert.Equal("Missing license key.", (await Run("activate")).Trim());

    [Fact]
    public async Task DeactivateWithoutLicenseFails()
        => Assert.Equal("Failed to deactivate your license", (await Run("deactivate")).Trim());

    [Fact]
    public async Task NoModeIsReported()
        => Assert.Equal("No mode specified.", (await Run("-k", "SOMEKEY")).Trim());
}
