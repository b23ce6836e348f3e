/*
 * Drives the plug-in's command layer through ControlCommandProcess.Execute. Execute reports
 * success as a bool and leaves its output or error code in the static ResultParam, which is read
 * right after each call. One test walks a setting entry through create, account set, copy, read
 * and delete. The other checks that SPControlException gives plug-in codes their own messages and
 * passes library codes on to SPAccessLibException.
 */
using System;
using System.Linq;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPPlugin.Command;
using TORVIDEX.SharePointPlugin.SPPlugin.PluginException;
using Xunit;

namespace Enterprise.Tests.SharePoint
{
    /// <summary>
    /// Runs in the shared collection so that no other plug-in test replaces ResultParam between an
    /// Execute and its read.
    /// </summary>
    [Collection(PluginJobsTests.SharedState)]
    public class PluginCommandTests
    {
        public PluginCommandTests()
        {
            // Settings live under CommonApplicationData; every test works on GUIDs it creates.
            ControlApplicationSetting.LoadAppSettings();
        }

        [Fact]
        public void SettingEntryIsCreatedCopiedWithItsAccountAndDeleted()
        {
            Assert.True(ControlCommandProcess.Execute(CommandType.CreateGuid, new RequestParam()));
            // The new entry's GUID is read from ResultParam; it must be read before the next
            // Execute overwrites it.
            Guid created = ControlCommandProcess.ResultParam.GUID;
            var account = new LoginAccountInformation("http://127.0.0.1/site/", "alice", "secret", "dom",
                LoginAccountInformation.AuthenticationMethod.NON);
            Assert.True(ControlCommandProcess.Execute(CommandType.SetAccountInfo, new RequestParam(created, account)));

            Assert.True(ControlCommandProcess.Execute(CommandType.CopyGuid, new RequestParam(created)));
            Guid copy = ControlCommandProcess.ResultParam.GUID;
            Assert.NotEqual(created, copy);
            Assert.True(ControlCommandProcess.Execute(CommandType.GetAccountInfo, new RequestParam(copy)));
            LoginAccountInformation copied = ControlCommandProcess.ResultParam.AccountInfo;
            // The URL is stored without its trailing slash; the password survives the copy.
            Assert.Equal(new[] { "http://127.0.0.1/site", "alice", "secret" }, new[] { copied.SiteUrl, copied.UserName, copied.Password });

            Assert.True(ControlCommandProcess.Execute(CommandType.DeleteGuid, new RequestParam(copy)));
            Assert.False(ControlCommandProcess.Execute(CommandType.DeleteGuid, new RequestParam(copy)));
            // Deleting an entry that is already gone returns false and leaves 8195 as the error
            // code.
            Assert.Equal(8195, ControlCommandProcess.ResultParam.ErrorCode);
            Assert.True(ControlCommandProcess.Execute(CommandType.DeleteGuid, new RequestParam(created)));
        }

        [Fact]
        public void ErrorMessageCoversPluginCodesAndFallsBackToTheLibrary()
        {
            string unknown = SPAccessLibException.ToErrorMessage(SPAccessLibException.SPAC_ERROR_UNKNOWN);
            // Every EnumSpException value, plus the listed numbers, must map to a message that
            // differs from the library's unknown-error text.
            var pluginCodes = Enum.GetValues(typeof(EnumSpException)).Cast<int>()
                .Concat(new[] { 8193, 8197, 8199, 8202, 8203, 8205, 8206, 8207 });
            foreach (int code in pluginCodes)
            {
                Assert.NotEqual(unknown, SPControlException.ToErrorMessage(code));
            }
            Assert.Equal(SPAccessLibException.ToErrorMessage(SPAccessLibException.WSS3_WEB_ERROR_UNAUTHORIZED),
                SPControlException.ToErrorMessage(SPAccessLibException.WSS3_WEB_ERROR_UNAUTHORIZED));
            // 8196 is in neither list, so it falls through to the library's unknown-error text.
            Assert.Equal(unknown, SPControlException.ToErrorMessage(8196));
        }
    }
}
