using System;
using BelriDor.Base;
using BelriDor.ViewModels.Wizards.AddAccount;

namespace BelriDor.Ftp
{
    /// <summary>
    /// The add-account wizard's sign-in page for FTP (taken from this assembly by its name): the
    /// password page with the server and port, copied onto the account like the username.
    /// </summary>
    public class AuthPageViewModel : PasswordAuthPageViewModel
    {
        #region Fields

        private string _server;
        private int _port = 21;

        #endregion

        #region Properties

        public override Type PageControlType => typeof(AuthPage);

        public string Server
        {
            get
            {
                return _server;
            }
            set
            {
                if (_server != value)
                {
                    _server = value;
                    RaisePropertyChanged(() => Server);
                }
            }
        }

        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                if (_port != value)
                {
                    _port = value;
                    RaisePropertyChanged(() => Port);
                }
            }
        }

        public override bool IsValid => base.IsValid && !string.IsNullOrEmpty(Server);

        protected override AccountBase Account
        {
            get
            {
                var account = (FtpAccount)base.Account;
                account.Server = Server;
                account.Port = Port;
                return account;
            }
        }

        #endregion
    }
}
