using BelriDor.Base;

namespace BelriDor.Mastodon
{
    /// <summary>
    /// A social account has nothing to list: its root folder is the base's, a post's WallPostEntry
    /// is neither listed nor cached by a transfer, and the instance reports no quota (the base's
    /// NotSupportedException, which the free-space check takes as no limit).
    /// </summary>
    public sealed class MastodonConnectionManager : ConnectionManagerBase
    {
        #region Constructors

        public MastodonConnectionManager(MastodonAccount account)
            : base(account)
        {
        }

        #endregion
    }
}
