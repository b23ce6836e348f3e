using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BelriDor.Base;
using BelriDor.Base.Misc;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace BelriDor.ViewModels
{
    /// <summary>
    /// The tabs of the main window. The tab host binds Tabs (header from Tab.Title and Tab.Icon,
    /// content from View) and SelectedTab, and closes a tab through CloseCommand.
    /// </summary>
    public sealed class TabsControlManager : ViewModelBase
    {
        private OpenTab _selectedTab;

        private TabsControlManager()
        {
        }

        public static TabsControlManager Instance { get; } = new TabsControlManager();

        public ObservableCollection<OpenTab> Tabs { get; } = new ObservableCollection<OpenTab>();

        public OpenTab SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                _selectedTab = value;
                RaisePropertyChanged(() => SelectedTab);
            }
        }

        public ICommand CloseCommand => new RelayCommand<OpenTab>(tab => Close(tab.Tab));

        /// <summary>
        /// Adds the tab with a new view (UserControlType, constructed with the tab) and selects it;
        /// a tab that is already open is only selected.
        /// </summary>
        public void Open(ITab tab)
        {
            CommonHelper.Invoke(() =>
            {
                var openTab = Tabs.FirstOrDefault(t => t.Tab == tab);
                if (openTab == null)
                {
                    openTab = new OpenTab(tab, Activator.CreateInstance(tab.UserControlType, tab));
                    Tabs.Add(openTab);
                }

                SelectedTab = openTab;
            });
        }

        /// <summary>
        /// Asks the tab first: a tab that cancels in OnClosing stays open. A tab that is not open
        /// (e.g. a wizard shown in its own window) is left alone. The closed tab's right neighbour
        /// is selected, or the last tab.
        /// </summary>
        public void Close(ITab tab)
        {
            CommonHelper.Invoke(() =>
            {
                var openTab = Tabs.FirstOrDefault(t => t.Tab == tab);
                if (openTab == null)
                    return;

                var args = new ClosingEventArgs();
                tab.OnClosing(args);
                if (args.Cancel)
                    return;

                var index = Tabs.IndexOf(openTab);
                Tabs.Remove(openTab);
                if (SelectedTab == openTab)
                    SelectedTab = Tabs.Count == 0 ? null : Tabs[Math.Min(index, Tabs.Count - 1)];
            });
        }
    }

    /// <summary>
    /// An open tab with the view created for it.
    /// </summary>
    public class OpenTab
    {
        public OpenTab(ITab tab, object view)
        {
            Tab = tab;
            View = view;
        }

        public ITab Tab { get; }

        public object View { get; }
    }
}
