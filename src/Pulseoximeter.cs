/*
 * Simulates a pulse oximeter as an Input with three channels: plethysmograph, saturation and
 * pulse. The constructor names the channels, sets the sampling time and history capacities, makes
 * sure the configuration file exists and loads it. SimulateData runs on the worker thread that
 * Input.StartSimulation starts. Each SamplingTime milliseconds it appends a sine-wave pleth sample
 * and records stopwatch times of threshold crossings as beats. About once per second it also takes
 * a random-walk SpO2 step and tracks its minimum and maximum. Read turns the stored beat times
 * into beats per minute, reading the same History lists that the worker thread appends to.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Media;
using System.Windows.Forms;

namespace PatientMonitor
{
    class Pulseoximeter : Input
    {
        public delegate void PulseBeatDetectedEventHandler(object sender, PulseBeatDetectedEventArgs e);
        /// <summary>
        /// Raised from the simulation loop, so handlers run on the worker thread, not the UI
        /// thread.
        /// </summary>
        public event PulseBeatDetectedEventHandler PulseBeatDetected;
        
        /// <summary>
        /// Started at the first detected beat and never reset, so every Pulse value is elapsed
        /// milliseconds since that first beat.
        /// </summary>
        Stopwatch stopwatch = new Stopwatch();

        /// <summary>
        /// Starts at 101, above the highest clamped SpO2 of 100, so the first sample becomes the
        /// minimum.
        /// </summary>
        private DataPoint SpO2Min = new DataPoint(101);
        private DataPoint SpO2Max = new DataPoint();

        public Pulseoximeter()
        {
            //Set parameters
            InputName = "Pulseoximeter";
            ConfigurationFile = "Pulseoximeter.conf";
            // Three channels, indexed through the PulseoximeterChannel enum.
            iDataChannels = 3;

            //Create Lists with current number of data channels
            DataChannelNames = new String[iDataChannels];
            History = new List<DataPoint>[iDataChannels];
            HistoryCapacity = new int[iDataChannels];
            AlarmLimits = new AlarmSettings[iDataChannels];
            GraphProperties = new GraphViewProperties[iDataChannels];

            // InitializeLists recreates the per-channel arrays, so names and capacities must be
            // set after this call.
            InitializeLists();

            //Set name of every datachannel
            DataChannelNames[(int)PulseoximeterChannel.Plethysmograph] = "Pleth";
            DataChannelNames[(int)PulseoximeterChannel.Saturation] = "SpO2";
            DataChannelNames[(int)PulseoximeterChannel.Pulse] = "Pulse";

            //Set sampling time (ms) for a datapoint 
            SamplingTime = 100;

            //Set the history sizes of the datachannels
            HistoryCapacity[(int)PulseoximeterChannel.Plethysmograph] = 3600;
            // 600 × (1000 / 100) = 6000 samples, i.e. ten minutes at one sample per SamplingTime.
            HistoryCapacity[(int)PulseoximeterChannel.Saturation] = (int)(600 * (1000.0 / SamplingTime));
            HistoryCapacity[(int)PulseoximeterChannel.Pulse] = 7200;

            // The file must exist before LoadConfiguration opens it; names found in the file then
            // replace the three set above.
            CreateConfigurationFile();
            LoadConfiguration();
        }
        protected override void SimulateData()
        {
            //Implement data simulation
            int Counter = 0;
            // 1.1 cycles per second, so about 66 simulated beats per minute.
            double freq = 1.1;
            double threshold = 90;
            // Makes sure each rise over the threshold counts as only one beat until the wave falls
            // back below it.
            bool over_threshold = false;

            //While the worker thread is not aborted
            while (Thread.CurrentThread.ThreadState != System.Threading.ThreadState.AbortRequested)
            {
                //Calculate "Plethysmogram": Sinus wave with amplitude 100
                double PLETH = (Math.Sin(freq * Counter / (1000.0 / SamplingTime) * 2 * Math.PI) + 1) * 50;
                DataPoint newData = new DataPoint(PLETH);

                //Add the new datapoint to the list
                History[(int)PulseoximeterChannel.Plethysmograph].Add(newData);

                //Calculate "BPM": Triggers every time the value passes the upper limit of (almost) 100% SpO2 value
                if (Counter > 10)
                {
                    if (PLETH >= threshold)
                    {
                        // Reads back the sample just appended, so its value equals PLETH.
                        DataPoint lastData = History[(int)PulseoximeterChannel.Plethysmograph][History[(int)PulseoximeterChannel.Plethysmograph].Count - 1];
                        if (lastData.Value >= threshold && !over_threshold)
                        {
                            // At the first beat there is no earlier time to compare with, so the
                            // stopwatch starts and 0 is stored.
                            if (History[(int)PulseoximeterChannel.Pulse].Count == 0)
                            {
                                //Start the stop watch that measures time between to pulses
                                stopwatch.Start();
                                History[(int)PulseoximeterChannel.Pulse].Add(new DataPoint(0));
                            }
                            else if (stopwatch.ElapsedMilliseconds - History[(int)PulseoximeterChannel.Pulse][History[(int)PulseoximeterChannel.Pulse].Count - 1].Value > 100)
                            {
                                //Store time between two subsequent pulses in milliseconds,
                                //so bpm = 60,000/History[(int)PulseoximeterChannel.Pulse][History[(int)PulseoximeterChannel.Pulse].Count-1].Value
                                History[(int)PulseoximeterChannel.Pulse].Add(new DataPoint(stopwatch.ElapsedMilliseconds));
                                PulseBeatDetectedEventArgs eventArg = new PulseBeatDetectedEventArgs(DateTime.Now);
                                // Beats are recorded only at sample times, so intervals are
                                // multiples of roughly 100 ms; a 909 ms cycle shows as about 900
                                // or 1000.
                                PulseBeatDetected(this, eventArg);
                            }
                            over_threshold = true;
                        }
                    }
                    if (PLETH < threshold)
                    {
                        DataPoint lastData = History[(int)PulseoximeterChannel.Plethysmograph][History[(int)PulseoximeterChannel.Plethysmograph].Count - 1];
                        if (lastData.Value < threshold)
                        {
                            // Re-arms beat detection once the wave falls below the threshold.
                            over_threshold = false;
                        }
                    }
                }

                //Calculate the SpO2 value: set it to 95% if a sample is required
                if (Counter % (1000 / SamplingTime) == 0)
                {
                    int newSPO2 = 95;
                    if (History[(int)PulseoximeterChannel.Saturation].Count > 0)
                    {
                        int lastSPO2 = (int)History[(int)PulseoximeterChannel.Saturation][History[(int)PulseoximeterChannel.Saturation].Count - 1].Value;
                        // Next(-1, 2) excludes its upper bound, so the step is -1, 0 or +1.
                        int variance = DataGenerator.Next(-1, 2);
                        newSPO2 = lastSPO2 + variance;
                        // Clamps the walk to the range 0..100.
                        if (newSPO2 > 100)
                            newSPO2 = 100;
                        if (newSPO2 < 0)
                            newSPO2 = 0;
                    }

                    // The first value of 95 counts towards the minimum and maximum too.
                    if (newSPO2 > SpO2Max.Value)
                    {
                        SpO2Max.Value = newSPO2;
                        SpO2Max.Timestamp = DateTime.Now;
                    }
                    if (newSPO2 < SpO2Min.Value)
                    {
                        SpO2Min.Value = newSPO2;
                        SpO2Min.Timestamp = DateTime.Now;
                    }

                    // Appended only after the minimum and maximum have been updated.
                    History[(int)PulseoximeterChannel.Saturation].Add(new DataPoint(newSPO2));
                }

                //Sleep until the next sample needs to be created
                System.Threading.Thread.Sleep(SamplingTime);
                Counter++;
            }
        }

        /// <summary>
        /// Tracked over the life of the object and never reset.
        /// </summary>
        public DataPoint GetMinSpO2()
        {
            return SpO2Min;
        }

        public DataPoint GetMaxSpO2()
        {
            return SpO2Max;
        }

        /// <summary>
        /// Replaces the base Read; here an empty history also counts as no data.
        /// </summary>
        public override double Read(int channel)
        {
            //Verify channel
            if (channel < 0 || channel >= iDataChannels)
            {
                return 0;
            }
            // Applies to every channel, including Pulse, whose last entry is the newest beat; a
            // gap over 30 s counts as no data.
            if (History[channel].Count == 0 || (System.DateTime.Now - History[channel][History[channel].Count - 1].Timestamp).TotalSeconds > 30.0)
            {
                // Fires NoData once per change from having data to not having it; a later fresh
                // sample sets the flag again.
                if (ChannelHasData[channel] == true) //Do this only once
                {
                    // Passes 0 as the first argument for every channel.
                    NoDataEventArgs args = new NoDataEventArgs(0, new TimeSpan(0, 0, 30));
                    OnNoData(args);
                    ChannelHasData[channel] = false;
                }
                return 0;
            }
            //For the PulseSpO2 unit, SpO2 and PLETH are taken literally as measurement values
            switch ((PulseoximeterChannel)channel)
            {
                case PulseoximeterChannel.Plethysmograph:
                case PulseoximeterChannel.Saturation:
                    if (this.History[channel].Count > 0)
                    {
                        ChannelHasData[channel] = true;
                        return History[channel][History[channel].Count - 1].Value;
                    }
                    return 0;

                default:
                    //For Pulse, we need to measure the time between samples and return the pulse using the formula:
                    //60,000ms/measured time between subsequent pulses
                    int value = 0;
                    double pulse = 0;
                    int size = History[(int)PulseoximeterChannel.Pulse].Count;
                    // Needs at least five beat times, so four intervals are available.
                    if (size > 4)
                    {
                        //Calculate coherence
                        pulse = 6000 / (History[(int)PulseoximeterChannel.Pulse][size - 1].Value - History[(int)PulseoximeterChannel.Pulse][size - 2].Value);
                        pulse += 24000 / (History[(int)PulseoximeterChannel.Pulse][size - 1].Value - History[(int)PulseoximeterChannel.Pulse][size - 3].Value);
                        pulse += 54000 / (History[(int)PulseoximeterChannel.Pulse][size - 1].Value - History[(int)PulseoximeterChannel.Pulse][size - 4].Value);
                        pulse += 96000 / (History[(int)PulseoximeterChannel.Pulse][size - 1].Value - History[(int)PulseoximeterChannel.Pulse][size - 5].Value);
                        // The cast truncates toward zero, so 66.9 becomes 66.
                        value = (int)pulse;
                        // With four or fewer beats the flag is left unchanged and the result is 0.
                        ChannelHasData[channel] = true;
                    }
                    return value;
            }
        }
    }
}
