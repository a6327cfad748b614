/*
 * Sends a string to another window through WM_COPYDATA and rebuilds it on the receiving side, with
 * the sender's window handle carried in dwData.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DORDANOR.data.sync
{
    public static class DataMessage
    {
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        public const int WM_COPYDATA = 0x004A;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wparam, ref COPYDATASTRUCT lParam);

        public class SMMessage
        {
            public String xml;
            public IntPtr hWnd;
        }

        public static void SendMessage(SMMessage smsg, IntPtr srcHWnd)
        {
            COPYDATASTRUCT cds;
            cds.dwData = srcHWnd;
            cds.lpData = Marshal.StringToCoTaskMemUni(smsg.xml);
            // Byte count of the UTF-16 text, two bytes per char: "abc" gives 6.
            cds.cbData = smsg.xml.Length * 2;
            SendMessage(smsg.hWnd, WM_COPYDATA, srcHWnd, ref cds);


            // Freed only after SendMessage returns, since it waits until the target has handled
            // the message.
            Marshal.FreeCoTaskMem(cds.lpData);
        }

        public static SMMessage ReceiveMessage(Message msg)
        {
            COPYDATASTRUCT cds = (COPYDATASTRUCT)msg.GetLParam(typeof(COPYDATASTRUCT));
            SMMessage smsg = new SMMessage();
            smsg.hWnd = cds.dwData;
            // An empty payload leaves xml null.
            if (cds.cbData > 0)
            {
                // Halves the byte count back to a character count.
                smsg.xml = Marshal.PtrToStringUni(cds.lpData, cds.cbData / 2);
                
            }
            return smsg;
        }

    }

}
