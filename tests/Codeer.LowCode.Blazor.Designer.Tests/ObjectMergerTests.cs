/*
 * Tests ObjectMerger.Merge on a box holding a struct and a property of an abstract type.
 */
using Xunit;

namespace Codeer.LowCode.Blazor.Designer.Tests;

/// <summary>
/// 二つのオブジェクトのマージ (右の設定値を優先し、メンバーごとにマージする)
/// </summary>
public class ObjectMergerTests
{
    public struct Size
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public abstract class Shape { }
    public class Circle : Shape { public int Radius { get; set; } }
    public class Square : Shape { public int Side { get; set; } }

    public class Box
    {
        public Size Size { get; set; }
        public Shape? Shape { get; set; }
    }

    [Fact]
    public void StructMembersAreMerged()
    {
        // Right's Width is the default 0, so left's 1 stays, and right's Height 2 is taken, giving
        // 1 by 2.
        var merged = ObjectMerger.Merge(new Box { Size = new() { Width = 1 } }, new Box { Size = new() { Height = 2 } });

        Assert.Equal(new Size { Width = 1, Height = 2 }, merged.Size);
    }

    [Fact]
    public void SiblingTypesTakeTheRightValue()
    {
        // Circle and Square differ, so their members are not merged and the right Square is kept
        // whole.
        var merged = ObjectMerger.Merge(new Box { Shape = new Circle { Radius = 1 } }, new Box { Shape = new Square { Side = 2 } });

        Assert.Equal(2, Assert.IsType<Square>(merged.Shape).Side);
    }
}
