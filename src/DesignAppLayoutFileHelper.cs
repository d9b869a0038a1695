/*
 * Saves the designer's window and dock layout, and its list of open documents, as indented UTF-8
 * JSON, and reads them back. If the file is missing, can't be read or can't be parsed, the load
 * methods return null; save failures are ignored. A loaded layout is then moved onto a screen. For
 * the main window and each floating pane, it picks the screen whose working area overlaps the
 * rectangle most, then shrinks and shifts the rectangle to fit inside that area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
namespace Codeer.LowCode.Blazor.Designer
{
    /// <summary>
    /// The window bounds are nullable: if any one of them is missing from the file, the main window
    /// is not clamped on load.
    /// </summary>
    internal class DesignerAppLayoutInfo
    { 
        public List<AnchorableLayoutInfo>? DockLayout { get; set; }
        public double? WindowLeft { get; set; }
        public double? WindowTop { get; set; }
        public double? WindowWidth { get; set; }
        public double? WindowHeight { get; set; }

        public class AnchorableLayoutInfo
        {
            public string ContentId { get; set; } = string.Empty;
            public bool IsFloating { get; set; }
            public bool IsAutoHidden { get; set; }
            public bool IsVisible { get; set; }
            public double FloatingLeft { get; set; }
            public double FloatingTop { get; set; }
            public double FloatingWidth { get; set; }
            public double FloatingHeight { get; set; }
            /// <summary>
            /// GridLength values are stored as strings such as "Auto" or "2*" through
            /// GridLengthJsonConverter, which _jsonOptions registers.
            /// </summary>
            public GridLength DockWidth { get; set; }
            public GridLength DockHeight { get; set; }
        }
    }
    internal class DesignerAppOpenDocumentInfo
    {
        public List<string>? OpenDocumentTitles { get; set; }
        public string? SelectedTitle { get; set; }
    }

    internal class GridLengthJsonConverter : JsonConverter<GridLength>
    {
        static readonly GridLengthConverter _conv = new();
        /// <summary>
        /// A JSON null token gives a null string here, which is read as "Auto" instead of failing.
        /// </summary>
        public override GridLength Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => (GridLength)_conv.ConvertFromString(reader.GetString() ?? "Auto")!;
        public override void Write(Utf8JsonWriter writer, GridLength value, JsonSerializerOptions options) => writer.WriteStringValue(_conv.ConvertToString(value));
    }

    internal static class DesignAppLayoutFileHelper
    {
        /// <summary>
        /// Property names match case-insensitively on read, and null properties are left out on
        /// write, so unset window bounds don't appear in the file.
        /// </summary>
        static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Converters = { new GridLengthJsonConverter() }
        };
        public static void SaveLayoutInfo(string fileName, DesignerAppLayoutInfo config)
        {
            // A null or empty name makes the save a silent no-op.
            if (string.IsNullOrEmpty(fileName)) return;
            try
            {
                // GetDirectoryName gives an empty string for a bare file name, so no folder is
                // created and the file goes to the current directory.
                string folder = System.IO.Path.GetDirectoryName(fileName)!;
                // WriteAllText does not create missing folders, so the parent folder has to exist
                // before the write.
                if (!string.IsNullOrEmpty(folder) && !System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.CreateDirectory(folder);
                }
                string json = JsonSerializer.Serialize(config, _jsonOptions);
                System.IO.File.WriteAllText(fileName, json, Encoding.UTF8);
            }
            catch
            {
                //something problem
            }
        }
        /// <summary>
        /// Returns null when the file is absent, reading or parsing throws, or the JSON is the
        /// literal null; otherwise returns the layout after clamping it to a screen.
        /// </summary>
        public static DesignerAppLayoutInfo? LoadLayoutInfo(string fileName)
        {
            if (!File.Exists(fileName)) return null;
            DesignerAppLayoutInfo? info = null;
            try
            {
                string json = File.ReadAllText(fileName, Encoding.UTF8);
                info = JsonSerializer.Deserialize<DesignerAppLayoutInfo>(json, _jsonOptions);
                // Clamping here means callers can restore the stored positions directly, even if a
                // monitor has since been removed or resized.
                info?.ClampToScreens();
            }
            catch
            {
                //something problem
            }
            return info;
        }
        /// <summary>
        /// Works the same way as SaveLayoutInfo; any exception, including one from a bad file name,
        /// is caught below and dropped.
        /// </summary>
        public static void SaveOpenDocumentInfo(string fileName, DesignerAppOpenDocumentInfo config)
        {
            try
            {
                string folder = System.IO.Path.GetDirectoryName(fileName)!;
                if (!string.IsNullOrEmpty(folder) && !System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.CreateDirectory(folder);
                }
                string json = JsonSerializer.Serialize(config, _jsonOptions);
                System.IO.File.WriteAllText(fileName, json, Encoding.UTF8);
            }
            catch
            {
                //something problem
            }
        }
        /// <summary>
        /// Returns the stored titles without checking them; null means the file is missing or
        /// unreadable.
        /// </summary>
        public static DesignerAppOpenDocumentInfo? LoadOpenDocumentInfo(string fileName)
        {
            if (!File.Exists(fileName)) return null;
            DesignerAppOpenDocumentInfo? info = null;
            try
            {
                string json = File.ReadAllText(fileName, Encoding.UTF8);
                info = JsonSerializer.Deserialize<DesignerAppOpenDocumentInfo>(json, _jsonOptions);
            }
            catch
            {
                //something problem
            }
            return info;
        }

        /// <summary>
        /// Docked and auto-hidden panes keep their stored values; only floating panes and a fully
        /// specified main window are adjusted.
        /// </summary>
        static void ClampToScreens(this DesignerAppLayoutInfo info)
        {
            // メイン・ウィンドウ
            if (info.WindowLeft != null && info.WindowTop != null && info.WindowWidth != null && info.WindowHeight != null)
            {
                var win = new Rect(info.WindowLeft.Value, info.WindowTop.Value,
                                   info.WindowWidth.Value, info.WindowHeight.Value);
                var work = GetBestScreenArea(win);
                Clamp(ref win, work);
                info.WindowLeft = win.Left;
                info.WindowTop = win.Top;
                info.WindowWidth = win.Width;
                info.WindowHeight = win.Height;
            }
            
            // フローティング Pane
            if (info.DockLayout == null) return;
            foreach (var pane in info.DockLayout.Where(x => x.IsFloating))
            {
                var r = new Rect(pane.FloatingLeft, pane.FloatingTop, pane.FloatingWidth, pane.FloatingHeight);
                var work = GetBestScreenArea(r);
                Clamp(ref r, work);
                pane.FloatingLeft = r.Left;
                pane.FloatingTop = r.Top;
                pane.FloatingWidth = r.Width;
                pane.FloatingHeight = r.Height;
            }
        }
        /// <summary>
        /// OrderByDescending is stable, so when overlaps tie, for example a window that is off
        /// every screen, the first screen in AllScreens wins. The primary screen is used only when
        /// no screens are listed.
        /// </summary>
        static Rect GetBestScreenArea(Rect r) =>
            ToRect(Screen.AllScreens
                         .OrderByDescending(s => IntersectionArea(r, ToRect(s.WorkingArea)))
                         .FirstOrDefault()?.WorkingArea
                    ?? Screen.PrimaryScreen!.WorkingArea);

        /// <summary>
        /// Example: a = (0,0,100,100) and b = (50,50,100,100) give width 50 and height 50, so the
        /// area is 2500; rectangles that only touch or are apart give 0.
        /// </summary>
        static double IntersectionArea(Rect a, Rect b)
        {
            var width = Math.Min(a.Right, b.Right) - Math.Max(a.Left, b.Left);
            var height = Math.Min(a.Bottom, b.Bottom) - Math.Max(a.Top, b.Top);
            return (width <= 0 || height <= 0) ? 0 : width * height;
        }
        static Rect ToRect(Rectangle r) => new(r.Left, r.Top, r.Width, r.Height);
        /// <summary>
        /// Order matters here: an oversized side is first cut to the area's size and snapped to its
        /// origin, so the shifts that follow can't push the rectangle out the other side. Example:
        /// area (0,0,1920,1040) and r (1800,-20,400,300) give Y = 0 from the top check, and then X
        /// = 1920 - 400 = 1520.
        /// </summary>
        static void Clamp(ref Rect r, Rect area)
        {
            if (r.Width > area.Width) { r.Width = area.Width; r.X = area.X; }
            if (r.Height > area.Height) { r.Height = area.Height; r.Y = area.Y; }
            if (r.Left < area.Left) r.X = area.Left;
            if (r.Top < area.Top) r.Y = area.Top;
            if (r.Right > area.Right) r.X = area.Right - r.Width;
            if (r.Bottom > area.Bottom) r.Y = area.Bottom - r.Height;
        }
    }
}
