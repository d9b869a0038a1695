/*
 * Decides whether selected solution-tree items may be dragged and dropped onto a target item, and
 * performs the move on disk. CanDragAll gates the start of a drag, CanDropAll checks every source
 * against the target through CanDropOne, and HandleDrop repeats that check before moving folders
 * and modules into the target's path under its module root.
 */
using System.IO;
using Codeer.LowCode.Blazor.Designer.Views.Panes;

namespace Codeer.LowCode.Blazor.Designer.ViewModels;

public class TreeViewDragDropContext
{
    /// <summary>
    /// Only folders and modules can be dragged; a null list or any null entry refuses the drag,
    /// while an empty list returns true.
    /// </summary>
    internal bool CanDragAll(IList<SolutionTreeItemViewModel?>? itemVmsFrom)
    {
        if (itemVmsFrom is null)
        {
            return false;
        }

        foreach (var itemVmFrom in itemVmsFrom)
        {
            if (itemVmFrom is null)
            {
                return false;
            }

            if (itemVmFrom.TreeViewItemType is not SolutionTreeItemType.Folder and not SolutionTreeItemType.Module)
            {
                return false;
            }
        }

        return true;
    }

    private bool CanDropOne(SolutionTreeItemViewModel? itemVmFrom, SolutionTreeItemViewModel itemVmTo)
    {
        if (itemVmTo is null || itemVmFrom is null)
        {
            return false;
        }

        // Scripts and the module root are valid targets even though they cannot be dragged.
        if (itemVmTo.TreeViewItemType is not (SolutionTreeItemType.Folder or SolutionTreeItemType.ModuleRoot or
            SolutionTreeItemType.Module or SolutionTreeItemType.Script))
        {
            return false;
        }

        if (itemVmTo == itemVmFrom)
        {
            return false;
        }

        // Matching relative paths, compared case-insensitively, mean the source would land on
        // itself.
        if (itemVmTo.RelativePathToModuleRoot.Equals(itemVmFrom.RelativePathToModuleRoot,
            StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // If it is a folder, it will not be dropped into a folder that is in a lower hierarchy
        if (itemVmFrom.TreeViewItemType == SolutionTreeItemType.Folder && (itemVmTo.RelativePathToModuleRoot + Path.DirectorySeparatorChar)
            .StartsWith(itemVmFrom.RelativePathToModuleRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
        {
            // The trailing separator keeps sibling prefixes apart: from "A" to "A\B" gives "A\B\",
            // which starts with "A\" and is refused, while "AB\" is allowed.
            return false;
        }

        // It does not drop in the current folder
        if (itemVmFrom.TreeViewItemType == SolutionTreeItemType.Folder && Path.GetDirectoryName(itemVmFrom.FullPath)!
            .Equals(itemVmTo.FullPath, StringComparison.OrdinalIgnoreCase))
        {
            // A folder whose parent directory already is the target would not move.
            return false;
        }

        return true;
    }

    internal bool CanDropAll(IList<SolutionTreeItemViewModel?>? itemVmsFrom, SolutionTreeItemViewModel? itemVmTo)
    {
        if (itemVmsFrom is null || itemVmTo is null)
        {
            return false;
        }

        // An empty selection is refused here, unlike in CanDragAll.
        if (!itemVmsFrom.Any())
        {
            return false;
        }

        return itemVmsFrom.All(from => CanDropOne(from, itemVmTo));
    }

    internal bool HandleDrop(IList<SolutionTreeItemViewModel?>? itemVmsFrom, SolutionTreeItemViewModel? itemVmTo)
    {
        if (!CanDropAll(itemVmsFrom, itemVmTo))
        {
            return false;
        }

        try
        {
            // Items of other types pass the check but are skipped, since only folders and modules
            // are moved.
            foreach (var item in itemVmsFrom!)
            {
                if (item!.TreeViewItemType == SolutionTreeItemType.Folder)
                {
                    ModuleTreeHelper.MoveFolder(item.FullPath,
                        Path.Combine(itemVmTo!.ModuleRootPath, itemVmTo.RelativePathToModuleRoot));
                }
                else if (item.TreeViewItemType == SolutionTreeItemType.Module)
                {
                    ModuleTreeHelper.MoveModuleWithScript(item.FullPath,
                        Path.Combine(itemVmTo!.ModuleRootPath, itemVmTo.RelativePathToModuleRoot));
                }
            }

            return true;
        }
        catch
        {
            // Any exception stops the loop, and items moved before it stay moved.
            return false;
        }
    }
}
