using System;
using System.Windows.Forms;

namespace MorseTX
{
    static class Program
    {
        /// <summary>
        /// Programmets start: kører FormCWTX som hovedvindue.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new FormCWTX());
        }
    }
}
