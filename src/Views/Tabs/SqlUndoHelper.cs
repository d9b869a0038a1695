/*
 * Records a change to a field's SQL text as an undo step for the module's overall settings window.
 * It skips null info and identical snapshots, then pushes a before context and an after context
 * that share one location, each mapping the field name to its snapshot.
 */
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.Repository.Design;
using System;
using System.Collections.Generic;

namespace Codeer.LowCode.Blazor.Designer.Views.Tabs
{
    internal static class SqlUndoHelper
    {
        public static void PushSqlUndoSnapshot(CustomPropertyItemInfo propertyItemInfo, string previousSnapshot, string newSnapshot)
        {
            if (propertyItemInfo is null)
            {
                return;
            }
            // Ordinal comparison is case-sensitive, so a change from "a" to "A" is still recorded.
            if (StringComparer.Ordinal.Equals(previousSnapshot, newSnapshot))
            {
                return;
            }

            try
            {
                var moduleUndo = ModuleUndoContextFactory.CreateRootContext(propertyItemInfo.ModuleName,
                    ModuleWindowType.OverallSettings,
                    propertyItemInfo.FieldDesign.Name,
                    string.Empty);

                var beforeContext = new ModuleUndoManager.SqlUndoContextData
                {
                    Location = moduleUndo.Location,
                    SqlSnapshots = new Dictionary<string, string> { { propertyItemInfo.FieldDesign.Name, previousSnapshot } }
                };
                var afterContext = new ModuleUndoManager.SqlUndoContextData
                {
                    Location = moduleUndo.Location,
                    SqlSnapshots = new Dictionary<string, string> { { propertyItemInfo.FieldDesign.Name, newSnapshot } }
                };

                // The before state is processed ahead of the after state, so the manager receives
                // the old text first and the new text second.
                DesignerApp.ActiveUndoManager?.Process(beforeContext);
                DesignerApp.ActiveUndoManager?.Process(afterContext);
            }
            catch
            {
            }
        }
    }
}
