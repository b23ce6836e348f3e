namespace TORVIDEX.SharePointPlugin.SPAccessLib
{
    /// <summary>
    /// -
    /// </summary>
    public enum FSObjType
    {
        //
        // 概要:
        //     The file belongs to a document.
        File = 0,
        //
        // 概要:
        //     The document is a folder.
        Folder = 1
    }

    /// <summary>
    /// -
    /// </summary>
    public enum SPCheckinType
    {
        //
        // 概要:
        //     A minor file version is checked in.
        MinorCheckIn = 0,
        //
        // 概要:
        //     A major file version is checked in.
        MajorCheckIn = 1,
        //
        // 概要:
        //     The currently checked-out version is checked into the repository and then discarded.
        //     If the file already exists, the commit will overwrite the existing file. Although
        //     there is no warning from this option, any opening of the file creates a new file
        //     version. It is assumed that if you use this option, you want no intermediate versions.
        OverwriteCheckIn = 2
    }
}
