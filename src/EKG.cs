using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;

namespace PatientMonitor
{
    /// <summary>
    /// Channel 0 holds EKG samples scaled to 0–100. Channel 1 holds beat times in stopwatch
    /// milliseconds, not samples.
    /// </summary>
    class EKG : Input
    {
        /// <summary>
        /// Shared by RetrieveData and SimulateData and never reset, so beat times count from the
        /// first start.
        /// </summary>
        private Stopwatch stopwatch;

        /// <summary>
        /// The port RetrieveData reads; Stop closes it once the thread has ended.
        /// </summary>
        private SerialPort sp;

        #region Events
        public event PulseBeatDetectedEventHandler PulseBeatDetected;

        public delegate void PulseBeatDetectedEventHandler(Object sender, PulseBeatDetectedEventArgs e);
        #endregion

        #region Constructors

        public EKG()
        {
            InputName = "EKG";

            // Configuration File
            ConfigurationFile = "EKG.conf";

            // Input parameters
            iDataChannels = 2;              // 2 Data channels, EKG y pulse
            stopwatch = new Stopwatch();
            //Initializing Lists
            InitializeLists();
            //Initializing channel names
            DataChannelNames[0] = "EKG";
            // Channel 0 keeps 6000 points, which is 10 min at 100 ms. Channel 1 keeps 7200 beat
            // entries.
            DataChannelNames[1] = "Pulse";

            // Setting EKG parameters
            SamplingTime = 100;

            // Setting Data channel parameters
            // 10 minutes of data with 1 sample per 100ms 
            HistoryCapacity[0] = (Int32)(10 * 60 * 1000.0 / SamplingTime); // [Mins][Secs][MillisecsPerSec/SamplingTime]
            // Two hours of data at 1 sample per second
            HistoryCapacity[1] = 2 * 60 * 60;     // [Hrs][Mins][Secs]

            // Initializing configuration
            CreateConfigurationFile();
            LoadConfiguration();
        }

        #endregion

        #region Methods

        public override bool Start()
        {
            // When already retrieving, no second thread is started; a running simulation is
            // stopped first.
            if (bStarted && (!bSimulating)) { return true; }                         // Verify if data is flowing
            if (bSimulating) { StopSimulation(); }                                   // Verify that we are not Simulating Data

            workerThread = new Thread(RetrieveData);
            // IsAlive is read right after Start, so a thread that has already finished reports
            // false.
            workerThread.Start();

            //If Threadworker is alive variable SerialRetrieving = True
            bStarted = (workerThread.IsAlive);
            return bStarted;
        }
        public override bool Stop()
        {
            // Verify if retrieving is happening
            if (!bStarted) { return true; }
            // Verify if we are just simulating
            if (bSimulating) { return StopSimulation(); }

            // The busy loop blocks the caller until the worker has exited.
            workerThread.Abort();
            do { }
            while (workerThread.IsAlive);  // Wait for thread to stop!

            if (sp != null)
            {
                sp.Close();
            }

            // Return if Thread is still running (i.e. retrieving)
            bStarted = false;
            return (!bStarted);
        }

        protected void RetrieveData()
        {
            Int32 i = 0;
            Double pulseThreshold = 60;
            Boolean pulseDetected = false;
            stopwatch.Start();
                
            // Port and baud rate are fixed. A failed first open is ignored and retried inside the
            // loop.
            sp = new SerialPort("COM4", 115200);
            try
            {
                sp.Open();
            }
            catch
            {
            }

            Int32 lastRead = 0;
            // The first sample is taken as it comes, wherever the baseline sits.
            Boolean firstRead = true;


            while (Thread.CurrentThread.ThreadState != System.Threading.ThreadState.AbortRequested)
            {
                if (!sp.IsOpen)
                {
                    try
                    {
                        sp.Open();
                    }
                    catch
                    {
                        // Waits 1 s between attempts; continue re-checks for an abort.
                        Thread.Sleep(1000);
                        continue;
                    }
                }
                    
                // Blocks until a newline arrives, or until ReadTimeout, which is infinite by
                // default.
                string line = sp.ReadLine();

                string[] subvalues = line.Split(new char[] { ';' });
                int value = lastRead;

                // Lines with fewer than 13 fields are dropped and do not advance i.
                if (subvalues.Length >= 13)
                {
                    try
                    {
                        // Field 13 is scaled from 0–1023 to 0–100 using integer division, e.g. 512
                        // * 100 / 1023 = 50.
                        value = Int32.Parse(subvalues[12])*100/1023;
                        // After the first, a jump of more than 10 from the last accepted value
                        // is dropped unrecorded, and lastRead stays unchanged.
                        if (!firstRead && Math.Abs(value - lastRead) > 10)
                            continue;
                        lastRead = value;
                        firstRead = false;
                    }
                    catch
                    {
                        // An unparsable field repeats the last accepted value.
                        value = lastRead;
                    }
                    DataPoint point = new DataPoint(value);
                    History[0].Add(point);

                    // The first 11 recorded samples are never checked for beats.
                    if (i > 10)
                    {
                        // Rising edge only: the signal must fall below the threshold before
                        // another beat counts.
                        if (value >= pulseThreshold && !pulseDetected)
                        {
                            History[1].Add(new DataPoint(stopwatch.ElapsedMilliseconds));

                            PulseBeatDetectedEventArgs pulsear = new PulseBeatDetectedEventArgs(DateTime.Now);
                            // Raised on the worker thread, so a handler that touches controls must
                            // marshal to the UI thread.
                            PulseBeatDetected(this, pulsear);
                            pulseDetected = true;
                        }
                        else if (value < pulseThreshold)
                        {
                            pulseDetected = false;
                        }
                    }
                    i++;
                }
            }
        }

        protected override void SimulateData()
        {
            Int32 i = 0;
            // Simulated samples are only 0 or 100, so any threshold between the two works.
            Double pulseThreshold = 90;
            Boolean pulseDetected = false;
            stopwatch.Start();
            while (Thread.CurrentThread.ThreadState != System.Threading.ThreadState.AbortRequested)
            {

                // Gives one spike of 100 every 1000 / SamplingTime = 10 samples, roughly one beat
                // per second.
                Int32 value = (i % (1000 / SamplingTime) == 0) ? 100 : 0;
                DataPoint point = new DataPoint(value);
                History[0].Add(point);

                if (i > 10)
                {
                    if (value >= pulseThreshold && !pulseDetected)
                    {
                        History[1].Add(new DataPoint(stopwatch.ElapsedMilliseconds));

                        PulseBeatDetectedEventArgs pulsear = new PulseBeatDetectedEventArgs(DateTime.Now);
                        PulseBeatDetected(this, pulsear);
                        pulseDetected = true;
                    }
                    else if (value < pulseThreshold)
                    {
                        pulseDetected = false;
                    }
                }
                Thread.Sleep(SamplingTime-10);      // Since windows will take over a millisecond
                i++;
            }
        }

        /// <summary>
        /// An out-of-range channel returns 0.
        /// </summary>
        public override double Read(int channel)
        {
            // Verify that is a valid channel
            if (channel < 0 || channel >= iDataChannels) return 0;

            // No data arrived in the last 30 seconds
            if (History[channel].Count == 0 || (DateTime.Now - History[channel][History[channel].Count - 1].Timestamp).TotalSeconds > 30)
            {
                // Toguel flag and execute no data event
                if (ChannelHasData[channel] == true)
                {
                    // Raised only on the change from having data to none. The event carries 0 and
                    // the fixed 30 s limit, not the measured gap.
                    NoDataEventArgs nodata = new NoDataEventArgs(0, new TimeSpan(0, 0, 30));
                    OnNoData(nodata);
                    ChannelHasData[channel] = false;
                }
                return 0;
            }

            // Channel 0, directly from history
            if (channel != 1)
            {
                // Setting this back to true re-arms the no-data event.
                ChannelHasData[channel] = true;

                return History[channel][History[channel].Count - 1].Value;
            }


            // Channel 1

            Int32 value = 0;
            Double pulse = 0;
            Int32 count = History[1].Count;
            // Needs five beat times, which give four intervals.
            if (count > 4)
            {
                // Last 4 beats are sampled
                pulse = 6000 / (History[1][count - 1].Value - History[1][count - 2].Value);
                pulse += 24000 / (History[1][count - 1].Value - History[1][count - 3].Value);
                pulse += 54000 / (History[1][count - 1].Value - History[1][count - 4].Value);
                pulse += 96000 / (History[1][count - 1].Value - History[1][count - 5].Value);

                // Truncated, not rounded.
                value = (Int32)pulse;
                ChannelHasData[channel] = true;
            }

            return value;
        }
        #endregion
    }
}
