/*
 * Tab view model that hosts a web app in a Chromium browser control and tracks unsaved edits to
 * the app's file. The view hands in its browser through SetWebBrowser, which has to run before
 * RegisterJsObject or WebBrowserKeyDown are used, because both dereference WebBrowser. That call
 * wires load-end and load-error events to clear the busy flag set in the constructor, then calls
 * the OnSetWebBrowser hook for subclasses. RaiseFileModified marks the file dirty, OnSave clears
 * the mark only when App.SaveChanges reports success, and OnClosing asks about unsaved changes
 * before App.OnClose runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelriDor.Base;
using BelriDor.Base.Apps;
using BelriDor.Base.Misc;
using CefSharp;
using CefSharp.Wpf;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace BelriDor.ViewModels
{
    public class WebAppViewModel : ViewModelBase, ITab
    {
        protected readonly WebApp App;
        private bool _isBusy;
        private bool _isFileModified;

        public WebAppViewModel(WebApp app)
        {
            App = app;
            // Busy stays set until SetWebBrowser's handlers see the first frame load end or a load
            // error.
            IsBusy = true;
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public string Uri => App.Url;

        public bool IsFileModified
        {
            get { return _isFileModified; }
            protected set
            {
                _isFileModified = value;
                // Title is raised because it shows the dirty marker; no notification is raised for
                // IsFileModified itself.
                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// A new command is built on each read.
        /// </summary>
        public ICommand SaveCommand => new RelayCommand(OnSave);

        public ChromiumWebBrowser WebBrowser { get; private set; }

        protected DateTime LastModification { get; private set; }

        /// <summary>
        /// Each read builds a new Image control.
        /// </summary>
        public object Icon => new Image
        {
            Source = App.GetImage()
        };

        /// <summary>
        /// For a file named notes.txt a modified tab shows "*notes.txt".
        /// </summary>
        public string Title => IsFileModified ? "*" + App.File.Name : App.File.Name;

        public virtual Type UserControlType => typeof (BelriDor.Views.Controls.WebApp);

        public virtual void OnClosing(ClosingEventArgs args)
        {
            // The prompt appears only when the file is dirty and the host storage id differs from
            // the source folder's account id; otherwise App.OnClose runs without asking.
            if (IsFileModified && App.HostStorage.ID != App.SourceFolder.AccountId)
            {
                var input = CommonHelper.ShowMessageAskYesNoCancel($"Do you want to save changes to {App.File.Name}?");
                if (MessageBoxResult.Yes == input)
                {
                    // After Yes, closing continues and App.OnClose runs once the save succeeded; a
                    // failed save, Cancel or a dismissed dialog stops the close without calling it.
                    CommonHelper.Invoke(OnSave);
                    // OnSave leaves the flag set when SaveChanges returns false, which is how a
                    // failed save is detected here.
                    if (IsFileModified)
                    {
                        args.Cancel = true;
                        return;
                    }
                }
                else if (MessageBoxResult.Cancel == input || MessageBoxResult.None == input)
                {
                    args.Cancel = true;
                    return;
                }
            }

            App.OnClose();
        }

        public void RaiseFileModified()
        {
            // Only the first edit changes the flag and notifies Title; LastModification is
            // refreshed on every call.
            if (!IsFileModified)
                IsFileModified = true;

            LastModification = DateTime.Now;
        }

        public event KeyEventHandler WebBrowserKeyDown
        {
            add { WebBrowser.KeyDown += value; }
            remove { WebBrowser.KeyDown -= value; }
        }

        protected virtual void OnSave()
        {
            if (App.SaveChanges())
                IsFileModified = false;
        }

        protected virtual void OnSetWebBrowser()
        {
            //do nothing
        }

        protected virtual void OnWebBrowserFrameLoadEnd(string url)
        {
            //do nothing
        }

        protected void RegisterJsObject(string name, object obj)
        {
            WebBrowser.RegisterJsObject(name, obj, true);
        }

        internal void SetWebBrowser(ChromiumWebBrowser webBrowser)
        {
            WebBrowser = webBrowser;
            App.WebBrowser = WebBrowser;

            // Both a finished frame load and a load error clear busy, so a failed page does not
            // stay busy.
            WebBrowser.FrameLoadEnd += (o, e) => IsBusy = false;
            WebBrowser.FrameLoadEnd += (sender, args) => OnWebBrowserFrameLoadEnd(args.Url);
            WebBrowser.LoadError += (o, e) => IsBusy = false;

            OnSetWebBrowser();
        }
    }
}
