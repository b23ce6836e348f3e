// Stand-in declarations of the host's contracts: the COM interfaces and status values that the
// host document application defines for its plug-ins. Shaped by the plug-in classes that
// implement them (COT_SPPlugin, COT_SPPluginV2, CPP_SPPlugin); shared by the plug-in and the
// example host.
using System;
using System.Runtime.InteropServices;

namespace TORVIDEX.SharePointPlugin.SPPlugin
{
    /// <summary>Return values of the plug-in entry points.</summary>
    public static class COT_Status
    {
        public const int S_OK = 0;
        public const int S_FALSE = 1;
    }

    /// <summary>Upload plug-in as the host first knew it.</summary>
    [ComVisible(true)]
    public interface ICOTPlugin
    {
        string Name { get; }
        string Title { get; }
        string Description { get; }
        string Version { get; }
        string Icon { get; }
        bool ShowSettingButton { get; }
        bool ShowCommonSettingButton { get; }
        bool IsExecutable { get; }
        int Connect();
        int Disconnect();
        int SetLanguageID(ushort LanguageID);
        int CreateID(ref Guid newid);
        int DeleteID(Guid id);
        int CopyID(Guid srcid, ref Guid dstid);
        int ShowSetting(Guid id, IntPtr hWindow);
        int ShowCommonSetting(IntPtr hWindow);
        int IsSupportedFileType(string extention, ref bool bEnable);
        int Execute(Guid id, string uploadFileListPath, bool isFileDelete, IntPtr hWindow);
    }

    /// <summary>
    /// Second version: every ICOTPlugin member again (a COM interface does not inherit another's
    /// vtable), plus settings summary, import/export and a link button.
    /// </summary>
    [ComVisible(true)]
    public interface ICOTPlugin2
    {
        string Name { get; }
        string Title { get; }
        string Description { get; }
        string Version { get; }
        string Icon { get; }
        bool ShowSettingButton { get; }
        bool ShowCommonSettingButton { get; }
        bool IsExecutable { get; }
        int Connect();
        int Disconnect();
        int SetLanguageID(ushort LanguageID);
        int CreateID(ref Guid newid);
        int DeleteID(Guid id);
        int CopyID(Guid srcid, ref Guid dstid);
        int ShowSetting(Guid id, IntPtr hWindow);
        int ShowCommonSetting(IntPtr hWindow);
        int IsSupportedFileType(string extention, ref bool bEnable);
        int Execute(Guid id, string uploadFileListPath, bool isFileDelete, IntPtr hWindow);
        bool ShowSettingsSummary { get; }
        bool ShowFileNameSetting { get; }
        bool ShowFileTypeSetting { get; }
        int SettingsSummary(Guid id, ref string Text);
        int Import(string FolderPaht);
        int Export(string FolderPaht);
        int ShowLinkButton(Guid id, ref bool bShow);
        int LinkLabel(Guid id, ref string Text);
        int ClickedLinkButton(Guid id);
    }

    /// <summary>Dialog and account calls of the host.</summary>
    [ComVisible(true)]
    public interface ICPPPlugin
    {
        int ShowFolderSelectDialog(Guid id, IntPtr hWindow, ref string selectedFolderPath);
        int ShowFilePropetyDialog(Guid id, IntPtr hWindow);
        int GetAccountInfo(Guid id, ref string url, ref string user, ref string password, ref string domain);
        int SetAccountInfo(Guid id, string url, string user, string password, string domain);
        int GetSendFolderFullPath(Guid id, ref string selectedFolderPath);
    }
}
