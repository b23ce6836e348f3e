/*
 * Top-level view model for one browser tab. It builds helper objects for properties, commands,
 * navigation, search, selection, content, opening and window, passes each of them this instance,
 * and exposes them as read-only properties. Menus, toolbar buttons, icon and title are worked out
 * on each read from BrowserMenu and the current folder rather than stored. Implementing ITab lets
 * the tab host show it with the Browser control.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using BelriDor.Base.Misc;
using BelriDor.ViewModels.Browser;
using BelriDor.Views.Controls;
using GalaSoft.MvvmLight;

namespace BelriDor.ViewModels
{
    public class BrowserViewModel : ViewModelBase, ITab
    {
        private bool _isBusy;

        /// <summary>
        /// The helpers are created before navigating because Navigate reads Content.HomeFolder and
        /// needs Navigation to exist. Every browser therefore starts at the home folder.
        /// </summary>
        public BrowserViewModel()
        {
            ItemProperties = new BrowserItemProperties(this);
            FileCommands = new FileCommands(this);
            Navigation = new BrowserNavigation(this);
            Search = new BrowserSearch(this);
            Selection = new BrowserSelection(this);
            Content = new BrowserContent(this);
            OpenManager = new FileOpenManager(this);
            Window = new BrowserWindow(this);
            
            Navigation.Navigate(Content.HomeFolder, Base.Browser.NavigationType.NewFolder);
        }

        public BrowserViewModel(BrowserItemViewModel folder) : this()
        {
            // Runs after the parameterless constructor, so the home folder is opened first and the
            // given folder is then navigated to as a new folder.
            Navigation.Navigate(folder, Base.Browser.NavigationType.NewFolder);
        }

        /// <summary>
        /// files and folders management
        /// </summary>
        public FileOpenManager OpenManager { get; }

        public FileCommands FileCommands { get; }
        
        public BrowserNavigation Navigation { get; }
        public BrowserSelection Selection { get; }
        public BrowserWindow Window { get; }
        public BrowserSearch Search { get; }
        public BrowserItemProperties ItemProperties { get; }
        
        public BrowserContent Content { get; }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public IEnumerable NewMenuItems
        {
            get { return BrowserMenu.GetNewMenuSubItems(this); }
        }

        public IEnumerable ViewMenuItems
        {
            get { return BrowserMenu.GetViewMenuSubItems(this); }
        }

        public ICollectionView ToolBarButtons
        {
            get
            {
                // The toolbar collection view is rebuilt by BrowserMenu on every read.
                return BrowserMenu.GetBrowserToolbarButtons(this);
            }
        }

        /// <summary>
        /// browser right click menu
        /// </summary>
        public ICollectionView BrowserContextMenuItems
        {
            get
            {
                return BrowserMenu.GetBrowserContextMenu(this);
            }
        }

        public ICollectionView FileContextMenuItems
        {
            get
            {
                // With no selection there is no menu. More than one selected item gives the shared
                // multi-file menu, and exactly one gives that item's own menu wrapped in its
                // default collection view.
                if (!Selection.Items.Any())
                {
                    return null;
                }
                else if (Selection.Items.Count > 1)
                {
                    return BrowserMenu.GetMultipleFilesContextMenu(this);
                }
                else
                {
                    return System.Windows.Data.CollectionViewSource.GetDefaultView(Selection.Item.GetContextMenu(this));
                }
            }
        }

        public object Icon
        {
            get
            {
                // A new ItemIcon is created on every read, so it always reflects the folder that
                // is current at that moment.
                return new ItemIcon()
                       {
                           File = Content.CurrentFolder
                       };
            }
        }

        public string Title
        {
            get
            {
                // The tab title follows the current folder's name and throws if Content has no
                // current folder.
                return Content.CurrentFolder.Name;
            }
        }

        public Type UserControlType
        {
            get
            {
                return typeof(Views.Controls.Browser);
            }
        }

        public void OnClosing(ClosingEventArgs args)
        {
        }
    }
}
