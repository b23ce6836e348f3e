namespace BelriDor.Models.Settings
{
    /// <summary>
    /// A group of settings that SettingsManager keeps in one JSON file, named after the class, in
    /// CommonHelper.DataFolder. A new instance holds the defaults.
    /// </summary>
    public abstract class SettingsBase
    {
    }
}
