/*
 * Shows design-check results in a list view and lets the user copy them or jump to the place each
 * one refers to. Double-clicking an item routes it by its DesignCheckType to an Open method, which
 * opens the matching document through the MainControlManager service, points the property pane at
 * the target object and then focuses the reported member. Most of those steps are queued with
 * Dispatcher.BeginInvoke at ApplicationIdle and awaited one by one, so each runs after the UI work
 * queued before it has been processed. Copying produces tab-separated text, and all list state
 * lives in the single view model that is set as DataContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.DesignLogic.Check;
using Codeer.LowCode.Blazor.Repository.Design;
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
    partial class OutputControl
    {
        /// <summary>
        /// Single view model for the control's lifetime; it is set as DataContext, check results
        /// are reset through it and Clear empties its Items.
        /// </summary>
        private readonly OutputControlViewModel _vm = new();

        public OutputControl()
        {
            InitializeComponent();
            DataContext = _vm;
        }

        internal void ResetDataCheckInfo(List<DesignCheckInfo> info)
            => _vm.ResetDataCheckInfo(info);

        /// <summary>
        /// One tab-separated line per item (checker type, position, detail), so pasted rows split
        /// into columns in a spreadsheet.
        /// </summary>
        private static string FormatItem(OutputItem item)
            => $"{item.CheckerType}\t{item.Position}\t{item.Detail}";

        /// <summary>
        /// Copies only the rows selected in the list view, one line each; with nothing selected the
        /// clipboard is left unchanged.
        /// </summary>
        private void CopySelectedToClipboard()
        {
            var selectedItems = _listView.SelectedItems.Cast<OutputItem>().ToList();
            if (selectedItems.Count == 0) return;

            Clipboard.SetText(string.Join(Environment.NewLine, selectedItems.Select(FormatItem)));
        }

        /// <summary>
        /// Copies every item, not just the selection, with a first line made from the GridView
        /// column headers in column order. An empty list leaves the clipboard unchanged, so no lone
        /// header line is written.
        /// </summary>
        private void CopyAllToClipboard()
        {
            if (_vm.Items.Count == 0) return;

            var headers = ((GridView) _listView.View).Columns
                .Select(c => GetColumnHeaderText(c))
                .ToArray();
            var headerLine = string.Join("\t", headers);
            IEnumerable<string> lines = [headerLine, .. _vm.Items.Select(FormatItem)];
            Clipboard.SetText(string.Join(Environment.NewLine, lines));
        }

        /// <summary>
        /// Turns a header into text: null column or header gives an empty string, a string header
        /// is used as is, and any other header object falls back to ToString.
        /// </summary>
        private static string GetColumnHeaderText(GridViewColumn? column)
        {
            if (column is null) return string.Empty;
            if (column.Header is null) return string.Empty;
            if (column.Header is string s) return s;
            return column.Header.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Ctrl+C copies the selection; the modifier test only requires Control to be among the
        /// pressed modifiers, so Ctrl+Shift+C matches too. Marking the event handled keeps it from
        /// being processed further.
        /// </summary>
        private void ListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.C || (Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control) return;

            CopySelectedToClipboard();
            e.Handled = true;
        }

        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
            => CopySelectedToClipboard();

        private void MenuItemCopyAll_Click(object sender, RoutedEventArgs e)
            => CopyAllToClipboard();

        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            _vm.Items.Clear();
        }

        /// <summary>
        /// Items without a DesignCheckInfo are ignored; a check type with no case here throws
        /// ArgumentOutOfRangeException instead of silently doing nothing.
        /// </summary>
        private void ListItem_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            var outputItem = (sender as ListViewItem)?.DataContext as OutputItem;
            if (outputItem?.DesignCheckInfo is null) return;

            switch (outputItem.DesignCheckInfo.DesignCheckType)
            {
                case DesignCheckType.AppSettings:
                    OpenAppSettings(outputItem);
                    break;
                case DesignCheckType.PageFrameDesign:
                    OpenPageFrame(outputItem);
                    break;
                case DesignCheckType.Module:
                    OpenModule(outputItem);
                    break;
                case DesignCheckType.Layout:
                    OpenLayout(outputItem);
                    break;
                case DesignCheckType.Field:
                    OpenField(outputItem);
                    break;
                case DesignCheckType.Script:
                    OpenScript(outputItem);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Opens the project settings document, then selects and focuses the member named in the
        /// check location.
        /// </summary>
        private async void OpenAppSettings(OutputItem outputItem)
        {
            if (outputItem.DesignCheckInfo is not AppSettingsDesignCheckInfo designCheckInfo) return;

            var mainControlManager = DesignerApp.ServiceProvider.GetService<MainControlManager>();
            var vm = mainControlManager!.Vm;

            var appSettings = vm.DesignData.AppSettings;
            await Dispatcher.BeginInvoke(() => mainControlManager?.OpenDocument(SolutionTreeItemType.Settings,
                DesignDataFileManager.ProjectFileName, true), DispatcherPriority.ApplicationIdle);
            // A dotted member is read as "property.member": only the first two segments are used,
            // so "A.B.C" selects A and focuses B. The condition property is set with the app's
            // CurrentUserModuleDesignName as the module name.
            if (designCheckInfo.Location.Member.Contains("."))
            {
                var strs = designCheckInfo.Location.Member.Split('.');
                var property = strs[0];
                var member = strs[1];

                await Dispatcher.BeginInvoke(() =>
                {
                    mainControlManager?.Property?.SetConditionProperty(appSettings, property,
                        appSettings.CurrentUserModuleDesignName);
                }, DispatcherPriority.ApplicationIdle);
                await Dispatcher.BeginInvoke(() => ModulePropertyFocusManager.Instance.FocusPropertyMember(member),
                    DispatcherPriority.ApplicationIdle);
            }
            else
            {
                // Without a dot the whole member string goes to FocusAppSettings.
                await Dispatcher.BeginInvoke(() =>
                    ModulePropertyFocusManager.Instance.FocusAppSettings(designCheckInfo.Location.Member),
                    DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Opens the module editor on its overall settings tab, then focuses the reported member in
        /// the same way as app settings.
        /// </summary>
        private async void OpenModule(OutputItem outputItem)
        {
            if (outputItem.DesignCheckInfo is not ModuleDesignCheckInfo designCheckInfo) return;

            var mainControlManager = DesignerApp.ServiceProvider.GetService<MainControlManager>();
            await Dispatcher.BeginInvoke(() =>
            {
                var editorControl =
                    mainControlManager?.OpenDocument(SolutionTreeItemType.Module, designCheckInfo.Location.Module,
                        true) as ModuleEditorControl;
                editorControl?.SetActiveTab(ModuleWindowType.OverallSettings);
            }, DispatcherPriority.ApplicationIdle);
            if (designCheckInfo.Location.Member.Contains("."))
            {
                var strs = designCheckInfo.Location.Member.Split('.');
                var property = strs[0];
                var member = strs[1];

                var vm = mainControlManager.Vm;
                var moduleDesign = vm.GetModule(designCheckInfo.Location.Module);
                var appSettings = vm.DesignData.AppSettings;
                // An empty property segment, e.g. ".Title", falls back to the app's
                // CurrentUserModuleDesignName; otherwise the module's own name is passed.
                var defaultModuleName = property == "" ? appSettings.CurrentUserModuleDesignName : moduleDesign.Name;
                // This step is queued without a priority argument, unlike the other steps in this
                // method.
                await Dispatcher.BeginInvoke(() =>
                {
                    mainControlManager?.Property?.SetConditionProperty(moduleDesign, property, defaultModuleName);
                });
                await Dispatcher.BeginInvoke(() => ModulePropertyFocusManager.Instance.FocusPropertyMember(member),
                    DispatcherPriority.ApplicationIdle);
            }
            else
            {
                await Dispatcher.BeginInvoke(() =>
                    ModulePropertyFocusManager.Instance.FocusOverallSettings(designCheckInfo.Location.Module, designCheckInfo.Location.Member),
                    DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Opens the page frame directly rather than through the dispatcher. When the location
        /// names no module, opening the frame is all that happens.
        /// </summary>
        private async void OpenPageFrame(OutputItem outputItem)
        {
            if (outputItem.DesignCheckInfo is not PageFrameDesignCheckInfo designCheckInfo) return;

            var mainControlManager = DesignerApp.ServiceProvider.GetService<MainControlManager>();
            mainControlManager?.OpenDocument(SolutionTreeItemType.PageFrame, designCheckInfo.Location.PageFrame, true);
            if (string.IsNullOrEmpty(designCheckInfo.Location.Module)) return;

            var pageFrameDesign = mainControlManager?.Vm?.DesignData.PageFrames.Find(designCheckInfo.Location.PageFrame);
            if (pageFrameDesign is null) return;

            // The first member segment picks the region: the top page design, a Header, Left or
            // Right link whose Module matches the location, or another page design with that
            // module. An unknown segment or no match stops here. For "Left.Title" the matching
            // Left link is selected and "Title" is focused.
            var members = designCheckInfo.Location.Member.Split('.');
            var design = members[0] switch
            {
                nameof(PageFrameDesign.TopPageModuleDesign) => pageFrameDesign.TopPageModuleDesign,
                nameof(PageFrameDesign.Header) => pageFrameDesign.Header.Links.Find(l =>
                    l.Module == designCheckInfo.Location.Module),
                nameof(PageFrameDesign.Left) => pageFrameDesign.Left.Links.Find(l =>
                    l.Module == designCheckInfo.Location.Module),
                nameof(PageFrameDesign.Right) => pageFrameDesign.Right.Links.Find(l =>
                    l.Module == designCheckInfo.Location.Module),
                nameof(PageFrameDesign.OtherPageModuleDesigns) => pageFrameDesign.OtherPageModuleDesigns.Find(d =>
                    d.Module == designCheckInfo.Location.Module),
                _ => null
            };
            if (design is null) return;

            await Dispatcher.BeginInvoke(() => { mainControlManager?.Property?.SetPageFrameItem(design); },
                DispatcherPriority.ApplicationIdle);
            // Last() focuses the final segment; with a single segment this is the same as the
            // region name.
            await Dispatcher.BeginInvoke(() => ModulePropertyFocusManager.Instance.FocusPropertyMember(members.Last()),
                DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Resolves the layout object first, so a missing module or layout name returns before any
        /// document is opened. A layout type outside the three handled ones throws.
        /// </summary>
        private async void OpenLayout(OutputItem outputItem)
        {
            if (outputItem.DesignCheckInfo is not LayoutDesignCheckInfo designCheckInfo) return;

            var mainControlManager = DesignerApp.ServiceProvider.GetService<MainControlManager>();

            var moduleDesign = mainControlManager?.Vm?.GetModule(designCheckInfo.Location.Module);
            object? layoutDesign = designCheckInfo.Location.LayoutType switch
            {
                ModuleLayoutType.DetailLayout => moduleDesign?.DetailLayouts.GetValueOrDefault(designCheckInfo.Location
                    .Layout),
                ModuleLayoutType.ListLayout => moduleDesign?.ListLayouts.GetValueOrDefault(designCheckInfo.Location
                    .Layout),
                ModuleLayoutType.SearchLayout => moduleDesign?.SearchLayouts.GetValueOrDefault(designCheckInfo.Location
                    .Layout),
                _ => throw new ArgumentOutOfRangeException()
            };
            if (layoutDesign is null) return;

            await Dispatcher.BeginInvoke(() => mainControlManager?.OpenDocument(SolutionTreeItemType.Module,
                designCheckInfo.Location.Module, true), DispatcherPriority.ApplicationIdle);
            // The editor is looked up by module name after the open step has run, so the lookup
            // sees the document opened just above; if none is found the method stops with the
            // document open but nothing selected.
            var targetEditorControl =
                mainControlManager?.GetDocuments<ModuleEditorControl>()
                    ?.FirstOrDefault(e => e.ModuleName == designCheckInfo.Location.Module);
            if (targetEditorControl is null) return;

            // Switching the tab and activating the named layout are separate queued steps, so the
            // layout is activated only after the tab change has been processed.
            await Dispatcher.BeginInvoke(() =>
            {
                targetEditorControl.SetActiveTab(designCheckInfo.Location.LayoutType switch
                {
                    ModuleLayoutType.DetailLayout => ModuleWindowType.ModuleLayout,
                    ModuleLayoutType.ListLayout => ModuleWindowType.ListLayout,
                    ModuleLayoutType.SearchLayout => ModuleWindowType.SearchLayout,
                    _ => throw new ArgumentOutOfRangeException()
                });
            }, DispatcherPriority.ApplicationIdle);
            await Dispatcher.BeginInvoke(() =>
            {
                switch (designCheckInfo.Location.LayoutType)
                {
                    case ModuleLayoutType.DetailLayout:
                        mainControlManager?.SetActiveDetailLayout(designCheckInfo.Location.Module,
                            designCheckInfo.Location.Layout);
                        break;
                    case ModuleLayoutType.ListLayout:
                        mainControlManager?.SetActiveListLayout(designCheckInfo.Location.Module,
                            designCheckInfo.Location.Layout);
                        break;
                    case ModuleLayoutType.SearchLayout:
                        mainControlManager?.SetActiveSearchLayout(designCheckInfo.Location.Module,
                            designCheckInfo.Location.Layout);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }, DispatcherPriority.ApplicationIdle);

            // By default the whole layout object is shown and the full member string is focused.
            var targetObject = layoutDesign;
            var focusMember = designCheckInfo.Location.Member;
            // For list layouts a member like "Elements[2][3].Text" is retargeted to the cell at
            // row 2, column 3 with "Text" focused. Indices out of range, or an empty cell, keep
            // the layout-level default.
            if (designCheckInfo.Location.LayoutType == ModuleLayoutType.ListLayout
                && layoutDesign is ListLayoutDesign listLayout
                && TryParseElementsCellMember(designCheckInfo.Location.Member, out var row, out var column, out var property)
                && 0 <= row && row < listLayout.Elements.Count
                && 0 <= column && column < listLayout.Elements[row].Count)
            {
                var element = listLayout.Elements[row][column];
                if (element is not null)
                {
                    targetObject = element;
                    focusMember = property;
                }
            }

            await Dispatcher.BeginInvoke(() =>
            {
                mainControlManager?.Property?.SetDocumentItem(designCheckInfo.Location.Module, targetObject,
                    designCheckInfo.Location.LayoutType switch
                    {
                        ModuleLayoutType.DetailLayout => ModuleWindowType.ModuleLayout,
                        ModuleLayoutType.ListLayout => ModuleWindowType.ListLayout,
                        ModuleLayoutType.SearchLayout => ModuleWindowType.SearchLayout,
                        _ => throw new ArgumentOutOfRangeException()
                    });
            }, DispatcherPriority.ApplicationIdle);
            await Dispatcher.BeginInvoke(() =>
                ModulePropertyFocusManager.Instance.FocusPropertyMember(focusMember),
                DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Opens the module on overall settings, shows the field's properties, then focuses the
        /// member; each step waits for the previous one.
        /// </summary>
        private async void OpenField(OutputItem outputItem)
        {
            if (outputItem.DesignCheckInfo is not FieldDesignCheckInfo designCheckInfo) return;

            var mainControlManager = DesignerApp.ServiceProvider.GetService<MainControlManager>();
            await Dispatcher.BeginInvoke(() =>
            {
                var editorControl =
                    mainControlManager?.OpenDocument(SolutionTreeItemType.Module, designCheckInfo.Location.Module,
                        true) as ModuleEditorControl;
                editorControl?.SetActiveTab(ModuleWindowType.OverallSettings);
            }, DispatcherPriority.ApplicationIdle);
            await Dispatcher.BeginInvoke(() =>
            {
                mainControlManager?.Property?.SetFieldProperty(designCheckInfo.Location.Module,
                    designCheckInfo.Location.Field, ModuleWindowType.OverallSettings);
            }, DispatcherPriority.ApplicationIdle);
            await Dispatcher.BeginInvoke(() => ModulePropertyFocusManager.Instance.FocusPropertyMember(designCheckInfo.Location.Member),
                DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Runs synchronously; if the document that opens is not a ScriptEditorControl, nothing is
        /// selected.
        /// </summary>
        private void OpenScript(OutputItem outputItem)
        {
            if (outputItem.DesignCheckInfo is not ScriptDesignCheckInfo designCheckInfo) return;

            var mainControlManager = DesignerApp.ServiceProvider.GetService<MainControlManager>();
            if (mainControlManager?.OpenDocument(SolutionTreeItemType.Script, designCheckInfo.Location.ModuleName, true) is
                not
                ScriptEditorControl editor) return;

            // The location is passed to the editor's Select through the editor's BeginInvoke
            // instead of being selected in the same call that opened the document.
            editor.BeginInvoke(() => editor.Select(designCheckInfo.Location));
        }

        /// <summary>
        /// Parses "Elements[row][column].property". On failure it returns false with r and c at -1
        /// and prop set to the whole input. For "Elements[2][3].Text", end is 10, colStart 12,
        /// colEnd 13 and propStart 15, giving r=2, c=3 and prop "Text".
        /// </summary>
        private static bool TryParseElementsCellMember(string member, out int r, out int c, out string prop)
        {
            r = c = -1;
            prop = member;
            if (!member.StartsWith("Elements[")) return false;
            var start = "Elements[".Length;
            var end = member.IndexOf(']', start);
            if (end < 0) return false;
            // Requires "[" right after the first "]" and at least one character after it, so
            // "Elements[2]" or "Elements[2][" fails.
            if (end + 2 >= member.Length || member[end + 1] != '[') return false;

            var colStart = end + 2;
            var colEnd = member.IndexOf(']', colStart);
            if (colEnd < 0) return false;
            // The column bracket must be followed by "." and a non-empty property name;
            // "Elements[2][3]" and "Elements[2][3]." both fail.
            if (colEnd + 1 >= member.Length || member[colEnd + 1] != '.') return false;

            var propStart = colEnd + 2;
            if (propStart >= member.Length) return false;

            // Numbers are parsed only after the layout has been checked; text such as "x" between
            // brackets fails here. Negative values can parse, and the caller rejects them with its
            // range checks.
            if (!int.TryParse(member[start..end], out r)) return false;
            if (!int.TryParse(member[colStart..colEnd], out c)) return false;

            prop = member[propStart..];
            return true;
        }
    }
}
