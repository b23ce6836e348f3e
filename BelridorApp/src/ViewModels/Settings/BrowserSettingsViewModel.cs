/*
 * Lets the browser's settings be bound in the view: the default view, the tree pane's width and
 * visibility, and the preview options. Each property reads and writes the matching SettingsBrowser
 * field directly and raises a change notification after every write. No save call is made in this
 * class, unlike SetAssociatedApp in the apps settings view model.
 */
using BelriDor.Models.Settings;

namespace BelriDor.ViewModels.Settings
{
    public class BrowserSettingsViewModel : SettingsBaseViewModel
    {
        private readonly SettingsBrowser _model;

        public BrowserSettingsViewModel(SettingsBrowser model) : base(model)
        {
            _model = model;
        }

        public KnownView DefaultBrowserView
        {
            get { return _model.DefaultBrowserView; }
            set
            {
                // The notification is raised even when the new value equals the old one, because
                // no comparison is made first.
                _model.DefaultBrowserView = value;
                RaisePropertyChanged(() => DefaultBrowserView);
            }
        }

        public double TreeViewWidth
        {
            get { return _model.TreeViewWidth; }
            set
            {
                _model.TreeViewWidth = value;
                RaisePropertyChanged(() => TreeViewWidth);
            }
        }

        public bool IsShowPreviewOnStoragesWithoutNativeSupport
        {
            get { return _model.IsShowPreviewOnStoragesWithoutNativeSupport; }
            set
            {
                _model.IsShowPreviewOnStoragesWithoutNativeSupport = value;
                RaisePropertyChanged(() => IsShowPreviewOnStoragesWithoutNativeSupport);
            }
        }

        /// <summary>
        /// Passed through as the model's int, with no range check.
        /// </summary>
        public int MaximumImageSizeForPreview
        {
            get { return _model.MaximumImageSizeForPreview; }
            set
            {
                _model.MaximumImageSizeForPreview = value;
                RaisePropertyChanged(() => MaximumImageSizeForPreview);
            }
        }

        public bool IsTreeViewVisible
        {
            get { return _model.IsTreeViewVisible; }
            set
            {
                _model.IsTreeViewVisible = value;
                RaisePropertyChanged(() => IsTreeViewVisible);
            }
        }
    }
}
