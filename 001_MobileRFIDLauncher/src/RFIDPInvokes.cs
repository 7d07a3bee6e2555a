using System;
using System.Runtime.InteropServices;

namespace MobileRFIDLauncher
{
    /// <summary>
    /// The window calls of the handheld's OS library, through which the screen finds the RFID
    /// service's window and sends it commands.
    /// </summary>
    internal static class RFIDPInvokes
    {
        /// <summary>
        /// The window with that class and title, or zero when there is none.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("coredll.dll")]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, uint lParam);
    }
}
