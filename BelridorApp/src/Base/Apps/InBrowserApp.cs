using System;
using System.Collections.Generic;
using BelriDor.Models;
using BelriDor.ViewModels;

namespace BelriDor.Base.Apps
{
    /// <summary>
    /// An app shown inside the browser, over its content, as View (a UserControl constructed
    /// with the app).
    /// </summary>
    public abstract class InBrowserApp : AppBase
    {
        public BrowserViewModel Browser { protected get; set; }

        public abstract Type View { get; }

        /// <summary>
        /// Removes the app's view from the browser.
        /// </summary>
        public void Close()
        {
            Browser.Window.CloseCurrentApp();
        }

        protected override void OpenFiles(List<FileEntryBase> files)
        {
            Browser.Window.OpenApp(this);
        }
    }
}
