/*
 * Backs a dialog that shows a share link for one browser item. Construction starts a background
 * fetch of the link from the item's account connection manager, and the Url setter notifies the
 * view once the link arrives. The user can copy the link or swap it for a shortened one from the
 * shortener endpoint set in common settings. After one successful shortening, the shorten command
 * reports it can no longer run. Any failure shows an error message box as a sub-dialog, and a
 * failed link fetch also closes the dialog.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using BelriDor.Base;
using BelriDor.Models;
using BelriDor.Models.Settings;
using BelriDor.ViewModels.Misc;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json.Linq;
using NLog;
using BelriDor.Views.Dialogs.Share;

namespace BelriDor.ViewModels.Share
{
    internal class GetALinkDialogViewModel : DialogViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Sent as the access_token query parameter of the shorten request.
        /// </summary>
        private const string BitlyAccessToken = "YOUR_BITLY_ACCESS_TOKEN";

        private readonly BrowserItemViewModel _file;

        private string _url;

        /// <summary>
        /// Set only after a successful shorten. ShortenCommand's CanExecute reads it.
        /// </summary>
        private bool _isShortened;

        public GetALinkDialogViewModel(BrowserItemViewModel file)
        {
            _file = file;
            // The fetch runs on a worker task, so the dialog opens without waiting. Url stays null
            // until the fetch finishes.
            Task.Factory.StartNew(GetShareLink);
        }

        public string Url
        {
            get { return _url; }
            set
            {
                _url = value;
                RaisePropertyChanged(() => Url);
            }
        }

        public override Type UserControlType
        {
            get { return typeof(GetALinkDialog); }
        }

        public ICommand CopyToClipboardCommand
        {
            get { return new RelayCommand(OnCopyToClipboard); }
        }

        public ICommand ShortenCommand
        {
            // A new command is built on each read. CanExecute reads the current _isShortened flag
            // every time it is queried.
            get { return new RelayCommand(OnShoten, () => !_isShortened); }
        }

        private void OnCopyToClipboard()
        {
            Url.CopyToClipboard();
        }

        private void OnShoten()
        {
            try
            {
                // The request URL is the configured shortener base followed by "v3/shorten", the
                // access token and the escaped current Url. A null Url is sent as an empty
                // longUrl.
                var client = new HttpClient(string.Format("{0}v3/shorten?access_token={1}&longUrl={2}",
                    SettingsManager.Instance.GetSettings<SettingsCommon>().ShortenerUrl,
                    BitlyAccessToken, Uri.EscapeDataString(Url ?? string.Empty)), "GET");
                client.GetResponse(true);

                // The response text is parsed as JSON and the link is taken from data.url. A
                // missing key or bad JSON throws into the catch below.
                this.Url = JObject.Parse(client.ResponseText)["data"]["url"].ToString();
                _isShortened = true;

                // Makes WPF requery CanExecute, so the Shorten button sees the new _isShortened
                // value and disables itself.
                CommonHelper.Invoke(CommandManager.InvalidateRequerySuggested);
            }
            catch (Exception)
            {
                // Unlike a failed fetch, a failed shorten leaves the dialog open, and the existing
                // Url is kept.
                Task.Factory.StartNew(() =>
                {
                    ShowSubDialog(new MessageBoxDialogViewModel("Some error occured. We're sorry.",
                        MessageBoxButton.OK, MessageBoxImage.Hand));
                });
            }
        }

        private void GetShareLink()
        {
            try
            {
                var manager = _file.Account.ConnectionManager;

                Url = manager.GetShareLink(_file.Model);
            }
            catch (Exception exception)
            {
                Logger.Error(exception, "Sharing file as link");

                // The message box and the close run on a new task. The exception is logged before
                // they are scheduled.
                Task.Factory.StartNew(() =>
                {
                    ShowSubDialog(new MessageBoxDialogViewModel("Some error occured. We're sorry. Please try again",
                        MessageBoxButton.OK, MessageBoxImage.Hand));

                    Close(false);
                });
            }
        }
    }
}
