namespace BelriDor.Models.Settings
{
    /// <summary>
    /// The user's scores, sent with the feedback.
    /// </summary>
    public class SettingsRating : SettingsBase
    {
        public int Design { get; set; }

        public int Features { get; set; }

        public int Stability { get; set; }
    }
}
