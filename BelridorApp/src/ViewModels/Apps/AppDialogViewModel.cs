/*
 * Base for dialogs that run an app action in the background once their window loads. Subclasses
 * put the work in OnOpen. The dialog closes itself when OnOpen returns or throws
 * OperationCanceledException. On any other exception it logs the error, shows an error message box
 * and then closes.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using BelriDor.Base.Apps;
using BelriDor.Views.Dialogs.Apps;
using NLog;

namespace BelriDor.ViewModels.Apps
{
    public abstract class AppDialogViewModel : DialogViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private string _status;

        protected AppDialogViewModel(AppBase app)
        {
            App = app;
            // Registers this dialog on the app it hosts.
            App.Dialog = this;
        }

        public override Type UserControlType => typeof(AppDialog);

        public ImageSource AppImage => App.GetImage();

        public string AppName => App.DisplayName;

        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        protected AppBase App { get; }

        protected abstract void OnOpen();

        protected override void OnDialogWindowLoaded()
        {
            // OnOpen runs on a task rather than the UI thread, so subclasses may block there on
            // sleeps or transfers.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    OnOpen();
                    Close(true);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation counts as a normal exit: the dialog closes with no error shown.
                    Close(true);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Application dialog {0}", AppName);
                    // The error box is shown from a separate task, and Close runs only after
                    // ShowSubDialog returns within that task.
                    Task.Factory.StartNew(() =>
                    {
                        ShowSubDialog(new Misc.MessageBoxDialogViewModel("Something went wrong. Please try again or send us an error log", MessageBoxButton.OK, MessageBoxImage.Error));
                        Close(true);
                    });
                }
            });
        }
    }
}
