using System;

namespace BelriDor.Models
{
    /// <summary>
    /// An account type offered on the add-account wizard's provider selection page; ProviderType
    /// defaults to "Common".
    /// </summary>
    public class StorageServiceEntry
    {
        public string ProviderType { get; set; } = "Common";

        public StorageServiceEntry(Type type)
        {
            Type = type;
        }

        public Type Type { get; set; }

        public string Image { get; set; }

        public string NewAccountRegistrationUrl { get; set; }

        public string Note { get; set; }

        public bool IsDisabled { get; set; }

        public bool IsSelected { get; set; }
    }
}
