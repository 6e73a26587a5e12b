using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TeltaTec.Helpers
{
    /// <summary>
    /// Puts its captions on the buttons of the message boxes that this thread shows, through a
    /// Win32 window hook, from Register until Unregister. Elsewhere than on Windows it does nothing.
    /// </summary>
    public static class MessageBoxManager
    {
        /// <summary>
        /// Captions are read each time a message box initialises, so changing one affects later
        /// boxes only. An ampersand marks the access key, and a null caption leaves that button's
        /// text unchanged.
        /// </summary>
        public static string OK = "&OK";
        public static string Cancel = "&Cancel";
        public static string Abort = "&Abort";
        public static string Retry = "&Retry";
        public static string Ignore = "&Ignore";
        public static string Yes = "&Yes";
        public static string No = "&No";

        delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        struct CWPRETSTRUCT
        {
            public IntPtr lResult;
            public IntPtr lParam;
            public IntPtr wParam;
            public uint message;
            public IntPtr hwnd;
        }

        const int WH_CALLWNDPROCRET = 12;
        const int WM_INITDIALOG = 0x0110;
        const int IDCANCEL = 2;

        /// <summary>
        /// Held in a static field so the delegate given to SetWindowsHookEx is not collected while
        /// the native hook can still call it.
        /// </summary>
        static readonly HookProc Hook = OnHook;
        /// <summary>
        /// One hook handle per thread, so Register and Unregister act only on the calling thread's
        /// hook.
        /// </summary>
        [ThreadStatic] static IntPtr hook;

        public static void Register()
        {
            // A second Register on the same thread does nothing, so the hook is never installed
            // twice.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || hook != IntPtr.Zero)
                return;
            hook = SetWindowsHookEx(WH_CALLWNDPROCRET, Hook, IntPtr.Zero, GetCurrentThreadId());
        }

        public static void Unregister()
        {
            if (hook == IntPtr.Zero)
                return;
            UnhookWindowsHookEx(hook);
            // Cleared so a later Register on this thread installs the hook again.
            hook = IntPtr.Zero;
        }

        static IntPtr OnHook(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                // For WH_CALLWNDPROCRET, lParam points to a CWPRETSTRUCT. The struct's field order
                // must match the native layout.
                var msg = (CWPRETSTRUCT)Marshal.PtrToStructure(lParam, typeof(CWPRETSTRUCT));
                // Ten characters fit "#32770" and its terminator. Longer class names are cut short
                // and so never compare equal.
                var className = new StringBuilder(10);
                if (msg.message == WM_INITDIALOG && GetClassName(msg.hwnd, className, className.Capacity) > 0 &&
                    className.ToString() == "#32770")
                {
                    // Button ids IDOK=1 .. IDNO=7; a box with one OK button gives it the id IDCANCEL.
                    string[] captions = { OK, Cancel, Abort, Retry, Ignore, Yes, No };
                    // Bit n is set when button id n exists. For example, Yes and No give bits 6
                    // and 7, which is 0xC0.
                    var present = 0;
                    for (var id = 1; id <= captions.Length; id++)
                        if (GetDlgItem(msg.hwnd, id) != IntPtr.Zero)
                            present |= 1 << id;
                    // present is 4 when the id 2 button is the only one, so that button gets the
                    // OK caption.
                    if (present == 1 << IDCANCEL)
                        captions[IDCANCEL - 1] = OK;
                    for (var id = 1; id <= captions.Length; id++)
                        if ((present & (1 << id)) != 0 && captions[id - 1] != null)
                            SetDlgItemText(msg.hwnd, id, captions[id - 1]);
                }
            }
            // Always passed on, including for negative nCode, so other hooks in the chain still
            // see the message.
            return CallNextHookEx(hook, nCode, wParam, lParam);
        }

        [DllImport("user32.dll")]
        static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll")]
        static extern bool UnhookWindowsHookEx(IntPtr idHook);

        [DllImport("user32.dll")]
        static extern IntPtr CallNextHookEx(IntPtr idHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        static extern IntPtr GetDlgItem(IntPtr hDlg, int nIDDlgItem);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern bool SetDlgItemText(IntPtr hDlg, int nIDDlgItem, string lpString);

        [DllImport("kernel32.dll")]
        static extern int GetCurrentThreadId();
    }
}
