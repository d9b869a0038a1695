/*
 * Moves module folders and module files on disk and keeps the design data's folder records in
 * step. DesignData stores folders relative to the modules root, separated by "/", with the empty
 * string for the root itself; ToFolder and ToFullPath convert between that form and full paths.
 * Both move methods resolve the project through the designer view model, move files on disk first,
 * then rewrite Folders and ModuleFolders.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using System.IO;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
    /// <summary>
    /// モジュールのフォルダ構成を変える(ディスクのファイルとDesignDataのフォルダ情報の両方)
    /// </summary>
    internal static class ModuleTreeHelper
    {
        /// <summary>
        /// フォルダを移動する
        /// </summary>
        /// <param name="sourceFullPath">移動するフォルダ</param>
        /// <param name="destinationDir">移動先の親フォルダ</param>
        public static void MoveFolder(string sourceFullPath, string destinationDir)
        {
            var (data, modulesRoot) = GetProject();
            var source = ToFolder(modulesRoot, sourceFullPath);
            var destination = Combine(ToFolder(modulesRoot, destinationDir), Path.GetFileName(sourceFullPath));
            // Dropping a folder back onto its own parent changes nothing.
            if (source == destination) return;
            // Moving "A" into "A/B" gives destination "A/B/A", which starts with "A/" and is
            // rejected. The trailing "/" keeps a sibling such as "AB" from matching.
            if (destination.StartsWith(source + "/", StringComparison.OrdinalIgnoreCase)) throw new InvalidOperationException("A folder cannot be moved into itself.");

            var target = ToFullPath(modulesRoot, destination);
            // An existing target fails the whole move before anything on disk or in the data
            // changes.
            if (Directory.Exists(target)) throw new IOException($"{destination} already exists.");
            // When the source folder does not exist on disk, only the design data is renamed.
            if (Directory.Exists(sourceFullPath))
            {
                // The parent of the target is created first, as Directory.Move needs it to exist.
                Directory.CreateDirectory(Path.GetDirectoryName(target)!);
                Directory.Move(sourceFullPath, target);
            }

            // With source "A/B" and destination "C/B": "A/B" becomes "C/B", "A/B/X" becomes
            // "C/B/X", and "A/BC" stays unchanged. Matching ignores case.
            string Replace(string folder)
                => folder.Equals(source, StringComparison.OrdinalIgnoreCase) ? destination
                : folder.StartsWith(source + "/", StringComparison.OrdinalIgnoreCase) ? destination + folder[source.Length..]
                : folder;
            for (var i = 0; i < data.Folders.Count; i++) data.Folders[i] = Replace(data.Folders[i]);
            // Adds the destination in case the source was known only through ModuleFolders and not
            // listed in Folders.
            if (!data.Folders.Contains(destination)) data.Folders.Add(destination);
            // Keys are copied first so the dictionary can be assigned while looping.
            foreach (var module in data.ModuleFolders.Keys.ToList()) data.ModuleFolders[module] = Replace(data.ModuleFolders[module]);
        }

        /// <summary>
        /// モジュールをスクリプトと一緒に移動する
        /// </summary>
        /// <param name="sourceFullPath">モジュールのファイル</param>
        /// <param name="destinationDir">移動先のフォルダ</param>
        public static void MoveModuleWithScript(string sourceFullPath, string destinationDir)
        {
            var (data, modulesRoot) = GetProject();
            var fileName = Path.GetFileName(sourceFullPath);
            // The file name is assumed to end with the module extension, which is cut off to get
            // the module name.
            var moduleName = fileName[..^DesignDataFileManager.ModuleExtension.Length];
            var destination = ToFolder(modulesRoot, destinationDir);
            // A module with no recorded folder counts as being in the root "", so moving it to the
            // root is a no-op.
            if (data.ModuleFolders.GetValueOrDefault(moduleName, string.Empty) == destination) return;

            var sourceDir = Path.GetDirectoryName(sourceFullPath)!;
            var scriptName = moduleName + DesignDataFileManager.ScriptExtension;
            Directory.CreateDirectory(destinationDir);
            if (File.Exists(sourceFullPath)) File.Move(sourceFullPath, Path.Combine(destinationDir, fileName));
            // The module file and its script are each moved only if present, so a missing script
            // does not stop the move.
            if (File.Exists(Path.Combine(sourceDir, scriptName))) File.Move(Path.Combine(sourceDir, scriptName), Path.Combine(destinationDir, scriptName));

            data.ModuleFolders[moduleName] = destination;
            // The root "" is never added to Folders.
            if (destination.Length != 0 && !data.Folders.Contains(destination)) data.Folders.Add(destination);
        }

        /// <summary>
        /// モジュールのルートフォルダ
        /// </summary>
        public static string GetModulesRoot(string projectDirectory) => Path.GetFullPath(Path.Combine(projectDirectory, DesignDataFileManager.ModulesFolderName));

        /// <summary>
        /// DesignDataのフォルダ("/"区切りの相対パス)のフルパス
        /// </summary>
        public static string ToFullPath(string modulesRoot, string folder)
            => Path.GetFullPath(Path.Combine(modulesRoot, folder.Replace('/', Path.DirectorySeparatorChar)));

        /// <summary>
        /// フルパスをDesignDataのフォルダ("/"区切りの相対パス)にする
        /// </summary>
        public static string ToFolder(string modulesRoot, string fullPath)
        {
            var folder = Path.GetRelativePath(modulesRoot, fullPath).Replace('\\', '/');
            // GetRelativePath returns "." for the root itself, which is stored as the empty
            // string.
            return folder == "." ? string.Empty : folder;
        }

        /// <summary>
        /// Combine("", "X") gives "X", and Combine("A", "X") gives "A/X".
        /// </summary>
        public static string Combine(string folder, string name) => folder.Length == 0 ? name : folder + "/" + name;

        private static (DesignData, string) GetProject()
        {
            var vm = DesignerApp.ServiceProvider.GetRequiredService<DesignerViewModel>();
            return (vm.DesignData, GetModulesRoot(vm.CurrentFileDirectory));
        }
    }
}
