/*
 * Holds the plugin's settings: a list of file-upload settings keyed by GUID, plus log-writing and
 * log-rotation settings. The constructor fills every property with an empty instance, so a new
 * object has no null properties. The two methods look up or replace upload entries by GUID.
 */
using System;
using System.Collections.Generic;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPStandardLib;


namespace TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting
{
    public class ApplicationSetting
    {
        public List<FileUploadSetting> FileUploadSettngList { get; set; }

        public LogWriteSetting LogWriteSetting { get; set; }

        public LogRotateSetting LogLoteteSetting { get; set; }

        public ApplicationSetting()
        {
            FileUploadSettngList = new List<FileUploadSetting>();

            LogWriteSetting = new LogWriteSetting();
            LogLoteteSetting = new LogRotateSetting();
        }

        /// <summary>
        /// Returns the first entry whose GUID matches, or null when none does. Any exception during
        /// the search is logged and also yields null.
        /// </summary>
        public FileUploadSetting FindFileUploadSettng(Guid guid)
        {
            SPWriteLog.Instance.Info("Start");
            FileUploadSetting result = null;
            try
            {
                result = FileUploadSettngList.Find(
                    delegate(FileUploadSetting fileUploadSetting) { return fileUploadSetting.GUID == guid; });
            }
            catch (Exception e)
            {
                result = null;
                SPWriteLog.Instance.Error(e);
            }
            SPWriteLog.Instance.Info("End");
            return result;
        }

        /// <summary>
        /// Replaces every entry with a matching GUID in place. When none matches, nothing is added
        /// to the list.
        /// </summary>
        public void UpdateFileUploadSetting(FileUploadSetting fileUploadSetting)
        {
            for (int i = 0; i < FileUploadSettngList.Count; i++)
            {
                if (FileUploadSettngList[i].GUID == fileUploadSetting.GUID)
                {
                    FileUploadSettngList[i] = fileUploadSetting;
                }
            }
        }

    }
}
