/*
 * Tests saving, reopening and reorganizing a designer project on disk. Each test works in its own
 * temporary folder, creates a project from the Empty project template, edits DesignData through
 * DesignerViewModel, saves, and reopens the project file in a new view model to compare. The drop
 * test points DesignerApp.ServiceProvider at its own view model only for the drop.
 */
using System.Text.Json;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.Models;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Codeer.LowCode.Blazor.Designer.Tests;

/// <summary>
/// DesignerApp.ServiceProviderを差し替えるテストは同じコレクションで順に走らせる
/// </summary>
[Collection("DesignerApp")]
public class ProjectTests : IDisposable
{
    /// <summary>
    /// A unique folder per test instance; xUnit builds a new instance for each test, and Dispose
    /// deletes the folder with everything under it.
    /// </summary>
    readonly string _dir = Path.Combine(Path.GetTempPath(), "designer-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
    }

    /// <summary>
    /// 新規プロジェクトを作って開く (MainWindowの新規作成の流れ)
    /// </summary>
    DesignerViewModel NewProject(string name)
    {
        var folder = Path.Combine(_dir, name);
        new DesignerTemplate("Empty project").Create(folder);
        var vm = new DesignerViewModel();
        // Loads the project file the template created in the folder, as opening an existing
        // project would.
        vm.Load(Path.Combine(folder, DesignDataFileManager.ProjectFileName));
        return vm;
    }

    static DesignerViewModel Open(string projectFilePath)
    {
        var vm = new DesignerViewModel();
        vm.Load(projectFilePath);
        return vm;
    }

    [Fact]
    public void SavedProjectComesBack()
    {
        var vm = NewProject("p");
        var data = vm.DesignData;
        data.Modules.Add(new ModuleDesign { Name = "Customer", Fields = [new LinkFieldDesign { Name = "Company", SearchCondition = new() { ModuleName = "Company" } }] });
        data.ModuleFolders["Customer"] = "Sales/East";
        data.Scripts["Customer"] = "void Send() { }";
        data.PageFrames.Add(new PageFrameDesign { Name = "Main", TopPageModuleDesign = new() { Module = "Customer" } });
        data.AppSettings.CurrentUserModuleDesignName = "Customer";
        // Edits made directly on DesignData already count as unsaved changes; Save clears the
        // flag.
        Assert.True(vm.HasChange);

        vm.Save();

        Assert.False(vm.HasChange);
        // Reading back through a fresh view model shows the values came from disk, not from the
        // object still in memory.
        var loaded = Open(vm.CurrentFilePath).DesignData;
        var link = Assert.IsType<LinkFieldDesign>(Assert.Single(loaded.Modules.Find("Customer")!.Fields));
        Assert.Equal(("Company", "Company"), (link.Name, link.SearchCondition.ModuleName));
        Assert.Equal("Sales/East", loaded.ModuleFolders["Customer"]);
        Assert.Equal("void Send() { }", loaded.Scripts["Customer"]);
        Assert.Equal("Customer", loaded.PageFrames.Find("Main")?.TopPageModuleDesign?.Module);
        Assert.Equal("Customer", loaded.AppSettings.CurrentUserModuleDesignName);
    }

    [Fact]
    public void DroppedModuleIsSavedInItsNewFolderWithItsScript()
    {
        var vm = NewProject("p");
        vm.DesignData.Modules.Add(new ModuleDesign { Name = "Order" });
        vm.DesignData.Scripts["Order"] = "void Send() { }";
        vm.DesignData.Folders.Add("Sales");
        vm.Save();

        // Tree items for the module file and the Sales folder under the modules root, as the
        // solution tree presents them.
        var modulesRoot = ModuleTreeHelper.GetModulesRoot(vm.CurrentFileDirectory);
        var module = new SolutionTreeItemViewModel(SolutionTreeItemType.Module, "Order", Path.Combine(modulesRoot, "Order" + DesignDataFileManager.ModuleExtension))
        {
            ModuleRootPath = modulesRoot,
        };
        var folder = new SolutionTreeItemViewModel(SolutionTreeItemType.Folder, "Sales", Path.Combine(modulesRoot, "Sales"))
        {
            ModuleRootPath = modulesRoot,
            RelativePathToModuleRoot = "Sales",
        };
        var original = DesignerApp.ServiceProvider;
        // The drop is handled with a provider holding only this view model; the original is
        // restored in finally so other tests see it unchanged.
        DesignerApp.ServiceProvider = new ServiceCollection().AddSingleton(vm).BuildServiceProvider();
        try
        {
            Assert.True(new TreeViewDragDropContext().HandleDrop([module], folder));
        }
        finally
        {
            DesignerApp.ServiceProvider = original;
        }
        vm.Save();

        var loaded = Open(vm.CurrentFilePath).DesignData;
        Assert.Equal("Sales", loaded.ModuleFolders["Order"]);
        Assert.Equal("void Send() { }", loaded.Scripts["Order"]);
        // After the second save the module file and its script are both under Sales and nothing is
        // left at the root; paths are sorted and use forward slashes so the check holds on any
        // platform.
        Assert.Equal(["Sales/Order.cs", "Sales/Order.mod.json"],
            Directory.GetFiles(modulesRoot, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(modulesRoot, f).Replace('\\', '/')).Order());
    }

    [Fact]
    public void FolderDropsOnlyOutsideItsOwnSubtree()
    {
        var root = Path.Combine(_dir, DesignDataFileManager.ModulesFolderName);
        SolutionTreeItemViewModel Folder(string path) => new(SolutionTreeItemType.Folder, Path.GetFileName(path), Path.Combine(root, path))
        {
            ModuleRootPath = root,
            RelativePathToModuleRoot = path,
        };
        var b = Folder("B");
        var context = new TreeViewDragDropContext();

        // BC only shares a name prefix with B, so it is outside B's subtree and accepts the drop;
        // B/C is inside B and refuses it.
        Assert.True(context.CanDropAll([b], Folder("BC")));
        Assert.False(context.CanDropAll([b], Folder(Path.Combine("B", "C"))));
    }

    [Fact]
    public void BrokenProjectDoesNotReplaceTheOpenOne()
    {
        var vm = NewProject("p");
        vm.DesignData.Modules.Add(new ModuleDesign { Name = "Order" });
        var broken = Path.Combine(_dir, "broken", DesignDataFileManager.ProjectFileName);
        Directory.CreateDirectory(Path.GetDirectoryName(broken)!);
        File.WriteAllText(broken, "{ not json");
        var opened = vm.CurrentFilePath;

        // Loading fails with a JsonException or a subtype, and the project already open, with its
        // unsaved Order module, stays in place.
        Assert.ThrowsAny<JsonException>(() => vm.Load(broken));

        Assert.Equal(opened, vm.CurrentFilePath);
        Assert.NotNull(vm.DesignData.Modules.Find("Order"));
    }
}
