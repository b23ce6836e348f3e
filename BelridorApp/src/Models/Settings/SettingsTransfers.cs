namespace BelriDor.Models.Settings
{
    public class SettingsTransfers : SettingsBase
    {
        /// <summary>
        /// Empty means the TEMP folder (TransferSettingsViewModel).
        /// </summary>
        public string DownloadLocation { get; set; } = "";
    }
}
