/*
 * Opens COM4 at 115200 baud in its private constructor and attaches a received-data handler that
 * does nothing with the data.
 */
using System.IO.Ports;

namespace PatientMonitor
{
    class SerialPortSandbox
    {

        SerialPort sp = new SerialPort("COM4", 115200);

        SerialPortSandbox()
        {


            sp.Open();
            sp.DataReceived += new SerialDataReceivedEventHandler(sp_DataReceived);
        }

        void sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
        }
    }
}
