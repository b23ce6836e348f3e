/*
 * Gives each host entry point its own exception type with a fixed failure code, so a caller
 * writes, for example, new COT_ConnectException() and the host sees 0x80040203 without any code
 * being passed around. The base class does all the work: the subclasses only pick a number and add
 * no message, so Message is the framework's default text. The COT_ entry points use 0x80040201 to
 * 0x8004020D, and the CPP_ ones use 0x80040211 to 0x80040215.
 */
using System;

namespace TORVIDEX.SharePointPlugin.SPPlugin.PluginException
{
    /// <summary>
    /// Failure of a host entry point. Result is the HRESULT the host receives: it is also the
    /// exception's HResult, which COM interop returns when the exception leaves the plug-in.
    /// </summary>
    public abstract class PluginHostException : Exception
    {
        protected PluginHostException(uint result)
        {
            // Every code here has the top bit set, so it is above int.MaxValue. The unchecked cast
            // keeps the bits instead of throwing OverflowException, even in a checked build; for
            // example, 0x80040201 becomes -2147220991.
            this.HResult = unchecked((int)result);
        }

        /// <summary>
        /// This is the signed view of the same code, so comparing it with a uint literal such as
        /// 0x80040203 needs the same unchecked cast.
        /// </summary>
        public int Result { get { return this.HResult; } }
    }

    // FACILITY_ITF failure codes, one per entry point.
    public class COT_GuidNotFoundException : PluginHostException { public COT_GuidNotFoundException() : base(0x80040201) { } }
    public class COT_Win32Exception : PluginHostException { public COT_Win32Exception() : base(0x80040202) { } }
    public class COT_ConnectException : PluginHostException { public COT_ConnectException() : base(0x80040203) { } }
    public class COT_DisconnectException : PluginHostException { public COT_DisconnectException() : base(0x80040204) { } }
    public class COT_SetLanguageIDException : PluginHostException { public COT_SetLanguageIDException() : base(0x80040205) { } }
    public class COT_CreateGIIDException : PluginHostException { public COT_CreateGIIDException() : base(0x80040206) { } }
    public class COT_DeleteGUIDException : PluginHostException { public COT_DeleteGUIDException() : base(0x80040207) { } }
    public class COT_CopyGUIDException : PluginHostException { public COT_CopyGUIDException() : base(0x80040208) { } }
    public class COT_ShowSettingException : PluginHostException { public COT_ShowSettingException() : base(0x80040209) { } }
    public class COT_ExecuteException : PluginHostException { public COT_ExecuteException() : base(0x8004020A) { } }
    public class COT_SettingSummaryException : PluginHostException { public COT_SettingSummaryException() : base(0x8004020B) { } }
    public class COT_ImportException : PluginHostException { public COT_ImportException() : base(0x8004020C) { } }
    public class COT_ExportException : PluginHostException { public COT_ExportException() : base(0x8004020D) { } }
    public class CPP_ShowFolderSelectException : PluginHostException { public CPP_ShowFolderSelectException() : base(0x80040211) { } }
    public class CPP_ShowFilePropetyException : PluginHostException { public CPP_ShowFilePropetyException() : base(0x80040212) { } }
    public class CPP_GetAccountInfoException : PluginHostException { public CPP_GetAccountInfoException() : base(0x80040213) { } }
    public class CPP_SetAccountInfoException : PluginHostException { public CPP_SetAccountInfoException() : base(0x80040214) { } }
    public class CPP_GetSendFolderFullPathException : PluginHostException { public CPP_GetSendFolderFullPathException() : base(0x80040215) { } }
}
