/*
 * Wraps an app as an entry in an open-with list, exposing its name, image and group label. Image
 * and group are computed on first read and then cached.
 */
using System.Windows.Media;
using BelriDor.Base;
using BelriDor.Base.Apps;
using GalaSoft.MvvmLight;

namespace BelriDor.ViewModels
{
    public class OpenWithAppEntryViewModel : ViewModelBase
    {
        private readonly AppBase _app;
        private ImageSource _image;
        private string _appType;

        public OpenWithAppEntryViewModel(AppBase app)
        {
            _app = app;
        }

        public string DisplayName
        {
            get { return _app.DisplayName; }
        }

        public ImageSource Image
        {
            // A null image is not cached, so GetImage runs again on each read until it returns an
            // image.
            get { return _image ?? (_image = _app.GetImage()); }
        }

        public bool HasImage
        {
            get { return Image != null; }
        }

        public string AppType
        {
            get { return _appType ?? (_appType = GetGroup()); }
        }

        public AppBase App
        {
            get { return _app; }
        }

        private string GetGroup()
        {
            // Apps for which HasBaseClass matches "LocalApp.App" get the local label. Every other
            // app falls under "Apps".
            if (_app.GetType().HasBaseClass("LocalApp.App"))
                return "Local apps";

            return "Apps";
        }
    }
}
