/*
 * Builds the details panel for the browser selection: the list of display properties, whether any
 * exist, and whether the panel is shown. All data is read live from the browser's Selection and
 * Content. RefreshBindings re-announces the derived properties, and the Properties getter
 * recomputes the list on each read. Turning the panel on calls Refresh. For an account root,
 * Refresh also fetches the quota in the background and re-announces the properties once that
 * returns.
 */
namespace BelriDor.ViewModels.Browser
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using BelriDor.Base;
    using BelriDor.Base.Browser;
    using System.Windows;

    public class BrowserItemProperties : ViewModelBase
    {
        private readonly BrowserViewModel _browser;
        private bool _isVisible;

        public BrowserItemProperties(BrowserViewModel browser)
        {
            _browser = browser;
        }

        public ICommand ShowPropertiesCommand
        {
            // A new RelayCommand is built on each read of this property.
            get { return new RelayCommand(OnShowProperties); }
        }

        public BrowserItemViewModel SelectedItem
        {
            get { return _browser.Selection.Item; }
        }

        public List<BrowserItemViewModel> SelectedItems
        {
            get { return _browser.Selection.Items; }
        }

        public BrowserItemViewModel CurrentFolder
        {
            get { return _browser.Content.CurrentFolder; }
        }

        public int SelectedItemsCount
        {
            get { return SelectedItems.Count; }
        }

        public bool IsMultipleItemsSelected
        {
            get { return SelectedItems.Count > 1; }
        }

        /// <summary>
        /// Set only as a side effect of reading Properties.
        /// </summary>
        public bool IsPropertiesAvailable { get; private set; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }

        public List<DisplayProperty> Properties
        {
            get
            {
                // A multiple selection takes precedence over SelectedItem. With nothing selected,
                // props stays null and the panel reports no properties.
                List<DisplayProperty> props = null;
                if (IsMultipleItemsSelected)
                    props = GetMultipleItemsProperties();
                else if (SelectedItem != null)
                    props = GetSingleItemProperties(SelectedItem);

                if (props == null || props.Count == 0)
                    IsPropertiesAvailable = false;
                else
                    IsPropertiesAvailable = true;
                return props;
            }
        }

        /// <summary>
        /// Refresh item's properties shown in the details section, in the product.
        /// 
        /// Properties like quotas are updated asynchonously.
        /// </summary>
        public void Refresh()
        {
            // Shows what is known now; values that depend on the quota appear after the second
            // refresh below.
            RefreshBindings();

            // Make the operation asynchronously to not block gui.
            if (SelectedItem != null && SelectedItem.Type == StorageEntryType.Root)
            {
                // The manager is taken before the task starts, so a selection change during the
                // call does not switch account. ContinueWith with no options runs whether
                // RefreshQuota succeeds or throws, so the bindings are re-raised either way.
                var manager = SelectedItem.Account.ConnectionManager;
                Task.Factory.StartNew(() => manager.RefreshQuota())
                    .ContinueWith((a) =>
                    {
                        CommonHelper.Invoke(RefreshBindings);
                    });
            }
        }

        /// <summary>
        /// Return base informations about selected items (i.e size for files).
        /// </summary>
        /// <returns></returns>
        private List<DisplayProperty> GetMultipleItemsProperties()
        {
            var items = SelectedItems;
            // Only a total size is shown, and only when every item is a file with a known size,
            // where -1 marks an unknown size. Example: files of 100, 200 and 300 give
            // FormatSize(600), while a folder in the selection gives null.
            if (items.Any(c => c.Type != StorageEntryType.File || c.Size == -1))
                return null;

            var sizeProp = new DisplayProperty("Size", CommonHelper.FormatSize(items.Sum(c => c.Size)));
            return new List<DisplayProperty>() { sizeProp };
        }

        /// <summary>
        /// Return base informations about given item (i.e date of creation, etc).
        /// </summary>
        private List<DisplayProperty> GetSingleItemProperties(BrowserItemViewModel item)
        {
            var props = new List<DisplayProperty>();
            // Each property is added only when its value is known.
            if (item.Size != -1)
                props.Add(new DisplayProperty("Size", CommonHelper.FormatSize(item.Size)));
            if (item.Model.LastModification.HasValue)
                props.Add(new DisplayProperty("Modified", CommonHelper.FormatDate(item.Model.LastModification.Value)));
            if (item.Model.CreatedTime.HasValue)
                props.Add(new DisplayProperty("Created", CommonHelper.FormatDate(item.Model.CreatedTime.Value)));

            if (item.Type == StorageEntryType.Root)
            {
                // Used space stays "--" when no quota is loaded and also when the quota is
                // unlimited, while total space then shows "Unlimited".
                var usedSpace = "--";
                if (item.Account.Quota != null && !item.Account.Quota.IsUnlimited)
                    usedSpace = CommonHelper.FormatSize(item.Account.Quota.UsedSpace);
                props.Add(new DisplayProperty("Used space", usedSpace));

                var totalSpace = "--";
                if (item.Account.Quota != null && !item.Account.Quota.IsUnlimited)
                    totalSpace = CommonHelper.FormatSize(item.Account.Quota.TotalSpace);
                else if (item.Account.Quota != null && item.Account.Quota.IsUnlimited)
                    totalSpace = "Unlimited";
                props.Add(new DisplayProperty("Total space", totalSpace));
            }
            return props;
        }

        /// <summary>
        /// Show/Hide the details section, and refresh its content if is necessary.
        /// </summary>
        private void OnShowProperties()
        {
            // Refreshes only when the panel becomes visible; hiding it does no work.
            IsVisible = !IsVisible;
            if (IsVisible)
                Refresh();
        }

        private void RefreshBindings()
        {
            RaisePropertyChanged(() => SelectedItem);
            // Properties is raised before IsPropertiesAvailable because its getter is what sets
            // that flag.
            RaisePropertyChanged(() => Properties);
            RaisePropertyChanged(() => CurrentFolder);
            RaisePropertyChanged(() => IsMultipleItemsSelected);
            RaisePropertyChanged(() => SelectedItemsCount);
            RaisePropertyChanged(() => IsPropertiesAvailable);
        }
    }
}
