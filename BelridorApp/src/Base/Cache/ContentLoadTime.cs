using System;
using LiteDB;

namespace BelriDor.Base.Cache
{
    /// <summary>
    /// When a folder's listing was last stored; one record per folder, since FolderId is the id.
    /// </summary>
    public class ContentLoadTime
    {
        public ContentLoadTime()
        {
        }

        public ContentLoadTime(string folderId)
        {
            FolderId = folderId;
            Time = DateTime.Now;
        }

        [BsonId]
        public string FolderId { get; set; }

        public DateTime Time { get; set; }
    }
}
