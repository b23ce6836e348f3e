using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelriDor.Base.Storage;
using BelriDor.Base.Transfers;
using BelriDor.Models;
using BelriDor.ViewModels;
using BelriDor.ViewModels.Transfers;
using BelriDor.Views.Dialogs;

namespace BelriDor.Base
{
    /// <summary>
    /// Starts the transfers the browser asks for, each shown in its own non-modal dialog.
    /// </summary>
    public static class TransferManager
    {
        #region Public Methods

        public static void StartNew(List<BrowserItemViewModel> items, BrowserItemViewModel target, bool isMove)
        {
            Start(items.Select(i => i.Model).ToList(), target.Model, isMove ? TransferType.Move : TransferType.Copy);
        }

        /// <summary>
        /// Copies files and folders of the local computer (Windows paths, e.g. dropped from the
        /// Explorer) into the target folder.
        /// </summary>
        public static void UploadFromLocalPc(string[] paths, BrowserItemViewModel target)
        {
            var local = AccountsManager.Instance.LocalAccount.ConnectionManager;
            var items = paths
                .Select(p => local.GetItemByPath(CommonHelper.ConvertWindowsPathToUnixPath(p), Directory.Exists(p)))
                .ToList();
            Start(items, target.Model, TransferType.Copy);
        }

        #endregion

        #region Methods

        private static void Start(List<FileEntryBase> items, FileEntryBase target, TransferType type)
        {
            var transfer = new Transfer(items, target, type);
            var viewModel = new TransferViewModel(transfer)
            {
                SourceFolder = GetSourceFolder(transfer, items.First())
            };
            new Dialog(viewModel).Show();
            viewModel.Start();
        }

        /// <summary>
        /// The folder holding the first item; a dummy entry, which the dialog does not open, for
        /// web files and for a folder that cannot be found.
        /// </summary>
        private static FileEntryBase GetSourceFolder(Transfer transfer, FileEntryBase item)
        {
            if (transfer.SourceAccount is WebFileAccount)
            {
                return new DummyFileEntry();
            }

            return transfer.SourceAccount.ConnectionManager.GetItemByPath(CommonHelper.GetParent(item.FullName))
                   ?? new DummyFileEntry();
        }

        #endregion
    }
}
