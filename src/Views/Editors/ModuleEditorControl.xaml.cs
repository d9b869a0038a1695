/*
 * WPF editor for one module: an overall-settings tab with the field list and a property grid built
 * by reflection over ModuleDesign, plus detail, list and search layout tabs that host their own
 * controls. Every edit writes straight into the ModuleDesign from DesignerViewModel and then
 * records an undo state whose context names the changed property. The constructor registers the
 * editor in MainControlManager.ModuleOverallSettingsDesigners, which MainControlManager clears
 * again when the document closes. While Update rebuilds the controls, _updating keeps the change
 * handlers from writing back or showing properties.
 */
using AvalonDock.Layout;
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.Views.Controls.Base;
using Codeer.LowCode.Blazor.Designer.Views.Tabs;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.Extensions.DependencyInjection;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Editors
{
    /// <summary>
    /// モジュールのエディタ(全体設定と詳細・一覧・検索レイアウトのタブ)
    /// </summary>
    internal partial class ModuleEditorControl : UserControl, IDocumentPane, IActivation
    {
        /// <summary>
        /// フィールド一覧の行
        /// </summary>
        internal record FieldItem(string Name, string Kind);

        private readonly MainControlManager _mainControlManager;

        private readonly DesignerViewModel _viewModel;

        /// <summary>
        /// Owns the module name too; ModuleName and HasChange are read from it.
        /// </summary>
        private readonly ModuleUndoManager _undoManager;

        /// <summary>
        /// Index-aligned with the items of _fieldKinds, so the combo box index picks the type to
        /// create.
        /// </summary>
        private readonly List<Type> _fieldTypes;

        /// <summary>
        /// 表示の更新中
        /// </summary>
        private bool _updating;

        public string ModuleName => _undoManager.ModuleName;

        public IUndoManagerInstance UndoManager => _undoManager;

        public bool HasChange => _undoManager.HasChange;

        /// <summary>
        /// Handed to the undo manager, which decides what reverting means.
        /// </summary>
        public void Revert() => _undoManager.Revert();

        public ModuleEditorControl(string moduleName, LayoutDocument document)
        {
            _mainControlManager = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            _viewModel = DesignerApp.ServiceProvider.GetRequiredService<DesignerViewModel>();
            _undoManager = new ModuleUndoManager(moduleName);
            // Must run before the named controls (_detailTab, _fieldKinds and so on) are used.
            InitializeComponent();

            // Each layout tab gets the same document as this editor.
            _detailTab.Content = new ModuleLayoutControl(_viewModel, moduleName, document);
            _listTab.Content = new ListLayoutControl(_viewModel, moduleName, document);
            _searchTab.Content = new SearchLayoutControl(_viewModel, moduleName, document);

            _fieldTypes = FieldDesignManager.GetFieldDesigns();
            _fieldKinds.ItemsSource = _fieldTypes.Select(FieldDesignManager.GetDisplayName).ToList();
            _fieldKinds.SelectedIndex = 0;

            // Overwrites any editor registered earlier for the same module name.
            _mainControlManager.ModuleOverallSettingsDesigners[moduleName] = this;
            Update();
        }

        /// <summary>
        /// 全体設定の表示をモジュールの状態に合わせる
        /// </summary>
        public void Update()
        {
            var design = _viewModel.GetModule(ModuleName);
            // Nothing is rebuilt once the module is gone.
            if (design == null) return;

            // Reset in finally, so an exception while building can't leave the handlers switched
            // off.
            _updating = true;
            try
            {
                BuildProperties(design);
                // Records are rebuilt each time, so the selection is carried over by name; a
                // deleted field leaves nothing selected.
                var selected = (_fields.SelectedItem as FieldItem)?.Name;
                var items = design.Fields.Select(f => new FieldItem(f.Name, FieldDesignManager.GetDisplayName(f.GetType()))).ToList();
                _fields.ItemsSource = items;
                _fields.SelectedItem = items.FirstOrDefault(e => e.Name == selected);
            }
            finally
            {
                _updating = false;
            }
        }

        /// <summary>
        /// タブを選択する
        /// </summary>
        public void SetActiveTab(ModuleWindowType tab)
        {
            _tabs.SelectedItem = tab switch
            {
                ModuleWindowType.ModuleLayout => _detailTab,
                ModuleWindowType.ListLayout => _listTab,
                ModuleWindowType.SearchLayout => _searchTab,
                _ => _overallTab,
            };
        }

        /// <summary>
        /// 全体設定のフィールドを選択する
        /// </summary>
        public void SelectField(string fieldName)
        {
            SetActiveTab(ModuleWindowType.OverallSettings);
            // If the field isn't in the list, only the tab changes.
            var item = (_fields.ItemsSource as List<FieldItem>)?.FirstOrDefault(e => e.Name == fieldName);
            if (item == null) return;
            // This fires Fields_SelectionChanged, which shows the field in the property pane.
            _fields.SelectedItem = item;
            _fields.ScrollIntoView(item);
        }

        /// <summary>
        /// アクティブなタブでアクティベートする
        /// </summary>
        public void OnActivate()
        {
            // A layout tab passes activation on to its control; on the overall tab only a selected
            // field is shown, as the manager has already cleared the pane.
            if (_tabs.SelectedItem != _overallTab)
            {
                ((_tabs.SelectedItem as TabItem)?.Content as IActivation)?.OnActivate();
                return;
            }
            if (_fields.SelectedItem is FieldItem item)
            {
                _mainControlManager.Property?.SetFieldProperty(ModuleName, item.Name, ModuleWindowType.OverallSettings);
            }
        }

        /// <summary>
        /// アクティブなタブにフォーカスをセットする
        /// </summary>
        public void SetFocus()
        {
            if (_tabs.SelectedItem != _overallTab)
            {
                ((_tabs.SelectedItem as TabItem)?.Content as IActivation)?.SetFocus();
                return;
            }
            _fields.Focus();
        }

        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors inside the tabs, such as the field list,
            // so only the tab control's own change counts, and only after loading.
            if (e.OriginalSource != _tabs || !IsLoaded) return;
            OnActivate();
        }

        private void Fields_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_updating || _fields.SelectedItem is not FieldItem item) return;
            _mainControlManager.Property?.SetFieldProperty(ModuleName, item.Name, ModuleWindowType.OverallSettings);
        }

        private void AddField_Click(object sender, RoutedEventArgs e)
        {
            var design = _viewModel.GetModule(ModuleName);
            // Returns when the module is gone or no kind is selected.
            if (design == null || _fieldKinds.SelectedIndex < 0) return;

            var type = _fieldTypes[_fieldKinds.SelectedIndex];
            var field = (FieldDesignBase)Activator.CreateInstance(type)!;
            // E.g. display name "Text" with "Text1" present gives "Text2".
            field.Name = MainControlManager.GetNewFieldName(design, FieldDesignManager.GetDisplayName(type));
            field.ApplyDefaultValues(DesignerScope.All);
            design.Fields.Add(field);

            // The undo state is recorded before the new field is selected.
            ProcessUndo(nameof(ModuleDesign.Fields));
            SelectField(field.Name);
        }

        private void DeleteField_Click(object sender, RoutedEventArgs e)
        {
            var design = _viewModel.GetModule(ModuleName);
            if (design == null || _fields.SelectedItem is not FieldItem item) return;
            // Every field with that name is removed, not just the first.
            design.Fields.RemoveAll(f => f.Name == item.Name);
            ProcessUndo(nameof(ModuleDesign.Fields));
        }

        /// <summary>
        /// モジュールのプロパティの入力欄を作る(Tagはプロパティ名)
        /// </summary>
        private void BuildProperties(ModuleDesign design)
        {
            // Rows and children are cleared together so row indexes start again from 0.
            _properties.Children.Clear();
            _properties.RowDefinitions.Clear();
            // Only properties with a public getter and setter are offered; CreateEditor skips the
            // types it has no editor for.
            foreach (var info in design.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite))
            {
                var editor = CreateEditor(design, info);
                if (editor == null) continue;
                // The property name is kept in Tag, as the manager's registry documents.
                editor.Tag = info.Name;
                editor.Margin = new Thickness(0, 2, 0, 2);

                var label = new TextBlock { Text = info.Name, VerticalAlignment = System.Windows.VerticalAlignment.Center, Margin = new Thickness(0, 2, 8, 2) };
                // One auto-height row per property: label in column 0, editor in column 1.
                var row = _properties.RowDefinitions.Count;
                _properties.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Grid.SetRow(label, row);
                Grid.SetRow(editor, row);
                Grid.SetColumn(editor, 1);
                _properties.Children.Add(label);
                _properties.Children.Add(editor);
            }
        }

        private FrameworkElement? CreateEditor(ModuleDesign design, PropertyInfo info)
        {
            // Nullable types are unwrapped, e.g. int? edits as int and bool? as a three-state
            // check box.
            var nullableOf = Nullable.GetUnderlyingType(info.PropertyType);
            var type = nullableOf ?? info.PropertyType;
            var value = info.GetValue(design);
            if (type == typeof(bool))
            {
                var check = new CheckBox { IsThreeState = nullableOf != null, IsChecked = (bool?)value };
                check.Click += (_, _) => SetProperty(design, info, check.IsChecked);
                return check;
            }
            if (type.IsEnum)
            {
                var combo = new ComboBox { ItemsSource = Enum.GetValues(type), SelectedItem = value };
                combo.SelectionChanged += (_, _) => SetProperty(design, info, combo.SelectedItem);
                return combo;
            }
            // Only strings, decimals and primitive types get a text box; other types, DateTime
            // among them, get no row.
            if (type != typeof(string) && type != typeof(decimal) && !type.IsPrimitive) return null;

            // Name is read-only here; the LostFocus handler returns early for it.
            var text = new TextBox
            {
                Text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty,
                IsReadOnly = info.Name == nameof(ModuleDesign.Name),
            };
            // Text is committed on LostFocus, not on each keystroke.
            text.LostFocus += (_, _) =>
            {
                if (text.IsReadOnly) return;
                try
                {
                    // Empty text clears a nullable property; otherwise it is parsed with invariant
                    // culture, e.g. "1.5" for a decimal regardless of locale and "12" for an int.
                    var newValue = nullableOf != null && text.Text.Length == 0
                        ? null
                        : Convert.ChangeType(text.Text, type, CultureInfo.InvariantCulture);
                    SetProperty(design, info, newValue);
                }
                catch (Exception ex) when (ex is FormatException or OverflowException)
                {
                    // Bad input such as "abc" for an int, or a number too large for it, puts the
                    // stored value back in the box.
                    text.Text = Convert.ToString(info.GetValue(design), CultureInfo.InvariantCulture) ?? string.Empty;
                }
            };
            return text;
        }

        private void SetProperty(ModuleDesign design, PropertyInfo info, object? value)
        {
            // Nothing is written or recorded during a rebuild or when the value is unchanged, e.g.
            // focus leaving an unedited box.
            if (_updating || Equals(info.GetValue(design), value)) return;
            info.SetValue(design, value);
            ProcessUndo(info.Name);
        }

        private void ProcessUndo(string propertyName)
        {
            // The root context records the module, the overall-settings window and the changed
            // property name.
            _undoManager.Process(ModuleUndoContextFactory.CreateRootContext(ModuleName, ModuleWindowType.OverallSettings, propertyName));
            _mainControlManager.UpdateState(ModuleName);
        }
    }
}
