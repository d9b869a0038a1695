/*
 * Holds a thickness design and a border style design, each created fresh for every new instance.
 */
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.PropertyItems.Base
{
    class GroupTentativeOwner
    {
        internal ThicknessDesign ThicknessDesign { get; set; } = new ThicknessDesign();
        internal BorderStyleDesign BorderStyleDesign { get; set; } = new BorderStyleDesign();
    }
}
