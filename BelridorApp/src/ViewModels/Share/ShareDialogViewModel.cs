/*
 * Backs the top-level Share dialog for one browser item, with a header built from the item's name.
 * It offers two choices, and each opens its own sub-dialog on a background task. One is the link
 * dialog. The other is the social publishing dialog, whose command is enabled only while the item
 * reports it can be shared to social.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using System.Threading.Tasks;
using BelriDor.Views.Dialogs.Share;

namespace BelriDor.ViewModels.Share
{
    public class ShareDialogViewModel : DialogViewModel
    {
        private readonly BrowserItemViewModel _file;

        public ShareDialogViewModel(BrowserItemViewModel file)
        {
            _file = file;
        }

        public override Type UserControlType
        {
            get { return typeof(ShareDialog); }
        }

        public override string DialogTitle
        {
            get { return "Share"; }
        }

        public string Header
        {
            get { return String.Format("Share '{0}'", _file.Name); }
        }

        public ICommand GetALinkCommand
        {
            get { return new RelayCommand(OnGetALink); }
        }

        public ICommand PublishToSocialCommand
        {
            // CanExecute reads the item's CanBeSharedToSocial each time the command is queried.
            get { return new RelayCommand(OnPublishToSocial, () => _file.CanBeSharedToSocial); }
        }

        private void OnGetALink()
        {
            // Opening goes through a worker task, so the command handler returns at once. The new
            // view model starts its link fetch on construction.
            Task.Factory.StartNew(()=> ShowSubDialog(new GetALinkDialogViewModel(_file)));
        }

        private void OnPublishToSocial()
        {
            Task.Factory.StartNew(()=> ShowSubDialog(new PublishToSocialDialogViewModel(_file)));
        }
    }
}
