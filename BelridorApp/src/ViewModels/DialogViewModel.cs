/*
 * Base view model for dialogs shown either in their own window or nested inside another dialog as
 * its SubDialog. The window's Loaded command records the window in Window. Its Closing command
 * lets a subclass cancel, then closes any sub-dialog and clears Window. ShowSubDialog publishes a
 * child through CommonHelper.Invoke and blocks until that child's Close runs while the child has
 * no window, then returns the child's DialogResult. Close passes the same result down to an open
 * sub-dialog before closing itself.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelriDor.Base;
using BelriDor.Base.Misc;
using GalaSoft.MvvmLight;

namespace BelriDor.ViewModels
{
    public abstract class DialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by Close when there is no window, which releases a thread blocked in
        /// ShowSubDialog; nothing resets it.
        /// </summary>
        private readonly ManualResetEvent _subDialogResetEvent;
        /// <summary>
        /// Serializes ShowSubDialog so this parent shows and awaits one sub-dialog at a time.
        /// </summary>
        private readonly object _dialogSyncLock = new object();

        private DialogViewModel _subDialog;
        protected UserControl UserControl;

        protected DialogViewModel()
        {
            _subDialogResetEvent = new ManualResetEvent(false);
        }

        public DialogViewModel SubDialog
        {
            get { return _subDialog; }
            private set
            {
                _subDialog = value;
                RaisePropertyChanged(() => SubDialog);
            }
        }

        /// <summary>
        /// True from window load until a close that is not cancelled.
        /// </summary>
        protected bool IsDialogOpen
        {
            get { return Window != null; }
        }

        public bool DialogResult { get; private set; }
        public virtual string DialogTitle { get { return string.Empty; } }
        public virtual object Icon { get { return null; } }
        public ICommand DialogWindowLoaded { get { return new DelegateCommand<RoutedEventArgs>(OnDialogWindowLoaded); } }
        public ICommand DialogWindowClosing { get { return new DelegateCommand<CancelEventArgs>(OnDialogWindowClosing); } }
        public Window Window { get; private set; }
        public abstract Type UserControlType { get; }

        public bool ShowSubDialog(DialogViewModel dialogViewModel)
        {
            lock (_dialogSyncLock)
            {
                CommonHelper.Invoke(() =>
                {
                    SubDialog = dialogViewModel;
                });

                // Blocks the calling thread until the child's Close sets its reset event.
                dialogViewModel.WaitUntillSubDialogClosed();
                SubDialog = null;
                return dialogViewModel.DialogResult;
            }
        }

        /// <summary>
        /// Closes any sub-dialog with the same result first and stores the result. It then either
        /// releases a ShowSubDialog waiter when there is no window, or closes the window through
        /// CommonHelper.Invoke.
        /// </summary>
        protected void Close(bool result = true)
        {
            if (SubDialog != null)
            {
                SubDialog.Close(result);
                SubDialog = null;
            }

            DialogResult = result;

            if (Window == null)
            {
                _subDialogResetEvent.Set();
                return;
            }

            CommonHelper.Invoke(Window.Close);
        }

        protected virtual void OnDialogWindowLoaded()
        {
        }

        protected virtual void OnSetUserControl()
        {
        }

        protected virtual void OnWindowClosing(CancelEventArgs args)
        {
        }

        internal void SetUserControl(UserControl userControl)
        {
            UserControl = userControl;
            OnSetUserControl();
        }

        private void OnDialogWindowClosing(CancelEventArgs args)
        {
            OnWindowClosing(args);

            // A cancelled close leaves both the sub-dialog and Window untouched.
            if (args.Cancel)
                return;

            if (SubDialog != null)
            {
                // A sub-dialog closed along with its parent receives the parent's current
                // DialogResult.
                SubDialog.Close(DialogResult);
                SubDialog = null;
            }

            Window = null;
        }

        private void OnDialogWindowLoaded(RoutedEventArgs args)
        {
            // If the source is not a Window, Window stays null and IsDialogOpen reads false.
            Window = args.Source as Window;
            OnDialogWindowLoaded();
        }

        private void WaitUntillSubDialogClosed()
        {
            _subDialogResetEvent.WaitOne();
        }
    }
}
