/*
 * Builds undo context records that pin an edited input field to a spot in a module's design: the
 * designer tab, the module, the member, the layout name and a chain of LayoutLocation nodes. The
 * caller passes either a PropertyItemBase or an explicit module, window type and source object.
 * The code takes the active layout for that window type from the MainControlManager service as the
 * root. DocumentOutlineVisitor then gives the path of objects from that root down to the edited
 * object, and CreateLocation turns that path into the linked LayoutLocation chain.
 * Overall-settings items skip the outline and are located by CreateOverallSettingsLocation
 * instead.
 */
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Designer.Views.Editors;
using Codeer.LowCode.Blazor.DesignLogic.Location;
using Codeer.LowCode.Blazor.Repository.Design;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Codeer.LowCode.Blazor.Designer.ViewModels;
using Codeer.LowCode.Blazor.Designer.PropertyItems.Base;

namespace Codeer.LowCode.Blazor.Designer.Views.Tabs
{
    /// <summary>
    /// 編集対象の、レイアウト、入力欄などのルート指定子を作成するファクトリクラス
    /// </summary>
    internal static class ModuleUndoContextFactory
    {
        /// <summary>
        /// 入力欄のContextオブジェクトへ、ルート位置情報を付与するファクトリーメソッド
        /// </summary>
        /// <param name="moduleName">対象モジュール名</param>
        /// <param name="type">対象モジュールのサブレイアウト区分</param>
        /// <returns>レイアウトのrootを表すContextオブジェクト</returns>
        internal static ModuleUndoManager.UndoContextData CreateRootContext(string moduleName, ModuleWindowType type, string propertyName, string layout = "")
        => new ModuleUndoManager.UndoContextData() { Location = new DesignerLocation() { ModuleDesignTab = type switch { ModuleWindowType.OverallSettings => ModuleDesignTab.OverallSettings, ModuleWindowType.ModuleLayout => ModuleDesignTab.Detail, ModuleWindowType.ListLayout => ModuleDesignTab.List, ModuleWindowType.SearchLayout => ModuleDesignTab.Search, _ => throw new ArgumentOutOfRangeException(nameof(type), type, null), }, DesignDataLocation = new DesignerDesignDataLocation { Module = moduleName, ModuleProperty = type == ModuleWindowType.OverallSettings ? propertyName : string.Empty, Member = propertyName, Layout = layout, LayoutLocation = new LayoutLocation { LayoutType = LayoutType.Root }, DesignDataType = DesignDataType.DirectProperty } } };

        /// <summary>
        /// 入力欄のContextオブジェクトを作成するファクトリーメソッド
        /// </summary>
        /// <param name="that">入力欄オブジェクト</param>
        /// <returns>入力欄を表すContextオブジェクト</returns>
        internal static ModuleUndoManager.UndoContextData CreateContext(this PropertyItemBase that)
        {
            // For OverallSettings the root is null, because the GetRoot switch has no arm for it.
            var root = GetRoot(that);

            // The outline is computed for every window type, but it is only used when the window
            // is not overall settings.
            var documentOutline = DocumentOutlineVisitor.GetDocumentOutline(that.Parent.Design, root, that.Parent.SourceObject);

            // The outline is recomputed from the first actual item, so First throws if a
            // multi-selection item has no actual items.
            if (that.Parent.SourceObject is MultiFieldItem item)
            {
                // 複数選択編集の場合は実際のアイテムの先頭で取得する。
                documentOutline = DocumentOutlineVisitor.GetDocumentOutline(that.Parent.Design, root, item.ActualItems.First());
            }

            // For condition view models, ModuleProperty takes the view model's property name,
            // while Member below still uses the item's own PropertyName.
            var propertyName = that.Parent is ConditionPropertyViewModel cVm
                ? cVm.PropertyName : that.PropertyName;

            // Layout comes from GetActiveLayout, which returns null for overall settings, so
            // overall-settings contexts store an empty layout name.
            return new ModuleUndoManager.UndoContextData
            {
                Location = new DesignerLocation
                {
                    ModuleDesignTab = that.Parent.ModuleWindowType switch
                    {
                        ModuleWindowType.OverallSettings => ModuleDesignTab.OverallSettings,
                        ModuleWindowType.ModuleLayout => ModuleDesignTab.Detail,
                        ModuleWindowType.ListLayout => ModuleDesignTab.List,
                        ModuleWindowType.SearchLayout => ModuleDesignTab.Search,
                        _ => throw new ArgumentOutOfRangeException(nameof(that.Parent.ModuleWindowType), that.Parent.ModuleWindowType, null),
                    },
                    DesignDataLocation = new DesignerDesignDataLocation
                    {
                        Module = that.Parent.ModuleName,
                        ModuleProperty = that.Parent.ModuleWindowType == ModuleWindowType.OverallSettings ? propertyName : string.Empty,
                        Member = that.PropertyName,
                        Layout = GetActiveLayout(that) ?? string.Empty,
                        LayoutLocation = that.Parent.ModuleWindowType == ModuleWindowType.OverallSettings ? CreateOverallSettingsLocation(that) : CreateLocation(new Queue<object>(documentOutline)),
                        DesignDataType = DesignDataType.DirectProperty,
                    },
                },
            };
        }

        /// <summary>
        /// 入力欄のContextオブジェクトを作成するファクトリーメソッド
        /// </summary>
        /// <param name="moduleName">対象モジュール名</param>
        /// <param name="moduleWindowType">サブレイアウト区分</param>
        /// <param name="layout">レイアウト名</param>
        /// <param name="sourceObject">入力欄オブジェクト</param>
        /// <param name="propertyName">入力欄のプロパティ名</param>
        /// <returns>入力欄を表すContextオブジェクト</returns>
        internal static ModuleUndoManager.UndoContextData CreateContext(string moduleName, ModuleWindowType moduleWindowType, string layout, object sourceObject, string propertyName)
        {
            // This overload has no view model to read a field or condition page from, so overall
            // settings are rejected before any service lookup.
            if (moduleWindowType == ModuleWindowType.OverallSettings)
            {
                throw new InvalidOperationException("OverallSettings is not supported.");
            }

            // The module design is looked up by name on the main view model and is only used to
            // compute the outline.
            var design = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().Vm.GetModule(moduleName);
            var root = GetRoot(moduleName, moduleWindowType);

            var documentOutline = DocumentOutlineVisitor.GetDocumentOutline(design, root, sourceObject);
            if (sourceObject is MultiFieldItem item)
            {
                // 複数選択編集の場合は実際のアイテムの先頭で取得する。
                documentOutline = DocumentOutlineVisitor.GetDocumentOutline(design, root, item.ActualItems.First());
            }

            // The tab switch has no OverallSettings arm, which matches the guard above, and
            // ModuleProperty is always empty here.
            return new ModuleUndoManager.UndoContextData
            {
                Location = new DesignerLocation
                {
                    ModuleDesignTab = moduleWindowType switch
                    {
                        ModuleWindowType.ModuleLayout => ModuleDesignTab.Detail,
                        ModuleWindowType.ListLayout => ModuleDesignTab.List,
                        ModuleWindowType.SearchLayout => ModuleDesignTab.Search,
                        _ => throw new ArgumentOutOfRangeException(nameof(moduleWindowType), moduleWindowType, null),
                    },
                    DesignDataLocation = new DesignerDesignDataLocation
                    {
                        Module = moduleName,
                        ModuleProperty = string.Empty,
                        Member = propertyName,
                        Layout = layout,
                        LayoutLocation = CreateLocation(new Queue<object>(documentOutline)),
                        DesignDataType = DesignDataType.DirectProperty,
                    },
                },
            };
        }

        /// <summary>
        /// Returns the name of the active detail, list or search layout for the item's module, and
        /// null for any other window type.
        /// </summary>
        private static string? GetActiveLayout(PropertyItemBase that)
        => that.Parent.ModuleWindowType switch
        {
            ModuleWindowType.ModuleLayout => that.Parent.MainControlManager.GetActiveDetailLayoutName(that.Parent.ModuleName),
            ModuleWindowType.ListLayout => that.Parent.MainControlManager.GetActiveListLayoutName(that.Parent.ModuleName),
            ModuleWindowType.SearchLayout => that.Parent.MainControlManager.GetActiveSearchLayoutName(that.Parent.ModuleName),
            _ => null,
        };

        /// <summary>
        /// Delegates to the name-and-window-type overload with the item's parent values.
        /// </summary>
        private static object? GetRoot(PropertyItemBase that)
        => GetRoot(that.Parent.ModuleName, that.Parent.ModuleWindowType);

        /// <summary>
        /// ルート情報を取得する
        /// </summary>
        /// <param name="moduleName">モジュール名</param>
        /// <param name="moduleWindowType">サブレイアウト区分</param>
        /// <returns>レイアウト</returns>
        private static object? GetRoot(string moduleName, ModuleWindowType moduleWindowType)
        {
            // The manager is resolved from the service provider on each call rather than kept in a
            // field.
            var main = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>();
            // Returns the active layout design object, which DocumentOutlineVisitor uses as the
            // starting point of the outline; for overall settings the result is null.
            return moduleWindowType switch
            {
                ModuleWindowType.ModuleLayout => main.GetActiveDetailLayout(moduleName),
                ModuleWindowType.ListLayout => main.GetActiveListLayout(moduleName),
                ModuleWindowType.SearchLayout => main.GetActiveSearchLayout(moduleName),
                _ => null,
            };
        }

        /// <summary>
        /// ドキュメントの中の入力欄オブジェクトの場所を表すLayoutLocationを作成する
        /// </summary>
        /// <param name="documentOutline">ドキュメントの中を表す階層オブジェクト</param>
        /// <returns>入力欄オブジェクトの場所を表すLayoutLocation</returns>
        private static LayoutLocation CreateLocation(Queue<object> documentOutline)
        {
            // An empty outline gives a single LayoutLocation with default values, not a Root node.
            if (documentOutline.Count == 0)
            {
                return new LayoutLocation();
            }

            // documentOutlineが[Root ⊃] DetailLayout ⊃ CanvasLayout ⊃ GridLayout ⊃ GridRow(User Selected Row) ⊃ Field の場合、
            // 以下の階層情報を持ったContextを作成する。
            // Root, DetailLayout, CanvasLayout, GridLayout, GridRow, Field
            var current = documentOutline.Dequeue();
            // The first outline entry gets no node of its own; the Root node stands for it, and
            // each later node describes how the next entry sits inside the current one.
            var root = new LayoutLocation { LayoutType = LayoutType.Root };
            root.Next = new LayoutLocation();
            var location = root.Next;
            // Example: the outline [DetailLayout, CanvasLayout, CanvasElement(i), Field] gives
            // Root → CanvasLayout → Element with Index i → the type of that element's Layout, plus
            // an unfilled trailing node that the second pass removes.
            while (documentOutline.Count > 0)
            {
                var next = documentOutline.Dequeue();
                // Stopping here leaves the current node unfilled, so the trimming pass cuts the
                // chain at this point.
                if (next is MultiFieldItem)
                {
                    // マルチフィールドアイテムは含まない。
                    break;
                }

                // current is GridLayoutなら、next is GridRow
                if (current is GridLayoutDesign gl)
                {
                    // The cast throws if the child is not a GridRow, and IndexOf gives -1 if the
                    // row is not in Rows.
                    location.LayoutType = LayoutType.GridRow;
                    location.Index = gl.Rows.IndexOf((GridRow)next);
                }

                // current is CanvasLayoutなら、next is CanvasElement
                else if (current is CanvasLayoutDesign cl)
                {
                    location.LayoutType = LayoutType.Element;
                    location.Index = cl.Elements.IndexOf((CanvasElement)next);
                }

                // current is TabLayoutなら、nextはGridLayout
                else if (current is TabLayoutDesign tl)
                {
                    // current is TabLayout
                    location.LayoutType = GetNextLayoutType(next);
                    // Tab children are cast to GridLayoutDesign, while GetNextLayoutType above
                    // records the child's actual layout kind.
                    location.Index = tl.Layouts.IndexOf((GridLayoutDesign)next);
                }

                // current is DetailLayoutなら、nextはCanvasLayout or TabLayout
                else if (current is DetailLayoutDesign)
                {
                    // current is DetailLayout
                    location.LayoutType = GetNextLayoutType(next);
                }

                // current is SearchLayoutなら、nextはCanvasLayout or TabLayout
                else if (current is SearchLayoutDesign)
                {
                    // current is SearchLayout
                    location.LayoutType = GetNextLayoutType(next);
                }

                // current is ListLayoutなら、nextはListElement
                else if (current is ListLayoutDesign ll)
                {
                    // ListLayoutはElementsを2重リストで管理している
                    var row = ll.Elements.FindIndex(e => e.Contains((ListElement)next));
                    // The row is the first inner list that contains the element, and the column is
                    // its position in that list; an element third in the second list gives
                    // ListDesignRow 1 and Index 2.
                    var column = ll.Elements[row].IndexOf((ListElement)next);
                    location.LayoutType = LayoutType.Element;
                    location.ListDesignRow = row;
                    location.Index = column;
                }

                // current is FieldLayoutなら、nextはField
                else if (current is FieldLayoutDesign)
                {
                    // Field and layout-kind nodes carry no Index; only grid rows, grid columns,
                    // canvas elements, tab children and list elements are indexed.
                    location.LayoutType = LayoutType.Field;
                }

                // current is GridRowなら、nextはGridColumn
                else if (current is GridRow gr)
                {
                    // current is GridRow
                    location.LayoutType = LayoutType.GridColumn;
                    // The cast requires the child of a GridRow to be a GridColumn.
                    location.Index = gr.Columns.IndexOf((GridColumn)next);
                }

                // current is GridColumnなら、nextはレイアウト
                else if (current is GridColumn)
                {
                    // current is GridColumn
                    location.LayoutType = GetNextLayoutType(next);
                }

                // current is ListElementなら、nextはField
                else if (current is ListElement)
                {
                    // ListElement配下には直接Fieldが設定される
                    location.LayoutType = LayoutType.Field;
                }

                // current is CanvasElementなら、nextはField or GridLayout or CanvasLayout
                else if (current is CanvasElement ce)
                {
                    // current is CanvasElement
                    location.LayoutType = GetNextLayoutType(ce.Layout);
                }

                // Each iteration appends a fresh node, so after the loop the chain always ends
                // with one node that has never been filled.
                current = next;
                location.Next = new LayoutLocation();
                location = location.Next;
            }

            // A second pass starts again from the root to trim that unfilled tail.
            location = root;

            // 最下層だけLayoutType==Noneである
            while (location != null)
            {
                // The chain is cut at the first node whose successor still has LayoutType None;
                // this also drops everything after a step whose current object matched none of the
                // branches above.
                if (location.Next?.LayoutType == LayoutType.None)
                {
                    location.Next = null;
                }

                location = location.Next;
            }

            return root;
        }

        /// <summary>
        /// 全体設定画面の入力欄オブジェクトの場所を表すLayoutLocationを作成する
        /// </summary>
        /// <param name="that">入力欄オブジェクト</param>
        /// <returns>入力欄オブジェクトの場所を表すLayoutLocation</returns>
        private static LayoutLocation CreateOverallSettingsLocation(PropertyItemBase that)
        {
            // The module design is only needed for the field branch, to find the field's position.
            var design = DesignerApp.ServiceProvider.GetRequiredService<MainControlManager>().Vm.GetModule(that.Parent.ModuleName);

            // The field name is null unless the view model's source object is a FieldDesignBase.
            var fieldName = (that.Parent.SourceObject as FieldDesignBase)?.Name;

            // 簡易条件設定画面が対象であることをビューモデルで識別する
            if (that.Parent is ConditionPropertyViewModel)
            {
                // The condition page check comes first, so it wins even when the source object is
                // a field.
                return new LayoutLocation { LayoutType = LayoutType.ConditionPage };
            }
            else if (!string.IsNullOrEmpty(fieldName))
            {
                // Index is the position of the first field in design.Fields with that name; First
                // throws if no field has the name.
                return new LayoutLocation { LayoutType = LayoutType.Field, Index = design.Fields.IndexOf(design.Fields.First(e => e.Name == fieldName)) };
            }
            else
            {
                // Overall-settings items that are neither a condition page nor a named field point
                // at the root.
                return new LayoutLocation { LayoutType = LayoutType.Root };
            }
        }

        /// <summary>
        /// Maps a child layout object to the LayoutType stored for it; FieldLayoutDesign maps to
        /// Element rather than Field, and any other type throws.
        /// </summary>
        private static LayoutType GetNextLayoutType(object next)
        {
            return next switch
            {
                GridLayoutDesign => LayoutType.GridLayout,
                CanvasLayoutDesign => LayoutType.CanvasLayout,
                TabLayoutDesign => LayoutType.TabLayout,
                FieldLayoutDesign => LayoutType.Element,
                _ => throw new ArgumentOutOfRangeException(nameof(next)),
            };
        }
    }
}
