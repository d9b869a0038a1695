/*
 * Adds UpdateState to MainControlManager as a thin alias that passes the module name on to
 * UpdateModule.
 */
namespace Codeer.LowCode.Blazor.Designer.Extensions
{
    internal static class MainControlManagerExtension
    {
        /// <summary>
        /// デザインの変更をモジュールの表示とドキュメントの状態に反映する
        /// </summary>
        public static void UpdateState(this MainControlManager manager, string moduleName) => manager.UpdateModule(moduleName);
    }
}
