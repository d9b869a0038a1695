using Codeer.LowCode.Blazor.Repository.Design;
using static Codeer.LowCode.Blazor.Designer.VsIcons;

namespace Codeer.LowCode.Blazor.Designer
{
    internal class FieldClipboardData
    {
        public FieldDesignBase? FieldDesign { get; set; }
        public FieldLayoutDesign? FieldLayout { get; set; }
        public ListElement? ListElement { get; set; }
        public CanvasElement? CanvasElement { get; set; }
    }
}
