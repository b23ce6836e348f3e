using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelriDor.Base;
using BelriDor.Base.Apps;
using BelriDor.Models;

namespace LocalApp
{
    /// <summary>
    /// An app that runs a program of this computer on a local copy of the files: the host storage
    /// is the local account, and files of other accounts are worked on in a folder under
    /// %TEMP%\BelriDor, then copied back when the program changed them.
    /// </summary>
    public abstract class App : AppBase
    {
        #region Properties

        public override AccountBase HostStorage => AccountsManager.Instance.LocalAccount;

        #endregion

        #region Public Methods

        public override FileEntryBase CreateFile(string name)
        {
            var path = Path.Combine(WorkFolder.ID, name);
            File.Create(path).Dispose();
            return HostStorage.ConnectionManager.GetItemByPath(CommonHelper.PathCombine(WorkFolder.FullName, name), false);
        }

        #endregion

        #region Methods

        protected override FileEntryBase CreateWorkFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "BelriDor", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return HostStorage.ConnectionManager.GetItemByPath(CommonHelper.ConvertWindowsPathToUnixPath(path), true);
        }

        /// <summary>
        /// Starts the program on each file; once every program has ended, changed files go back
        /// to the source folder.
        /// </summary>
        protected override void OpenFiles(List<FileEntryBase> files)
        {
            var written = files.ToDictionary(f => f.ID, f => File.GetLastWriteTimeUtc(f.ID));
            var processes = files.Select(f => Start(f.ID)).Where(p => p != null).ToList();

            Task.Factory.StartNew(() =>
            {
                foreach (var process in processes)
                {
                    process.WaitForExit();
                    process.Dispose();
                }

                var changed = written.Any(w => File.GetLastWriteTimeUtc(w.Key) != w.Value);
                if (changed && WorkFolder != SourceFolder)
                {
                    SaveToSourceFolder(0);
                }
            });
        }

        /// <summary>
        /// The program's process, or null when no new process was started for it.
        /// </summary>
        protected abstract Process Start(string path);

        #endregion
    }
}
