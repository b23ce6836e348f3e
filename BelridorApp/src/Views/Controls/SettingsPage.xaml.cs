/*
 * Code-behind for the settings page, bound to the view model it is given.
 */
using System.Windows;
using System.Windows.Controls;
using BelriDor.ViewModels.Misc;

namespace BelriDor.Views.Controls
{
    /// <summary>
    /// Interaction logic for SettingsPage.xaml
    /// </summary>
    public partial class SettingsPage
    {
        public SettingsPage(SettingsPageViewModel viewModel)
        {
            // The view model is assigned before InitializeComponent, so bindings in the markup
            // find their source as soon as it loads.
            DataContext = viewModel;

            InitializeComponent();
        }
    }
}
