using System;
using System.Windows;
using System.Windows.Controls;
using BelriDor.ViewModels;

namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// The window of a dialog view model: it shows the view model's UserControlType, and its
    /// sub-dialog over it while there is one.
    /// </summary>
    public partial class Dialog
    {
        public Dialog(DialogViewModel viewModel)
        {
            DataContext = viewModel;

            InitializeComponent();

            UserControlHost.Content = CreateView(viewModel);
            ShowSubDialogs(viewModel, SubDialogHost);
        }

        /// <summary>
        /// The view model gets its view before the view is bound, so it can fill what the view
        /// shows (SetUserControl).
        /// </summary>
        private static UserControl CreateView(DialogViewModel viewModel)
        {
            var view = (UserControl)Activator.CreateInstance(viewModel.UserControlType);
            viewModel.SetUserControl(view);
            view.DataContext = viewModel;
            return view;
        }

        /// <summary>
        /// Follows owner.SubDialog, which may change on any thread; a sub-dialog's own sub-dialog
        /// goes over it in turn. A sub-dialog has no window, so its load is reported with its view
        /// as source.
        /// </summary>
        private void ShowSubDialogs(DialogViewModel owner, ContentControl host)
        {
            owner.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName != nameof(DialogViewModel.SubDialog))
                    return;

                Dispatcher.Invoke(() =>
                {
                    var subDialog = owner.SubDialog;
                    if (subDialog == null)
                    {
                        host.Content = null;
                        return;
                    }

                    var view = CreateView(subDialog);
                    view.Loaded += (o, e) => subDialog.DialogWindowLoaded.Execute(e);
                    var subHost = new ContentControl();
                    host.Content = new Grid { Background = SystemColors.ControlBrush, Children = { view, subHost } };
                    ShowSubDialogs(subDialog, subHost);
                });
            };
        }
    }
}
