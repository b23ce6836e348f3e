using System;
using System.Windows;
using BelriDor.ViewModels;

namespace BelriDor.Views.Controls
{
    /// <summary>
    /// The view of a wizard (a tab, or the content of a WizardWindow): the steps, the current
    /// page's view and the navigation buttons.
    /// </summary>
    public partial class Wizard
    {
        private readonly WizardViewModel _viewModel;

        public Wizard(WizardViewModel viewModel)
        {
            _viewModel = viewModel;
            DataContext = viewModel;

            InitializeComponent();

            ShowCurrentPage();
            // Pages may move on from a background thread (e.g. after an OAuth redirect).
            viewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(WizardViewModel.CurrentPage))
                {
                    Dispatcher.Invoke(ShowCurrentPage);
                }
            };
        }

        /// <summary>
        /// A new view each time a page is opened, as the page starts over in OnOpen.
        /// </summary>
        private void ShowCurrentPage()
        {
            var page = _viewModel.CurrentPage;
            if (page == null)
            {
                PageHost.Content = null;
                return;
            }

            var view = (FrameworkElement)Activator.CreateInstance(page.PageControlType);
            view.DataContext = page;
            PageHost.Content = view;
        }
    }
}
