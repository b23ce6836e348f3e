using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using BelriDor.Base;
using BelriDor.Base.Apps;
using BelriDor.Base.Browser;
using BelriDor.ViewModels.Misc;
using BelriDor.ViewModels.Settings;
using BelriDor.Views;
using BelriDor.Views.Dialogs;
using CefSharp;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace BelriDor
{
    /// <summary>
    /// The start of the client: logging, settings, the web browser, accounts, apps and browser
    /// extensions, then the main window; the settings are saved on exit.
    /// </summary>
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ConfigureLogging();

            // The managers load on first use; they are used here so that everything is loaded
            // before the first browser lists the accounts. The texts of LanguageManager are built
            // in; the language setting goes to the web pages.
            var common = SettingsViewModel.Instance.Common;
            var cefSettings = new CefSettings { Locale = common.Language };
            if (common.ProxyEnabled)
            {
                WebRequest.DefaultWebProxy = new WebProxy(common.ProxyAddress, common.ProxyPort);
                cefSettings.CefCommandLineArgs["proxy-server"] = $"{common.ProxyAddress}:{common.ProxyPort}";
            }
            Cef.Initialize(cefSettings);
            _ = AccountsManager.Instance;
            _ = AccountsManager.AccountTypes;
            // Loads the apps of Apps\ together with their browser extensions.
            _ = AppsManager.Instance;
            LoadExtensions();

            new MainWindow().Show();

            if (common.CheckForUpdatesAtStartup)
                Task.Factory.StartNew(CheckForUpdates);
        }

        /// <summary>
        /// Offers the update when the service has a newer version than this one.
        /// </summary>
        private static void CheckForUpdates()
        {
            try
            {
                var update = BelriDorServiceClient.GetLastUpdate();
                if (update != null && Version.Parse(update.Version) > Assembly.GetExecutingAssembly().GetName().Version)
                    CommonHelper.Invoke(() => new Dialog(new UpdateWindowViewModel(update)).ShowDialog());
            }
            catch (Exception e)
            {
                LogManager.GetCurrentClassLogger().Warn(e, "Update check failed");
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            SettingsViewModel.Instance.Save();
            base.OnExit(e);
        }

        /// <summary>
        /// One log file a day in DataFolder\logs; the target is named "main", the one error
        /// reports attach.
        /// </summary>
        private static void ConfigureLogging()
        {
            var config = new LoggingConfiguration();
            var main = new FileTarget("main")
            {
                FileName = Path.Combine(CommonHelper.DataFolder, "logs", "${shortdate}.log"),
                Layout = "${longdate} ${level:uppercase=true} ${logger} ${message} ${exception:format=tostring}"
            };
            config.AddTarget(main);
            config.AddRule(LogLevel.Info, LogLevel.Fatal, main);
            LogManager.Configuration = config;
        }

        /// <summary>
        /// The browser extensions of the assemblies beside the program.
        /// </summary>
        private static void LoadExtensions()
        {
            foreach (var assembly in CommonHelper.LoadAssemblies(AppDomain.CurrentDomain.BaseDirectory))
                ExtensionsManager.LoadAssembly(assembly);
        }
    }
}
