/*
 * Exposes the version-2 COM plugin interface by wrapping a version-1 plugin object and passing
 * most members to it unchanged. On top of that, it returns a summary text for one upload setting
 * id and imports or exports the settings file through a folder. It also answers the link-button
 * queries with fixed results. Failures in these added methods are rethrown as plugin-specific
 * exceptions instead of being returned as status codes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;

namespace TORVIDEX.SharePointPlugin.SPPlugin
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true), ProgId("SPPlugin.COT_SPPlugin"),
    Guid("098E3A06-0794-41A9-BC78-86B227FBEEE7")]
    public class COT_SPPluginV2 : ICOTPlugin2
    {
        /// <summary>
        /// There is one wrapped object per wrapper instance, and every forwarded call, including
        /// Connect and Disconnect, goes to this same object.
        /// </summary>
        protected COT_SPPlugin SPPluginV1 = new COT_SPPlugin();

        public string Name
        {
            get { return SPPluginV1.Name; }
        }

        public string Title
        {
            get { return SPPluginV1.Title; }
        }

        public string Description
        {
            get { return SPPluginV1.Description; }
        }

        public string Version
        {
            get { return SPPluginV1.Version; }
        }

        public string Icon
        {
            get { return SPPluginV1.Icon; }
        }

        public bool ShowSettingButton
        {
            get { return SPPluginV1.ShowSettingButton; }
        }

        public bool ShowCommonSettingButton
        {
            get { return SPPluginV1.ShowCommonSettingButton; }
        }

        public bool IsExecutable
        {
            get { return SPPluginV1.IsExecutable; }
        }

        /// <summary>
        /// This flag and the next two are fixed at true and do not consult the wrapped object.
        /// </summary>
        public bool ShowSettingsSummary
        {
            get { return true; }
        }

        public bool ShowFileNameSetting
        {
            get { return true; }
        }

        public bool ShowFileTypeSetting
        {
            get { return true; }
        }

        public int Connect()
        {
            return SPPluginV1.Connect();
        }

        public int Disconnect()
        {
            return SPPluginV1.Disconnect();
        }

        public int SetLanguageID(System.UInt16 LanguageID)
        {
            return SPPluginV1.SetLanguageID(LanguageID);
        }

        public int CreateID(ref Guid newid)
        {
            return SPPluginV1.CreateID(ref newid);
        }

        public int DeleteID(Guid id)
        {
            return SPPluginV1.DeleteID(id);
        }

        public int CopyID(Guid srcid, ref Guid dstid)
        {
            return SPPluginV1.CopyID(srcid, ref dstid);
        }

        public int ShowSetting(Guid id, IntPtr hWindow)
        {
            return SPPluginV1.ShowSetting(id, hWindow);
        }

        public int ShowCommonSetting(IntPtr hWindow)
        {
            return SPPluginV1.ShowCommonSetting(hWindow);
        }

        public int IsSupportedFileType(String extention, ref bool bEnable)
        {
            return SPPluginV1.IsSupportedFileType(extention, ref bEnable);
        }

        public int Execute(Guid id, string uploadFileListPath, bool isFileDelete, IntPtr hWindow)
        {
            return SPPluginV1.Execute(id, uploadFileListPath, isFileDelete, hWindow);
        }

        public int SettingsSummary(Guid id, ref String Text)
        {
            // ret is never changed, so a normal return is always S_OK; every failure leaves
            // through an exception.
            int ret = COT_Status.S_OK;
            SPWriteLog.Instance.Info("Start");

            // Reads the stored upload setting for id and formats it. Any failure becomes
            // COT_SettingSummaryException, the original exception is not carried along, and Text
            // keeps the value it came in with.
            try
            {
                FileUploadSetting fileUploadSetting = ControlApplicationSetting.GetFileUploadSetting(id);

                SPPluginSettingSummary ds = new SPPluginSettingSummary();
                Text = ds.Get(fileUploadSetting);
            }
            catch (Exception exp)
            {
                throw new COT_SettingSummaryException();
            }
            finally
            {
                SPWriteLog.Instance.Info("End");
            }
            return ret;
        }

        public int Import(String FolderPaht)
        {
            int ret = COT_Status.S_OK;
            SPWriteLog.Instance.Info("Start");
            try
            {
                // The file in FolderPaht must have the same name as the live settings file. It
                // overwrites the live file (third argument true), and the settings are then
                // reloaded so the in-memory values match the copied file.
                File.Copy(Path.Combine(FolderPaht, ControlApplicationSetting.FileNameWithExtension),
                          ControlApplicationSetting.FileFullPath, true);

                ControlApplicationSetting.LoadAppSettings();
            }
            catch (Exception exp)
            {
                throw new COT_ImportException();
            }
            finally
            {
                SPWriteLog.Instance.Info("End");
            }
            return ret;
        }

        public int Export(String FolderPaht)
        {
            int ret = COT_Status.S_OK;
            SPWriteLog.Instance.Info("Start");
            try
            {
                // The in-memory settings are written to the live file first so the exported copy
                // includes them.
                ControlApplicationSetting.SaveAppSetting();

                string destXmlFilePath = Path.Combine(FolderPaht, ControlApplicationSetting.FileNameWithExtension);
                // The two-argument File.Copy does not overwrite, so a settings file of that name
                // already in the folder raises an IOException, which is reported as
                // COT_ExportException.
                File.Copy(ControlApplicationSetting.FileFullPath, destXmlFilePath);
            }
            catch (Exception exp)
            {
                throw new COT_ExportException();
            }
            finally
            {
                SPWriteLog.Instance.Info("End");
            }
            return ret;
        }

        public int ShowLinkButton(Guid id, ref bool bShow)
        {
            int ret = COT_Status.S_OK;
            SPWriteLog.Instance.Info("Start");

            // The link button is never shown, whatever id is passed.
            bShow = false;

            SPWriteLog.Instance.Info("End");
            return ret;
        }

        public int LinkLabel(Guid id, ref String Text)
        {
            int ret = COT_Status.S_OK;
            SPWriteLog.Instance.Info("Start");

            // Text is left as the caller passed it; no label is set.
            SPWriteLog.Instance.Info("End");
            return ret;
        }

        public int ClickedLinkButton(Guid id)
        {
            int ret = COT_Status.S_OK;
            SPWriteLog.Instance.Info("Start");

            // A click does nothing besides logging.
            SPWriteLog.Instance.Info("End");
            return ret;
        }

    }
}
