/*
 * Drives the main window and its dialogs as a user would, in a working directory holding the
 * shipped images, .conf and .ini files, so the form opens with the shipped settings. Clicks reach
 * the form's protected OnMouseClick through reflection, at points computed inside its private
 * layout rectangles, and buttons are pressed with PerformClick. A click or press that opens a
 * modal dialog goes through WhileOpen, which finds the dialog on a timer tick and acts on it until
 * it closes. Afterwards the test checks globalPreferences and the inputs' private state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace PatientMonitor.Tests
{
    /// <summary>
    /// The main window and its dialogs, started from a working directory that holds the files the
    /// build ships, and driven through their own controls.
    /// </summary>
    public class MonitorTests : WorkingDirectory
    {
        /// <summary>
        /// The window of the current test. Dispose closes it if the test left it open.
        /// </summary>
        private PatientMonitorForm form;

        public MonitorTests() : base(true)
        {
        }

        public override void Dispose()
        {
            // The exit test disposes the form itself, so only a form still open is closed, before
            // the base class deletes the working directory.
            if (form != null && !form.IsDisposed)
            {
                form.Close();
            }
            base.Dispose();
        }

        private void Start(bool show = true)
        {
            form = new PatientMonitorForm();
            // Start(false) leaves the form hidden, for the test that drives the window state by
            // hand.
            if (show)
            {
                form.Show();
            }
        }

        private void Click(Point point)
        {
            // Calls the protected handler directly: a left single click at the given point in form
            // coordinates, without moving the real mouse.
            Call(form, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
        }

        private void ClickWithDialogOpen<TDialog>(Point point, Action<TDialog> act) where TDialog : Form
        {
            // The click opens a modal dialog and returns only after act has closed it.
            WhileOpen(() => Click(point), act);
        }

        private void PressWithDialogOpen<TDialog>(string button, Action<TDialog> act) where TDialog : Form
        {
            // The button is taken from the form's private field of that name.
            WhileOpen(() => Get<Button>(form, button).PerformClick(), act);
        }

        private static Point Inside(Rectangle area, double x, double y)
        {
            // Fractions of the rectangle's size: x 0.2 in a rectangle at X 100 and 500 wide gives
            // 100 + 100 = 200.
            return new Point(area.X + (int)(x * area.Width), area.Y + (int)(y * area.Height));
        }

        [Fact]
        public void OpensInTheSavedViewWithItsGraphsMappedToTheNamedInputs()
        {
            Start();

            // The shipped .ini opens view 2, whose four graph slots name these channels of the
            // inputs.
            Assert.Equal(2, form.globalPreferences.currentView);
            Assert.Equal(new[] { "EKG", "Pleth", "Systolic Pressure", "Temperature" }, Array.ConvertAll(form.globalPreferences.View2GraphInput, slot => slot.input.GetDataChannelName(slot.channel)));
            // The slot holds the form's own EKG instance.
            Assert.Same(Get<EKG>(form, "mEKG"), form.globalPreferences.View1GraphInput[0].input);
            // The first three controls are the buttons, in this order.
            Assert.Equal("Preferences Views Exit", string.Join(" ", new[] { form.Controls[0].Text, form.Controls[1].Text, form.Controls[2].Text }));
            // Both rectangles have been laid out once the form is shown.
            Assert.False(Get<Rectangle>(form, "Graph4Rectangle").IsEmpty || Get<Rectangle>(form, "TemperatureRectangle").IsEmpty);
            // The shipped settings give the traces and numbers their colours.
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), Get<EKG>(form, "mEKG").GraphProperties[0].GraphColor.ToArgb());

            // Frames that fail, here for a missing image, do not stop the frames after them.
            File.Move("obj/images/tape.png", "tape.png");
            // While the image is missing, the frames drawn by the refresh timer fail, and after it
            // is back the timer must keep running.
            System.Threading.Thread.Sleep(300);
            File.Move("tape.png", "obj/images/tape.png");
            // The timer is stopped and given 300 ms so a frame under way can finish. A failed
            // frame must not leave IsRefreshing set.
            Get<System.Timers.Timer>(form, "refreshTimer").Stop();
            System.Threading.Thread.Sleep(300);
            Assert.False(Get<bool>(form, "IsRefreshing"));
        }

        [Fact]
        public void ViewsButtonSwitchesTheViewAndTheExitArrowKeepsIt()
        {
            Start();

            // View1Button picks the one-graph view, whose first graph then takes more than 80
            // percent of the width.
            PressWithDialogOpen<ViewDialog>("ChangeViewButton", dialog => Get<Button>(dialog, "View1Button").PerformClick());
            Assert.Equal(1, form.globalPreferences.currentView);
            Assert.True(Get<Rectangle>(form, "Graph1Rectangle").Width > 0.8 * form.DisplayRectangle.Width);

            // Leaving the dialog by its ExitButton keeps the current view.
            PressWithDialogOpen<ViewDialog>("ChangeViewButton", dialog => Get<Button>(dialog, "ExitButton").PerformClick());
            Assert.Equal(1, form.globalPreferences.currentView);

            PressWithDialogOpen<ViewDialog>("ChangeViewButton", dialog => Get<Button>(dialog, "View2Button").PerformClick());
            Assert.Equal(2, form.globalPreferences.currentView);
        }

        [Fact]
        public void PreferencesSwitchTheInputsBetweenSimulationAndLive()
        {
            Start();
            EKG ekg = Get<EKG>(form, "mEKG");
            Thermometer thermometer = Get<Thermometer>(form, "mThermometer");
            // The shipped settings start the inputs live.
            Assert.True(ekg.Started && !ekg.IsSimulating);

            PressWithDialogOpen<PreferencesDialog>("PreferencesButton", dialog =>
            {
                // Both boxes take effect on leaving by ExitButton: the preferences are stored and
                // every input moves to its simulation.
                Get<CheckBox>(dialog, "SimulateDataCheckbox").Checked = true;
                Get<CheckBox>(dialog, "SoundsCheckbox").Checked = true;
                Get<Button>(dialog, "ExitButton").PerformClick();
            });
            Assert.True(form.globalPreferences.SimulateData && form.globalPreferences.Sounds);
            Assert.True(ekg.IsSimulating && thermometer.IsSimulating);

            PressWithDialogOpen<PreferencesDialog>("PreferencesButton", dialog =>
            {
                Get<CheckBox>(dialog, "SimulateDataCheckbox").Checked = false;
                Get<Button>(dialog, "ExitButton").PerformClick();
            });
            // Unchecking brings the inputs back to live reading: the EKG is started again and no
            // longer simulating.
            Assert.True(ekg.Started && !ekg.IsSimulating && !thermometer.IsSimulating);
        }

        [Fact]
        public void DescriptionStripEditsThePatientAndANonNumericAgeBecomesZero()
        {
            Start();
            // Set before opening, so the dialog shows the age as the text 40.
            form.globalPreferences.Description.Age = 40;

            // A click at the left of the description strip opens the patient dialog.
            ClickWithDialogOpen<DescriptionDialog>(Inside(Get<Rectangle>(form, "DescriptionRectangle"), 0.2, 0.5), dialog =>
            {
                Assert.Equal("40", Get<TextBox>(dialog, "AgeTextBox").Text);
                // Surrounding spaces are trimmed from the bed, an age that is not a number is
                // stored as 0, and the notes keep their line break.
                Get<TextBox>(dialog, "BedTextBox").Text = " 12 ";
                Get<TextBox>(dialog, "NameTextBox").Text = "Ann Lee";
                Get<TextBox>(dialog, "AgeTextBox").Text = "forty";
                Get<TextBox>(dialog, "DiagnosisTextBox").Text = "Sepsis";
                Get<RichTextBox>(dialog, "NotesTextBox").Text = "first\nsecond";
                Get<Button>(dialog, "ExitButton").PerformClick();
            });

            Assert.Equal(new PatientInformation { Bed = "12", Name = "Ann Lee", Age = 0, Diagnosis = "Sepsis", Notes = "first\nsecond" }, form.globalPreferences.Description);
        }

        [Fact]
        public void SourcesStripChoosesThePulseSource()
        {
            Start();
            Rectangle sources = Get<Rectangle>(form, "PulseSourcesRectangle");

            // The strip is split across its width: a click at 85 percent picks Pleth, one at 15
            // percent changes nothing, and one in the middle picks EKG.
            Click(Inside(sources, 0.85, 0.5));
            Assert.Equal(PulseSource.Pleth, form.globalPreferences.PulseSourceCode);
            Click(Inside(sources, 0.15, 0.5));
            Assert.Equal(PulseSource.Pleth, form.globalPreferences.PulseSourceCode);
            Click(Inside(sources, 0.5, 0.5));
            Assert.Equal(PulseSource.EKG, form.globalPreferences.PulseSourceCode);
        }

        [Fact]
        public void AlarmDialogsKeepLowerBelowUpperInTheirUnitsAndShareThePulseLimits()
        {
            Start();
            // A click low in the temperature box opens its alarm dialog. The scroll bars count
            // tenths of a degree, so 370 is 37.0.
            ClickWithDialogOpen<AlarmSettingsDialog>(Inside(Get<Rectangle>(form, "TemperatureRectangle"), 0.5, 0.8), dialog =>
            {
                Get<HScrollBar>(dialog, "UpperLimitScrollbar").Value = 370;
                // Moving the lower limit above the upper pulls it back to the upper value, 370.
                Get<HScrollBar>(dialog, "LowerLimitScrollbar").Value = 380;
                Assert.Equal(370, Get<HScrollBar>(dialog, "LowerLimitScrollbar").Value);
                Get<HScrollBar>(dialog, "LowerLimitScrollbar").Value = 365;
                // The two image clicks leave audio feedback on and visual feedback off.
                Call(Get<PictureBox>(dialog, "AudioFeedbackImage"), "OnClick", EventArgs.Empty);
                Call(Get<PictureBox>(dialog, "VisualFeedbackImage"), "OnClick", EventArgs.Empty);
                Get<Button>(dialog, "ExitButton").PerformClick();
            });
            AlarmSettings temperature = Get<Thermometer>(form, "mThermometer").AlarmLimits[0];
            Assert.Equal(new[] { 36.5, 37.0 }, new[] { temperature.LowerLimit, temperature.UpperLimit });
            Assert.True(temperature.AudioFeedback && !temperature.VisualFeedback);

            // With Pleth as the pulse source, the pulse box edits the pulseoximeter's pulse
            // limits.
            form.globalPreferences.PulseSourceCode = PulseSource.Pleth;
            ClickWithDialogOpen<AlarmSettingsDialog>(Inside(Get<Rectangle>(form, "PulseRectangle"), 0.1, 0.9), dialog =>
            {
                // Asking for an upper limit of 40, below the lower limit of 50, leaves both at 50.
                Get<HScrollBar>(dialog, "UpperLimitScrollbar").Value = 40;
                Get<Button>(dialog, "ExitButton").PerformClick();
            });
            AlarmSettings pulse = Get<Pulseoximeter>(form, "mPulseoximeter").AlarmLimits[(int)PulseoximeterChannel.Pulse];
            Assert.Equal(new[] { 50.0, 50.0 }, new[] { pulse.LowerLimit, pulse.UpperLimit });
            // After the edit, the EKG's pulse limits must equal the pulseoximeter's.
            Assert.Equal(pulse, Get<EKG>(form, "mEKG").AlarmLimits[(int)EKGChannel.Pulse]);
        }

        [Fact]
        public void AlarmSoundsWhenAReadingReachesALimitWithAudioFeedbackOn()
        {
            Start();
            Thermometer thermometer = Get<Thermometer>(form, "mThermometer");
            // Audio feedback must be on for a reading at or past a limit to sound the alarm.
            thermometer.AlarmLimits[0].AudioFeedback = true;
            // With the shipped limits only 37.9 lies inside. The other three reach or pass a
            // limit.
            foreach (double reading in new[] { 38.0, 37.9, 36.0, 38.5 })
            {
                History(thermometer)[0].Add(new DataPoint(reading));
                // CheckAlarms judges the newest reading in the history each time it runs.
                Call(form, "CheckAlarms");
                Assert.Equal(reading != 37.9, Get<bool>(form, "AudioAlarmActivated"));
            }
            // Switching audio off clears the alarm on the next check, even with 38.5 still the
            // latest reading.
            thermometer.AlarmLimits[0].AudioFeedback = false;
            Call(form, "CheckAlarms");
            Assert.False(Get<bool>(form, "AudioAlarmActivated"));
        }

        [Fact]
        public void GraphSettingsApplyToTheTraceAndConfirmSwitchesTheGraph()
        {
            Start();
            EKG ekg = Get<EKG>(form, "mEKG");

            // A click in Graph1Rectangle opens the settings of the graph shown there, the EKG
            // trace.
            ClickWithDialogOpen<GraphSettingsDialog>(Inside(Get<Rectangle>(form, "Graph1Rectangle"), 0.3, 0.5), dialog =>
            {
                // Interval step 8 ends as 30000 ms. The resolution bar moves to 4 with it and is
                // held there when set to 0, and it ends as a resolution of 30.
                Get<HScrollBar>(dialog, "IntervalScrollbar").Value = 8;
                Assert.Equal(4, Get<HScrollBar>(dialog, "ResolutionIntervalScrollbar").Value);
                Get<HScrollBar>(dialog, "ResolutionIntervalScrollbar").Value = 0;
                Assert.Equal(4, Get<HScrollBar>(dialog, "ResolutionIntervalScrollbar").Value);
                Get<CheckBox>(dialog, "FillGraphCheckbox").Checked = true;
                Get<CheckBox>(dialog, "GridlinesCheckbox").Checked = true;
                Get<CheckBox>(dialog, "AutoMinValueCheckbox").Checked = false;
                Get<CheckBox>(dialog, "AutoMaxValueCheckbox").Checked = false;
                // A maximum of 500 is 50.0. A minimum of 700 would pass it, so the minimum stops
                // at 49.9, one step below.
                Get<HScrollBar>(dialog, "MaxValueScrollbar").Value = 500;
                Get<HScrollBar>(dialog, "MinValueScrollbar").Value = 700;

                // Cancel keeps the graph: a later click where Confirm was drawn does nothing, and
                // each setting still answers once.
                Call(Get<Label>(dialog, "TemperatureGraphLabel"), "OnClick", EventArgs.Empty);
                // After Cancel, a click where Confirm was drawn must leave GraphSelected on EKG.
                Rectangle cancel = Get<Rectangle>(dialog, "CancelRectangle");
                Call(dialog, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, cancel.X + 5, cancel.Y + 5, 0));
                Rectangle confirm = Get<Rectangle>(dialog, "ConfirmRectangle");
                Call(dialog, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, confirm.X + 5, confirm.Y + 5, 0));
                // GraphSelected is read through the dialog class, not through the dialog instance.
                Assert.Equal("EKG", GraphSettingsDialog.GraphDialogReturn.GraphSelected);
                // A counting colour dialog replaces cDialog, so one button click must show it
                // exactly once.
                CountingColorDialog colours = new CountingColorDialog();
                Set(dialog, "cDialog", colours);
                Call(Get<Button>(dialog, "GraphColorButton"), "OnClick", EventArgs.Empty);
                Assert.Equal(1, colours.Shown);

                // Choosing Pleth and confirming puts the pulseoximeter's plethysmograph into the
                // first slot of view 2.
                Call(Get<Label>(dialog, "PlethGraphLabel"), "OnClick", EventArgs.Empty);
                Call(dialog, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, confirm.X + 5, confirm.Y + 5, 0));
            });

            GraphViewProperties graph = ekg.GraphProperties[(int)EKGChannel.EKG];
            Assert.Equal(new[] { 30000.0, 30.0, 49.9, 50.0 }, new[] { graph.IntervalLength, graph.Resolution, graph.Minimum, graph.Maximum });
            Assert.True(graph.FillGraph && graph.Gridlines && graph.ManualMinimum && graph.ManualMaximum);
            GraphInput slot = form.globalPreferences.View2GraphInput[0];
            Assert.Same(Get<Pulseoximeter>(form, "mPulseoximeter"), slot.input);
            Assert.Equal((int)PulseoximeterChannel.Plethysmograph, slot.channel);
        }

        /// <summary>Counts the times it is shown, and answers each with Cancel at once.</summary>
        private class CountingColorDialog : ColorDialog
        {
            public int Shown;

            protected override bool RunDialog(IntPtr hwndOwner)
            {
                Shown++;
                // False answers as Cancel, so no colour changes and no window waits for input.
                return false;
            }
        }

        [Fact]
        public void UpperGraphButtonPausesAndResumesTheTrace()
        {
            Start();
            Rectangle graph = Get<Rectangle>(form, "Graph2Rectangle");
            // The pause button sits a quarter of the graph height in from the right edge and 27
            // percent of the height down.
            Point pause = new Point(graph.Right - (int)(0.25 * graph.Height), graph.Y + (int)(0.27 * graph.Height));
            Pulseoximeter oximeter = Get<Pulseoximeter>(form, "mPulseoximeter");

            Click(pause);
            Assert.True(oximeter.GraphProperties[0].Paused);
            // PauseTime records when the pause began, within five seconds of now.
            Assert.InRange(DateTime.Now - oximeter.GraphProperties[0].PauseTime, TimeSpan.Zero, TimeSpan.FromSeconds(5));
            Click(pause);
            Assert.False(oximeter.GraphProperties[0].Paused);
        }

        [Fact]
        public void ExitAsksFirstAndOnlyOkSavesAndCloses()
        {
            Start();
            form.globalPreferences.PulseSourceCode = PulseSource.Pleth;

            // Cancel on the exit question leaves the form open and writes nothing, so the .ini
            // still holds the shipped EKG source.
            PressWithDialogOpen<Form>("ExitButton", box => box.DialogResult = DialogResult.Cancel);
            Assert.False(form.IsDisposed);
            Assert.Contains("pulsesource=EKG", File.ReadAllLines("PatientMonitorConfiguration.ini"));

            // OK saves the Pleth source, closes the form and stops the inputs.
            PressWithDialogOpen<Form>("ExitButton", box => box.DialogResult = DialogResult.OK);
            Assert.True(form.IsDisposed);
            Assert.Contains("pulsesource=Pleth", File.ReadAllLines("PatientMonitorConfiguration.ini"));
            Assert.False(Get<EKG>(form, "mEKG").Started);
        }

        [Fact]
        public void MaximisingDropsTheBorderAndADoubleClickRestoresIt()
        {
            Start(false);

            form.WindowState = FormWindowState.Maximized;
            // The form is not shown, so OnResize is called directly after the state change. Once
            // maximised, the border goes.
            Call(form, "OnResize", EventArgs.Empty);
            Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);

            // A double click restores both the normal state and the sizable border.
            Call(form, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 10, 10, 0));
            Assert.Equal(FormWindowState.Normal, form.WindowState);
            Assert.Equal(FormBorderStyle.Sizable, form.FormBorderStyle);
        }
    }
}
