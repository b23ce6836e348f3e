/*
 * Kinds of storage entries, from plain files to search results.
 */
namespace BelriDor.Base.Browser
{
    public enum StorageEntryType
    {
        File,
        Folder,
        Root,
        SpecialFolder,
        SearchResults
    }
}
