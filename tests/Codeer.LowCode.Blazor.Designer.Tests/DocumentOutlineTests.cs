/*
 * Tests DocumentOutlineVisitor.GetDocumentOutline, which returns the chain of layout objects from
 * a root layout down to a selected field, ending with that field's design. Grids contribute row
 * and column, canvases their element, tabs the layout holding the field, and lists the element; a
 * field placed nowhere gives an empty outline. For a multi-selection the parents at each level are
 * gathered into MultiFieldItem groups.
 */
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;
using Xunit;

namespace Codeer.LowCode.Blazor.Designer.Tests;

/// <summary>
/// プロパティペインのドキュメントアウトライン (PropertyControlがルートのレイアウトから選択まで辿る道)
/// </summary>
public class DocumentOutlineTests
{
    readonly TextFieldDesign _name = new() { Name = "Name" };
    readonly TextFieldDesign _kana = new() { Name = "Kana" };
    readonly ModuleDesign _module;

    public DocumentOutlineTests() => _module = new() { Name = "M", Fields = [_name, _kana] };

    /// <summary>
    /// Each argument becomes one column; a null argument makes an empty cell.
    /// </summary>
    static GridRow Row(params LayoutDesignBase?[] cells) => new() { Columns = [.. cells.Select(c => new GridColumn { Layout = c })] };

    [Fact]
    public void OutlineOfFieldInGridCanvasTabGrid()
    {
        var fieldLayout = new FieldLayoutDesign("Name");
        var innerRow = Row(fieldLayout);
        var innerGrid = new GridLayoutDesign { Rows = [innerRow] };
        var tab = new TabLayoutDesign { Tabs = ["A", "B"], Layouts = [new GridLayoutDesign(), innerGrid] };
        var element = new CanvasElement { Layout = tab };
        var canvas = new CanvasLayoutDesign { Elements = [new CanvasElement { Layout = new FieldLayoutDesign("Kana") }, element] };
        var rootRow = Row(null, canvas);
        // Row([null]) passes an array holding one null, giving an empty single-cell row; Row(null)
        // would bind null to the params array itself and fail in Select.
        var root = new GridLayoutDesign { Rows = [Row([null]), rootRow] };
        var detail = new DetailLayoutDesign { Layout = root };

        // The path runs through column 1 of rootRow, since column 0 is empty, then the canvas's
        // second element and the tab's second layout, where Name sits.
        Assert.Equal(
            [detail, root, rootRow, rootRow.Columns[1], canvas, element, tab, innerGrid, innerRow, innerRow.Columns[0], fieldLayout, _name],
            DocumentOutlineVisitor.GetDocumentOutline(_module, detail, _name));
        var unplaced = new TextFieldDesign { Name = "Memo" };
        _module.Fields.Add(unplaced);
        Assert.Empty(DocumentOutlineVisitor.GetDocumentOutline(_module, detail, unplaced));
    }

    [Fact]
    public void OutlineOfFieldInListLayout()
    {
        var element = new ListElement { FieldName = "Kana" };
        var list = new ListLayoutDesign { Elements = [[new ListElement { FieldName = "Name" }], [element]] };

        // Only the list element holding Kana is on the path; the list's inner arrays add no entry.
        Assert.Equal([list, element, _kana], DocumentOutlineVisitor.GetDocumentOutline(_module, list, _kana));
    }

    [Fact]
    public void OutlineOfMultiSelectionGroupsTheCommonParents()
    {
        var name = new FieldLayoutDesign("Name");
        var kana = new FieldLayoutDesign("Kana");
        var row = Row(name, kana);
        var detail = new DetailLayoutDesign { Layout = new GridLayoutDesign { Rows = [row] } };
        var selection = new MultiFieldItem(null!);
        selection.AddRange([_name, _kana]);

        // Both fields sit in the same row, so the row level holds that row once, while the column
        // and field-layout levels hold two entries each.
        var outline = DocumentOutlineVisitor.GetDocumentOutline(_module, detail, selection);

        Assert.Equal(5, outline.Count);
        Assert.Same(detail, outline[0]);
        Assert.Equal([row], ((MultiFieldItem)outline[1]).Items);
        Assert.Equal([row.Columns[0], row.Columns[1]], ((MultiFieldItem)outline[2]).Items);
        Assert.Equal([name, kana], ((MultiFieldItem)outline[3]).Items);
        Assert.Same(selection, outline[4]);
    }

    [Fact]
    public void OutlineOfSelectedRowsGroupsTheRows()
    {
        var first = Row(new FieldLayoutDesign("Name"));
        var second = Row(new FieldLayoutDesign("Kana"));
        var grid = new GridLayoutDesign { Rows = [first, second] };
        var detail = new DetailLayoutDesign { Layout = grid };
        var selection = new MultiFieldItem(null!);
        selection.AddRange([first, second]);

        var outline = DocumentOutlineVisitor.GetDocumentOutline(_module, detail, selection);

        // Selecting rows gives just the detail layout and one group with both rows.
        Assert.Equal(2, outline.Count);
        Assert.Same(detail, outline[0]);
        Assert.Equal([first, second], ((MultiFieldItem)outline[1]).Items);
    }
}
