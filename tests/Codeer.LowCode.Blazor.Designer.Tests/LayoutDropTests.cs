/*
 * Drives DragDropContext on the tree built in the constructor. A drop between cells swaps their
 * contents, even across grids, while a drag started on an empty cell moves its whole row within
 * the same grid; refused drops must leave the tree's JSON unchanged.
 */
using Codeer.LowCode.Blazor.Designer.Views.WebComponents;
using Codeer.LowCode.Blazor.Json;
using Codeer.LowCode.Blazor.Repository.Design;
using Xunit;

namespace Codeer.LowCode.Blazor.Designer.Tests;

/// <summary>
/// レイアウトデザイナーのセルのドラッグ&ドロップ (中身の入れ替えと、空のセルで掴んだ行の移動)
/// </summary>
public class LayoutDropTests
{
    readonly ModuleDesign _module = new() { Name = "M", Fields = [new TextFieldDesign { Name = "A" }, new TextFieldDesign { Name = "B" }] };
    readonly FieldLayoutDesign _a = new("A");
    readonly FieldLayoutDesign _b = new("B");
    readonly GridRow _inner;
    readonly GridLayoutDesign _innerGrid;
    readonly GridRow _row0;
    readonly GridRow _row1;
    readonly GridRow _row2;
    readonly GridLayoutDesign _root;

    /// <summary>
    /// root: row0 [A, 空], row1 [innerGrid: inner [B, 空]], row2 [空]
    /// </summary>
    public LayoutDropTests()
    {
        _inner = Row(_b, null);
        _innerGrid = new GridLayoutDesign { Rows = [_inner] };
        _row0 = Row(_a, null);
        _row1 = Row(_innerGrid);
        _row2 = Row([null]);
        _root = new GridLayoutDesign { Rows = [_row0, _row1, _row2] };
    }

    static GridRow Row(params LayoutDesignBase?[] cells) => new() { Columns = [.. cells.Select(c => new GridColumn { Layout = c })] };

    /// <summary>
    /// Any name other than row0, row1 and row2 gives the inner grid's row.
    /// </summary>
    GridRow Named(string name) => name switch { "row0" => _row0, "row1" => _row1, "row2" => _row2, _ => _inner };

    /// <summary>
    /// Runs one whole drag, start then over then drop, and checks that the drag has ended whether
    /// or not the drop was accepted.
    /// </summary>
    bool Drop(GridRow source, int sourceIndex, GridRow target, int targetIndex)
    {
        var context = new DragDropContext(ModuleWindowType.ModuleLayout);
        context.Start(source, sourceIndex);
        context.Over(target, targetIndex);
        var dropped = context.Drop(_module, _root);
        Assert.False(context.Dragging);
        return dropped;
    }

    [Fact]
    public void DropSwapsCellContentsAcrossGrids()
    {
        Assert.True(Drop(_row0, 0, _inner, 0));

        Assert.Same(_b, _row0.Columns[0].Layout);
        Assert.Same(_a, _inner.Columns[0].Layout);
    }

    [Fact]
    public void EmptyCellMovesItsRowWithinTheGrid()
    {
        // Grabbing row2 by its empty cell and dropping it on row0 puts row2 in row0's place, so
        // row0, row1, row2 becomes row2, row0, row1.
        Assert.True(Drop(_row2, 0, _row0, 1));

        Assert.Equal([_row2, _row0, _row1], _root.Rows);
    }

    [Theory]
    [InlineData("row1", 0, "inner", 1)] // グリッドを自分の中へ
    [InlineData("inner", 0, "row1", 0)] // グリッドの中身をそのグリッドのセルへ
    [InlineData("inner", 1, "row0", 0)] // 空のセルで掴んだ行を別のグリッドへ
    [InlineData("row0", 1, "row0", 0)] // 空のセルで掴んだ行を同じ行へ
    [InlineData("row0", 0, "row0", 0)] // 同じセル
    public void DropIsRefused(string source, int sourceIndex, string target, int targetIndex)
    {
        // The tree serialized before the drop is what the tree after a refused drop must match.
        var before = JsonConverterEx.SerializeObject(_root);

        Assert.False(Drop(Named(source), sourceIndex, Named(target), targetIndex));
        Assert.Equal(before, JsonConverterEx.SerializeObject(_root));
    }
}
