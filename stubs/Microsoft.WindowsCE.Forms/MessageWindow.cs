// Stand-in for Microsoft.WindowsCE.Forms, the Windows CE library that sends window messages on a
// handheld terminal. The program calls it only when it runs on Windows CE, which it never does
// here, so this stand-in keeps the message and sends nothing.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        public IntPtr HWnd;
        public int Msg;
        public IntPtr WParam;
        public IntPtr LParam;

        public static Message Create(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            return new Message { HWnd = hWnd, Msg = msg, WParam = wparam, LParam = lparam };
        }
    }

    public class MessageWindow
    {
        public static void SendMessage(ref Message m)
        {
        }
    }
}
