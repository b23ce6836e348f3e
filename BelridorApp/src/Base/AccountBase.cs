using System;
using BelriDor.Base.Cache;
using BelriDor.Models;
using LiteDB;

namespace BelriDor.Base
{
    #region Account kinds

    [Flags]
    public enum ServiceAccountType
    {
        Storage = 1,
        Social = 2
    }

    public class AccountEventArgs : EventArgs
    {
        public AccountEventArgs(AccountBase account)
        {
            Account = account;
        }

        public AccountBase Account { get; }
    }

    #endregion

    /// <summary>
    /// One connected account of a provider. AccountsManager keeps the accounts in user.db: ID,
    /// Title and the settable properties of the provider's class are stored; the API, the
    /// connection manager, the cache and the quota are not.
    /// A provider class needs a public parameterless constructor.
    /// </summary>
    public abstract class AccountBase
    {
        private CacheManager _cache;

        /// <summary>
        /// Given by AccountsManager.AddNewAccount; 0 until the account is saved.
        /// </summary>
        [BsonId(false)]
        public int ID { get; set; }

        public string Title { get; set; }

        [BsonIgnore]
        public abstract string ProviderDisplayName { get; }

        [BsonIgnore]
        public abstract ServiceAccountType AccountType { get; }

        /// <summary>
        /// Logo embedded in the provider's assembly, beside the Resources/logo-big.png the
        /// add-account wizard shows.
        /// </summary>
        [BsonIgnore]
        public virtual string SmallLogoResourcePath =>
            $"pack://application:,,,/{GetType().Assembly.GetName().Name};Component/Resources/logo-small.png";

        [BsonIgnore]
        public abstract StorageApiBase Api { get; }

        /// <summary>
        /// API used to read and write file content during transfers; the same as Api unless the
        /// provider needs a separate client for it.
        /// </summary>
        [BsonIgnore]
        public virtual StorageApiBase TransferApi => Api;

        [BsonIgnore]
        public abstract ConnectionManagerBase ConnectionManager { get; }

        /// <summary>
        /// Created on first use, so it opens the database of the account's saved ID.
        /// </summary>
        [BsonIgnore]
        public CacheManager Cache => _cache ?? (_cache = new CacheManager(this));

        /// <summary>
        /// Null until ConnectionManager.RefreshQuota has run.
        /// </summary>
        [BsonIgnore]
        public StorageQuota Quota { get; set; }
    }

    /// <summary>
    /// Account authorized in the browser; its Api implements IOAuthorization, which fills Tokens.
    /// </summary>
    public abstract class OAuthAccountBase : AccountBase
    {
        public OAuthTokens Tokens { get; set; }
    }

    /// <summary>
    /// Account signed in with a username and password; its Api implements IPasswordAuthorization.
    /// </summary>
    public abstract class PasswordAuthAccountBase : AccountBase
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
