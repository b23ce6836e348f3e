/*
 * Wraps a shared settings model for data binding. Each property reads and writes that model
 * directly and raises its own change notification, so the model is the only state. The accent
 * color is the one derived value: CurrentAccentColor uses the operating system's accent when
 * UseSystemAccentColor is on and one can be read, and otherwise the stored hex string.
 * WindowAccentColorBrush wraps that color, so every setter that can change the outcome also raises
 * the brush's notification.
 */
using System;
using System.Windows.Media;
using BelriDor.Base;
using BelriDor.Models.Settings;
using BelriDor.Views.Misc;

namespace BelriDor.ViewModels.Settings
{
    /// <summary>
    /// Exposes general, appearance, proxy and window placement settings on the shared settings
    /// model.
    /// </summary>
    public class CommonSettingsViewModel : SettingsBaseViewModel
    {
        /// <summary>
        /// The same instance is handed to the base constructor, so writes made here change the
        /// settings object the base class works with.
        /// </summary>
        private readonly SettingsCommon _model;

        public CommonSettingsViewModel(SettingsCommon settings) : base(settings)
        {
            _model = settings;
        }

        /// <summary>
        /// Like the plain properties below, this stores the value into the model unchanged and
        /// notifies under its own name; nothing here validates it, so null or empty text is kept as
        /// given.
        /// </summary>
        public string Language
        {
            get { return _model.Language; }
            set
            {
                _model.Language = value;
                RaisePropertyChanged(() => Language);
            }
        }

        public bool UseSystemAccentColor
        {
            get { return _model.UseSystemAccentColor; }
            set
            {
                _model.UseSystemAccentColor = value;
                RaisePropertyChanged(() => UseSystemAccentColor);
                // The brush depends on this flag, so it is refreshed with it.
                RaisePropertyChanged(() => WindowAccentColorBrush);
            }
        }

        public bool MinimizeToTray
        {
            get { return _model.MinimizeToTray; }
            set
            {
                _model.MinimizeToTray = value;
                RaisePropertyChanged(() => MinimizeToTray);
            }
        }

        public Color? SystemAccentColor
        {
            get
            {
                try
                {
                    // Windows 7 and older get null, so CurrentAccentColor falls back to the stored
                    // color.
                    if (CommonHelper.IsWindows7() || CommonHelper.IsLowerThanWindows7())
                        return null;

                    return AccentColorSet.ActiveSet["SystemAccent"];
                }
                catch (Exception)
                {
                    // Any failure while reading the active accent set is treated like an older
                    // system: no system color is reported.
                    return null;
                }
            }
        }

        public Color CurrentAccentColor
        {
            get
            {
                // With the flag on but no system color available, for example on Windows 7,
                // control falls through to the stored color, so the flag alone does not decide the
                // result.
                if (UseSystemAccentColor)
                {
                    if (SystemAccentColor != null)
                        return SystemAccentColor.Value;
                }

                // A missing stored color is replaced with the default and written back into the
                // model, so the getter also changes state.
                if (_model.WindowAccentColorHexCode == null)
                    _model.WindowAccentColorHexCode = "#567c73";

                var color = ColorConverter.ConvertFromString(_model.WindowAccentColorHexCode);
                // A string that cannot be parsed as a color throws here; a null result gives a
                // transparent black color.
                return color == null ? new Color() : (Color)color;
            }

            // When no system color can be read, the flag is left as it is and only the stored
            // color changes.
            set
            {
                // Picking a color that differs from the system accent turns off the system accent,
                // so the choice takes effect.
                if (SystemAccentColor != null)
                {
                    var previousColor = SystemAccentColor.Value;
                    // Choosing exactly the current system color keeps the flag on, so the window
                    // goes on following the system accent.
                    if (value != previousColor)
                        UseSystemAccentColor = false;
                }

                // The color is stored in its string form, for example "#FF567C73", with the alpha
                // channel included.
                _model.WindowAccentColorHexCode = new ColorConverter().ConvertToString(value);
                // The brush getter rebuilds from the string just stored, unless the flag is still
                // on and a system color exists, in which case the brush keeps showing the system
                // color.
                RaisePropertyChanged(() => WindowAccentColorBrush);
            }
        }

        public SolidColorBrush WindowAccentColorBrush
        {
            // A new brush is built on every read, and the read goes through CurrentAccentColor, so
            // it can also write the default hex code into the model.
            get { return new SolidColorBrush(CurrentAccentColor); }
        }

        public bool CheckForUpdatesAtStartup
        {
            get { return _model.CheckForUpdatesAtStartup; }
            set
            {
                _model.CheckForUpdatesAtStartup = value;
                RaisePropertyChanged(() => CheckForUpdatesAtStartup);
            }
        }

        public string ProxyAddress
        {
            get { return _model.ProxyAddress; }
            set
            {
                _model.ProxyAddress = value;
                RaisePropertyChanged(() => ProxyAddress);
            }
        }

        public string ProxyType
        {
            get { return _model.ProxyType; }
            set
            {
                _model.ProxyType = value;
                RaisePropertyChanged(() => ProxyType);
            }
        }

        /// <summary>
        /// The port goes to the model as any int, with no range check here, so zero or negative
        /// values are stored as given.
        /// </summary>
        public int ProxyPort
        {
            get { return _model.ProxyPort; }
            set
            {
                _model.ProxyPort = value;
                RaisePropertyChanged(() => ProxyPort);
            }
        }

        public bool ProxyEnabled
        {
            get { return _model.ProxyEnabled; }
            set
            {
                _model.ProxyEnabled = value;
                RaisePropertyChanged(() => ProxyEnabled);
            }
        }

        /// <summary>
        /// The placement values below are passed through as plain doubles, with no check against
        /// screen size or sign.
        /// </summary>
        public double MainWindowHeight
        {
            get { return _model.MainWindowHeight; }
            set
            {
                _model.MainWindowHeight = value;
                RaisePropertyChanged(() => MainWindowHeight);
            }
        }

        public double MainWindowWidth
        {
            get { return _model.MainWindowWidth; }
            set
            {
                _model.MainWindowWidth = value;
                RaisePropertyChanged(() => MainWindowWidth);
            }
        }

        public double MainWindowLeft
        {
            get { return _model.MainWindowLeft; }
            set
            {
                _model.MainWindowLeft = value;
                RaisePropertyChanged(() => MainWindowLeft);
            }
        }

        public double MainWindowTop
        {
            get { return _model.MainWindowTop; }
            set
            {
                _model.MainWindowTop = value;
                RaisePropertyChanged(() => MainWindowTop);
            }
        }

        /// <summary>
        /// The maximized flag is stored apart from the four size and position values, so setting it
        /// leaves them unchanged in the model.
        /// </summary>
        public bool MainWindowIsMaximized
        {
            get { return _model.MainWindowIsMaximized; }
            set
            {
                _model.MainWindowIsMaximized = value;
                RaisePropertyChanged(() => MainWindowIsMaximized);
            }
        }
    }
}
