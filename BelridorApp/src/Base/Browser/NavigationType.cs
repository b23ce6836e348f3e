namespace BelriDor.Base.Browser
{
    /// <summary>
    /// How a folder was reached; Backward, Forward and Refresh do not add to the history.
    /// </summary>
    public enum NavigationType
    {
        Direct,
        NewFolder,
        Refresh,
        Backward,
        Forward
    }
}
