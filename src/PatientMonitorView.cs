/*
 * Declares an internal view class with an empty constructor and no other members.
 */
using System.Drawing.Drawing2D;
using System.Media;
using System.Windows.Forms;

namespace PatientMonitor
{
    internal class PatientMonitorView
    {
        public PatientMonitorView()
        {
        }
    }
}
