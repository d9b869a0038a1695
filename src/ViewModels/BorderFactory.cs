/*
 * Builds Borders values that fill some sides, in the order left, top, right, bottom, and leave the
 * rest null. The class keeps no state.
 */
using Codeer.LowCode.Blazor.Repository.Design;

namespace Codeer.LowCode.Blazor.Designer.ViewModels
{
    internal class BorderFactory
    {
        internal Borders Left(double? value)
        {
            return new(value, null, null, null);
        }

        internal Borders Top(double? value)
        {
            return new(null, value, null, null);
        }

        internal Borders Right(double? value)
        {
            return new(null, null, value, null);
        }

        internal Borders Bottom(double? value)
        {
            return new(null, null, null, value);
        }

        /// <summary>
        /// Inline fills the first and third sides, and Block fills the second and fourth. For
        /// example, Inline(2) gives left 2 and right 2, with top and bottom left null.
        /// </summary>
        internal Borders Inline(double? value)
        {
            return new(value, null, value, null);
        }

        internal Borders Block(double? value)
        {
            return new(null, value, null, value);
        }

        internal Borders None()
        {
            return new(null, null, null, null);
        }

        internal Borders All(double? value)
        {
            return new(value, value, value, value);
        }

        internal Borders Each(double? left, double? top, double? right, double? bottom)
        {
            return new(left, top, right, bottom);
        }
    }
}
