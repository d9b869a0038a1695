/*
 * Finds the chain of designer objects that leads from a root layout down to a selected item,
 * listed root first, for display as a document outline. The public GetDocumentOutline walks each
 * layout kind recursively and returns an empty list when the target is not under the given layout.
 * A MultiFieldItem selection is handled separately: each member's chain is computed, padded so
 * depths line up, and each shared depth is merged into a new MultiFieldItem. FindRootGrid returns
 * the grid directly inside a detail or search layout.
 */
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer
{
    internal static class DocumentOutlineVisitor
    {
        /// <summary>
        /// Result is root first and ends with the target. An empty list means the target was not
        /// found, so each branch below adds its own node only when the child search returned
        /// something. Only the first matching child is followed, because of the breaks.
        /// </summary>
        internal static List<object> GetDocumentOutline(ModuleDesign moduleDesign, object? layout, object targetObject)
        {
            var list = new List<object>();
            // A null layout also covers a field name with no match in moduleDesign.Fields, since
            // FirstOrDefault then yields null.
            if (layout == null) return list;
            if (layout == targetObject)
            {
                list.Add(layout);
                return list;
            }
            if (targetObject is MultiFieldItem multiFieldItem)
            {
                // Because multiFieldItem is typed as MultiFieldItem, this call binds to the
                // private overload rather than recursing here.
                return GetDocumentOutline(moduleDesign, layout, multiFieldItem);
            }
            if (layout is GridLayoutDesign gridLayoutDesign)
            {
                foreach (var row in gridLayoutDesign.Rows)
                {
                    var line = GetDocumentOutline(moduleDesign, row, targetObject);
                    if (line.Count != 0)
                    {
                        list.Add(gridLayoutDesign);
                        list.AddRange(line);
                        break;
                    }
                }
                return list;
            }
            if (layout is CanvasLayoutDesign canvasLayoutDesign)
            {
                foreach (var element in canvasLayoutDesign.Elements)
                {
                    // Canvas elements are not passed down themselves; their Layout is searched,
                    // and the element is added to the chain by the caller here.
                    var line = GetDocumentOutline(moduleDesign, element.Layout, targetObject);
                    if (line.Count != 0)
                    {
                        list.Add(canvasLayoutDesign);
                        list.Add(element);
                        list.AddRange(line);
                        break;
                    }
                }
                return list;
            }
            if (layout is TabLayoutDesign tabLayoutDesign)
            {
                foreach (var subLayout in tabLayoutDesign.Layouts)
                {
                    var line = GetDocumentOutline(moduleDesign, subLayout, targetObject);
                    if (line.Count != 0)
                    {
                        list.Add(tabLayoutDesign);
                        list.AddRange(line);
                        break;
                    }
                }
                return list;
            }

            if (layout is DetailLayoutDesign detailLayoutDesign)
            {
                var line = GetDocumentOutline(moduleDesign, detailLayoutDesign.Layout, targetObject);
                if (line.Count == 0) return list;
                list.Add(detailLayoutDesign);
                list.AddRange(line);
                return list;
            }

            if (layout is SearchLayoutDesign searchLayoutDesign)
            {
                var line = GetDocumentOutline(moduleDesign, searchLayoutDesign.Layout, targetObject);
                if (line.Count == 0) return list;
                list.Add(searchLayoutDesign);
                list.AddRange(line);
                return list;
            }

            if (layout is ListLayoutDesign listLayoutDesign)
            {
                foreach (var element in listLayoutDesign.Elements.SelectMany(e => e))
                {
                    // The field is looked up by name and searched as if it were a layout, so the
                    // chain ends in the field when the field is the target.
                    var field = moduleDesign.Fields.FirstOrDefault(e => e.Name == element.FieldName)!;
                    var line = GetDocumentOutline(moduleDesign, field, targetObject);
                    // A list element matches either when the target is inside its field or when
                    // the element itself is the target, in which case line is empty.
                    if (line.Count != 0 || element == targetObject)
                    {
                        list.Add(listLayoutDesign);
                        list.Add(element);
                        list.AddRange(line);
                        break;
                    }
                }
                return list;
            }

            if (layout is FieldLayoutDesign fieldLayoutDesign)
            {
                var field = moduleDesign.Fields.FirstOrDefault(e => e.Name == fieldLayoutDesign.FieldName)!;
                var line = GetDocumentOutline(moduleDesign, field, targetObject);
                if (line.Count == 0) return list;
                list.Add(fieldLayoutDesign);
                list.AddRange(line);
                return list;
            }

            if (layout is GridRow gridRow)
            {
                foreach (var gridCell in gridRow.Columns)
                {
                    var line = GetDocumentOutline(moduleDesign, gridCell, targetObject);
                    if (line.Count != 0)
                    {
                        list.Add(gridRow);
                        list.AddRange(line);
                        break;
                    }
                }
                return list;
            }

            if (layout is GridColumn gridColumn)
            {
                var line = GetDocumentOutline(moduleDesign, gridColumn.Layout, targetObject);
                if (line.Count == 0) return list;
                list.Add(gridColumn);
                list.AddRange(line);
            }
            return list;
        }

        /// <summary>
        /// For fields f1 and f2 in columns C1 and C2 of row R, the leaf-first chains
        /// [f1,FL1,C1,R,…] and [f2,FL2,C2,R,…] give the result [layout, Multi(R), Multi(C1,C2),
        /// Multi(FL1,FL2), target].
        /// </summary>
        private static List<object> GetDocumentOutline(ModuleDesign moduleDesign, object? layout, MultiFieldItem targetObject)
        {
            var list = new List<object>();
            // Each chain is leaf first and padded by GetFixedDocumentOutline, so index 1 holds
            // field layouts, index 2 canvas elements or grid columns, and index 3 grid rows.
            var outlines = targetObject.Items.Select(item => GetFixedDocumentOutline(moduleDesign, layout, item)).ToList();
            if (outlines.Count == 0) return [];
            // Entry i collects the non-null objects found at depth i across all chains; Skip(1)
            // drops depth 0, the selected items themselves, so entry 0 is depth 1.
            var outlinesCommonParent = Enumerable.Range(0, outlines.MaxBy(o => o.Count)?.Count ?? 0)
                .Select(i => outlines.Select(o => o.ElementAtOrDefault(i)).Where(o => o != null).ToList())
                .Skip(1).ToList();
            // The selection itself is kept as the leaf only when it contains at least one field.
            if (targetObject.Items.Any(a=>a is FieldDesignBase))
            list.Add(targetObject);
            var fields = outlinesCommonParent.ElementAtOrDefault(0)?.OfType<FieldLayoutDesign>().ToList();
            if (fields?.Count > 0)
            {
                var newTarget = new MultiFieldItem(targetObject.MainControlManager);
                // Distinct collapses members that share the same parent, for example two fields
                // under one layout object.
                newTarget.AddRange(fields.Distinct().ToArray());
                list.Add(newTarget);
            }
            var canvases = outlinesCommonParent.ElementAtOrDefault(1);
            if (canvases?.Count > 0 && canvases.All(e => e is CanvasElement))
            {
                var newCanvases = outlinesCommonParent.ElementAtOrDefault(1)?.OfType<CanvasElement>().ToList();
                if (newCanvases?.Count > 0)
                {
                    var newTarget = new MultiFieldItem(targetObject.MainControlManager);
                    newTarget.AddRange(newCanvases.Distinct().ToArray());
                    list.Add(newTarget);
                }
            }
            else if (canvases?.All(e => e is GridColumn) == true)
            {
                var columns = outlinesCommonParent.ElementAtOrDefault(1)?.OfType<GridColumn>().ToList();
                if (columns?.Count > 0)
                {
                    var newTarget = new MultiFieldItem(targetObject.MainControlManager);
                    newTarget.AddRange(columns.Distinct().ToArray());
                    list.Add(newTarget);
                }

                var rows = outlinesCommonParent.ElementAtOrDefault(2)?.OfType<GridRow>().ToList();
                if (rows?.Count > 0)
                {
                    var newTarget = new MultiFieldItem(targetObject.MainControlManager);
                    newTarget.AddRange(rows.Distinct().ToArray());
                    list.Add(newTarget);
                }
            }
            list.Add(layout);
            // The list was built leaf to root, so it is reversed to match the root-first order of
            // the public overload.
            return list.Reverse<object>().ToList();
        }
        private static List<object> GetFixedDocumentOutline(ModuleDesign moduleDesign, object? layout, object targetObject)
        {
            // Reversed to leaf first so that depth indexes count upward from the target.
            var line = GetDocumentOutline(moduleDesign, layout, targetObject).Reverse<object>().ToList();
            if (line.Count == 0) return line;
            // A selected grid column gets two leading nulls and a grid row gets three, moving them
            // to index 2 and index 3 where the columns and rows of field chains sit.
            if (line[0] is GridColumn)
            {
                line.Insert(0, null!); //CanvasElement
                line.Insert(0, null!); //CanvasLayout
            }
            else if (line[0] is GridRow)
            {
                line.Insert(0, null!); //GridColumn
                line.Insert(0, null!); //CanvasElement
                line.Insert(0, null!); //CanvasLayout
            }
            return line;
        }

        /// <summary>
        /// Only the layout directly held by a detail or search layout is checked; any other input,
        /// or a non-grid inner layout, gives null.
        /// </summary>
        internal static GridLayoutDesign? FindRootGrid(object layout)
        {
            if (layout is DetailLayoutDesign detailLayoutDesign)
            {
                return detailLayoutDesign.Layout as GridLayoutDesign;
            }
            if (layout is SearchLayoutDesign searchLayoutDesign)
            {
                return searchLayoutDesign.Layout as GridLayoutDesign;
            }
            return null;
        }
    }
}
