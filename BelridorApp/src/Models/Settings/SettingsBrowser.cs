namespace BelriDor.Models.Settings
{
    public class SettingsBrowser : SettingsBase
    {
        public KnownView DefaultBrowserView { get; set; } = KnownView.Icons;

        public double TreeViewWidth { get; set; } = 220;

        /// <summary>
        /// Whether images without a thumbnail from their storage are downloaded whole to show one.
        /// </summary>
        public bool IsShowPreviewOnStoragesWithoutNativeSupport { get; set; } = true;

        /// <summary>
        /// In megabytes: larger images without a thumbnail from their storage get no preview.
        /// </summary>
        public int MaximumImageSizeForPreview { get; set; } = 5;

        public bool IsTreeViewVisible { get; set; } = true;
    }
}
