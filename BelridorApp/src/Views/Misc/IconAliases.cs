using System.Collections.Generic;

namespace BelriDor.Views.Misc
{
    /// <summary>
    /// Extensions drawn with the icon of another one (upper case, no dot).
    /// </summary>
    public static class IconAliases
    {
        public static Dictionary<string, string> Aliases { get; } = new Dictionary<string, string>
        {
            { "DOCX", "DOC" },
            { "RTF", "DOC" },
            { "XLSX", "XLS" },
            { "CSV", "XLS" },
            { "PPTX", "PPT" },
            { "JPG", "PNG" },
            { "JPEG", "PNG" },
            { "GIF", "PNG" },
            { "BMP", "PNG" },
            { "LOG", "TXT" }
        };
    }
}
