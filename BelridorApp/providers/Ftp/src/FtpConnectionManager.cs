using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using BelriDor.Base;
using BelriDor.Models;

namespace BelriDor.Ftp
{
    /// <summary>
    /// Folders listed by LIST in the unix "ls -l" form. FTP reports no quota, so RefreshQuota is
    /// not supported; search walks the folders (the base's SearchRecursively).
    /// </summary>
    public sealed class FtpConnectionManager : ConnectionManagerBase
    {
        #region Fields

        // "drwxr-xr-x 2 owner group 4096 Dec 14 12:00 name"; older entries show the year instead of
        // the time. Links ("l") are left out.
        private static readonly Regex ListLine =
            new Regex(@"^([\-d])\S+\s+\d+\s+\S+\s+\S+\s+(\d+)\s+(\w{3})\s+(\d{1,2})\s+(\d{4}|\d{1,2}:\d{2})\s(.+)$");

        #endregion

        #region Constructors

        public FtpConnectionManager(FtpAccount account)
            : base(account)
        {
        }

        #endregion

        #region Properties

        private FtpApi Api => (FtpApi)Account.Api;

        #endregion

        #region Public Methods

        /// <summary>
        /// Asks the server by listing the parent folder; null when the item or the folder is not there.
        /// </summary>
        public override FileEntryBase GetItemByPath(string path, bool isDirectory = true)
        {
            if (path == "/")
                return Api.GetRootFolder();

            try
            {
                return List(CommonHelper.GetParent(path)).FirstOrDefault(e => e.Name == path.GetName() && e.IsDirectory == isDirectory);
            }
            catch (WebException ex) when ((ex.Response as FtpWebResponse)?.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
            {
                return null;
            }
        }

        /// <summary>
        /// The item's ftp:// address, without the credentials.
        /// </summary>
        public override string GetShareLink(FileEntryBase item)
        {
            return Api.GetUri(item.ID).AbsoluteUri;
        }

        #endregion

        #region Storage operations

        protected override List<FileEntryBase> LoadFolderContent(FileEntryBase folder)
        {
            return List(folder.ID);
        }

        protected override FileEntryBase CreateDirectoryOnStorage(string name, FileEntryBase parent)
        {
            var path = CommonHelper.PathCombine(parent.ID, name);
            Api.Execute(path, WebRequestMethods.Ftp.MakeDirectory);
            return Api.CreateEntry(path, true, 0, DateTime.Now);
        }

        /// <summary>
        /// FTP removes only empty folders, so a folder's content goes first.
        /// </summary>
        protected override void RemoveFromStorage(FileEntryBase item)
        {
            if (item.IsDirectory)
            {
                foreach (var child in List(item.ID))
                    RemoveFromStorage(child);
                Api.Execute(item.ID, WebRequestMethods.Ftp.RemoveDirectory);
            }
            else
            {
                Api.Execute(item.ID, WebRequestMethods.Ftp.DeleteFile);
            }
        }

        protected override void RenameOnStorage(FileEntryBase item, string newName)
        {
            var newPath = CommonHelper.PathCombine(CommonHelper.GetParent(item.ID), newName);
            Api.Rename(item.ID, newPath);
            item.ID = newPath;
        }

        #endregion

        #region Methods

        private List<FileEntryBase> List(string path)
        {
            var entries = new List<FileEntryBase>();
            var lines = Api.ReadText(path, WebRequestMethods.Ftp.ListDirectoryDetails).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var match in lines.Select(l => ListLine.Match(l)).Where(m => m.Success))
            {
                var name = match.Groups[6].Value;
                if (name == "." || name == "..")
                    continue;
                entries.Add(Api.CreateEntry(CommonHelper.PathCombine(path, name), match.Groups[1].Value == "d",
                    long.Parse(match.Groups[2].Value), ParseTime(match.Groups[3].Value, match.Groups[4].Value, match.Groups[5].Value)));
            }

            return entries;
        }

        /// <summary>
        /// A time without a year is within the last twelve months.
        /// </summary>
        private static DateTime ParseTime(string month, string day, string yearOrTime)
        {
            var hasYear = !yearOrTime.Contains(":");
            var time = DateTime.ParseExact($"{month} {day} {yearOrTime}", hasYear ? "MMM d yyyy" : "MMM d H:mm", CultureInfo.InvariantCulture);
            return !hasYear && time > DateTime.Now.AddDays(1) ? time.AddYears(-1) : time;
        }

        #endregion
    }
}
