namespace BelriDor.Base.Enums
{
    /// <summary>
    /// What a storage API can copy or move by itself, without streaming the content.
    /// </summary>
    public enum TransferSupport
    {
        None,
        FileOnly,
        FileAndSubFolders
    }
}
