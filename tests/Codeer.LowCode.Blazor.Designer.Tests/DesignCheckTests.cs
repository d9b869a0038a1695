/*
 * Runs DesignChecker over one small project, built once with every cross-reference valid and once
 * with each of them broken, and checks how OutputControlViewModel lists the results. The broken
 * build has one fault of each checked kind: current user module, page frame link, link field
 * search module, button handler, layout field name and script syntax.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.DesignLogic.Check;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;
using Xunit;

namespace Codeer.LowCode.Blazor.Designer.Tests;

public class DesignCheckTests
{
    /// <summary>
    /// 名前の壊れた(brokenがfalseなら正しい)プロジェクト
    /// </summary>
    static DesignData Project(bool broken)
    {
        var data = new DesignData();
        data.AppSettings.CurrentUserModuleDesignName = broken ? "Ghost" : "Customer";
        data.PageFrames.Add(new PageFrameDesign { Name = "Main", Header = new() { Links = [new() { Module = broken ? "Nowhere" : "Order" }] } });
        data.Modules.Add(new ModuleDesign { Name = "Customer", Fields = [new TextFieldDesign { Name = "Name" }] });

        var grid = new GridLayoutDesign();
        grid.Rows[0].Columns[0].Layout = new FieldLayoutDesign(broken ? "Gone" : "Customer");
        data.Modules.Add(new ModuleDesign
        {
            Name = "Order",
            Fields =
            [
                new LinkFieldDesign { Name = "Customer", SearchCondition = new() { ModuleName = broken ? "Missing" : "Customer" }, DisplayField = "Name" },
                new ButtonFieldDesign { Name = "Send", OnClick = broken ? "NoSuchFunction" : "Send" },
            ],
            DetailLayouts = new() { [string.Empty] = new() { Layout = grid } },
        });
        data.Scripts["Order"] = broken ? "void Send() { }\nvar x = ;" : "void Send() { }";
        return data;
    }

    [Fact]
    public void BrokenNamesAreListedInTheOutput()
    {
        var vm = new OutputControlViewModel();
        var changed = new List<string?>();
        // Collects property-change names to check that a reset raises exactly one notification,
        // for Items.
        vm.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        vm.ResetDataCheckInfo(DesignChecker.Check(Project(true)));

        Assert.Equal(["Items"], changed);
        // The expected lines follow the order in which the checker reports them: app settings,
        // page frame, fields, layout, script.
        Assert.Equal(
        [
            "AppSettings | AppSettings.CurrentUserModuleDesignName | Module 'Ghost' does not exist.",
            "PageFrameDesign | Main.Header.Module | Module 'Nowhere' does not exist.",
            "Field | Order.Customer.SearchCondition | Module 'Missing' does not exist.",
            "Field | Order.Send.OnClick | Function 'NoSuchFunction' is not in the script of module 'Order'.",
            "Layout | Order.DetailLayout.Layout.Rows[0].Columns[0].Layout.FieldName | Field 'Gone' is not in module 'Order'.",
            "Script | Order (2, 9) | Invalid expression term ';'",
        ], vm.Items.Select(i => $"{i.CheckerType} | {i.Position} | {i.Detail}"));
    }

    [Fact]
    public void RecheckOfACleanProjectEmptiesTheOutput()
    {
        var vm = new OutputControlViewModel();
        vm.ResetDataCheckInfo(DesignChecker.Check(Project(true)));

        // A second check of the fixed project replaces the earlier results instead of adding to
        // them, so the list ends empty.
        vm.ResetDataCheckInfo(DesignChecker.Check(Project(false)));

        Assert.Empty(vm.Items);
    }
}
