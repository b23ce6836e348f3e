/*
 * An entry that carries a message and is always a special folder, so it has no extension or MIME
 * type.
 */
using BelriDor.Base.Browser;

namespace BelriDor.Models
{
    public class WallPostEntry : FileEntryBase
    {
        public WallPostEntry(int accountId, string message)
            : base(accountId)
        {
            Message = message;
            IsDirectory = true;
            Type = StorageEntryType.SpecialFolder;
        }

        public string Message { get; }
    }
}
