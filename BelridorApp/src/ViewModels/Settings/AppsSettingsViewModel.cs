/*
 * Maps file extensions to app names held in a SettingsApps model. A lookup returns null for an
 * unmapped extension, and every assignment saves the whole model through SettingsManager at once.
 */
using BelriDor.Base;
using BelriDor.Models.Settings;
using GalaSoft.MvvmLight;

namespace BelriDor.ViewModels.Settings
{
    public class AppsSettingsViewModel : SettingsBaseViewModel
    {
        private readonly SettingsApps _model;

        public AppsSettingsViewModel(SettingsApps settings) : base(settings)
        {
            _model = settings;
        }

        public string GetAssociatedApp(string extension)
        {
            if (!_model.AssociatedApps.ContainsKey(extension))
            {
                return null;
            }

            return _model.AssociatedApps[extension];
        }

        public void SetAssociatedApp(string extension, string appName)
        {
            // The indexer adds or overwrites, so setting an extension twice keeps only the last
            // app name.
            _model.AssociatedApps[extension] = appName;
            SettingsManager.Instance.SaveSettings(_model);
        }
    }
}
