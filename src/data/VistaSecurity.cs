using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;

namespace DORDANOR.data
{
    /// <summary>
    /// User Account Control: whether the program runs with administrator rights, restarts with or
    /// without them, and the shield on buttons whose action needs them.
    /// </summary>
    public static class VistaSecurity
    {
        private const int BCM_SETSHIELD = 0x160C;

        [DllImport("user32")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public static bool isVista
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
        }

        public static bool isAdmin
        {
            get { return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }
        }

        public static bool is64BitSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }

        public static void AddShieldToButton(Button b)
        {
            b.FlatStyle = FlatStyle.System;
            SendMessage(b.Handle, BCM_SETSHIELD, IntPtr.Zero, new IntPtr(1));
        }

        /// <summary>
        /// Starts the program with administrator rights; null when the user refuses them.
        /// </summary>
        public static Process StartElevated(string exe, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(exe, args);
            info.UseShellExecute = true;
            info.Verb = "runas";
            try
            {
                return Process.Start(info);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Starts a new copy of the program with administrator rights and ends this one. The new
        /// copy gets /restart, as this one may still be closing when it starts.
        /// </summary>
        public static void RestartElevated(string args)
        {
            if (StartElevated(Application.ExecutablePath, CmdArguments.RESTART + " " + args) != null)
                Application.Exit();
        }

        /// <summary>
        /// Starts a new copy of the program with the same rights and ends this one.
        /// </summary>
        public static void RestartApplication(string args)
        {
            Process.Start(Application.ExecutablePath, CmdArguments.RESTART + " " + args);
            // Under Mono an exit from inside a dialog leaves the loops of the dialogs below it
            // waiting for good: the dialogs are closed first, the innermost first, and the exit
            // runs in the main loop.
            Timer timer = new Timer() { Interval = 100, Enabled = true };
            timer.Tick += delegate
            {
                for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                    if (Application.OpenForms[i].Modal) { Application.OpenForms[i].Close(); return; }
                timer.Dispose();
                Application.Exit();
            };
        }
    }
}
