using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Media;

namespace PatientMonitor
{
    /// <summary>
    /// Base for a multi-channel input source: per-channel history, alarm limits and graph settings,
    /// fed either live or by a worker thread running SimulateData.
    /// </summary>
    public abstract class Input
    {
        // Input parameters
        protected string InputName;
        protected bool bEnabled;
        protected bool bStarted;
        protected int iDataChannels;
        protected String[] DataChannelNames;            // Name of every data channel
        protected System.Drawing.Color cMainColor;

        // Worker thread for simulation, read-only!
        protected string ConfigurationFile;
        protected bool bSimulating;
        protected Thread workerThread;
        protected System.Random DataGenerator;
        protected int SamplingTime;                      // Time between new data samples

        /// <summary>
        /// One entry per channel, indexed like History; allocated by InitializeLists.
        /// </summary>
        public AlarmSettings[] AlarmLimits;

        // Data history parameters
        protected List<DataPoint>[] History;             // History of readings for every datachannel
        protected int[] HistoryCapacity;                 // Maximum capacity (in # data samples) for every datachannel
        protected bool bCopyingHistory;                  // Boolean informing the simulation thread to wait with writing new data to the History list
        protected DateTime LastHistorySave;              // Last time that the history has been saved into the history file

        // Graph properties
        public GraphViewProperties[] GraphProperties;

        // No Data reporting
        protected bool[] ChannelHasData;                //True if latest measurement was less than 30s old          
        public delegate void NoDataEventHandler(object sender, NoDataEventArgs e);
        public event Input.NoDataEventHandler NoData;

        public bool Enabled
        {
            get
            {
                return bEnabled;
            }
        }
        public bool Started
        {
            get
            {
                return bStarted;
            }
        }
        public int DataChannels
        {
            get
            {
                return iDataChannels;
            }
        }
        public System.Drawing.Color MainColor
        {
            get
            {
                return cMainColor;
            }
            set
            {
                cMainColor = value;
            }
        }
        public bool IsSimulating
        {
            get
            {
                return bSimulating;
            }
        }

        /// <summary>
        /// LastHistorySave starts at construction, so the first backup holds only readings taken
        /// after that.
        /// </summary>
        public Input()
        {
            // Default parameters
            LastHistorySave = DateTime.Now;
            DataGenerator = new Random();

            // Default inputs are enabled
            bEnabled = true;
        }
        /// <summary>
        /// Persists settings and unsaved history whenever the object is finalized.
        /// </summary>
        ~Input()
        {
            SaveConfiguration();
            SaveHistory();
        }

        protected void CreateConfigurationFile()
        {
            //If file exists, do nothing
            if (System.IO.File.Exists(ConfigurationFile))
            {
                return;
            }
            else //try to create it
            {
                try
                {
                    // Close releases the handle from File.Create so LoadConfiguration can open the
                    // file afterwards.
                    System.IO.File.Create(ConfigurationFile).Close();
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("Configuration file cannot be created! Configuration will not be saved!");
                }
            }
        }
        /// <summary>
        /// iDataChannels must be set before this call; every per-channel array is replaced, so
        /// earlier contents are lost.
        /// </summary>
        protected void InitializeLists()
        {
            //Create Lists with current number of data channels
            DataChannelNames = new String[iDataChannels];
            History = new List<DataPoint>[iDataChannels];
            HistoryCapacity = new int[iDataChannels];
            AlarmLimits = new AlarmSettings[iDataChannels];
            GraphProperties = new GraphViewProperties[iDataChannels];
            ChannelHasData = new bool[iDataChannels];

            //For every channel
            for (int i = 0; i < iDataChannels; i++)
            {
                ChannelHasData[i] = false;
                History[i] = new List<DataPoint>();
                AlarmLimits[i] = new AlarmSettings();
                GraphProperties[i] = new GraphViewProperties();

                //Set defaults of graph
                GraphProperties[i].IntervalLength = 5000;
                GraphProperties[i].ManualMaximum = false;
                GraphProperties[i].ManualMinimum = false;
                GraphProperties[i].Maximum = 100.0;
                GraphProperties[i].Minimum = 0.0;
                // With 5000 ms shown and 10 ms resolution, a graph gets at most 500 averaged
                // points.
                GraphProperties[i].Resolution = 10;
            }
        }

        /// <summary>
        /// Switching from simulation to live input stops the worker first; calling Start again
        /// while live is a no-op that reports success.
        /// </summary>
        public virtual bool Start()
        {
            //If already started, do nothing
            if (bStarted && !bSimulating)
            {
                return true;
            }
            //If started with simulation, stop simulation first
            else if (bSimulating)
            {
                StopSimulation();
            }

            //Set started to true and return it
            bStarted = true;
            return bStarted;
        }
        /// <summary>
        /// While simulating, StopSimulation clears both Started and IsSimulating, so the plain
        /// reset below is skipped.
        /// </summary>
        public virtual bool Stop()
        {
            //If already stopped, do nothing
            if (!bStarted)
            {
                return true;
            }
            //If stopped with simulation, abort simulation first
            else if (bSimulating)
            {
                return this.StopSimulation();
            }

            //Stop this input source
            bStarted = false;
            return !bStarted;
        }
        /// <summary>
        /// Refuses while a live, non-simulated input runs; the caller must Stop first.
        /// </summary>
        public virtual bool StartSimulation()
        {
            //If not started when not simulating, do nothing
            if (bStarted && !bSimulating)
            {
                return false;
            }
            //If already simulating, do nothing
            else if (bSimulating)
            {
                return true;
            }

            //Initialize the workerThread
            workerThread = new Thread(this.SimulateData);
            //Start the workerthread
            workerThread.Start();
            //Set started if thread is active
            bStarted = workerThread.IsAlive;
            // Started reflects whether the thread actually came up, while IsSimulating is set
            // either way.
            bSimulating = true;

            return workerThread.IsAlive;
        }
        public virtual bool StopSimulation()
        {
            //Abort the workerThread
            if (bStarted && bSimulating)
            {
                // Abort raises ThreadAbortException inside SimulateData; the spin below waits for
                // the thread to end before the flags are cleared.
                workerThread.Abort();
                //Wait until thread is aborted
                while (workerThread.IsAlive) ;
                //Reset parameters
                bStarted = false;
                bSimulating = false;
            }
            return true;
        }

        /// <summary>
        /// An out-of-range channel gives an empty name instead of throwing.
        /// </summary>
        public String GetDataChannelName(int channel)
        {
            //Verify Channel
            if (channel < 0 || channel >= iDataChannels)
            {
                return "";
            }

            return DataChannelNames[channel];
        }
        /// <summary>
        /// Returns the newest value if it is under 30 s old, else 0; since 0 can also be a real
        /// reading, HasData tells the two apart.
        /// </summary>
        public virtual double Read(int channel)
        {
            //Verify channel
            if (channel < 0 || channel >= iDataChannels)
            {
                return 0;
            }
            
            //If channel has any data
            if(this.History[channel].Count > 0)
            {
                //If latest measurement was less than 30s ago, return the latest value
                if ((DateTime.Now - this.History[channel][this.History[channel].Count - 1].Timestamp).TotalSeconds < 30.0)
                {
                    ChannelHasData[channel] = true;
                    return this.History[channel][this.History[channel].Count - 1].Value;
                }
                else
                {
                    //If no measurement for 30 seconds, raise OnNoData event
                    if (ChannelHasData[channel] == true) //Do this only once
                    {
                        // Fires once per change from fresh to stale; the flag turns true again on
                        // the next fresh read.
                        NoDataEventArgs args = new NoDataEventArgs(0, new TimeSpan(0, 0, 30));
                        OnNoData(args);
                        ChannelHasData[channel] = false;
                    }
                    return 0;
                }
                
            }
            
            //If no value is avaialble, return zero
            return 0;
        }
        /// <summary>
        /// Averages the readings of the last IntervalLength ms into buckets Resolution ms wide and
        /// returns them newest first; null for a bad channel or non-positive settings.
        /// </summary>
        public virtual List<DataPoint> GetHistory(int channel, DateTime now)
        {
            //Verify channel
            if (channel < 0 || channel >= this.iDataChannels)
            {
                return null;
            }

            double intervallength = GraphProperties[channel].IntervalLength;    //Length of the time axis (ms)
            // The raise below caps output near 1000 points, for example a 5000 ms interval lifts a
            // 2 ms resolution to 5 ms.
            double resolution = GraphProperties[channel].Resolution;           //Minimal length of plotted lines (ms)

            //Resolution is at least one thousandth of the interval length
            if (resolution < intervallength / 1000)
                resolution = intervallength / 1000;

            //Verify parameters
            if (intervallength <= 0 || resolution <= 0)
            {
                return null;
            }

            List<DataPoint> history = new List<DataPoint>();
            //Get index of the newest datapoint; an empty history yields an empty list.
            int i = History[channel].Count - 1;

            //Correct the given timestamp "now" to match a whole resolution value
            DateTime t = now.AddMilliseconds(resolution - ((now - DateTime.MinValue).TotalMilliseconds % resolution) + 1);

            //Start inserting readings starting from the newest reading
            double sum = 0.0;
            int count = 0;
            bool first = true;
            double value;
            DataPoint pt;
            // t has been moved to the next whole multiple of resolution plus 1 ms: resolution 10
            // with now at ...1234 ms gives ...1241. Each inner pass closes one bucket and steps t
            // back by resolution.
            while (i >= 0 && (now - this.History[channel][i].Timestamp).TotalMilliseconds < intervallength)
            {
                //While skipping over a time interval, check if we need to insert a point in the history list
                while ((t - History[channel][i].Timestamp).TotalMilliseconds > resolution)
                {
                    // Empty buckets add no point, so gaps in the data stay gaps in the result.
                    value = count > 0 ? sum / count : 0;
                    // A finished bucket is stamped with the first older reading that falls outside
                    // it.
                    pt = new DataPoint(History[channel][i].Timestamp, value);

                    //Insert the average value in the list
                    if (!first && count > 0)
                        history.Add(pt);

                    //Prepare for the next resolution interval
                    sum = 0.0;
                    count = 0;
                    t = t.AddMilliseconds(-resolution);
                }

                //Add the current value to the sum
                sum += History[channel][i].Value;
                count++;
                first = false;
                i--;
            }

            // The bucket still open when the loop ends is not added to the result.
            return history;
        }

        /// <summary>
        /// Calls Read on every channel first to refresh the flags, which can raise NoData; true
        /// only if every channel is fresh, and true when there are no channels.
        /// </summary>
        public bool HasData()
        {
            for (int channel = 0; channel < iDataChannels; channel++)
            {
                Read(channel);
            }

            foreach (bool b in ChannelHasData)
            {
                if (!b)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Returns the flag from the last Read without refreshing it.
        /// </summary>
        public bool HasData(int channel)
        {
            //Verify channel
            if (channel < 0 || channel >= iDataChannels)
            {
                return false;
            }

            return ChannelHasData[channel];
        }

        protected abstract void SimulateData();
        /// <summary>
        /// Invokes NoData when a handler is attached.
        /// </summary>
        protected void OnNoData(NoDataEventArgs e)
        {
            if (NoData != null)
            {
                NoData(this, e);
            }
        }
        /// <summary>
        /// Each section starts at a "--&gt; New datachannel: " header whose 21-character prefix is
        /// stripped to rename the channel; lines before the first header are ignored, and a header
        /// past the last channel ends reading.
        /// </summary>
        protected void LoadConfiguration()
        {
            System.IO.StreamReader file = new System.IO.StreamReader(ConfigurationFile);

            string line = "";
            int channel = -1;
            while ((line = file.ReadLine()) != null)
            {
                //Read comments
                if (line.StartsWith("#"))
                {
                    continue;
                }
                else
                {
                    //Read next datachannel
                    if (line.StartsWith("--> New datachannel: "))
                    {
                        channel++;
                        if (channel >= iDataChannels)
                        {
                            break;
                        }
                        //Remove identifier and whitespace
                        DataChannelNames[channel] = line.Remove(0, 21).Trim();
                    }

                    if (channel >= 0)
                    {
                        // Keys are matched trimmed and case-insensitive; lines with no '=' or more
                        // than one, and unknown keys, are ignored.
                        string[] split = line.Split(new Char[] { '=' });

                        //Only splits with exactly two items (one equation sign) are accepted
                        if (split.Length == 2)
                        {
                            //Read lower limit
                            if (split[0].Trim().ToLower() == "lowerlimit")
                            {
                                AlarmLimits[channel].LowerLimit = System.Convert.ToDouble(split[1]);
                            }
                            //Read upper limit
                            if (split[0].Trim().ToLower() == "upperlimit")
                            {
                                AlarmLimits[channel].UpperLimit = System.Convert.ToDouble(split[1]);
                            }
                            //Read audio feedback settings
                            if (split[0].Trim().ToLower() == "audiofeedback")
                            {
                                // A boolean counts as true only for "1" or "true" in any case; any
                                // other value turns the setting off.
                                if (split[1].Trim() == "1" || split[1].Trim().ToLower() == "true")
                                {
                                    AlarmLimits[channel].AudioFeedback = true;
                                }
                                else
                                {
                                    AlarmLimits[channel].AudioFeedback = false;
                                }
                            }
                            //Read visual feedback settings
                            if (split[0].Trim().ToLower() == "visualfeedback")
                            {
                                if (split[1].Trim() == "1" || split[1].Trim().ToLower() == "true")
                                {
                                    AlarmLimits[channel].VisualFeedback = true;
                                }
                                else
                                {
                                    AlarmLimits[channel].VisualFeedback = false;
                                }
                            }

                            //Read graph interval length
                            if (split[0].Trim().ToLower() == "graphinterval")
                            {
                                GraphProperties[channel].IntervalLength = System.Convert.ToDouble(split[1]);
                            }
                            //Read graph resolution
                            if (split[0].Trim().ToLower() == "graphresolution")
                            {
                                GraphProperties[channel].Resolution = System.Convert.ToDouble(split[1]);
                            }
                            //Read fill graph boolean
                            if (split[0].Trim().ToLower() == "fillgraph")
                            {
                                if (split[1].Trim() == "1" || split[1].Trim().ToLower() == "true")
                                {
                                    GraphProperties[channel].FillGraph = true;
                                }
                                else
                                {
                                    GraphProperties[channel].FillGraph = false;
                                }
                            }
                            //Read Graph color
                            if (split[0].Trim().ToLower() == "graphcolor")
                            {
                                // Colours are stored as the signed 32-bit ARGB integer written by
                                // ToArgb.
                                GraphProperties[channel].GraphColor = System.Drawing.Color.FromArgb(System.Convert.ToInt32(split[1]));
                            }
                            //Read Graph background color
                            if (split[0].Trim().ToLower() == "graphbackcolor")
                            {
                                GraphProperties[channel].BackgroundColor = System.Drawing.Color.FromArgb(System.Convert.ToInt32(split[1]));
                            }
                            //Read gridlines boolean
                            if (split[0].Trim().ToLower() == "gridlines")
                            {
                                if (split[1].Trim() == "1" || split[1].Trim().ToLower() == "true")
                                {
                                    GraphProperties[channel].Gridlines = true;
                                }
                                else
                                {
                                    GraphProperties[channel].Gridlines = false;
                                }
                            }
                            //Read graph maximum
                            if (split[0].Trim().ToLower() == "graphmaximum")
                            {
                                GraphProperties[channel].Maximum = System.Convert.ToDouble(split[1]);
                            }
                            //Read graph minimum
                            if (split[0].Trim().ToLower() == "graphminimum")
                            {
                                GraphProperties[channel].Minimum = System.Convert.ToDouble(split[1]);
                            }
                            //Read graph maximum
                            if (split[0].Trim().ToLower() == "graphmaximum")
                            {
                                GraphProperties[channel].Maximum = System.Convert.ToDouble(split[1]);
                            }
                            //Read graph Manual Minimum
                            if (split[0].Trim().ToLower() == "graphmanualminimum")
                            {
                                if (split[1].Trim() == "1" || split[1].Trim().ToLower() == "true")
                                {
                                    GraphProperties[channel].ManualMinimum = true;
                                }
                                else
                                {
                                    GraphProperties[channel].ManualMinimum = false;
                                }
                            }
                            //Read graph Manual Maximum
                            if (split[0].Trim().ToLower() == "graphmanualmaximum")
                            {
                                if (split[1].Trim() == "1" || split[1].Trim().ToLower() == "true")
                                {
                                    GraphProperties[channel].ManualMaximum = true;
                                }
                                else
                                {
                                    GraphProperties[channel].ManualMaximum = false;
                                }
                            }
                        }
                    }
                }
            }

            file.Close();
        }
        /// <summary>
        /// Rewrites the whole file in the format LoadConfiguration reads; booleans come out as
        /// "True" or "False".
        /// </summary>
        protected void SaveConfiguration()
        {
            System.IO.FileInfo fi = new System.IO.FileInfo(ConfigurationFile);
            //If file does not exist, create it
            if (!fi.Exists)
            {
                System.IO.File.Create(ConfigurationFile).Close();
            }

            //Write all limits to the file
            try
            {
                System.IO.StreamWriter file = new System.IO.StreamWriter(ConfigurationFile);
                for (int channel = 0; channel < iDataChannels; ++channel)
                {
                    //Write limit settings
                    file.WriteLine("--> New datachannel: " + this.DataChannelNames[channel]);
                    file.WriteLine("lowerlimit=" + AlarmLimits[channel].LowerLimit.ToString());
                    file.WriteLine("upperlimit=" + AlarmLimits[channel].UpperLimit.ToString());
                    file.WriteLine("audiofeedback=" + AlarmLimits[channel].AudioFeedback.ToString());
                    file.WriteLine("visualfeedback=" + AlarmLimits[channel].VisualFeedback.ToString());

                    //Write graph properties
                    file.WriteLine("graphinterval=" + GraphProperties[channel].IntervalLength.ToString());
                    file.WriteLine("graphresolution=" + GraphProperties[channel].Resolution.ToString());
                    file.WriteLine("fillgraph=" + GraphProperties[channel].FillGraph.ToString());
                    file.WriteLine("graphcolor=" + GraphProperties[channel].GraphColor.ToArgb());
                    file.WriteLine("graphbackcolor=" + GraphProperties[channel].BackgroundColor.ToArgb());
                    file.WriteLine("gridlines=" + GraphProperties[channel].Gridlines.ToString());
                    file.WriteLine("graphminimum=" + GraphProperties[channel].Minimum.ToString());
                    file.WriteLine("graphmaximum=" + GraphProperties[channel].Maximum.ToString());
                    file.WriteLine("graphmanualminimum=" + GraphProperties[channel].ManualMinimum.ToString());
                    file.WriteLine("graphmanualmaximum=" + GraphProperties[channel].ManualMaximum.ToString());
                }
                file.Close();

            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Configuration could not be saved!");
            }
        }
        /// <summary>
        /// Appends to InputName.hist a block stamped with the backup time, then per channel every
        /// reading not older than the previous backup, one per line as timestamp ticks, a tab and
        /// the value.
        /// </summary>
        public void SaveHistory()
        {
            //If input name is not empty (so, not saving empty input source)
            if (InputName != "")
            {
                //Create the history file if it not exists yet
                System.IO.FileInfo fi = new System.IO.FileInfo(InputName + ".hist");
                if (!fi.Exists)
                {
                    fi.Create().Close();
                }

                //Write all history since last backup to the file
                try
                {
                    System.IO.StreamWriter file = new System.IO.StreamWriter(InputName + ".hist", true);
                    file.WriteLine("Backuptime: " + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"));
                    List<DataPoint> tempList = new List<DataPoint>();       //This list holds all elements that should be saved/backed up

                    for (int channel = 0; channel < iDataChannels; ++channel)
                    {
                        tempList.Clear();
                        for (int i = 0; i < History[channel].Count; ++i)
                        {
                            if (History[channel][i].Timestamp < LastHistorySave)
                            {
                                continue;
                            }
                            else
                            {
                                tempList.Add(History[channel][i]);
                            }
                        }

                        file.WriteLine(" #### Input: " + DataChannelNames[channel] + " ####");
                        for (int i = 0; i < tempList.Count; ++i)
                        {
                            file.WriteLine(tempList[i].Timestamp.Ticks.ToString() + "\t" + tempList[i].Value.ToString());
                        }
                    }
                    file.Close();

                    // Moved forward only after a written backup, so the next one starts from this
                    // moment; after a failed one it still holds the readings that were not saved.
                    LastHistorySave = DateTime.Now;
                }
                catch
                {
                }
            }
        }
    }
}
