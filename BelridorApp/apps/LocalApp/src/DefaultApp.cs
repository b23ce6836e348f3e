using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BelriDor.Base.Apps;
using BelriDor.Models;

namespace LocalApp
{
    /// <summary>
    /// The system's default program for the file, started by the shell. It has no name, so it
    /// cannot be remembered as the program a file type always opens with.
    /// </summary>
    public class DefaultApp : App
    {
        private static readonly ImageSource Blank = CreateBlankImage();

        public override string DisplayName => "Default program";

        public override string GetName()
        {
            return null;
        }

        public override ImageSource GetImage()
        {
            return Blank;
        }

        public override bool CanOpen(FileEntryBase file, OpenType openType)
        {
            return true;
        }

        protected override Process Start(string path)
        {
            return Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        private static ImageSource CreateBlankImage()
        {
            var image = BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, new byte[16 * 16 * 4], 16 * 4);
            image.Freeze();
            return image;
        }
    }
}
