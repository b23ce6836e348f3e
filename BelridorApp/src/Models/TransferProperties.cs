/*
 * Holds the per-item transfer outcome: bytes moved, state, error text, upload URI and a free-form
 * tag.
 */
using BelriDor.Base.Transfers;

namespace BelriDor.Models
{
    public class TransferProperties
    {
        public long TransferredBytes { get; set; }

        public string ErrorDetails { get; set; }

        public ItemTransferState State { get; set; }

        public string UploadUri { get; set; }

        public string Tag { get; set; }
    }
}
