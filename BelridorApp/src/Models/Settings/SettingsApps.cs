using System.Collections.Generic;

namespace BelriDor.Models.Settings
{
    public class SettingsApps : SettingsBase
    {
        /// <summary>
        /// File extension (as FileEntryBase.Extension gives it, e.g. ".txt") to the name
        /// (AppBase.GetName) of the app the user chose to always open it with.
        /// </summary>
        public Dictionary<string, string> AssociatedApps { get; set; } = new Dictionary<string, string>();
    }
}
