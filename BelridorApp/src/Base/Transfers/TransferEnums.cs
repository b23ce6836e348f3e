namespace BelriDor.Base.Transfers
{
    #region Transfer

    /// <summary>
    /// The lower-cased name is used as a verb in the not-enough-space dialog.
    /// </summary>
    public enum TransferType
    {
        Copy,
        Move
    }

    public enum TransferState
    {
        Initializing,
        Active,
        Stopped,
        Completed,
        Failed
    }

    public enum ItemTransferState
    {
        Pending,
        Active,
        Completed,
        Failed
    }

    #endregion

    #region Resolver answers

    /// <summary>
    /// Skip is what a dialog closed without a choice gives.
    /// </summary>
    public enum FileExistsAction
    {
        Skip,
        Replace
    }

    public enum NotEnoughSpaceAction
    {
        Cancel,
        Continue
    }

    public enum FolderCreationErrorAction
    {
        ThrowError,
        Retry,
        Skip
    }

    #endregion
}
