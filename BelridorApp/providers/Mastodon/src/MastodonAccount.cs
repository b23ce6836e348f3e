using System.Configuration;
using BelriDor.Base;
using BelriDor.Base.Misc;

namespace BelriDor.Mastodon
{
    /// <summary>
    /// An account of a Mastodon instance, signed in through the browser. It is a social account:
    /// files are posted to it (a WallPostEntry as the destination), never browsed. The instance
    /// address and the client registered there are stored with the account.
    /// </summary>
    [Group("Social networks")]
    [Note("Publish files as posts on a Mastodon instance")]
    public sealed class MastodonAccount : OAuthAccountBase
    {
        #region Fields

        /// <summary>
        /// The InstanceUrl setting of BelriDor.Mastodon.dll.config, read once.
        /// </summary>
        private static readonly string DefaultInstanceUrl = ReadInstanceUrl();

        #endregion

        #region Constructors

        public MastodonAccount()
        {
            InstanceUrl = DefaultInstanceUrl;
            Api = new MastodonApi(this);
            ConnectionManager = new MastodonConnectionManager(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Base address of the instance, ending with "/".
        /// </summary>
        public string InstanceUrl { get; set; }

        /// <summary>
        /// The client registered on the instance by the first sign-in.
        /// </summary>
        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        public override string ProviderDisplayName => "Mastodon";

        public override ServiceAccountType AccountType => ServiceAccountType.Social;

        public override StorageApiBase Api { get; }

        public override ConnectionManagerBase ConnectionManager { get; }

        #endregion

        #region Methods

        /// <summary>
        /// The InstanceUrl setting of BelriDor.Mastodon.dll.config; the default when it is missing.
        /// </summary>
        private static string ReadInstanceUrl()
        {
            var config = ConfigurationManager.OpenExeConfiguration(typeof(MastodonAccount).Assembly.Location);
            return config.AppSettings.Settings["InstanceUrl"]?.Value ?? "http://127.0.0.1:8096/";
        }

        #endregion
    }
}
