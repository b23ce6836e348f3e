/*
 * Backs the username-and-password step of the add-account wizard. The entered values are copied
 * into the wizard's account each time Account is read, and TestConnection logs in through the
 * account's API. A test runs either from the test command on a background task or synchronously
 * when the user moves on to the save or finish page, and its outcome is kept in State.
 * IDataErrorInfo is implemented to report no errors, and its members are virtual for subclasses to
 * override.
 */
namespace BelriDor.ViewModels.Wizards.AddAccount
{
    using System;
    using System.ComponentModel;
    using System.Security;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using BelriDor.Base;
    using BelriDor.Base.ApiExtensions;
    using BelriDor.Base.Misc;
    using BelriDor.Miscellaneous;

    using GalaSoft.MvvmLight.CommandWpf;

    public class PasswordAuthPageViewModel : AuthBasePageViewModel, IDataErrorInfo
    {
        #region Fields

        private SecureString _securePassword;

        private string _username;

        /// <summary>
        /// Set when the view's password box raises Loaded, for subclasses to use; it is null until
        /// then.
        /// </summary>
        protected PasswordBox PasswordBox;

        #endregion

        #region Constructors and Destructors

        public PasswordAuthPageViewModel()
            : base("Authorize")
        {
        }

        #endregion

        #region Public Properties

        public override Type PageControlType
        {
            get
            {
                return typeof(Views.Wizards.AddAccount.PasswordAuthPage);
            }
        }

        public override bool IsValid
        {
            get
            {
                // A null password makes SecurePassword?.Length > 0 false, so the page is invalid
                // until at least one character is typed, and also while a test is running.
                return base.IsValid && State != ConnectState.InProcess && !string.IsNullOrEmpty(Username)
                       && SecurePassword?.Length > 0;
            }
        }

        protected override AccountBase Account
        {
            get
            {
                // Each read writes the current username and the password as a plain string into
                // the wizard's account before returning it.
                var account = (PasswordAuthAccountBase)Wizard.ServiceAccount;
                account.Username = Username;
                account.Password = SecurePassword.SecureStringToString();
                return account;
            }
        }

        protected override void TestConnection()
        {
            ((IPasswordAuthorization)Account.Api).Login();
        }

        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                if (_username != value)
                {
                    _username = value;
                    RaisePropertyChanged(() => Username);
                }
            }
        }

        public SecureString SecurePassword
        {
            get
            {
                return _securePassword;
            }
            set
            {
                _securePassword = value;
                RaisePropertyChanged(() => SecurePassword);
            }
        }

        public virtual string LoginWaterMark
        {
            get
            {
                return LanguageManager.Instance.Username;
            }
        }

        public virtual string PasswordWaterMark
        {
            get
            {
                return LanguageManager.Instance.Password;
            }
        }

        public ICommand PasswordBoxLoaded
        {
            get
            {
                return new DelegateCommand<RoutedEventArgs>(OnPasswordBoxLoaded);
            }
        }

        public ICommand TestConnectionCommand
        {
            get
            {
                return
                    new RelayCommand(
                        () =>
                            {
                                // The test runs off the UI thread; afterwards command states are
                                // re-queried on the UI thread so buttons bound to IsValid pick up
                                // the new State.
                                Task.Factory.StartNew(OnTestConnection)
                                    .ContinueWith(
                                        a => CommonHelper.Invoke(CommandManager.InvalidateRequerySuggested));
                            }, () => IsValid);
            }
        }

        public virtual string this[string columnName]
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string Error
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Public Methods and Operators

        public override bool CanNavigateFrom(WizardPageViewModel nextPage)
        {
            // Only moving on to the save or finish page needs a working connection; if none is
            // proved yet, the test runs synchronously here, and navigation is refused when it
            // still fails.
            if (nextPage is SavePageViewModel || nextPage is FinishPageViewModel)
            {
                if (State != ConnectState.Connected)
                {
                    OnTestConnection();
                }

                if (State != ConnectState.Connected)
                {
                    return false;
                }
            }

            return base.CanNavigateFrom(nextPage);
        }

        public override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
            // Calls through this overload with any name but State reset State to NotSet, so an
            // earlier test result no longer stands once another property is reported as changed.
            if (propertyName != "State")
            {
                State = ConnectState.NotSet;
            }
        }

        #endregion

        #region Methods

        private void OnTestConnection()
        {
            try
            {
                // The wait cursor is set and cleared through CommonHelper.Invoke because this
                // method also runs on a background task.
                CommonHelper.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
                State = ConnectState.InProcess;
                TestConnection();
                State = ConnectState.Connected;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Failures are logged and kept in State rather than shown or rethrown.
                State = ConnectState.Failed;
            }
            finally
            {
                CommonHelper.Invoke(() => { Mouse.OverrideCursor = null; });
            }
        }

        private void OnPasswordBoxLoaded(RoutedEventArgs e)
        {
            PasswordBox = (PasswordBox)e.OriginalSource;
        }

        #endregion
    }
}
