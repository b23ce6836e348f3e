/*
 * Backs a dialog that posts one browser item to a social account the user picks. When the user
 * control is set, it builds Accounts from every account whose type has the Social flag, using each
 * account's storage root folder as the entry, and preselects the first one. If there are none, it
 * says so and closes. Publishing runs on a worker task: it builds a WallPostEntry from the
 * selected account's ID and the comment, then starts a transfer for the file. Success and failure
 * both show a message box and close the dialog. IsPublishing is true while a post runs, and the
 * publish command's CanExecute reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using BelriDor.Base;
using BelriDor.Base.Transfers;
using BelriDor.Models;
using BelriDor.ViewModels.Misc;
using BelriDor.Views.Dialogs.Share;
using GalaSoft.MvvmLight.CommandWpf;
using NLog;

namespace BelriDor.ViewModels.Share
{
    internal class PublishToSocialDialogViewModel : DialogViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private bool _isPublishing;

        public PublishToSocialDialogViewModel(BrowserItemViewModel file)
        {
            File = file;
        }

        public BrowserItemViewModel File { get; }

        public string Comment { get; set; }

        public bool IsPublishing
        {
            get { return _isPublishing; }
            set
            {
                _isPublishing = value;
                RaisePropertyChanged(() => IsPublishing);
            }
        }

        public List<BrowserItemViewModel> Accounts { get; set; }

        public BrowserItemViewModel SelectedService { get; set; }

        public override Type UserControlType
        {
            get { return typeof(PublishToSocialDialog); }
        }

        public ICommand PublishCommand
        {
            get
            {
                // A new command is built on each read. Executing it only queues OnPublish on a
                // worker task, so the view returns at once.
                return new RelayCommand(() => Task.Factory.StartNew(OnPublish), () => !IsPublishing);
            }
        }

        protected override void OnSetUserControl()
        {
            // Rebuilt each time the user control is set. The list is filled before the empty check
            // below runs.
            Accounts = new List<BrowserItemViewModel>();

            var socialAccounts = AccountsManager.Instance.Accounts
                .Where(c => c.AccountType.HasFlag(ServiceAccountType.Social))
                .ToList();

            foreach (var account in socialAccounts)
            {
                Accounts.Add(account.ConnectionManager.GetStorageRootFolder());
            }

            // Stays null when there are no social accounts.
            SelectedService = Accounts.FirstOrDefault();

            if (!Accounts.Any())
            {
                // The message box and the close run on a separate task, so OnSetUserControl
                // returns before the dialog closes.
                Task.Factory.StartNew(() =>
                {
                    ShowSubDialog(new MessageBoxDialogViewModel("You don't have social accounts. Please add it and try again.", MessageBoxButton.OK, MessageBoxImage.Hand));

                    Close(false);
                });
            }
        }

        private void OnPublish()
        {
            try
            {
                IsPublishing = true;

                // A null Comment is posted as an empty string. If SelectedService is null, the
                // dereference throws, and the catch below reports it like any other failure.
                var wallPost = new WallPostEntry(this.SelectedService.Account.ID, Comment ?? string.Empty);

                var transfer = TransferFactory.Start(this.File.Model, wallPost);

                // A null transfer counts as a failure. Throwing sends it into the catch, so the
                // user sees the error box.
                if (transfer == null)
                    throw new Exception();

                // The success message names the provider of the selected account, then closes the
                // dialog.
                Task.Factory.StartNew(() =>
                {
                    ShowSubDialog(new MessageBoxDialogViewModel(
                    "File is posted to your " + this.SelectedService.Account.ProviderDisplayName, MessageBoxButton.OK, MessageBoxImage.Information));

                    Close(false);
                });
            }
            catch (Exception e)
            {
                Task.Factory.StartNew(() =>
                {
                    ShowSubDialog(new MessageBoxDialogViewModel(
                    "Cannot share this file. Please try again", MessageBoxButton.OK, MessageBoxImage.Hand));

                    Close(false);
                });

                // Logged after the error dialog is scheduled, so logging does not delay the
                // message.
                Logger.Error(e, "Error sharing to social {0}", e.Message);
            }
            finally
            {
                // Runs on success and on failure, so the flag never stays true after an attempt.
                IsPublishing = false;
            }
        }
    }
}
