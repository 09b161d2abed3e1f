/*
 * Checks the Input classes one behaviour at a time, each test in its own empty working directory.
 * Most tests skip the devices. They write readings or beat times straight into an input's private
 * History lists through reflection, then check what Read, HasData, GetHistory, SaveHistory and the
 * NoData event make of them. The others go through the inputs' own worker threads, reading a
 * device script over the COM4 file or running the built-in simulations, and check that stopping
 * ends those threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Xunit;

namespace PatientMonitor.Tests
{
    public class InputTests : WorkingDirectory
    {
        [Fact]
        public void LoadConfigurationReadsTheFileAndSaveConfigurationWritesItBack()
        {
            // The first setting comes before any channel marker and a comment line is skipped. The
            // trailing space of the marker is trimmed from the name, and the unknown key and the
            // line with two equals signs must not stop the loading. fillgraph=yes is expected to
            // read as false, while TRUE and 1 read as true.
            File.WriteAllLines("EKG.conf", new[] {
                "lowerlimit=1",
                "# a comment",
                "--> New datachannel: Heart ",
                "lowerlimit=40.5", "upperlimit=130", "audiofeedback=1", "visualfeedback=TRUE",
                "graphinterval=7000", "graphresolution=20", "fillgraph=yes",
                "graphcolor=" + Color.Lime.ToArgb(), "graphbackcolor=" + Color.Navy.ToArgb(),
                "gridlines=true", "graphminimum=-5", "graphmaximum=120",
                "graphmanualminimum=1", "graphmanualmaximum=0", "unknownkey=5", "a=b=c",
                "--> New datachannel: Beats",
                "lowerlimit=55" });

            // The constructor loads EKG.conf from the working directory, so a fresh EKG sees the
            // file written above.
            EKG loaded = new EKG();
            // Runs the same checks on the loaded input and on a second one that reads back what
            // the first saved, so the save must write every value the load understands.
            foreach (EKG ekg in new[] { loaded, SavedAndLoadedAgain(loaded) })
            {
                Assert.Equal("Heart", ekg.GetDataChannelName(0));
                Assert.Equal("Beats", ekg.GetDataChannelName(1));
                AlarmSettings limits = ekg.AlarmLimits[0];
                Assert.Equal(new[] { 40.5, 130.0 }, new[] { limits.LowerLimit, limits.UpperLimit });
                Assert.True(limits.AudioFeedback && limits.VisualFeedback);
                Assert.Equal(55, ekg.AlarmLimits[1].LowerLimit);
                GraphViewProperties graph = ekg.GraphProperties[0];
                Assert.Equal(new[] { 7000.0, 20.0, -5.0, 120.0 }, new[] { graph.IntervalLength, graph.Resolution, graph.Minimum, graph.Maximum });
                // graphmanualminimum=1 reads as true and graphmanualmaximum=0 as false.
                Assert.Equal(new[] { false, true, true, false }, new[] { graph.FillGraph, graph.Gridlines, graph.ManualMinimum, graph.ManualMaximum });
                Assert.Equal(Color.Lime.ToArgb(), graph.GraphColor.ToArgb());
                Assert.Equal(Color.Navy.ToArgb(), graph.BackgroundColor.ToArgb());
                // The second channel keeps the defaults of InitializeLists.
                Assert.Equal(5000, ekg.GraphProperties[1].IntervalLength);
            }
        }

        /// <summary>
        /// Invokes the private SaveConfiguration, which rewrites EKG.conf, then builds a new EKG so
        /// the values come only from that file.
        /// </summary>
        private static EKG SavedAndLoadedAgain(EKG ekg)
        {
            Call(ekg, "SaveConfiguration");
            return new EKG();
        }

        [Fact]
        public void LiveEKGReadsTheDeviceOnCOM4()
        {
            // The stand-in device beats 72 times a minute, from a baseline of 200 to 900 of 1023.
            Process device = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(ProgramFolder, "ekg_device.py") + "\" . 72 200") { UseShellExecute = false });
            try
            {
                // Waits up to 100 times 50 ms, five seconds in all, for the script to create COM4
                // in the working directory before the EKG opens it.
                for (int wait = 0; wait < 100 && !File.Exists("COM4"); wait++)
                {
                    Thread.Sleep(50);
                }
                EKG ekg = new EKG();
                int beats = 0;
                // The event is raised on the input's worker thread, hence the interlocked count.
                ekg.PulseBeatDetected += delegate { Interlocked.Increment(ref beats); };

                Assert.True(ekg.Start());
                // Eight seconds at 72 beats a minute give about 9.6 beats, which the range of 7 to
                // 11 allows for start-up and timing.
                Thread.Sleep(8000);

                Assert.InRange(ekg.Read((int)EKGChannel.Pulse), 69, 75);
                Assert.InRange(beats, 7, 11);
                List<DataPoint> samples = History(ekg)[(int)EKGChannel.EKG];
                // 400 to 900 samples in eight seconds is 50 to about 112 a second.
                Assert.InRange(samples.Count, 400, 900);
                // Two fixed levels of the device's trace must appear as exact scaled sample
                // values.
                Assert.Contains(samples, sample => sample.Value == 19);
                Assert.Contains(samples, sample => sample.Value == 87);
                Assert.True(ekg.Stop());
                // Stop must both clear Started and let the worker thread end.
                Assert.False(ekg.Started || Get<Thread>(ekg, "workerThread").IsAlive);
                // Stop lets go of the port.
                string port = LinkTarget("COM4");
                // Each entry in /proc/self/fd links to a file this process holds open, and none
                // may still point at the target behind COM4.
                Assert.DoesNotContain(Directory.GetFiles("/proc/self/fd"), descriptor => LinkTarget(descriptor) == port);
            }
            finally
            {
                // Ends the device script even when an assertion has failed, so it does not outlive
                // the test.
                device.Kill();
                device.WaitForExit();
            }
        }

        /// <summary>
        /// readlink writes the link target without a terminating zero and returns its length, or -1
        /// on failure.
        /// </summary>
        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        private static string LinkTarget(string path)
        {
            // A target longer than 256 bytes is cut short.
            byte[] buffer = new byte[256];
            int length = readlink(path, buffer, buffer.Length);
            // Null when readlink fails, for example on a path that is not a symbolic link.
            return length > 0 ? Encoding.ASCII.GetString(buffer, 0, length) : null;
        }

        [Fact]
        public void PulseNeedsFiveBeatsAndWeighsTheLastFourIntervals()
        {
            // Both inputs are expected to derive the pulse the same way from their list of beat
            // times, given here as values in milliseconds.
            Input[] inputs = { new EKG(), new Pulseoximeter() };
            int[] pulseChannels = { (int)EKGChannel.Pulse, (int)PulseoximeterChannel.Pulse };
            for (int n = 0; n < inputs.Length; n++)
            {
                List<DataPoint> beats = History(inputs[n])[pulseChannels[n]];
                // Beats at 0, 1000, 2000 and 3000 ms give only three intervals, too few, so Read
                // stays 0 and HasData false.
                for (int beat = 0; beat < 4; beat++)
                {
                    beats.Add(new DataPoint(1000.0 * beat));
                    Assert.Equal(0, inputs[n].Read(pulseChannels[n]));
                    Assert.False(inputs[n].HasData(pulseChannels[n]));
                }
                // The fifth beat makes four intervals of 1000 ms, 60 beats a minute.
                beats.Add(new DataPoint(4000));
                Assert.Equal(60, inputs[n].Read(pulseChannels[n]));
                Assert.True(inputs[n].HasData(pulseChannels[n]));
                // A faster heart: beats 500 ms apart from here on.
                beats.Add(new DataPoint(4500));
                // The last four intervals are now 1000, 1000, 1000 and 500 ms. Their plain mean of
                // 875 ms would give about 69, so the expected 77 shows the newest interval
                // weighing more.
                Assert.Equal(77, inputs[n].Read(pulseChannels[n]));
            }
        }

        [Fact]
        public void ReadGivesZeroAfterThirtySecondsAndRaisesNoDataOncePerChange()
        {
            // The same staleness rule is expected on channel 0 of all three kinds of input.
            foreach (Input input in new Input[] { new Thermometer(), new EKG(), new Pulseoximeter() })
            {
                int events = 0;
                input.NoData += delegate { events++; };
                List<DataPoint> history = History(input)[0];

                // A reading 40 s old on a channel that never had fresh data reads as 0 but raises
                // no event, since nothing changed from data to no data.
                history.Add(new DataPoint(DateTime.Now.AddSeconds(-40), 37));
                Assert.Equal(0, input.Read(0));
                Assert.Equal(0, events);

                history.Add(new DataPoint(37));
                Assert.Equal(37, input.Read(0));
                Assert.True(input.HasData(0));

                // Replacing the newest reading with one 31 s old, just past the 30 s limit, makes
                // the channel stale. Two Reads raise the event only once.
                history[1] = new DataPoint(DateTime.Now.AddSeconds(-31), 37);
                Assert.Equal(0, input.Read(0));
                Assert.Equal(0, input.Read(0));
                Assert.Equal(1, events);
                Assert.False(input.HasData(0));

                // A fresh reading brings the data back without an event.
                history.Add(new DataPoint(36));
                input.Read(0);
                // The reading appended last decides, though the 36 before it is newer. This one is
                // 60 s old, so the channel goes stale again and the second event follows.
                history.Add(new DataPoint(DateTime.Now.AddSeconds(-60), 36));
                input.Read(0);
                Assert.Equal(2, events);
            }

            // With no handler attached, a channel still goes stale quietly.
            Thermometer unwatched = new Thermometer();
            // Read must not fail on a NoData event with no handler when the channel turns stale.
            History(unwatched)[0].Add(new DataPoint(37));
            unwatched.Read(0);
            History(unwatched)[0][0] = new DataPoint(DateTime.Now.AddSeconds(-31), 37);
            Assert.Equal(0, unwatched.Read(0));
        }

        [Fact]
        public void GetHistoryAveragesBucketsNewestFirstInsideTheInterval()
        {
            Thermometer thermometer = new Thermometer();
            // A 1000 ms window cut into 100 ms buckets.
            thermometer.GraphProperties[0].IntervalLength = 1000;
            thermometer.GraphProperties[0].Resolution = 100;
            DateTime now = new DateTime(2026, 1, 1, 12, 0, 10);
            List<DataPoint> history = History(thermometer)[0];
            // Each pair is an age in milliseconds before now and a value. The values 10 and 20 are
            // 10 and 20 ms old, 30 and 50 are 150 and 160 ms old, 70 is 350 ms old, and 99 lies
            // outside the window at 1500 ms.
            foreach (int[] reading in new[] { new[] { 1500, 99 }, new[] { 350, 70 }, new[] { 160, 50 }, new[] { 150, 30 }, new[] { 20, 20 }, new[] { 10, 10 } })
            {
                history.Add(new DataPoint(now.AddMilliseconds(-reading[0]), reading[1]));
            }

            // Buckets come back newest first, each the mean of its readings: 10 and 20 give 15,
            // and 30 and 50 give 40.
            List<DataPoint> buckets = thermometer.GetHistory(0, now);

            // The bucket still open at the end of the interval (the reading of 70) is left out,
            // and the reading 1.5 s old lies outside the interval.
            Assert.Equal(new[] { 15.0, 40.0 }, buckets.ConvertAll(point => point.Value).ToArray());
            // Each bucket carries the time of the next older reading after its own, 150 and 350 ms
            // before now.
            Assert.Equal(new[] { now.AddMilliseconds(-150), now.AddMilliseconds(-350) }, buckets.ConvertAll(point => point.Timestamp).ToArray());
            // A channel index outside the thermometer's single channel, on either side, gives null
            // rather than an empty list, and so does an interval of zero.
            Assert.Null(thermometer.GetHistory(1, now));
            Assert.Null(thermometer.GetHistory(-1, now));
            thermometer.GraphProperties[0].IntervalLength = 0;
            Assert.Null(thermometer.GetHistory(0, now));
        }

        [Fact]
        public void SaveHistoryAppendsTheReadingsSinceTheLastSave()
        {
            Thermometer thermometer = new Thermometer();
            List<DataPoint> history = History(thermometer)[0];
            DataPoint saved = new DataPoint(36.5);
            // A reading a minute older than the saved one. The expected file holds only the 36.5
            // line from the first save.
            history.Add(new DataPoint(saved.Timestamp.AddMinutes(-1), 35.0));
            history.Add(saved);

            thermometer.SaveHistory();
            // The pause puts the next reading's timestamp after the first save, so the second save
            // appends just that reading.
            Thread.Sleep(20);
            history.Add(new DataPoint(37.5));
            thermometer.SaveHistory();

            string[] lines = File.ReadAllLines("Thermometer.hist");
            // Each of the two saves writes three lines: a backup time, the channel header and the
            // reading. The second save therefore appended rather than overwrote.
            Assert.Equal(6, lines.Length);
            Assert.StartsWith("Backuptime: ", lines[0]);
            Assert.Equal(" #### Input: Temperature ####", lines[1]);
            // A reading is written as its timestamp in ticks, a tab and the value.
            Assert.Equal(saved.Timestamp.Ticks + "\t36.5", lines[2]);
            Assert.StartsWith("Backuptime: ", lines[3]);
            Assert.EndsWith("\t37.5", lines[5]);
        }

        [Fact]
        public void SimulationsGiveReadingsInTheirRangesUntilStopped()
        {
            EKG ekg = new EKG();
            Pulseoximeter oximeter = new Pulseoximeter();
            Manometer manometer = new Manometer();
            Thermometer thermometer = new Thermometer();
            int beats = 0;
            ekg.PulseBeatDetected += delegate { Interlocked.Increment(ref beats); };
            oximeter.PulseBeatDetected += delegate { Interlocked.Increment(ref beats); };
            Input[] inputs = { ekg, oximeter, manometer, thermometer };
            foreach (Input input in inputs)
            {
                Assert.True(input.StartSimulation());
                Assert.True(input.Started && input.IsSimulating);
            }

            // 6.5 s lets each simulation produce readings and several beats.
            Thread.Sleep(6500);

            // The simulated EKG trace is expected to be exactly 0 or 100 at any moment.
            Assert.Contains(ekg.Read((int)EKGChannel.EKG), new[] { 0.0, 100.0 });
            Assert.InRange(ekg.Read((int)EKGChannel.Pulse), 50, 80);
            Assert.InRange(oximeter.Read((int)PulseoximeterChannel.Plethysmograph), 0, 100);
            double saturation = oximeter.Read((int)PulseoximeterChannel.Saturation);
            Assert.InRange(saturation, 88, 100);
            // The lowest saturation seen so far must lie between 88 and the current reading.
            Assert.InRange(oximeter.GetMinSpO2().Value, 88, saturation);
            Assert.InRange(oximeter.Read((int)PulseoximeterChannel.Pulse), 50, 80);
            Assert.InRange(manometer.Read((int)ManometerChannel.Systolic), 104, 116);
            Assert.InRange(manometer.Read((int)ManometerChannel.Diastolic), 54, 66);
            Assert.InRange(thermometer.Read((int)ThermometerChannel.Temperature), 36.5, 37.5);
            // Beats from the EKG and the pulseoximeter count together.
            Assert.True(beats >= 10);

            foreach (Input input in inputs)
            {
                Assert.True(input.StopSimulation());
                Assert.False(input.Started || input.IsSimulating);
                // Stopping must end each worker thread, not just clear the flags.
                Assert.False(Get<Thread>(input, "workerThread").IsAlive);
            }
            int samples = History(ekg)[0].Count;
            // No EKG sample may be added in the 300 ms after the stop.
            Thread.Sleep(300);
            Assert.Equal(samples, History(ekg)[0].Count);
        }
    }
}
