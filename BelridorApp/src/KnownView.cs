namespace BelriDor
{
    /// <summary>
    /// How a browser shows the items of a folder.
    /// </summary>
    public enum KnownView
    {
        Icons,
        Details,
        Preview
    }
}
