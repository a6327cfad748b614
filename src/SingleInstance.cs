/*
 * Uses a named Win32 mutex to detect whether another process already created one with the same
 * name. The mutex handle is never closed, so the mutex stays alive until this process exits.
 */
using System;
using System.Runtime.InteropServices;

namespace DORDANOR
{
    public class SingleInstance
    {
        const int ERROR_ALREADY_EXISTS = 183;

        [DllImport("Kernel32.dll")]
        private static extern int GetLastError();

        [DllImport("Kernel32.dll", EntryPoint = "CreateMutexW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int CreateMutex(IntPtr lpMutexAttributes, bool InitialOwner, string MutexName);
        
        public static bool IsInstanceRunning(string name)
        {
            int ret = GetLastError();
            CreateMutex(IntPtr.Zero, true, name);
            // CreateMutexW still succeeds when the name exists, but it sets last error 183, so
            // later instances see true.
            ret = Marshal.GetLastWin32Error();
            return ret == ERROR_ALREADY_EXISTS;
        }
    }
}
