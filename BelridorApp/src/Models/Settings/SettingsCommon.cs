namespace BelriDor.Models.Settings
{
    public class SettingsCommon : SettingsBase
    {
        public string Language { get; set; } = "en";

        public bool UseSystemAccentColor { get; set; } = true;

        public bool MinimizeToTray { get; set; }

        /// <summary>
        /// Null until a color is picked; CommonSettingsViewModel then uses its default.
        /// </summary>
        public string WindowAccentColorHexCode { get; set; }

        public bool CheckForUpdatesAtStartup { get; set; } = true;

        public string ProxyAddress { get; set; }

        public string ProxyType { get; set; }

        public int ProxyPort { get; set; }

        public bool ProxyEnabled { get; set; }

        public double MainWindowHeight { get; set; } = 600;

        public double MainWindowWidth { get; set; } = 900;

        public double MainWindowLeft { get; set; } = 100;

        public double MainWindowTop { get; set; } = 100;

        public bool MainWindowIsMaximized { get; set; }

        /// <summary>
        /// Base address of the product web service (update check, feedback), ending with "/".
        /// </summary>
        public string ServiceUrl { get; set; } = "http://127.0.0.1:8095/";

        /// <summary>
        /// Base address of the link shortener (the bitly v3 API), ending with "/".
        /// </summary>
        public string ShortenerUrl { get; set; } = "https://api-ssl.bitly.com/";

        /// <summary>
        /// SMTP server that error reports are sent through.
        /// </summary>
        public string SmtpHost { get; set; } = "127.0.0.1";

        public int SmtpPort { get; set; } = 25;
    }
}
