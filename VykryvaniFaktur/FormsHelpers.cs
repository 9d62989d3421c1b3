/*
 * Selects all text in a NumericUpDown by sending a window message to its handle, but only when
 * running on Windows CE.
 */
using System;
using System.Windows.Forms;

namespace VykryvaniFaktur
{
    // WinCE NumericUpDown - not selectedAll on Enter/GetFocus
    // http://blog.monitise.com/2008/06/using-target-framework-35-with-the.html

    public static class FormsHelpers
    {
        public static void NumericUpDownSelectAll(NumericUpDown numericUpDown)
        {
            // The platform is compared by its enum name as text, so on any other platform the
            // method does nothing.
            if (Environment.OSVersion.Platform.ToString() == "WinCE")
            {
                // Empty text has nothing to select.
                if (String.IsNullOrEmpty(numericUpDown.Text))
                    return;

                const int WM_SELECTALL = 0xB1;
                Microsoft.WindowsCE.Forms.Message msg = Microsoft.WindowsCE.Forms.Message.Create(numericUpDown.Handle, WM_SELECTALL, IntPtr.Zero, new IntPtr(-1));
                Microsoft.WindowsCE.Forms.MessageWindow.SendMessage(ref msg);
            }
        }
    }
}
