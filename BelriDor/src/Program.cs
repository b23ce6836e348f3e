/*
 * Runs as an update launcher: if an Update.zip sits in the per-user BelriDor data folder, it
 * copies the bin folder beside the executable to ~bin as a backup, deletes bin, extracts the
 * package into the executable folder and deletes the package. If extraction fails, it puts ~bin
 * back as bin. Info and Error append lines to an in-memory buffer that reaches update.log only
 * when WriteUpdateLog runs. An access denial during backup relaunches the launcher elevated and
 * exits. Other backup failures end Main without starting the application; every other path ends by
 * starting BelridorApp.exe from bin.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Ionic.Zip;
using System.Reflection;

namespace BelriDor
{
    class Program
    {
        /// <summary>
        /// Holds formatted log lines in memory until WriteUpdateLog overwrites update.log with the
        /// whole buffer.
        /// </summary>
        static string _log = string.Empty;

        static string DataFolder
        {
            get
            {
                // AppdataPath has no trailing separator, hence the leading backslash; the folder
                // is created on every read if missing, so callers can write into it directly.
                var folder = AppdataPath + @"\BelriDor\";
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
                return folder;
            }
        }

        static string AppdataPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
        }

        static string UpdateLogPath
        {
            get
            {
                return DataFolder + "update.log";
            }
        }

        /// <summary>
        /// Copies every file of the source into the destination and recurses into subfolders when
        /// copySubDirs is true. CopyTo is called with overwrite false, so an existing destination
        /// file throws; Main deletes ~bin first to keep the target empty.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the subdirectories for the specified directory.
            var dir = new DirectoryInfo(sourceDirName);
            var dirs = dir.GetDirectories();

            if (!dir.Exists)
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: " + sourceDirName);

            // If the destination directory doesn't exist, create it. 
            if (!Directory.Exists(destDirName))
                Directory.CreateDirectory(destDirName);

            // Get the files in the directory and copy them to the new location.
            var files = dir.GetFiles();
            foreach (var file in files)
            {
                var tempPath = Path.Combine(destDirName, file.Name);
                file.CopyTo(tempPath, false);
            }

            // If copying subdirectories, copy them and their contents to new location. 
            if (copySubDirs)
            {
                foreach (var subdir in dirs)
                {
                    var tempPath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, tempPath, copySubDirs);
                }
            }
        }

        static void Error(Exception ex, string module = null)
        {
            WriteEntry(GetExceptionTrace(ex) + Environment.NewLine, "ERR", module);
        }

        /// <summary>
        /// Builds the top exception's message and stack trace, then appends each inner exception's
        /// message and stack trace in order, each preceded by a marker line.
        /// </summary>
        static string GetExceptionTrace(Exception e)
        {
            var result = string.Empty;
            result += e.Message;
            result += Environment.NewLine + e.StackTrace;
            while (e.InnerException != null)
            {
                result += Environment.NewLine + @"=======inner exception=======";
                e = e.InnerException;
                result += Environment.NewLine + e.Message;
                result += Environment.NewLine + e.StackTrace;
            }
            return result;
        }

        static void Info(string message, string module = null)
        {
            WriteEntry(message, "INF", module);
        }

        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Clears the previous run's log so update.log describes only this run; any failure
                // here is ignored.
                if (File.Exists(UpdateLogPath))
                    File.Delete(UpdateLogPath);
            }
            catch { }

            var exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var packagePath = DataFolder + @"\Update.zip";

            if (File.Exists(packagePath))
            {
                Info("Start update");
                Info("Create backup");
                try
                {
                    if (Directory.Exists(exePath + @"\~bin"))
                        Directory.Delete(exePath + @"\~bin", true);
                    // The backup must be complete before bin is deleted below, since ~bin is the
                    // only copy used for reverting.
                    DirectoryCopy(exePath + @"\bin", exePath + @"\~bin", true);
                }
                catch (UnauthorizedAccessException)
                {
                    // Restarts this launcher with the runas verb, which asks Windows for
                    // elevation. The package is left in place so the elevated instance repeats the
                    // update, and this instance exits without writing its log.
                    var info = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BelriDor.exe"), string.Empty);
                    info.UseShellExecute = true;
                    info.Verb = @"runas";
                    Process.Start(info);
                    Environment.Exit(0);
                    return;
                }
                catch (Exception ex)
                {
                    Error(ex, "Creating backup");
                    WriteUpdateLog();
                    // Shutdown is only attempted when a WPF Application object exists; either way
                    // Main returns without starting the application.
                    if (Application.Current != null)
                        Application.Current.Shutdown(0);
                    return;
                }

                // The backup is removed only once the update is in place; a revert that fails
                // leaves it beside the broken bin folder.
                var isUpdated = false;
                try
                {
                    // Removing bin first keeps files that the new package lacks from lingering.
                    // Extracted paths are relative to the executable folder, so files meant for
                    // bin must sit under bin in the archive.
                    Directory.Delete(exePath + @"\bin", true);

                    Info("Extracting update...");
                    using (ZipFile z = ZipFile.Read(packagePath))
                    {
                        z.ExtractAll(exePath, ExtractExistingFileAction.OverwriteSilently);
                    }
                    Info("Remove update.zip");
                    File.Delete(packagePath);
                    Info("Finish update");
                    isUpdated = true;
                }
                catch (Exception ex)
                {
                    Error(ex);
                    MessageBox.Show("Copying update files failed! \nBackup will be reverted now!", "Update failed");
                    if (Directory.Exists(exePath + @"\bin"))
                        Directory.Delete(exePath + @"\bin", true);
                    // Restores the backup by moving it, which needs bin gone first. The package is
                    // deleted so the next start does not retry it.
                    Directory.Move(exePath + @"\~bin", exePath + @"\bin");
                    if (File.Exists(packagePath))
                        File.Delete(packagePath);
                }
                finally
                {
                    // The backup is deleted only after a successful update, and the log is written
                    // on success and failure alike.
                    if (isUpdated && Directory.Exists(exePath + @"\~bin"))
                    {
                        Info("Remove backup folder");
                        Directory.Delete(exePath + @"\~bin", true);
                    }
                    WriteUpdateLog();
                }
            }

            Process.Start(exePath + @"\bin\BelridorApp.exe");
        }

        private static void WriteEntry(string message, string type, string module)
        {
            // Timestamps are UTC. For example, Error(ex, "Creating backup") yields "dd.MM.yyyy
            // HH:mm:ss ||ERR|| Creating backup, <trace>".
            if (string.IsNullOrEmpty(module))
                WriteLine("{0} ||{1}|| {2}", DateTime.UtcNow.ToString("dd.MM.yyyy HH:mm:ss"), type, message);
            else
                WriteLine("{0} ||{1}|| {2}, {3}", DateTime.UtcNow.ToString("dd.MM.yyyy HH:mm:ss"), type, module, message);
        }
        private static void WriteLine(string format, params string[] args)
        {
            try
            {
                // Messages are passed as format arguments, so braces inside them are safe; if
                // formatting throws, the line is silently dropped.
                _log += (string.Format(format, args) + Environment.NewLine);
            }
            catch { }
        }

        private static void WriteUpdateLog()
        {
            try
            {
                File.WriteAllText(UpdateLogPath, _log);
            }
            catch { }
        }
    }
}
