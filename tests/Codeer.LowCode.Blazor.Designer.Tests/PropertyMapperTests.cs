/*
 * Checks that setting one border side through the multi-selection property info changes that side
 * on every selected grid cell. It also checks that each cell keeps its other sides and ends up
 * with its own border instance. The two cells start with different sides set.
 */
using Codeer.LowCode.Blazor.Designer.Views.Panes;
using Codeer.LowCode.Blazor.Repository.Design;
using Xunit;

namespace Codeer.LowCode.Blazor.Designer.Tests;

/// <summary>
/// プロパティペインの項目 (PropertyMapperが複数選択の全要素へ書き込む情報)
/// </summary>
public class PropertyMapperTests
{
    [Fact]
    public void BorderSideSetOnSeveralCellsKeepsEachCellsOtherSides()
    {
        var first = new GridColumn { BorderStyle = new() { Left = 1 } };
        var second = new GridColumn { BorderStyle = new() { Right = 3 } };
        var selection = new MultiFieldItem(null!);
        selection.AddRange([first, second]);
        // The property info wraps the BorderStyle property, so SetValue on the selection writes
        // that property on every element added to it.
        var border = new PropertyMapper.MultiPropertyInfo(typeof(GridColumn).GetProperty(nameof(GridColumn.BorderStyle))!);

        // BorderStylePropertyItemが辺を変えた時に書くもの (先頭の枠線の写しに変えた辺)
        border.SetValue(selection, new BorderStyleDesign(first.BorderStyle) { Bottom = 2 });

        // The incoming value was copied from the first cell, but its Left of 1 must not reach the
        // second cell. Only the changed Bottom is applied to both cells.
        Assert.True(first.BorderStyle is { Left: 1, Right: null, Bottom: 2 });
        Assert.True(second.BorderStyle is { Left: null, Right: 3, Bottom: 2 });
        // Both cells receive the same change, yet they must not share one border object. Otherwise
        // a later edit to one cell's border would show on the other.
        Assert.NotSame(first.BorderStyle, second.BorderStyle);
    }
}
