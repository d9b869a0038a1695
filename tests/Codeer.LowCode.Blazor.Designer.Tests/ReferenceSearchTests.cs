/*
 * Runs the module reference searcher over a small design project in which the module Company is
 * referenced from app settings, page frames, fields of another module and that module's script. It
 * then checks the exact list and order of hits. Every hit is shown as its location and its detail.
 * Names that match nothing, including a blank name, give no hits.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.Repository.Design;
using Xunit;

namespace Codeer.LowCode.Blazor.Designer.Tests;

public class ReferenceSearchTests
{
    /// <summary>
    /// Builds the project afresh for each test. Company is referenced, or deliberately not
    /// referenced, from every kind of place the searcher covers.
    /// </summary>
    static DesignData Project()
    {
        var data = new DesignData();
        data.AppSettings.CurrentUserModuleDesignName = "Company";
        data.AppSettings.AppAccessConditions.ModuleName = "Company";

        // Each call makes a page design pointing at the given module. Only pages naming Company
        // are expected as hits, so the Order link in the header is skipped.
        ModulePageDesign Page(string module) => new() { Module = module };
        data.PageFrames.Add(new PageFrameDesign
        {
            Name = "Main",
            TopPageModuleDesign = Page("Company"),
            Header = new() { Links = [Page("Order"), Page("Company")] },
            Left = new() { Links = [Page("Company")] },
            Right = new() { Links = [Page("Company")] },
            OtherPageModuleDesigns = [Page("Company")],
        });
        // The Sub frame links only Order, and no Sub entry appears in the expected results.
        data.PageFrames.Add(new PageFrameDesign { Name = "Sub", TopPageModuleDesign = Page("Order") });

        data.Modules.Add(new ModuleDesign { Name = "Company" });
        // Customer and Branches search Company and are hits. Buyer searches Order and is not a
        // hit. The text field named Customer.Name is also listed in the expected results under its
        // own name.
        data.Modules.Add(new ModuleDesign
        {
            Name = "Order",
            Fields =
            [
                new LinkFieldDesign { Name = "Customer", SearchCondition = new() { ModuleName = "Company" } },
                new TextFieldDesign { Name = "Customer.Name" },
                new ListFieldDesign { Name = "Branches", SearchCondition = new() { ModuleName = "Company" } },
                new LinkFieldDesign { Name = "Buyer", SearchCondition = new() { ModuleName = "Order" } },
            ],
        });
        // システムのモジュールとそのスクリプトは探さない
        data.Modules.Add(new ModuleDesign { Name = "$List", Fields = [new ListFieldDesign { Name = "List", SearchCondition = new() { ModuleName = "Company" } }] });
        // The system module $List and its script both mention Company, yet neither appears in the
        // expected results.
        data.Scripts["$List"] = "var c = new Company();";
        // Four lines mention Company. The last one has Company only inside a string literal and a
        // comment, and it produces no hit.
        data.Scripts["Order"] = """
            var c = new Company();
            Company Find(Company key) => key;
            var all = new List<Company>();
            var text = "Company"; // Company
            """;
        // An empty script for the searched module itself must add nothing.
        data.Scripts["Company"] = string.Empty;
        return data;
    }

    [Fact]
    public void FindsSettingsPageFramesFieldsAndScripts()
    {
        var results = new ModuleReferenceSearcher(Project()).FindModuleReferences("Company");

        // The expected order is app settings, then page frames section by section, then module
        // fields, then script hits. Script positions are one-based line and column of the name.
        // For example, in "var c = new Company();" the C sits at index 12, which gives (1, 13),
        // and the detail shows the enclosing expression or declaration.
        Assert.Equal(
        [
            "AppSettings | AppSettings.CurrentUserModuleDesignName",
            "AppSettings | AppSettings.AppAccessConditions",
            "Main (Top) | Main.Top",
            "Main (Header) | Main.Header",
            "Main (Left) | Main.Left",
            "Main (Right) | Main.Right",
            "Main (Other) | Main.Other",
            "Order.Customer | Order.Customer.SearchCondition.ModuleName",
            "Order.Customer.Name | Order.Customer.Name",
            "Order.Branches | Order.Branches.SearchCondition.ModuleName",
            "Order.cs : (1, 13) | new Company()",
            "Order.cs : (2, 1) | Company Find(Company key)",
            "Order.cs : (2, 14) | Company key",
            "Order.cs : (3, 20) | new List<Company>()",
        ], results.Select(r => $"{r.DisplayLocation} | {r.DisplayDetail}"));
    }

    /// <summary>
    /// An unknown name and a whitespace-only name both give an empty result rather than an error.
    /// </summary>
    [Theory]
    [InlineData("Nobody")]
    [InlineData(" ")]
    public void UnknownModuleHasNoReference(string name)
        => Assert.Empty(new ModuleReferenceSearcher(Project()).FindModuleReferences(name));
}
