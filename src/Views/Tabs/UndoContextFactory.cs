/*
 * Chooses the undo context for a property item, returning a memberless placeholder for page-frame
 * windows and the module context otherwise.
 */
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;

namespace Codeer.LowCode.Blazor.Designer.Views.Tabs
{
    internal static class UndoContextFactory
    {
        internal static IUndoContext CreateContext(PropertyItemBase that)
        {
            //画面系は編集中URLに戻るので、ノーマルUndoは出さない。
            if(that.Parent.ModuleWindowType == ModuleWindowType.PageFrame)
            {
                return new EmptyUndoContext();
            }
            return ModuleUndoContextFactory.CreateContext(that);
        }

        /// <summary>
        /// Has no members, so it carries no location or state to restore.
        /// </summary>
        private class EmptyUndoContext : IUndoContext
        {
        }
    }
}
