/*
 * Collects points and turns them into a closed WPF path geometry by writing path markup text and
 * parsing it. Both AddPoint overloads append to one shared list and return the builder for
 * chaining. Build then reads that list in insertion order, shifts every coordinate by the offsets
 * and closes the figure with Z.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Media;

namespace Codeer.LowCode.Blazor.Designer.Views.Controls
{
    internal class PathBuilder
    {
        /// <summary>
        /// One queued point; X1,Y1 is the quadratic control point and is used only when Command is
        /// Q.
        /// </summary>
        private class Pt
        {
            public double X1 { get; set; }
            public double Y1 { get; set; }
            public double X { get; set; }
            public double Y { get; set; }
            public string Command { get; set; } = "M";
        }

        private readonly List<Pt> _points = new List<Pt>();

        public double OffsetX { get; set; }
        public double OffsetY { get; set; }

        public PathBuilder AddPoint(double x, double y)
        {
            _points.Add(new Pt { X = x, Y = y });
            return this;
        }

        public PathBuilder AddPoint(double x1, double y1, double x, double y)
        {
            _points.Add(new Pt { X1 = x1, Y1 = y1, X = x, Y = y, Command = "Q" });
            return this;
        }

        public Geometry Build()
        {
            var sb = new StringBuilder("");
            string before = "";
            // A command letter is written only when it differs from the previous point's, so a run
            // shares one letter; e.g. with zero offsets, AddPoint(0,0), AddPoint(10,0),
            // AddPoint(10,10,0,10), AddPoint(0,5) give "M 0,0 10,0 Q 10,10,0,10 L 0,5 Z".
            foreach (Pt pt in _points)
            {
                switch (pt.Command)
                {
                    case "M":
                        if (before == "")
                        {
                            sb.Append("M ");
                        }
                        else if (before != "M")
                        {
                            sb.Append("L ");
                        }
                        // Invariant culture keeps '.' as the decimal mark, since ',' separates the
                        // numbers in the markup.
                        sb.Append(CultureInfo.InvariantCulture, $"{pt.X + OffsetX},{pt.Y + OffsetY} ");
                        break;

                    case "Q":
                        if (before != "Q")
                        {
                            sb.Append("Q ");
                        }
                        sb.Append(CultureInfo.InvariantCulture, $"{pt.X1 + OffsetX},{pt.Y1 + OffsetY},{pt.X + OffsetX},{pt.Y + OffsetY} ");
                        break;
                }
                before = pt.Command;
            }
            sb.Append("Z");
            return Geometry.Parse(sb.ToString());
        }
    }
}
