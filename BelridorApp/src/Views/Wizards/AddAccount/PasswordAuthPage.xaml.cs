/*
 * Copies the password box's secure password into the page's view model each time the password
 * changes.
 */
using System.Windows;
using BelriDor.ViewModels.Wizards.AddAccount;

namespace BelriDor.Views.Wizards.AddAccount
{
    /// <summary>
    /// The view of PasswordAuthPageViewModel.
    /// </summary>
    public partial class PasswordAuthPage
    {
        public PasswordAuthPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast throws unless DataContext is a PasswordAuthPageViewModel.
        /// </summary>
        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((PasswordAuthPageViewModel)DataContext).SecurePassword = Password.SecurePassword;
        }
    }
}
