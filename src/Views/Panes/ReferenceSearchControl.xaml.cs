/*
 * Shows the results of a reference search and, on double-click, opens the place a reference points
 * to. SetResults hands results to a small view model that builds the header text and the list
 * items bound by the XAML. The open routines resolve the main control manager, open the right
 * document, then select the target, each step awaited through the dispatcher at ApplicationIdle so
 * the earlier step's UI exists before the next one looks for it. Property paths decide which
 * module tab and layout are shown.
 */
using Codeer.LowCode.Blazor.DesignLogic;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.Repository.Design;
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
	public partial class ReferenceSearchControl : UserControl
	{
		private readonly ModuleReferenceSearchViewModel _vm = new();
		public ReferenceSearchControl()
		{
			InitializeComponent();
			DataContext = _vm;
		}

		internal void SetResults(string targetType, string targetName, IReadOnlyList<ReferenceResult> results)
		{
			_vm.Reset(targetType, targetName, results);
		}

		/// <summary>
		/// Runs on double-click of a list row; a missing selection or an unregistered
		/// MainControlManager does nothing, and the asynchronous openers are started without being
		/// awaited, so the handler returns before they finish.
		/// </summary>
		private void ListItem_DoubleClick(object sender, MouseButtonEventArgs e)
		{
			var reference = ((sender as ListView)?.SelectedItem as ReferenceItem);
			if (reference == null) return;   // 取得失敗してたら抜ける

			var mainControlManager = DesignerApp.ServiceProvider.GetService<MainControlManager>();
			if (mainControlManager == null) return;
			switch (reference.Result.SourceType)
			{
				case ReferenceSourceType.AppSettings:
					_ = OpenAppSettingsAsync(mainControlManager, reference.Result);
					break;
				case ReferenceSourceType.PageFrame:
					_ = OpenPageFrameAsync(mainControlManager, reference.Result);
					break;
				case ReferenceSourceType.ModuleField:
					_ = OpenModuleFieldAsync(mainControlManager, reference.Result);
					break;
				case ReferenceSourceType.Script:
					OpenScript(mainControlManager, reference.Result);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private async Task OpenAppSettingsAsync(MainControlManager mainControlManager, ReferenceResult result)
		{
			if (ReferenceSourceType.AppSettings != result.SourceType) return;
			var dm = mainControlManager.Vm;
			if (dm == null) return;

			// Settings open the project file document, whatever the reference's target name is.
			if (dm.DesignData.AppSettings == null) return;
			await Dispatcher.BeginInvoke(() =>
			{
				return mainControlManager.OpenDocument(SolutionTreeItemType.Settings, DesignDataFileManager.ProjectFileName, true);
			}, DispatcherPriority.ApplicationIdle);
		}

		private async Task OpenPageFrameAsync(MainControlManager mainControlManager, ReferenceResult result)
		{
			if (string.IsNullOrEmpty(result.PageFrameName) || result.PageFrameSection == null) return;
			await Dispatcher.BeginInvoke(() =>
			{
				return mainControlManager.OpenDocument(SolutionTreeItemType.PageFrame, result.PageFrameName!, true);
			}, DispatcherPriority.ApplicationIdle);

			var pfd = mainControlManager.Vm?.DesignData.PageFrames.Find(result.PageFrameName!);
			if (pfd == null) return;

			var targetModuleName = result.TargetName;
			// Only the part before the first dot names the module, e.g. "Orders.Title" becomes
			// "Orders"; a name without a dot or starting with one is used whole.
			var index = targetModuleName.IndexOf('.');
			if(0 < index)
			{
				targetModuleName = targetModuleName.Substring(0, index); 
			}
			// The top section has a single module design, so the target name is ignored there; the
			// other sections look up the entry whose Module matches.
			var design = result.PageFrameSection switch
			{
				PageFrameSection.Top => pfd.TopPageModuleDesign,
				PageFrameSection.Header => pfd.Header?.Links?.Find(l => l.Module == targetModuleName),
				PageFrameSection.Left => pfd.Left?.Links?.Find(l => l.Module == targetModuleName),
				PageFrameSection.Right => pfd.Right?.Links?.Find(l => l.Module == targetModuleName),
				PageFrameSection.Other => pfd.OtherPageModuleDesigns?.Find(d => d.Module == targetModuleName),
				_ => null
			};

			if (design == null) return;

			await Dispatcher.BeginInvoke(() =>
			{
				mainControlManager.Property?.SetPageFrameItem(design);
			}, DispatcherPriority.ApplicationIdle);

			// UIが反映されてから行う必要があるのでBeginInvoke
			await Dispatcher.BeginInvoke(() =>
			{
				return ModulePropertyFocusManager.Instance.FocusPropertyMember("ModuleName");
			}, DispatcherPriority.ApplicationIdle);

		}

		private async Task OpenModuleFieldAsync(MainControlManager mainControlManager, ReferenceResult result)
		{
			if (string.IsNullOrEmpty(result.OwnerModuleName) || string.IsNullOrEmpty(result.FieldName)) return;
			// E.g. "ListLayouts[Default].Columns" gives the ListLayout tab and the layout
			// "Default"; an empty path stays on overall settings with no layout.
			var windowType = GetWindowTypeFromPropertyPath(result.PropertyName);
			var layoutName = TryExtractLayoutName(result.PropertyName);

			await Dispatcher.InvokeAsync(new Action(() =>
			{
				var editor = mainControlManager.OpenDocument(SolutionTreeItemType.Module, result.OwnerModuleName, true) as ModuleEditorControl;
				if (editor != null)
				{
					editor.SetActiveTab(windowType);
					// The field is selected in the editor only on the overall settings tab; layout
					// tabs get their layout selected in the next step instead.
					if (windowType == ModuleWindowType.OverallSettings)
					{
						editor.SelectField(result.FieldName);
					}
				}
			}), DispatcherPriority.ApplicationIdle);

			if (windowType != ModuleWindowType.OverallSettings && !string.IsNullOrEmpty(layoutName))
			{
				await TrySelectLayoutAsync(mainControlManager, result.OwnerModuleName, windowType, layoutName);
			}

			await Dispatcher.InvokeAsync(new Action(() =>
			{
				mainControlManager.Property?.SetFieldProperty(result.OwnerModuleName, result.FieldName, windowType);
			}), DispatcherPriority.ApplicationIdle);

			// SetFieldProperty後、UIがPropertyGridを生成するのを待ってからフォーカスを当てる
			if (windowType == ModuleWindowType.OverallSettings && !string.IsNullOrEmpty(result.PropertyName))
			{
				await Dispatcher.InvokeAsync(() =>
				{
					return ModulePropertyFocusManager.Instance.FocusPropertyMember(result.PropertyName!);
				}, DispatcherPriority.ApplicationIdle);
			}
		}

		/// <summary>
		/// Prefixes are searched anywhere in the path in the order detail, list, search, and the
		/// first one found decides; e.g. "SearchLayouts[Main]" gives nameStart 14 and end 18, so
		/// "Main".
		/// </summary>
		private static string TryExtractLayoutName(string? propertyPath)
		{
			if (string.IsNullOrWhiteSpace(propertyPath)) return string.Empty;
			foreach (var prefix in new[] { "DetailLayouts[", "ListLayouts[", "SearchLayouts[" })
			{
				var start = propertyPath.IndexOf(prefix, StringComparison.Ordinal);
				if (start < 0) continue;
				var nameStart = start + prefix.Length;
				var end = propertyPath.IndexOf(']', nameStart);
				// A missing closing bracket, or an empty name as in "ListLayouts[]", yields an
				// empty string without trying the later prefixes.
				if (end <= nameStart) return string.Empty;
				return propertyPath.Substring(nameStart, end - nameStart);
			}
			return string.Empty;
		}

		/// <summary>
		/// Each layout window type has its own designer map keyed by module name; a module with no
		/// designer of that kind, or the overall settings type, leaves the layout unchanged.
		/// </summary>
		private async Task TrySelectLayoutAsync(MainControlManager mainControlManager, string moduleName, ModuleWindowType windowType, string layoutName)
		{
			await Dispatcher.InvokeAsync(new Action(() =>
			{
				switch (windowType)
				{
					case ModuleWindowType.ModuleLayout:
						if (mainControlManager.ModuleLayoutDesigners.TryGetValue(moduleName, out var gridDesigner))
						{
							gridDesigner.SetActiveLayout(layoutName);
						}
						break;
					case ModuleWindowType.ListLayout:
						if (mainControlManager.ListLayoutDesigners.TryGetValue(moduleName, out var listDesigner))
						{
							listDesigner.SetActiveLayout(layoutName);
						}
						break;
					case ModuleWindowType.SearchLayout:
						if (mainControlManager.SearchLayoutDesigners.TryGetValue(moduleName, out var searchDesigner))
						{
							searchDesigner.SetActiveLayout(layoutName);
						}
						break;
				}
			}), DispatcherPriority.ApplicationIdle);
		}

		private static ModuleWindowType GetWindowTypeFromPropertyPath(string? propertyPath)
		{
			// Unlike the layout-name extraction, only a path starting with a layout prefix selects
			// a layout tab; anything else, including null or blank, maps to overall settings.
			if (string.IsNullOrWhiteSpace(propertyPath)) return ModuleWindowType.OverallSettings;
			if (propertyPath!.StartsWith("DetailLayouts[", StringComparison.Ordinal)) return ModuleWindowType.ModuleLayout;
			if (propertyPath.StartsWith("SearchLayouts[", StringComparison.Ordinal)) return ModuleWindowType.SearchLayout;
			if (propertyPath.StartsWith("ListLayouts[", StringComparison.Ordinal)) return ModuleWindowType.ListLayout;
			return ModuleWindowType.OverallSettings;
		}

		private void OpenScript(MainControlManager mainControlManager, ReferenceResult result)
		{
			if (string.IsNullOrEmpty(result.OwnerModuleName)) return;
			if (mainControlManager.OpenDocument(SolutionTreeItemType.Script, result.OwnerModuleName, true) is not ScriptEditorControl editor)
			{
				return;
			}
			var line = result.ScriptLine ?? 0;
			var column = result.ScriptColumn ?? 0;
			editor.BeginInvoke(() => editor.Select(line, column));
		}
	}
	/// <summary>
	/// Holds the header text and the reference rows that the control's list binds to.
	/// </summary>
	internal sealed class ModuleReferenceSearchViewModel : System.ComponentModel.INotifyPropertyChanged
	{
		private string _headerText = "References";

		public string HeaderText
		{
			get => _headerText;
			// Raises PropertyChanged only when the text actually changes.
			private set { if (_headerText != value) { _headerText = value; OnPropertyChanged(nameof(HeaderText)); } }
		}

		public ObservableCollection<ReferenceItem> Items { get; } = new();
		public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

		public void Reset(string targetType, string targetName, IReadOnlyList<ReferenceResult> results)
		{
			// E.g. type "Module" and name "Orders" give "Module [Orders] References".
			HeaderText = $"{targetType} [{targetName}] References";

			// Old rows are cleared first, then each result is wrapped in order, so an empty result
			// list leaves the list empty.
			Items.Clear();
			foreach (var r in results)
			{
				Items.Add(new ReferenceItem(r));
			}
		}

		private void OnPropertyChanged(string propertyName)
			=> PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
	}
}
