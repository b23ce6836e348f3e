/*
 * Builds the browser's file commands. Each ICommand property wraps an action and a can-execute
 * check over the browser's current selection and current folder, and returns a new command on
 * every read. Copy and Cut put the selection into the shared CopyPasteManager, and Cut also marks
 * the items as cut. Paste takes the items out again and starts a transfer into the current folder,
 * moving them if they were cut. Remove, rename, create-folder, share and upload open modal
 * dialogs. Creating a file first asks which app to use, then shows CreateFileDialogViewModel with
 * Show instead of ShowDialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BelriDor.Base;
using BelriDor.Base.Apps;
using BelriDor.Base.Browser;
using BelriDor.Models;
using BelriDor.ViewModels.Apps;
using BelriDor.ViewModels.Misc;
using BelriDor.ViewModels.Share;
using BelriDor.ViewModels.Wizards;
using BelriDor.Views.Controls;
using BelriDor.Views.Dialogs;
using GalaSoft.MvvmLight.CommandWpf;

namespace BelriDor.ViewModels.Browser
{
    public class FileCommands
    {
        private readonly BrowserViewModel _browser;

        public FileCommands(BrowserViewModel browser)
        {
            _browser = browser;
        }

        public ICommand RemoveCommand => new RelayCommand(OnRemove, OnCanRemove);

        public ICommand CreateDirectoryCommand => new RelayCommand(OnCreateDirectory, OnCanCreateDirectory);

        public ICommand RenameCommand => new RelayCommand(OnRename, OnCanRename);

        public ICommand CopyCommand => new RelayCommand(OnCopy, OnCanCopy);

        /// <summary>
        /// The command parameter is the new file's name. Availability follows the current folder's
        /// upload rule.
        /// </summary>
        public ICommand CreateFile => new RelayCommand<string>(OnCreateFile, a => OnCanUpload());

        public ICommand CutCommand => new RelayCommand(OnCut, OnCanCut);

        public ICommand PasteCommand => new RelayCommand(OnPaste, OnCanPaste);

        public ICommand ShareCommand => new RelayCommand<BrowserItemViewModel>(OnShare, OnCanShare);

        public ICommand UploadCommand => new RelayCommand(OnUpload, OnCanUpload);

        public ICommand UploadUrlCommand => new RelayCommand(OnUploadUrl, OnCanUpload);

        public ICommand OpenInNewTabCommand => new RelayCommand<BrowserItemViewModel>(OnOpenInNewTabCommand, OnCanOpenInNewTab);

        private bool OnCanCopy()
        {
            // An empty selection disables copy, and a single item that cannot be transferred
            // disables it for all items.
            return _browser.Selection.Items.Any() && _browser.Selection.Items.All(c => c.CanBeTransferred);
        }

        private bool OnCanCreateDirectory()
        {
            return _browser.Content.CurrentFolder.CanCreateSubFolder;
        }

        private bool OnCanCut()
        {
            // Cut needs every item to be both transferable and deletable, because pasting a cut
            // performs a move.
            return _browser.Selection.Items.Any() && _browser.Selection.Items.All(c => c.CanBeTransferred && c.CanBeDeleted);
        }

        private bool OnCanOpenInNewTab(BrowserItemViewModel item)
        {
            return item != null && item.CanBeOpenned;
        }

        private bool OnCanPaste()
        {
            // Paste needs an open folder that accepts transfers and at least something held by
            // CopyPasteManager.
            return _browser.Content.CurrentFolder != null && _browser.Content.CurrentFolder.CanTransferInto && CopyPasteManager.Instance.CanPaste;
        }

        private bool OnCanRemove()
        {
            // A selected root enables removal whatever the other items allow. For example, a root
            // plus an undeletable file still passes.
            if (_browser.Selection.Items.Any(c => c.Type == StorageEntryType.Root))
            {
                return true;
            }

            return _browser.Selection.Items.Any() && _browser.Selection.Items.All(c => c.CanBeDeleted);
        }

        private bool OnCanRename()
        {
            // A root item skips the CanBeRenamed check.
            if (_browser.Selection.Item != null && _browser.Selection.Item.Type == StorageEntryType.Root)
            {
                return true;
            }

            return _browser.Selection.Item != null && _browser.Selection.Item.CanBeRenamed;
        }

        private bool OnCanShare(BrowserItemViewModel item)
        {
            // Falls back to the selected item when the command has no parameter; OnShare does the
            // same.
            item = item ?? _browser.Selection.Item;
            return item != null && item.CanBeSharedAsLink;
        }

        private bool OnCanUpload()
        {
            return _browser.Content.CurrentFolder.CanUploadFileInto;
        }

        private void OnCopy()
        {
            foreach (var item in _browser.Selection.Items)
            {
                // Clears cut marks on the selected items only. Items marked by an earlier cut
                // outside this selection keep their mark.
                item.IsCut = false;
            }

            // Set to false so that OnPaste copies instead of moving.
            CopyPasteManager.Instance.IsCutSelected = false;
            CopyPasteManager.Instance.AddObjects(_browser.Selection.Items.ToList());
        }

        private void OnCreateDirectory()
        {
            foreach (var item in _browser.Content.Items)
            {
                item.IsSelected = false;
            }

            var dialog = new Dialog(new CreateDirectoryViewModel(_browser.Content.CurrentFolder, _browser));
            dialog.ShowDialog();
        }

        private void OnCreateFile(string fileName)
        {
            var folder = _browser.Content.CurrentFolder;
            // The entry comes from the current folder's account API and gets only a name here.
            var file = folder.Account.Api.CreateFileEntry();            
            file.Name = fileName;

            var selectAppVm = new OpenWithDialogViewModel(file, OpenType.CreateNew);
            var selectAppDialog = new Dialog(selectAppVm);
            selectAppDialog.ShowDialog();

            // If the user cancels the app choice, nothing is created.
            if (!selectAppVm.DialogResult)
            {
                return;
            }

            var dialog = new Dialog(new CreateFileDialogViewModel(selectAppVm.SelectedApp.App, fileName, folder, _browser));
            dialog.Show();
        }

        private void OnCut()
        {
            // Every item in the folder loses its cut mark first, so only this selection shows as
            // cut.
            foreach (var item in _browser.Content.Items)
            {
                item.IsCut = false;
            }

            foreach (var item in _browser.Selection.Items)
            {
                item.IsCut = true;
            }

            CopyPasteManager.Instance.IsCutSelected = true;
            CopyPasteManager.Instance.AddObjects(_browser.Selection.Items.ToList());
        }

        private void OnOpenInNewTabCommand(BrowserItemViewModel folder)
        {
            // Opens a new browser tab for the given item.
            TabsControlManager.Instance.Open(new BrowserViewModel(folder));
        }

        /// <summary>
        /// The clipboard is emptied before the transfer starts, so the same items are not pasted
        /// twice. IsCutSelected is read before Clear(), which resets it.
        /// </summary>
        private void OnPaste()
        {
            var selectedItems = CopyPasteManager.Instance.GetObjects();
            if (selectedItems.Any())
            {
                var isMove = CopyPasteManager.Instance.IsCutSelected;
                CopyPasteManager.Instance.Clear();
                TransferManager.StartNew(selectedItems, _browser.Content.CurrentFolder, isMove);
            }
        }

        private void OnRemove()
        {
            // The selection is copied into a list before the dialog opens.
            var dialog = new Dialog(new RemoveItemsViewModel(_browser.Selection.Items.ToList(), _browser));
            dialog.ShowDialog();
        }

        private void OnRename()
        {
            // Renames only the single Selection.Item, together with the folder it sits in.
            var dialog = new Dialog(new RenameItemViewModel(_browser.Selection.Item, _browser.Content.CurrentFolder, _browser));
            dialog.ShowDialog();
        }

        private void OnShare(BrowserItemViewModel item)
        {
            item = item ?? _browser.Selection.Item;
            var dialog = new Dialog(new ShareDialogViewModel(item));
            dialog.ShowDialog();
        }

        private void OnUpload()
        {
            var vm = new SelectItemDialogViewModel();
            var dialog = new Dialog(vm);
            dialog.ShowDialog();

            // A null SelectedItems means the picker closed without a choice.
            if (vm.SelectedItems != null)
            {
                var accountId = _browser.Content.CurrentFolder.Account.ID;
                // The whole upload is rejected if any picked item is on the same account and
                // already sits in the current folder.
                if (vm.SelectedItems.Any(c => c.Account.ID == accountId && CommonHelper.GetParent(c.FullName) == _browser.Content.CurrentFolder.FullName))
                {
                    CommonHelper.ShowErrorMessage("Please select another item(s)");
                    return;
                }

                // Passing false means copy, so the picked items stay where they are.
                TransferManager.StartNew(vm.SelectedItems, _browser.Content.CurrentFolder, false);
            }
        }

        private void OnUploadUrl()
        {
            var vm = new UploadFromUrlViewModel();
            var dialog = new Dialog(vm);
            dialog.ShowDialog();
            // Both a URL and a confirmed dialog are required.
            if (vm.Url != null && vm.DialogResult)
            {
                // The source entry belongs to the web-file account, and only its name is taken
                // from the dialog's File.
                var file = AccountsManager.Instance.WebFileAccount.Api.CreateFileEntry();

                file.Name = vm.File.Name;
                // The name "a.txt" gives "/a.txt", and this path also fixes the entry's ItemId
                // hash.
                file.FullName = string.Format("/{0}", file.Name);
                file.DownloadUrl = vm.Url;
                file.Size = -1;

                // The entry is wrapped in a one-item list so it goes through the same transfer
                // path as browser items.
                TransferManager.StartNew(new List<BrowserItemViewModel>() { new BrowserItemViewModel(file) }, _browser.Content.CurrentFolder, false);
            }
        }
    }
}
