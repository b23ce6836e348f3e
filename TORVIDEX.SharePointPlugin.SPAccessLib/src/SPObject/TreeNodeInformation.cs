using System;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject
{  
    /// <summary>
    /// TreeNodeInformation
    /// </summary>
    public class TreeNodeInformation
    {
        #region Properties

        /// <summary>
        /// Folder ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Folder Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Folder Level
        /// </summary>
        public int Level { get; set; }
        
        /// <summary>
        /// URL
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        /// Full path of DocLib
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// whether the nodes (folder) below this node (folder)
        /// </summary>
        public bool IsExistSubFolder { get; set; }

        /// <summary>
        /// tree node is disabled
        /// </summary>
        public bool IsDisabled { get; set; }

        #endregion
        
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public TreeNodeInformation() 
        {
            SPWriteLog.Instance.Debug("Start");

            this.ID = string.Empty;
            this.Name = string.Empty;
            // Level -1 means no level; ToString prints Level only when it is 0 or more.
            this.Level = -1;
            this.FullPath = string.Empty;
            this.URL = string.Empty;
            this.IsExistSubFolder = false;
            this.IsDisabled = false;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="level">Level</param>
        /// <param name="fullPath">Full path of DocLib</param>
        /// <param name="hasSubfolder">whether the nodes (folder) below this node (folder)</param>
        /// <param name="isDisabled">tree node is disabled</param>
        public TreeNodeInformation(string name, int level, string fullPath, bool hasSubfolder, bool isDisabled)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("level:" + level.ToString());
            SPWriteLog.Instance.Trace("fullPath:" + (fullPath != null ? fullPath : "null"));
            SPWriteLog.Instance.Trace("hasSubfolder:" + hasSubfolder.ToString());
            SPWriteLog.Instance.Trace("isDisabled:" + isDisabled.ToString());

            // This overload never sets URL, so URL stays null rather than empty; ToString leaves
            // it out.
            this.ID = string.Empty;
            this.Name = name;
            this.Level = level;
            this.FullPath = fullPath;
            this.IsExistSubFolder = hasSubfolder;
            this.IsDisabled = isDisabled;
            
            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="name">Name</param>
        /// <param name="level">Level</param>
        /// <param name="url">URL</param>
        /// <param name="fullPath">Full path of DocLib</param>
        /// <param name="hasSubfolder">whether the nodes (folder) below this node (folder)</param>
        /// <param name="isDisabled">tree node is disabled</param>
        public TreeNodeInformation(string id, string name, int level, string url, string fullPath, bool hasSubfolder, bool isDisabled)
        {
            SPWriteLog.Instance.Debug("Start");
            SPWriteLog.Instance.Trace("level:" + level.ToString());
            SPWriteLog.Instance.Trace("url:" + (url != null ? url : "null"));
            SPWriteLog.Instance.Trace("full_path:" + (fullPath != null ? fullPath : "null"));
            SPWriteLog.Instance.Trace("b_subfolder:" + hasSubfolder.ToString());
            SPWriteLog.Instance.Trace("b_disabled:" + isDisabled.ToString());
            
            this.ID = id;
            this.Name = name;
            this.Level = level;
            this.FullPath = fullPath;
            this.IsExistSubFolder = hasSubfolder;
            this.IsDisabled = isDisabled;
            this.URL = url;
            
            SPWriteLog.Instance.Debug("End");
        }

        #endregion

        #region Method

        /// <summary>
        /// get site URL from node full path property
        /// </summary>
        /// <returns>site URL</returns>
        public string GetSiteURL()
        {
            // FullPath is read as "site\library\folder...", and the site is the text before the
            // first backslash. Example: "site\Docs\A" gives "site". With no backslash (-1), or a
            // backslash at index 0, the result is empty. FullPath must not be null.
            string siteURL = string.Empty;

            // get site URL from node full path property
            int fPos = FullPath.IndexOf("\\");
            if (0 < fPos)
            {
                siteURL = FullPath.Substring(0, fPos);
            }

            return siteURL;
        }

        /// <summary>
        /// get document library name from node full path property
        /// </summary>
        /// <returns>document library name</returns>
        public string GetDocLibName()
        {
            SPWriteLog.Instance.Debug("Start");

            // get document library name from node full path property
            string name = FullPath;
            // filePos is the index just past the first backslash. With no backslash, IndexOf gives
            // -1 + 1 = 0, so the else branch keeps the whole string.
            string strTarSpr = "\\";
            int filePos = name.IndexOf(strTarSpr) + strTarSpr.Length;
            int len = 0;
            if (0 < filePos)
            {
                len = name.Length - filePos;
            }
            else
            {
                len = name.Length;
            }
            // Example: in "site\Docs\A" the first backslash is at 4, so filePos is 5 and the rest
            // is "Docs\A".
            name = name.Substring(filePos, len);

            string ret = string.Empty;
            // The library name runs up to the next backslash. "Docs\A" gives "Docs", "Docs" gives
            // "Docs", and a path with no backslash at all returns itself.
            filePos = name.IndexOf("\\");
            // A backslash at index 0 of the rest is not treated as a separator, so the whole rest
            // is returned.
            if (0 < filePos)
            {
                ret = name.Substring(0, filePos);
            }
            else
            {
                ret = name;
            }

            SPWriteLog.Instance.Trace("ret:" + (ret != null ? ret : "null"));
            SPWriteLog.Instance.Debug("End");
            return ret;
        }
        
        #endregion

        #region Override Method

        /// <summary>
        /// to string method
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            string str = !string.IsNullOrEmpty(this.ID) ? "ID:" + this.ID.ToString() : string.Empty;
            string addStr = !string.IsNullOrEmpty(this.Name) ? "Name:" + this.Name.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            // Level is printed only when it is 0 or more, so the -1 "no level" value is left out.
            addStr = 0 <= this.Level ? "Level:" + this.Level.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            addStr = !string.IsNullOrEmpty(this.URL) ? "URL:" + this.URL.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            addStr = !string.IsNullOrEmpty(this.FullPath) ? "FullPath:" + this.FullPath.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            // The two flags are added only after some earlier part is non-empty. A node with empty
            // text fields and Level -1 prints "{  }" whatever its flags are.
            addStr = !string.IsNullOrEmpty(str) ? "IsExistSubFolder:" + this.IsExistSubFolder.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            addStr = !string.IsNullOrEmpty(str) ? "IsDisabled:" + this.IsDisabled.ToString() : string.Empty;
            str = str + ((str != string.Empty && addStr != string.Empty) ? " / " + addStr : addStr);
            return "{ " + str + " }";
        }
        
        #endregion
    }
}
