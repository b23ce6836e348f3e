/*
 * Holds one view model per settings group, each wrapping the model SettingsManager returns for
 * that group's type. The single instance is built by the static initializer of Instance, and Save
 * writes every group's Model back through the same manager.
 */
using BelriDor.Base;
using BelriDor.Models.Settings;

namespace BelriDor.ViewModels.Settings
{
    /// <summary>
    /// All settings groups, loaded once through SettingsManager. The group view models change
    /// their models only; Save stores them (the application calls it when it exits).
    /// </summary>
    public sealed class SettingsViewModel
    {
        /// <summary>
        /// Private, so Instance is the only object and every group is loaded once.
        /// </summary>
        private SettingsViewModel()
        {
            var manager = SettingsManager.Instance;
            Common = new CommonSettingsViewModel(manager.GetSettings<SettingsCommon>());
            Browser = new BrowserSettingsViewModel(manager.GetSettings<SettingsBrowser>());
            Apps = new AppsSettingsViewModel(manager.GetSettings<SettingsApps>());
            Transfers = new TransferSettingsViewModel(manager.GetSettings<SettingsTransfers>());
            Ratings = new RatingSettingsViewModel(manager.GetSettings<SettingsRating>());
        }

        public static SettingsViewModel Instance { get; } = new SettingsViewModel();

        public CommonSettingsViewModel Common { get; }

        public BrowserSettingsViewModel Browser { get; }

        public AppsSettingsViewModel Apps { get; }

        public TransferSettingsViewModel Transfers { get; }

        public RatingSettingsViewModel Ratings { get; }

        public void Save()
        {
            // A group left out of this array is not saved, so a new group needs both a constructor
            // line and an entry here.
            foreach (var settings in new SettingsBaseViewModel[] { Common, Browser, Apps, Transfers, Ratings })
            {
                SettingsManager.Instance.SaveSettings(settings.Model);
            }
        }
    }
}
