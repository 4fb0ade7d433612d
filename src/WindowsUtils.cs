using System;
using System.Runtime.InteropServices;

namespace AddinRibbon
{
    public static class WindowsUtils
    {
        /// <summary>
        /// The active window of the calling thread, used as the owner of the option dialogs.
        /// </summary>
        [Obsolete("The active window need not be the host's window; the host's HWND is the sure owner.")]
        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();
    }
}
