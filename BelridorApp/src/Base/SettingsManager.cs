using System;
using System.Collections.Generic;
using System.IO;
using BelriDor.Models.Settings;
using Newtonsoft.Json;

namespace BelriDor.Base
{
    /// <summary>
    /// Keeps each settings group as "Settings\{class name}.json" in CommonHelper.DataFolder. A
    /// group is read once; later calls give the same instance, the one the view models change.
    /// </summary>
    public sealed class SettingsManager
    {
        #region Fields

        private readonly Dictionary<Type, SettingsBase> _settings = new Dictionary<Type, SettingsBase>();
        private readonly object _syncLock = new object();
        private bool _isReset;

        #endregion

        private SettingsManager()
        {
        }

        public static SettingsManager Instance { get; } = new SettingsManager();

        private static string SettingsFolder => Path.Combine(CommonHelper.DataFolder, "Settings");

        #region Public Methods

        /// <summary>
        /// The stored group, or the defaults when nothing is stored yet.
        /// </summary>
        public T GetSettings<T>() where T : SettingsBase, new()
        {
            lock (_syncLock)
            {
                SettingsBase settings;
                if (!_settings.TryGetValue(typeof(T), out settings))
                {
                    var path = GetPath(typeof(T));
                    settings = File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : new T();
                    _settings[typeof(T)] = settings;
                }

                return (T)settings;
            }
        }

        public void SaveSettings(SettingsBase settings)
        {
            lock (_syncLock)
            {
                // After a reset nothing is written any more, so the next start gets the defaults.
                if (_isReset)
                    return;

                Directory.CreateDirectory(SettingsFolder);
                File.WriteAllText(GetPath(settings.GetType()), JsonConvert.SerializeObject(settings, Formatting.Indented));
            }
        }

        /// <summary>
        /// Deletes the stored settings; the defaults apply from the next start.
        /// </summary>
        public static void ResetSettings()
        {
            lock (Instance._syncLock)
            {
                Instance._isReset = true;
                if (Directory.Exists(SettingsFolder))
                    Directory.Delete(SettingsFolder, true);
            }
        }

        #endregion

        private static string GetPath(Type settingsType)
        {
            return Path.Combine(SettingsFolder, settingsType.Name + ".json");
        }
    }
}
