/*
 * Root browser node that lists, as its children, the storage root folder of every configured
 * account. Its model is a placeholder folder entry named by the localized My Accounts string, and
 * the node starts expanded. It refuses folder creation, deletion, uploads and transfers. Its
 * single context menu item opens an add-account wizard through TabsControlManager. Content is
 * built synchronously and returned as a completed task, which GetSubFolders reads directly.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using BelriDor.Base;
using BelriDor.Base.Misc;
using BelriDor.Models;
using BelriDor.ViewModels.Wizards;
using BelriDor.Views;
using BelriDor.Views.Controls;

namespace BelriDor.ViewModels
{
    public sealed class MyAccountsViewModel : BrowserItemViewModel
    {
        public MyAccountsViewModel()
        {
            // The same localized string serves as name and ID, and, with a leading slash, as the
            // full path.
            Model = new DummyFileEntry
                        {
                            Name = LanguageManager.Instance.My_Accounts,
                            FullName = "/" + LanguageManager.Instance.My_Accounts,
                            ID = LanguageManager.Instance.My_Accounts,
                            IsDirectory = true,
                            Type = Base.Browser.StorageEntryType.Folder,
                        };

            IsExpanded = true;
        }

        public DelegateCommand AddNewCloudStorage { get { return new DelegateCommand(OnAddNewCloudStorage); } }

        private void OnAddNewCloudStorage()
        {
            TabsControlManager.Instance.Open(new AddAccountWizard());
        }

        public override bool CanCreateSubFolder { get { return false; } }
        public override bool CanBeDeleted { get { return false; } }
        public override bool CanUploadFileInto { get { return false; } }
        public override bool CanUploadFolderInto { get { return false; } }
        public override bool CanTransferInto { get { return false; } }

        public override IEnumerable<MenuItem> GetBrowserContextMenuItems(BrowserViewModel browser)
        {
            yield return MenuItemFactory.Create(LanguageManager.Instance.Add_Cloud_Drive, AddNewCloudStorage, FlatIcon.Get("PlusIcon"));
        }

        public override object GetFolderIcon()
        {
            return Application.Current.TryFindResource("ApplicationLogoSmall");
        }

        /// <summary>
        /// Returns true without checking the accounts, so the node offers expansion even when no
        /// accounts exist.
        /// </summary>
        public override bool HasSubFolders { get { return true; } }

        /// <summary>
        /// The refresh flag is ignored; the list is rebuilt from AccountsManager on every call.
        /// </summary>
        public override Task<Collection<BrowserItemViewModel>> GetContent(bool refresh = false)
        {
            var content = new Collection<BrowserItemViewModel>();

            foreach (var account in AccountsManager.Instance.Accounts)
            {
                var manager = account.ConnectionManager;
                // If an account's root folder cannot be obtained, that account is skipped. Any
                // exception is swallowed, so the remaining accounts still appear.
                try
                {
                    var rootFolder = manager.GetStorageRootFolder();
                    content.Add(rootFolder);
                }
                catch
                {
                }
            }

            return BrowserUtils.FromResult(content);
        }

        protected override IEnumerable<BrowserItemViewModel> GetSubFolders()
        {
            // Reading Result does not wait here, because GetContent returns an already-completed
            // task.
            return GetContent().Result;
        }
    }
}
