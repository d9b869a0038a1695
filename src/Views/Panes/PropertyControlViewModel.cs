/*
 * Keeps the property pane's document outline, a tree of column items, and tracks which item is
 * selected and which instances that selection edits. Each constructor builds the outline,
 * subscribes the selection command and then applies an initial selection, so SelectedInstances is
 * set from the start. The lookup methods walk the outline depth first, matching an item by its
 * instance or, for a multi-field item, by any of its actual items.
 */
using Codeer.LowCode.Blazor.Designer.Extensions;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.ViewModels.Base;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Codeer.LowCode.Blazor.Designer.Views.Panes
{
	internal class PropertyControlViewModel
	{
		public string ModuleName { get; set; } = string.Empty;
		public AbstractPropertyControlViewModel? Core { get; }

		public ReactivePropertySlim<ColumnTreeItemViewModel?> SelectedDocumentOutlineItem { get; } = new();

		public object?[] SelectedInstances { get; set; } = [];

		public ReactiveCommand<ColumnTreeItemViewModel?> SelectedItemChangedCommand { get; } = new ();

		public PropertyControlViewModel(List<ColumnTreeItemViewModel?> documentOutline)
		{
			DocumentOutline = documentOutline;
			HasDocumentOutline = true;
			SelectedItemChangedCommand.Subscribe(SelectedItemChanged);
			InvokeSelectedItemChanged();
		}

		/// <summary>
		/// Wraps a single view model in a one-item outline already marked selected, so the initial
		/// selection picks it; HasDocumentOutline false records that no outline was supplied.
		/// </summary>
		public PropertyControlViewModel(AbstractPropertyControlViewModel viewModel)
		{
			Core = viewModel;
			DocumentOutline = [new ColumnTreeItemViewModel(viewModel, viewModel, viewModel.GetType().Name) { IsSelected = true }];
			HasDocumentOutline = false;
			SelectedItemChangedCommand.Subscribe(SelectedItemChanged);
			InvokeSelectedItemChanged();
		}

		public List<ColumnTreeItemViewModel?> DocumentOutline { get; }
		public bool HasDocumentOutline { get; set; }

		public ModuleWindowType ModuleWindowType { get; set; }

		private void InvokeSelectedItemChanged()
		{
			// Falls back to the first root when no item in the tree reports IsSelected; an empty
			// outline passes null.
			SelectedItemChanged(DocumentOutline.DescendantsAll(x => x.Children).FirstOrDefault(x => x.IsSelected) ?? DocumentOutline.FirstOrDefault());
		}

		private void SelectedItemChanged(ColumnTreeItemViewModel? item)
		{
			if (item == null)
			{
				// A null request keeps the current selection if there is one, because it then
				// equals the current value and the next check returns.
				item = SelectedDocumentOutlineItem.Value ??
					DocumentOutline.DescendantsAll(x => x.Children).FirstOrDefault(x => x.IsSelected) ??
					DocumentOutline.FirstOrDefault();
			}

			if (SelectedDocumentOutlineItem.Value == item) return;
			var old = SelectedDocumentOutlineItem.Value;
			SelectedDocumentOutlineItem.Value = item;
			// A multi-field item exposes all of its items for editing, any other instance becomes
			// a one-element array, and no instance gives an empty array.
			SelectedInstances = item?.Instance == null ? [] : (item.Instance as MultiFieldItem)?.Items ?? [item.Instance];

			if (item?.ViewModel != null)
			{
				if (old?.ViewModel != null && item.ViewModel.Design.Name == old.ViewModel.Design.Name)
				{
					//変更前のビューモデルと同一なら状態だけ更新する
					item.ViewModel.MainControlManager.UpdateState(item.ViewModel.Design.Name);
				}
			}
		}

		/// <summary>
		/// Propertyの中のinstanceコントロールと一致するものを選択する
		/// </summary>
		/// <param name="o">instanceコントロール</param>
		/// <returns></returns>
		public bool SelectVisualTree(object? o)
		{
			return SelectVisualTreeCore(DocumentOutline, o);
		}

		/// <summary>
		/// Children of a non-matching item are searched before its siblings; only the first match
		/// is marked selected, and false means nothing matched.
		/// </summary>
		private bool SelectVisualTreeCore(List<ColumnTreeItemViewModel?> items, object? o)
		{
			foreach (var item in items)
			{
				if (item.Instance is MultiFieldItem multi && multi.ActualItems.All(a => a != o) ||
					!(item.Instance is MultiFieldItem) && item.Instance != o)
				{
					//違ったら探索を諦めて次に行く
					if (SelectVisualTreeCore(item.Children, o)) return true;
					continue;
				}
				item.IsSelected = true;
				return true;
			}
			return false;
		}

		public ColumnTreeItemViewModel? FindParentViewModel(ColumnTreeItemViewModel? item)
		{
			return FindParentViewModelCore(DocumentOutline, item);
		}
		/// <summary>
		/// Returns the first item whose Children contain the given one, or null for a root item or
		/// one not in the tree.
		/// </summary>
		private ColumnTreeItemViewModel? FindParentViewModelCore(List<ColumnTreeItemViewModel?> items,ColumnTreeItemViewModel? item)
		{
			foreach (var i in items)
			{
				if(i.Children.Contains(item))
				{
					return i;
				}
				//次の階層に行く
				var parent = FindParentViewModelCore(i.Children, item);
				if (parent != null) return parent;
			}
			return null;
		}

		public void UpdateProperty(object o, string propertyName)
		{
			UpdatePropertyCore(DocumentOutline, o, propertyName);
		}

		/// <summary>
		/// A match ends only the loop of its own list: the recursive call returns nothing, so a
		/// match inside one subtree does not stop the siblings of its ancestors from being searched
		/// and updated too.
		/// </summary>
		private void UpdatePropertyCore(List<ColumnTreeItemViewModel?> items, object o, string propertyName)
		{
			foreach (var item in items)
			{
				if (item.Instance != o &&
					!(item.Instance is MultiFieldItem multi && multi.ActualItems.Any(a => a == o)))
				{
					//違ったらプロパティ更新を諦めて次に行く
					UpdatePropertyCore(item.Children, o, propertyName);
					continue;
				}
				item.ViewModel?.UpdateProperty(propertyName);
				return;
			}
		}
	}
}
