/*
 * Reports storage capacity either as total and used byte counts or as unlimited. FreeSpace is
 * derived from those counts, except when the quota is unlimited.
 */
using System;

namespace BelriDor.Models
{
    [Serializable]
    public class StorageQuota
    {
        private long _usedSpace;

        public StorageQuota(long totalSpace, long usedSpace)
        {
            UsedSpace = usedSpace;
            TotalSpace = totalSpace;
            IsUnlimited = false;
        }

        /// <summary>
        /// TotalSpace and UsedSpace stay 0 here, so only IsUnlimited carries meaning.
        /// </summary>
        public StorageQuota(bool isUnlimited)
        {
            IsUnlimited = isUnlimited;
        }

        public long FreeSpace
        {
            get
            {
                if (IsUnlimited)
                {
                    // An unlimited quota reports the largest long, which exceeds any size compared
                    // against it.
                    return long.MaxValue;
                }

                // Not clamped: total 100 and used 120 gives -20.
                return TotalSpace - UsedSpace;
            }
        }
        public bool IsUnlimited { get; }

        public long UsedSpace
        {
            get { return _usedSpace; }
            set
            {
                _usedSpace = value;
            }
        }

        public long TotalSpace { get; set; }
    }
}
