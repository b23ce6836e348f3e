using BelriDor.Base;
using BelriDor.Base.Misc;

namespace BelriDor.Ftp
{
    /// <summary>
    /// An FTP server signed in with a username and password (CalsaRex.FtpDBAccount holds the same
    /// Server, Port, UserName and Password). The account's root is the login folder.
    /// </summary>
    [Group("Servers")]
    [Note("Files on an FTP server, under the folder you log in to")]
    public sealed class FtpAccount : PasswordAuthAccountBase
    {
        #region Constructors

        public FtpAccount()
        {
            Port = 21;
            Api = new FtpApi(this);
            ConnectionManager = new FtpConnectionManager(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Host name or address.
        /// </summary>
        public string Server { get; set; }

        public int Port { get; set; }

        public override string ProviderDisplayName => "FTP";

        public override ServiceAccountType AccountType => ServiceAccountType.Storage;

        public override StorageApiBase Api { get; }

        public override ConnectionManagerBase ConnectionManager { get; }

        #endregion
    }
}
