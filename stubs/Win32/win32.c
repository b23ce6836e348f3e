/*
 * Stand-in for the five Win32 calls (user32: GetWindowThreadProcessId, GetForegroundWindow,
 * AttachThreadInput, SetForegroundWindow; kernel32: GetCurrentThreadId) that the plug-in's
 * BringToFrontAndActivate makes. It is NOT Windows: this machine has no Win32 window manager, so
 * there is no foreground window, no window belongs to a thread, and attaching input queues or
 * bringing a window forward has nothing to do. Mono maps user32.dll and kernel32.dll to this
 * library through SPPlugin.dll.config beside the plug-in.
 */
#include <stdint.h>
#include <sys/syscall.h>
#include <unistd.h>

/* No window is ever foreground here. */
void *GetForegroundWindow(void) { return 0; }

/* Like Win32 for a window it does not know: thread id 0, process id left untouched. */
int32_t GetWindowThreadProcessId(void *hWnd, uint32_t *processId) { (void)hWnd; (void)processId; return 0; }

/* Input queues are not shared between threads here: nothing to attach, reported as done. */
int32_t AttachThreadInput(int32_t idAttach, int32_t idAttachTo, int32_t fAttach) { (void)idAttach; (void)idAttachTo; (void)fAttach; return 1; }

/* Nothing to bring forward: reported as not done, as Win32 does when it refuses. */
int32_t SetForegroundWindow(void *hWnd) { (void)hWnd; return 0; }

/* The calling thread's kernel id. */
int32_t GetCurrentThreadId(void) { return (int32_t)syscall(SYS_gettid); }
