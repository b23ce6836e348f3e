using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelriDor.Base.Browser;
using BelriDor.Models;
using BelriDor.ViewModels.Settings;

namespace BelriDor.Base.Apps
{
    /// <summary>
    /// The apps of the assemblies in the Apps folder beside the program (one folder per app
    /// library, Apps\{lib}\*.dll): their public non-abstract AppBase classes. A browser extension
    /// exported by such an assembly is loaded into ExtensionsManager too.
    /// </summary>
    public sealed class AppsManager
    {
        private readonly List<Type> _appTypes = new List<Type>();

        private AppsManager()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Apps");
            if (!Directory.Exists(folder))
                return;

            foreach (var assembly in CommonHelper.LoadAssemblies(folder, SearchOption.AllDirectories))
            {
                _appTypes.AddRange(assembly.GetExportedTypes().Where(t => t.IsSubclassOf(typeof(AppBase)) && !t.IsAbstract));
                ExtensionsManager.LoadAssembly(assembly);
            }
        }

        public static AppsManager Instance { get; } = new AppsManager();

        /// <summary>
        /// New instances of the apps that can open (or create) the file; the one associated with
        /// the file's extension in the settings is marked IsDefault.
        /// </summary>
        public List<AppBase> GetAppsToOpenFile(FileEntryBase file, OpenType openType)
        {
            var associatedApp = SettingsViewModel.Instance.Apps.GetAssociatedApp(file.Extension);
            var apps = new List<AppBase>();
            foreach (var type in _appTypes)
            {
                var app = (AppBase)Activator.CreateInstance(type);
                if (!app.CanOpen(file, openType))
                    continue;

                app.IsDefault = associatedApp != null && app.GetName() == associatedApp;
                apps.Add(app);
            }

            return apps;
        }
    }
}
