using BelriDor.ViewModels;
using BelriDor.Views.Controls;

namespace BelriDor.Views.Dialogs
{
    /// <summary>
    /// A wizard in a window of its own rather than in a tab; the wizard closes it when done.
    /// </summary>
    public partial class WizardWindow
    {
        public WizardWindow(WizardViewModel viewModel)
        {
            DataContext = viewModel;

            InitializeComponent();

            WizardHost.Content = new Wizard(viewModel);
        }
    }
}
