/*
 * Placeholder file entry that always has account id -1.
 */
using System;

namespace BelriDor.Models
{
    [Serializable]
    public class DummyFileEntry : FileEntryBase
    {
        public DummyFileEntry()
            : base(-1)
        {
        }
    }
}
