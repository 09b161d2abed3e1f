/*
 * Provides a single-channel temperature input on top of Input. The constructor sizes the
 * per-channel arrays for one channel, names it, sets a 1000 ms sampling time and a one-hour
 * history capacity, then creates and loads the configuration. In simulation, a loop appends one
 * reading per sampling interval until an abort is requested.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace PatientMonitor {
    class Thermometer : Input {

        #region Constructors

        public Thermometer()
        {
            InputName = "Thermometer";

            // Configuration File
            ConfigurationFile = "Thermometer.conf";

            // Input parameters
            iDataChannels = 1;
            // These arrays are sized by iDataChannels and must exist before the channel-0
            // assignments below index them.
            DataChannelNames = new string[iDataChannels];
            History = new List<DataPoint>[iDataChannels];
            HistoryCapacity = new int[iDataChannels];
            AlarmLimits = new AlarmSettings[iDataChannels];
            GraphProperties = new GraphViewProperties[iDataChannels];
            InitializeLists();

            // Initializing data channel names
            DataChannelNames[0] = "Temperature";

            // Setting Thermometer parameters
            SamplingTime = 1000;

            // Setting Data channel parameters
            // 1 hour of data with 1 sample per second (also default values)
            HistoryCapacity[0] = (int)(3600.0 * (1000.0 / SamplingTime));
            

            // Initializing configuration
            CreateConfigurationFile();
            LoadConfiguration();
            
        }

        #endregion

        #region SimulateData

        protected override void SimulateData()
        {
            while (Thread.CurrentThread.ThreadState != System.Threading.ThreadState.AbortRequested)
            {
                double Temperature = 36.5 + DataGenerator.NextDouble();
                DataPoint point = new DataPoint(Temperature);
                History[0].Add(point);
                
                // Sleeping a full SamplingTime spaces samples about one second apart, so 3600 of
                // them fill the one-hour capacity.
                Thread.Sleep(SamplingTime);
            }
        }
        #endregion
    }
}
