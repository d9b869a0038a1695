/*
 * Holds a position in the designer: a location kind, a module design tab, a text range and a
 * design-data location.
 */
using Codeer.LowCode.Blazor.DesignLogic.Location;

namespace Codeer.LowCode.Blazor.Designer
{
    internal class DesignerLocation
    {
        public DesignerLocationType DesignerLocationType { get; set; }
        public ModuleDesignTab ModuleDesignTab { get; set; }
        public int TextStart { get; set; }
        public int TextEnd { get; set; }
        /// <summary>
        /// Starts as a new instance, so a freshly created object never returns null here.
        /// </summary>
        public DesignerDesignDataLocation DesignDataLocation { get; set; } = new DesignerDesignDataLocation();
    }
}
