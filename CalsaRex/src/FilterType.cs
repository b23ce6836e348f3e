using System;

namespace CalsaRex
{
    /// <summary>
    /// Set type of filter in TaskAction
    /// </summary>
    [Serializable]
    public enum FilterType
    {
        /// <summary>
        /// Filter by file extension (ie .xls)
        /// </summary>
        FileExtension,
        /// <summary>
        /// The members after FileExtension take implicit values 1 to 3. Inserting a member shifts
        /// them.
        /// </summary>
        FileName,
        FolderName,
        FileSize
    }
}
