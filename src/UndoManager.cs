using Codeer.LowCode.Blazor.Designer.Views.Editors;
using AvalonDock.Layout;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// モジュールやページフレームのUndo/Redoの管理者
    /// </summary>
    internal class UndoManager
    {
        /// <summary>
        /// モジュールのUndoManagerを取得
        /// </summary>
        /// <param name="moduleName">モジュール名</param>
        /// <returns>モジュールのUndoManager</returns>
        public static IUndoManagerInstance? GetModuleUndoManager(string moduleName)
            => DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().DocumentPane?.Children
                .OfType<LayoutDocument>()
                .Select(doc => doc.Content)
                .OfType<ModuleEditorControl>()
                .FirstOrDefault(e => e.ModuleName == moduleName)?.UndoManager;

        /// <summary>
        /// ページフレームのUndoManagerを取得
        /// </summary>
        /// <param name="frameName">ページフレーム名</param>
        /// <returns>ページフレームのUndoManager</returns>
        public static IUndoManagerInstance? GetPageFrameUndoManager(string frameName)
            => DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().DocumentPane?.Children
                .OfType<LayoutDocument>()
                .Select(doc => doc.Content)
                .OfType<PageFrameEditorControl>()
                .FirstOrDefault(e => e.PageFrameName == frameName)?.UndoManager;

        /// <summary>
        /// AppSettingsのUndoManagerを取得
        /// </summary>
        /// <returns>AppSettingsのUndoManager</returns>
        public static IUndoManagerInstance? GetAppSettingsUndoManager()
            => DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().DocumentPane?.Children
                .OfType<LayoutDocument>()
                .Select(doc => doc.Content)
                .OfType<AppSettingsEditorControl>().FirstOrDefault()?.UndoManager;
    }
}
