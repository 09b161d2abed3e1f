using System;
using System.Windows.Forms;

namespace PatientMonitor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // These two calls must come before any form is created, or Windows Forms throws when
            // the text rendering default is set.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new PatientMonitorForm());
        }
    }
}
