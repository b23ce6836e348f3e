namespace TORVIDEX.SharePointPlugin.SPPlugin.FileUpload
{
    /// <summary>
    /// Answer of the overwrite confirmation for a file that already exists in the folder.
    /// </summary>
    public enum ConfirmOverWriteDialogResultType
    {
        OverWrite,
        Skip,
        FileNameChange,
        Cancel
    }
}
