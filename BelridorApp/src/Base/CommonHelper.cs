using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using BelriDor.ViewModels.Misc;
using BelriDor.Views.Dialogs;

namespace BelriDor.Base
{
    /// <summary>
    /// Shared helpers. Storage paths are unix-style: "/" is an account's root, "/a/b" a folder.
    /// </summary>
    public static class CommonHelper
    {
        #region Fields

        private const string RandomChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private static readonly string[] SizeUnits = { "B", "KB", "MB", "GB", "TB" };
        private static bool _hasWpf;

        #endregion

        #region Files and paths

        /// <summary>
        /// %AppData%\BelriDor\ (created when missing): user.db, cache databases, Update.zip.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BelriDor\";
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// "/a/b" gives "/a"; "/a" and "/" give "/".
        /// </summary>
        public static string GetParent(string path)
        {
            var index = path.TrimEnd('/').LastIndexOf('/');
            return index <= 0 ? "/" : path.Substring(0, index);
        }

        public static string PathCombine(string parent, string name)
        {
            return parent.TrimEnd('/') + "/" + name.TrimStart('/');
        }

        /// <summary>
        /// Last segment of a path or URL: "/a/b.txt" gives "b.txt".
        /// </summary>
        public static string GetName(this string path)
        {
            var trimmed = path.TrimEnd('/');
            return trimmed.Substring(trimmed.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Extension with the dot ("a.tar.gz" gives ".gz"), empty without one, null for null.
        /// Unlike Path.GetExtension it accepts any character a storage allows in a name.
        /// </summary>
        public static string GetExtension(this string name)
        {
            if (name == null)
                return null;
            var index = name.LastIndexOf('.');
            return index < 0 || index == name.Length - 1 ? string.Empty : name.Substring(index);
        }

        /// <summary>
        /// "C:\Users\x" gives "/C:/Users/x", the local account's path of that folder.
        /// </summary>
        public static string ConvertWindowsPathToUnixPath(string path)
        {
            return "/" + path.Replace('\\', '/').Trim('/');
        }

        #endregion

        #region Formatting

        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 text; cache entries use it as id.
        /// </summary>
        public static string CalculateMd5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// 1536 gives "1.5 KB".
        /// </summary>
        public static string FormatSize(this long size)
        {
            double value = size;
            var unit = 0;
            while (Math.Abs(value) >= 1024 && unit < SizeUnits.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            return $"{value:0.##} {SizeUnits[unit]}";
        }

        public static string FormatDate(DateTime date)
        {
            return date.ToString("g");
        }

        public static string RandomString(int length)
        {
            var bytes = new byte[length];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }

            return new string(bytes.Select(b => RandomChars[b % RandomChars.Length]).ToArray());
        }

        /// <summary>
        /// Value of key in a query string ("?a=1&amp;b=2"), URL-decoded; null when absent.
        /// </summary>
        public static string GetValueFromQueryString(string query, string key)
        {
            return HttpUtility.ParseQueryString(query)[key];
        }

        #endregion

        #region System

        public static bool IsWindows7()
        {
            var version = Environment.OSVersion.Version;
            return version.Major == 6 && version.Minor == 1;
        }

        public static bool IsLowerThanWindows7()
        {
            return Environment.OSVersion.Version < new Version(6, 1);
        }

        /// <summary>
        /// True when the type derives, directly or not, from the class with that full name.
        /// </summary>
        public static bool HasBaseClass(this Type type, string fullName)
        {
            for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                if (baseType.FullName == fullName)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The assemblies (*.dll) of a folder; native libraries beside them are passed over.
        /// </summary>
        public static IEnumerable<Assembly> LoadAssemblies(string folder, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            foreach (var file in Directory.GetFiles(folder, "*.dll", searchOption))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (BadImageFormatException)
                {
                    // A native library, not an assembly.
                    continue;
                }

                yield return assembly;
            }
        }

        public static Exception GetOriginalException(Exception ex)
        {
            while (ex.InnerException != null)
                ex = ex.InnerException;
            return ex;
        }

        /// <summary>
        /// Calls each handler on its own thread-pool task, so the caller does not wait for them.
        /// </summary>
        public static void CallEventHandlersAsync(object sender, Delegate[] handlers, EventArgs args)
        {
            foreach (var handler in handlers)
                Task.Factory.StartNew(() => handler.DynamicInvoke(sender, args));
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it. Without a WPF application (e.g. tests
        /// under Mono) it runs on the calling thread.
        /// </summary>
        public static void Invoke(Action action)
        {
            if (!HasWpf || !InvokeOnApplicationDispatcher(action))
                action();
        }

        private static bool HasWpf =>
            _hasWpf || (_hasWpf = AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationFramework"));

        /// <summary>
        /// Kept apart from Invoke so WPF types are only loaded when WPF is there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool InvokeOnApplicationDispatcher(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
                return false;
            dispatcher.Invoke(action);
            return true;
        }

        #endregion

        #region UI

        public static void CopyToClipboard(this string text)
        {
            Invoke(() => Clipboard.SetText(text));
        }

        /// <summary>
        /// Nearest ancestor of type T, the element itself included; null when there is none.
        /// </summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            while (child != null && !(child is T))
            {
                child = child is Visual || child is Visual3D
                    ? VisualTreeHelper.GetParent(child)
                    : LogicalTreeHelper.GetParent(child);
            }

            return (T)child;
        }

        /// <summary>
        /// First descendant of type T, depth first; null when there is none.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var result = child as T ?? child.FindVisualChild<T>();
                if (result != null)
                    return result;
            }

            return null;
        }

        public static void ShowErrorMessage(string message)
        {
            ShowMessage(message, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowInfoMessage(string message)
        {
            ShowMessage(message, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static MessageBoxResult ShowMessageAskYesNo(string message)
        {
            return ShowMessage(message, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        /// <summary>
        /// None when the dialog is closed without a button.
        /// </summary>
        public static MessageBoxResult ShowMessageAskYesNoCancel(string message)
        {
            return ShowMessage(message, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }

        /// <summary>
        /// Shows a modal message dialog on the UI thread, from any thread, and returns its result.
        /// </summary>
        private static MessageBoxResult ShowMessage(string message, MessageBoxButton buttons, MessageBoxImage image)
        {
            var viewModel = new MessageBoxDialogViewModel(message, buttons, image);
            Invoke(() => new Dialog(viewModel).ShowDialog());
            return viewModel.Result;
        }

        #endregion
    }
}
