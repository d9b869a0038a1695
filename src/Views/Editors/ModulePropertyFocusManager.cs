using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AvalonDock.Layout;
using Microsoft.Extensions.DependencyInjection;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;

namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    public class ModulePropertyFocusManager
    {
        /// <summary>
        /// Module property control manager (Property control)
        /// </summary>
        private MainControlManager MainControlManager => DesignerApp.ServiceProvider.GetService<MainControlManager>();

        /// <summary>
        /// Set focus to the specified property member
        /// </summary>
        internal bool FocusPropertyMember(string memberName)
        {
            // Returns false without activating the property pane when no element carries this tag.
            var element = FindElementFromTag(memberName);
            if (element == null) return false;

            //Transfer focus
            MainControlManager.PropertyDoc.IsActive = true;
            Keyboard.Focus(element);

            // Only TextBox and ComboBox get their text selected; any other control just receives
            // keyboard focus.
            if (element is TextBox t) t.SelectAll();
            if (element is ComboBox c) c.SelectAllText();
            return true;
        }

        /// <summary>
        /// Find the child element whose Tag string matches the name (slow)
        /// </summary>
        public FrameworkElement FindElementFromTag(string name) => FindElementFromTag(GetVisualChildren(MainControlManager.Property), name);

        /// <summary>
        /// Find the child element whose Tag string matches the name (slow)
        /// </summary>
        public static FrameworkElement FindElementFromTag(IEnumerable<FrameworkElement> elements, string name)
        {
            // Only descendants are checked; the element passed to GetVisualChildren never has its
            // own Tag compared.
            foreach (var element in elements)
            {
                var tag = element.Tag as string;
                // Only string tags are compared, using ordinal equality. The search is depth-first
                // in visual order, so when several elements share a tag, the first one reached
                // wins.
                if (tag != null && tag == name) return element;
                var found = FindElementFromTag(GetVisualChildren(element), name);
                if (found != null) return found;
            }
            return null;
        }
        /// <summary>
        /// Extract the direct child elements from parent element
        /// </summary>
        public static IEnumerable<FrameworkElement> GetVisualChildren(DependencyObject element)
        {
            // Only FrameworkElement children are yielded, so any other visual hides its whole
            // subtree from the tag search. The child count is re-read on every pass because the
            // iteration is lazy.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i) as FrameworkElement;
                if (child != null) yield return child;
            }
        }

        /// <summary>
        /// Set focus to the specified property of the module's overall settings
        /// </summary>
        public void FocusOverallSettings(string moduleName, string moduleProperty)
        {
            //Get the property screen editor for the module
            if (!MainControlManager.ModuleOverallSettingsDesigners.TryGetValue(moduleName, out var propDesigner)) return;

            //Find the properties to focus
            var element = FindElementFromTag(GetVisualChildren(propDesigner), moduleProperty)!;
            if (element == null) return;

            //Set focus
            Keyboard.Focus(element);
            // Unlike FocusPropertyMember, no pane is activated here and nothing is returned, so an
            // unknown module or tag is silently ignored.
            if (element is TextBox t) t.SelectAll();
            if (element is ComboBox c) { c.SelectAllText(); return; }
        }

        /// <summary>
        /// Set focus to the specified property of the app settings
        /// </summary>
        public void FocusAppSettings(string property)
        {
            //Get the app settings editor
            var propDesigner = MainControlManager.GetDocuments<AppSettingsEditorControl>().FirstOrDefault();
            if (propDesigner == null) return;

            //Find the properties to focus
            var element = FindElementFromTag(GetVisualChildren(propDesigner), property)!;
            if (element == null) return;

            //Set focus
            Keyboard.Focus(element);
            if (element is TextBox t) t.SelectAll();
            if (element is ComboBox c) { c.SelectAllText(); return; }
        }

        /// <summary>
        /// Used by blazor side.
        /// </summary>
        public static ModulePropertyFocusManager Instance { get; } = new ModulePropertyFocusManager();
        /// <summary>
        /// Used by blazor side.
        /// </summary>
        public ModulePropertyFocusManager()
        {
        }
    }
}
