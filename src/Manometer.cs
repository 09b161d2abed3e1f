/*
 * Simulates a blood pressure manometer as an Input with two channels, systolic and diastolic. The
 * constructor sizes every per-channel array before calling InitializeLists, and sets the names and
 * history capacities before creating and loading the configuration file. SimulateData then adds
 * one random-walk reading per channel every two seconds until an abort is requested.
 */
using System.Collections.Generic;
using System.Threading;

namespace PatientMonitor
{
    class Manometer : Input
    {
        public Manometer() : base()
        {
            InputName = "Manometer";
            ConfigurationFile = "Manometer.conf"; 

            iDataChannels = 2;
            DataChannelNames = new string[iDataChannels];
            History = new List<DataPoint>[iDataChannels];
            HistoryCapacity = new int[iDataChannels];
            AlarmLimits = new AlarmSettings[iDataChannels];
            GraphProperties = new GraphViewProperties[iDataChannels];
            InitializeLists();

            DataChannelNames[0] = "Systolic Pressure";
            DataChannelNames[1] = "Diastolic Pressure";

            SamplingTime = 2000; // [ms]

            // Holds one hour of samples: 3.6E6 ms / 2000 ms = 1800 readings per channel.
            HistoryCapacity[0] = (int)(3.6E6 / SamplingTime);
            HistoryCapacity[1] = (int)(3.6E6 / SamplingTime);

            CreateConfigurationFile();
            LoadConfiguration();
        }

        protected override void SimulateData()
        {
            while (Thread.CurrentThread.ThreadState != ThreadState.AbortRequested)
            {
                for (int i = 0; i < iDataChannels; i++)
                {
                    // An empty history starts systolic at 110 and diastolic at 60.
                    double initValue = (i == 0) ? 110 : 60, data;
                    if (History[i].Count > 0)
                    {
                        // Each later reading adds the step from DataGenerator.Next(-1, 2) to the
                        // last stored value. For example, 110 plus a step of 1 gives 111.
                        double previousvalue = History[i][History[i].Count - 1].Value, randomChange = DataGenerator.Next(-1, 2);
                        data = previousvalue + randomChange;
                        
                        // ensure physiological limits
                        if (i == 0 && data > 200)
                            data = 200;
                        // Each channel has only one bound: systolic is capped at 200 and diastolic
                        // held at 30 or above, so each can drift freely in the other direction.
                        if (i == 1 && data < 30)
                            data = 30;
                        
                    }
                    else data = initValue;
                    
                    DataPoint reading = new DataPoint(data);                    
                    History[i].Add(reading);
                }
                Thread.Sleep(SamplingTime);
            }
        }
    }
}
