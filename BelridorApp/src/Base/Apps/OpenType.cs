namespace BelriDor.Base.Apps
{
    /// <summary>
    /// What an app is asked for: to open an existing file, or to create a new one.
    /// </summary>
    public enum OpenType
    {
        ViewOrEdit,
        CreateNew
    }
}
