using System.Collections.Generic;
using System.Linq;
using BelriDor.Models;
using BelriDor.ViewModels;
using CefSharp.Wpf;

namespace BelriDor.Base.Apps
{
    /// <summary>
    /// An app that edits one file in a web page (Url), shown in a tab of the main window.
    /// </summary>
    public abstract class WebApp : AppBase
    {
        /// <summary>
        /// The page that edits File.
        /// </summary>
        public abstract string Url { get; }

        public FileEntryBase File => Files.First();

        /// <summary>
        /// The browser of the tab, set once the tab's view has it.
        /// </summary>
        public ChromiumWebBrowser WebBrowser { protected get; set; }

        /// <summary>
        /// Seconds to wait before saving, for the page's last changes to reach the work folder.
        /// </summary>
        protected virtual int SecondsToWaitBeforeSave => 0;

        /// <summary>
        /// The page saves to the work folder; a work folder other than the source folder is copied
        /// back. True when the changes are in the source folder.
        /// </summary>
        public virtual bool SaveChanges()
        {
            return WorkFolder == SourceFolder || SaveToSourceFolder(SecondsToWaitBeforeSave);
        }

        /// <summary>
        /// The tab is closing: its browser is released.
        /// </summary>
        public virtual void OnClose()
        {
            WebBrowser?.Dispose();
            WebBrowser = null;
        }

        protected override void OpenFiles(List<FileEntryBase> files)
        {
            TabsControlManager.Instance.Open(new WebAppViewModel(this));
        }
    }
}
