using System;
using System.Windows.Forms;

namespace VykryvaniFaktur
{
    static class Program
    {
        /// <summary>
        /// Spuštění programu úvodním formulářem
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
