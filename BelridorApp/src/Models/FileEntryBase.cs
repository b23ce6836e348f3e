using System;
using BelriDor.Base;
using BelriDor.Base.Browser;
using LiteDB;
using MimeTypes;

namespace BelriDor.Models
{
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "renaming")]
    public class FileEntryBase
    {
        public FileEntryBase()
        {
        }

        public FileEntryBase(int accountId)
        {
            AccountId = accountId;
        }

        /// <summary>
        /// MD5 of the parent path, indexed so the children of a folder can be found by one hash.
        /// </summary>
        public string ParentItemId => CommonHelper.CalculateMd5Hash(CommonHelper.GetParent(FullName));

        /// <summary>
        /// The LiteDB id is the MD5 of FullName. Entries with the same FullName share one id even
        /// on different accounts, and changing FullName changes the id.
        /// </summary>
        [BsonId]
        public string ItemId => CommonHelper.CalculateMd5Hash(FullName);

        /// <summary>
        /// Id of the account
        /// </summary>
        public int AccountId { get; set; }

        /// <summary>
        /// Storage or Http id of the item.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Name of the item
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Full name of the item. In most cases it includes whole path for the item.
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Size in Bytes
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Last modification date
        /// </summary>
        public DateTime? LastModification { get; set; }

        /// <summary>
        /// Date when the item was added
        /// </summary>
        public DateTime? CreatedTime { get; set; }

        /// <summary>
        /// If `true`, then it is a folder
        /// </summary>
        public bool IsDirectory { get; set; }

        /// <summary>
        /// Storage entry type
        /// </summary>
        public StorageEntryType Type { get; set; }

        /// <summary>
        /// Url for downloading the file.
        /// </summary>
        public string DownloadUrl { get; set; }

        /// <summary>
        /// Url for getting thumbnail for the file
        /// </summary>
        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// Entry's mime type
        /// </summary>
        [BsonIgnore]
        public string MimeType => IsDirectory ? null : MimeTypeMap.GetMimeType(CommonHelper.GetExtension(Name));

        /// <summary>
        /// Gets entry extension
        /// </summary>
        [BsonIgnore]
        public string Extension => IsDirectory ? null : CommonHelper.GetExtension(Name);

        /// <summary>
        /// Not persisted, so reloaded entries carry no transfer state.
        /// </summary>
        [BsonIgnore]
        public TransferProperties TransferProperties { get; set; }

        public override string ToString()
        {
            if (IsDirectory)
            {
                return string.Format("Directory: {0}", Name);
            }

            return string.Format("File: {0}", Name);
        }
    }
}
