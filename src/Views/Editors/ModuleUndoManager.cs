/*
 * Keeps the undo history for one module design in the designer. Each entry stores a JSON clone of
 * the module plus the designer location it came from, and for SQL edits a copy of the SQL
 * snapshots. Restoring an entry copies the stored design back onto the live module object in
 * place, then refreshes the views and the property panel, raises OnExecute and moves focus back to
 * the saved location. ModuleName is the key for every lookup, so it must follow renames through
 * ChangeModuleName.
 */
using Codeer.LowCode.Blazor.DesignLogic.Location;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using System.Windows.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using Codeer.LowCode.Blazor.Json;
using DesignLogicRepository = Codeer.LowCode.Blazor.Repository;

namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    internal class ModuleUndoManager : BaseUndoManagerInstance<ModuleUndoManager.ModuleUndoContext>
    {
        public string ModuleName { get; private set; }

        public event EventHandler? OnExecute;

        public ModuleUndoManager(string moduleName)
        {
            // Set before Init() because CreateContext reads ModuleName to fetch the module it
            // snapshots.
            ModuleName = moduleName;
            Init();
        }

        internal class UndoContextData : IUndoContext
        {
            public DesignerLocation Location { get; set; } = new DesignerLocation();
        }

        internal class ModuleUndoContext
        {
            public Dictionary<string, string>? SqlSnapshots { get; set; }
            public DesignLogicRepository.Design.ModuleDesign ModuleDesign { get; set; } = new DesignLogicRepository.Design.ModuleDesign();
            public DesignerLocation Location { get; set; } = new DesignerLocation();
        }

        internal class SqlUndoContextData : IUndoContext
        {
            public DesignerLocation Location { get; set; } = default!;
            public Dictionary<string, string> SqlSnapshots { get; set; } = new Dictionary<string, string>();
        }

        /// <summary>
        /// The module is cloned through JSON so later edits to the live object cannot change the
        /// stored entry. Location comes from whichever of the two context types was passed; any
        /// other IUndoContext leaves Location null.
        /// </summary>
        protected override ModuleUndoContext CreateContext(IUndoContext context)
        {
            var raw = Designer.GetModule(ModuleName);
            var newModuleUndoContext = new ModuleUndoContext()
            {
                ModuleDesign = JsonConverterEx.JsonClone(raw),
                Location = (context as UndoContextData)?.Location ?? (context as SqlUndoContextData)?.Location,
            };

            if (context is SqlUndoContextData sqlUndoContextData)
            {
                // Copied into a new dictionary so later changes to the caller's dictionary do not
                // reach the stored entry; non-SQL contexts keep SqlSnapshots null.
                newModuleUndoContext.SqlSnapshots = new Dictionary<string, string>(sqlUndoContextData.SqlSnapshots);
            }
            return newModuleUndoContext;
        }

        internal Dictionary<string, string>? GetLatestSqlSnapshots()
        {
            // Any exception from Peek() is turned into a null result instead of being passed to
            // the caller.
            try
            {
                return Peek().SqlSnapshots;
            }
            catch
            {
                return null;
            }
        }

        protected override void UpdateCore(ModuleUndoContext prevContext)
        {
            var current = Designer.GetModule(ModuleName);
            // Cloned again so the live module never shares objects with the stored snapshot, which
            // can then be restored more than once.
            var prev = JsonConverterEx.JsonClone(Peek().ModuleDesign);
            // Writable public properties are copied onto the existing instance instead of
            // replacing it, so code holding a reference to this module sees the restored values.
            foreach (var info in current.GetType().GetProperties().Where(e => e.CanWrite))
            {
                info.SetValue(current, info.GetValue(prev));
            }
            MainControlManager.UpdateModule(ModuleName);
            MainControlManager.Property.Update();

            OnExecute?.Invoke(this, EventArgs.Empty);

            if (prevContext?.Location != null)
            {
                MainControlManager.SetFocus(prevContext.Location);

                // Member focus is queued at ApplicationIdle so it runs after the refreshed views
                // have been processed.
                Dispatcher.CurrentDispatcher.BeginInvoke(() =>
                {
                    FocusMember(prevContext.Location);
                }, DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Every branch casts DesignDataLocation to FieldDesignDataLocation, and the cast throws
        /// for any other type. If a property member cannot be focused, or the layout type matches
        /// none of the cases, control falls through to focusing this module's editor instead.
        /// </summary>
        private void FocusMember(DesignerLocation location)
        {
            if (location.ModuleDesignTab == ModuleDesignTab.OverallSettings)
            {
                switch (location.DesignDataLocation.LayoutLocation.LayoutType)
                {
                    case LayoutType.Field:
                        var tabelDesignDataLocation = (FieldDesignDataLocation)location.DesignDataLocation;
                        if (ModulePropertyFocusManager.Instance.FocusPropertyMember(tabelDesignDataLocation.Member)) return;
                        break;
                    case LayoutType.Root:
                        var overallDesignDataLocation = (FieldDesignDataLocation)location.DesignDataLocation;
                        ModulePropertyFocusManager.Instance.FocusOverallSettings(overallDesignDataLocation.Module, location.DesignDataLocation.ModuleProperty);
                        return;
                    case LayoutType.ConditionPage:
                        var emptyDesignDataLocation = (FieldDesignDataLocation)location.DesignDataLocation;
                        if (ModulePropertyFocusManager.Instance.FocusPropertyMember(emptyDesignDataLocation.Member)) return;
                        break;
                }
            }
            else
            {
                var settingDataLocation = (FieldDesignDataLocation)location.DesignDataLocation;
                if (ModulePropertyFocusManager.Instance.FocusPropertyMember(settingDataLocation.Member)) return;
            }
            Dispatcher.CurrentDispatcher.BeginInvoke(() =>
            {
                // Looks the editor up by the current ModuleName, and does nothing if no open
                // editor matches.
                var moduleEditor = MainControlManager.GetDocuments<ModuleEditorControl>().FirstOrDefault(editor => editor.ModuleName == ModuleName);
                moduleEditor?.SetFocus();
            }, DispatcherPriority.ApplicationIdle);
        }

        protected override void OnProcess()
        {
            base.OnProcess();
            MainControlManager.UpdateDocumentState();
        }

        public void ChangeModuleName(string newName)
        {
            // Only future lookups use the new name; entries already stored are left as they are.
            ModuleName = newName;
        }

        public static IUndoContext CreateRootUndoContext(
           string moduleName,
           ModuleWindowType windowType,
           string layout = "")
        {
            // Root contexts pass an empty string where the document-item variant passes item and
            // property details.
            return ModuleUndoContextFactory.CreateRootContext(moduleName, windowType, string.Empty, layout);
        }

        public static IUndoContext CreateDocumentItemUndoContext(
           string moduleName,
           ModuleWindowType windowType,
           string layout,
           object item,
           string propertyName)
        {
            return ModuleUndoContextFactory.CreateContext(moduleName, windowType, layout, item, propertyName);
        }

    }
}
