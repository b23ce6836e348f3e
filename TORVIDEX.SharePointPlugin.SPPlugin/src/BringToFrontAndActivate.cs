/*
 * Brings a plugin form to the front by briefly attaching the calling thread's input to the thread
 * that owns another window. SetWindowHandle records a window and its thread in static fields.
 * Execute then uses that thread, or the thread of the current foreground window when none is
 * recorded. No shown code clears the recorded state once it is set.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin
{
    class BringToFrontAndActivate
    {
        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(int idAttach, int idAttachTo, bool fAttach);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();

        /// <summary>
        /// Holds the thread id that GetWindowThreadProcessId returns, not a process id; it is -1
        /// until SetWindowHandle runs.
        /// </summary>
        private static int WindowThreadProcessId = -1;
        private static IntPtr WindowHandle = IntPtr.Zero;
        /// <summary>
        /// Set to true by the first SetWindowHandle call; after that, both Execute and
        /// SetPluginClientWindowHandle use the recorded window.
        /// </summary>
        private static bool IsProcessIdExist = false;

        private static void SetProcessID(int wnd_pid)
        {
            SPWriteLog.Instance.Debug("Start");
            WindowThreadProcessId = wnd_pid;
            IsProcessIdExist = true;
            SPWriteLog.Instance.Debug("End");
        }

        // SPPluginIIClient のウィンドウハンドルから ProcessID を取得
        public static void SetWindowHandle(IntPtr hwnd)
        {
            SPWriteLog.Instance.Debug("Start");
            // Passing IntPtr.Zero as the second argument skips the process-id output, so only the
            // returned thread id is kept.
            SetProcessID(GetWindowThreadProcessId(hwnd, IntPtr.Zero));
            WindowHandle = hwnd;
            SPWriteLog.Instance.Debug("End");
        }

        // SPPluginIIClient をフォアグラウンドに表示
        public static void SetPluginClientWindowHandle()
        {
            SPWriteLog.Instance.Debug("Start");
            if(IsProcessIdExist == true)
            {
                SetForegroundWindow(WindowHandle);
            }
            SPWriteLog.Instance.Debug("End");
        }

        public static void Execute(Form form)
        {
            SPWriteLog.Instance.Debug("Start");
            int	windowThreadId	= 0;
            // SPPluginIIClient からのコマンドの場合は WindowHandle を使用する。
            // CapKey からのコマンドの場合は FrontWindow を使用する。
            if(IsProcessIdExist == true)
            {
                windowThreadId = WindowThreadProcessId;
            }
            else
            {
                // With no recorded window, focus is taken over from whichever window is currently
                // in front.
                windowThreadId = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
            }
            int	tid = GetCurrentThreadId();

            // Sharing input state with the target thread lets form.Activate take focus; the
            // attachment is undone right after Activate so the threads do not stay linked.
            AttachThreadInput(tid, windowThreadId, true);

            form.Activate();

            AttachThreadInput(tid, windowThreadId, false);
            SPWriteLog.Instance.Debug("End");
        }
    }
}
