/*
 * Maps a file extension to the brush for its icon; the image types share one colour, and each pair
 * of Office extensions (e.g. DOC and DOCX) shares one.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace BelriDor.Views.Controls
{
    /// <summary>
    /// The colour of a file icon by upper-case extension without the dot; grey for the others.
    /// </summary>
    public static class IconColors
    {
        /// <summary>
        /// Uses the default string comparer, so keys match case-sensitively: "pdf" finds nothing
        /// and falls back to grey.
        /// </summary>
        private static readonly Dictionary<string, Brush> Colors = new Dictionary<string, Brush>
        {
            { "TXT", Brushes.SlateGray },
            { "DOC", Brushes.RoyalBlue },
            { "DOCX", Brushes.RoyalBlue },
            { "XLS", Brushes.SeaGreen },
            { "XLSX", Brushes.SeaGreen },
            { "PPT", Brushes.OrangeRed },
            { "PPTX", Brushes.OrangeRed },
            { "PDF", Brushes.Firebrick },
            { "PNG", Brushes.MediumPurple },
            { "JPG", Brushes.MediumPurple },
            { "JPEG", Brushes.MediumPurple },
            { "GIF", Brushes.MediumPurple },
            { "BMP", Brushes.MediumPurple }
        };

        public static Brush GetColor(string ext)
        {
            Brush color;
            // Null is checked first because TryGetValue throws on a null key; null and unknown
            // extensions both give Gray.
            return ext != null && Colors.TryGetValue(ext, out color) ? color : Brushes.Gray;
        }
    }
}
