using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BelriDor.Base.Storage;
using LiteDB;

namespace BelriDor.Base
{
    /// <summary>
    /// The connected accounts: the local disks first, then the accounts stored in
    /// DataFolder\user.db (collection "Accounts"), in the order they were added.
    /// </summary>
    public sealed class AccountsManager
    {
        #region Fields

        private const string AccountsCollection = "Accounts";
        private static IEnumerable<Type> _accountTypes;
        private readonly List<AccountBase> _accounts;
        private readonly object _syncLock = new object();

        #endregion

        #region Constructors

        private AccountsManager()
        {
            LocalAccount = new LocalAccount();
            WebFileAccount = new WebFileAccount();
            using (var db = OpenUserDatabase())
            {
                _accounts = db.GetCollection<AccountBase>(AccountsCollection).FindAll().ToList();
            }
        }

        #endregion

        #region Events

        public event EventHandler<AccountEventArgs> AccountAdded;

        public event EventHandler<AccountEventArgs> AccountRemoved;

        public event EventHandler<AccountEventArgs> AccountUpdated;

        #endregion

        #region Properties

        public static AccountsManager Instance { get; } = new AccountsManager();

        /// <summary>
        /// Provider classes (non-abstract, deriving from AccountBase) of the assemblies (*.dll)
        /// beside the program; files that are not .NET assemblies are passed over, and so
        /// are types that cannot be loaded.
        /// </summary>
        public static IEnumerable<Type> AccountTypes => _accountTypes ?? (_accountTypes = FindAccountTypes());

        public LocalAccount LocalAccount { get; }

        public WebFileAccount WebFileAccount { get; }

        /// <summary>
        /// A copy, so it can be enumerated while accounts change.
        /// </summary>
        public IEnumerable<AccountBase> Accounts
        {
            get
            {
                lock (_syncLock)
                {
                    return new List<AccountBase> { LocalAccount }.Concat(_accounts).ToList();
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Any account, the web-file account included; null for an unknown id.
        /// </summary>
        public AccountBase Get(int id)
        {
            return id == WebFileAccount.ID ? WebFileAccount : Accounts.FirstOrDefault(a => a.ID == id);
        }

        /// <summary>
        /// Gives the account the next free ID and stores it.
        /// </summary>
        public void AddNewAccount(AccountBase account)
        {
            lock (_syncLock)
            {
                account.ID = Math.Max(LocalAccount.ID, _accounts.Select(a => a.ID).DefaultIfEmpty().Max()) + 1;
                using (var db = OpenUserDatabase())
                {
                    db.GetCollection<AccountBase>(AccountsCollection).Insert(account);
                }
                _accounts.Add(account);
            }
            AccountAdded?.Invoke(this, new AccountEventArgs(account));
        }

        /// <summary>
        /// Deletes the stored account and its cache database.
        /// </summary>
        public void RemoveAccount(AccountBase account)
        {
            lock (_syncLock)
            {
                using (var db = OpenUserDatabase())
                {
                    db.GetCollection<AccountBase>(AccountsCollection).Delete(account.ID);
                }
                _accounts.Remove(account);
            }
            account.Cache.RemoveEntireCache();
            AccountRemoved?.Invoke(this, new AccountEventArgs(account));
        }

        /// <summary>
        /// Stores the changed account (e.g. a new Title); the built-in accounts are not stored.
        /// </summary>
        public void Update(AccountBase account)
        {
            lock (_syncLock)
            {
                using (var db = OpenUserDatabase())
                {
                    db.GetCollection<AccountBase>(AccountsCollection).Update(account);
                }
            }
            AccountUpdated?.Invoke(this, new AccountEventArgs(account));
        }

        #endregion

        #region Methods

        private static LiteDatabase OpenUserDatabase()
        {
            return new LiteDatabase(Path.Combine(CommonHelper.DataFolder, "user.db"));
        }

        private static IEnumerable<Type> FindAccountTypes()
        {
            var types = new List<Type>();
            foreach (var assembly in CommonHelper.LoadAssemblies(AppDomain.CurrentDomain.BaseDirectory))
            {
                Type[] assemblyTypes;
                try
                {
                    assemblyTypes = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // Types whose references are missing are left out.
                    assemblyTypes = ex.Types.Where(t => t != null).ToArray();
                }

                types.AddRange(assemblyTypes.Where(t => t.IsSubclassOf(typeof(AccountBase)) && !t.IsAbstract));
            }

            return types;
        }

        #endregion
    }
}
