/*
 * Shows live readings from four input objects (a pulse oximeter, an EKG, a manometer and a
 * thermometer) in one of two screen layouts, and lets the user change alarm limits, graph
 * settings, the pulse source and the view by clicking on regions of the form. Five System.Timers
 * timers run on pool threads: they repaint every 100 ms, toggle alarm blinking, check alarms for
 * sound, repeat a no-data sound, and save input history in turn. Every full frame goes through
 * refreshTimer_Elapsed into PaintView1 or PaintView2, which draw off-screen, register each drawing
 * object with FrameResource and dispose them all after rendering. The layout rectangles are
 * computed on resize by the *_Initialize methods, and both the painting and the click hit tests
 * read them, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading;
using System.Timers;
using System.Media;

namespace PatientMonitor
{
    /// <summary>
    /// Main monitor window. It owns the input objects, timers and layout state, and it is the only
    /// place where the mapping between clickable regions and settings is kept.
    /// </summary>
    public class PatientMonitorForm : Form
    {
        /// <summary>
        /// Repaint period in milliseconds for refreshTimer. FlashHeartBeatSymbol also uses it as
        /// the time a beat dot stays drawn before it is painted over.
        /// </summary>
        private const int Refreshtime = 100;

        /// <summary>
        /// Designer container. Nothing in this class assigns it, so Dispose only reaches
        /// base.Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Tick counter for HistorySaveTimer. Its value modulo 4 picks which input saves its
        /// history on that tick.
        /// </summary>
        private int InputHistorySaveCycle = 0;

        /// <summary>
        /// Read throughout for colours, the view, the pulse source, the description and the graph
        /// bindings. PreferencesButton_Click replaces the whole object with the dialog's return
        /// value, so keeping a reference to an older instance would miss later changes.
        /// </summary>
        public Preferences globalPreferences = new Preferences();
        /// <summary>
        /// Shared by the beat sound and the alarm sound. Each caller sets SoundLocation right
        /// before Play, so the last caller decides which file is played.
        /// </summary>
        private SoundPlayer audioPlayer = new SoundPlayer();
        /// <summary>
        /// Skips a repaint while one is already in progress; tested and set under RefreshLock.
        /// </summary>
        private bool IsRefreshing = false;
        /// <summary>
        /// Guards only the test-and-set of IsRefreshing at the start of a paint. The flag is
        /// cleared again without the lock.
        /// </summary>
        private readonly object RefreshLock = new object();
        /// <summary>
        /// The Graphics, fonts, brushes, pens, regions and images made for the frame being
        /// painted. They are disposed once it is shown, or with the next frame if it failed.
        /// </summary>
        private List<IDisposable> FrameResources = new List<IDisposable>();

        /// <summary>
        /// The four inputs are created once for the form's lifetime. The constructor and the
        /// preferences dialog only stop and start them; they are never replaced.
        /// </summary>
        private Pulseoximeter mPulseoximeter = new Pulseoximeter();
        private EKG mEKG = new EKG();
        private Manometer mManometer = new Manometer();
        private Thermometer mThermometer = new Thermometer();

        /// <summary>
        /// The three buttons are created once. Each layout pass removes every control and adds
        /// these back with a new position, size and font.
        /// </summary>
        private Button PreferencesButton = new Button();
        private Button ChangeViewButton = new Button();
        private Button ExitButton = new Button();

        /// <summary>
        /// Shared across frames and not registered with FrameResource, so DisposeFrameResources
        /// leaves it alive.
        /// </summary>
        private Pen SeparatingLinesPen = new Pen(Color.LightGray, 2);
        private Color DescriptionColor = Color.LightGray;
        private Color PulseColor = Color.LawnGreen;
        private Color SpO2Color = Color.Red;
        private Color PressureColor = Color.Yellow;
        private Color TemperatureColor = Color.LightSkyBlue;
        private Color GraphZeroLineColor = Color.LightYellow;
        /// <summary>
        /// Centred single-line format used for the large value text in view 1.
        /// </summary>
        private TextFormatFlags AlignCenter = TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine;
        private TextFormatFlags AlignRight = TextFormatFlags.Right | TextFormatFlags.SingleLine;

        /// <summary>
        /// Set while FlashHeartBeatSymbol has a beat dot drawn. A full repaint in that window also
        /// fills the dot, so the frame does not erase a flash that is in progress.
        /// </summary>
        private bool PlethHeartBeatSymbolVisible = false;
        private bool EKGHeartBeatSymbolVisible = false;
        /// <summary>
        /// Sized and placed by SetHeartBeatSymbolRectangle for the current view.
        /// FlashHeartBeatSymbol and both paint methods draw there.
        /// </summary>
        private Rectangle PlethHeartBeatSymbol = new Rectangle();
        private Rectangle EKGHeartBeatSymbol = new Rectangle();
        /// <summary>
        /// Header strip. Painting writes the description at its left, and a click inside it opens
        /// the description dialog. DateTimeRectangle covers the same area, with the clock drawn
        /// right-aligned.
        /// </summary>
        private Rectangle DescriptionRectangle = new Rectangle();
        private Rectangle DateTimeRectangle = new Rectangle();
        /// <summary>
        /// The value regions and graph areas below are written by the layout methods and read by
        /// both painting and the click handler. PulseSourcesRectangle lies inside PulseRectangle in
        /// both layouts.
        /// </summary>
        private Rectangle PulseRectangle = new Rectangle();
        private Rectangle PulseSourcesRectangle = new Rectangle();
        /// <summary>
        /// SpO2 region. Both layouts set it, and a click in it opens the saturation alarm dialog.
        /// </summary>
        private Rectangle SpO2Rectangle = new Rectangle();
        /// <summary>
        /// Pressure and temperature regions are only set by the view 2 layout. In view 1 they keep
        /// whatever an earlier view 2 layout left, so the click handler also checks the view
        /// number.
        /// </summary>
        private Rectangle PressureRectangle = new Rectangle();
        private Rectangle TemperatureRectangle = new Rectangle();
        /// <summary>
        /// Graph1Rectangle is set by both layouts. Graph2 to Graph4 are set only by the view 2
        /// layout.
        /// </summary>
        private Rectangle Graph1Rectangle = new Rectangle();
        private Rectangle Graph2Rectangle = new Rectangle();
        private Rectangle Graph3Rectangle = new Rectangle();
        private Rectangle Graph4Rectangle = new Rectangle();

        /// <summary>
        /// System.Timers timers raise Elapsed on thread pool threads, not on the UI thread. Every
        /// handler below therefore runs alongside user input and the other timers.
        /// </summary>
        private System.Timers.Timer refreshTimer = new System.Timers.Timer(Refreshtime);
        /// <summary>
        /// The 500 ms toggle gives out-of-limit values a one-second on/off blink cycle.
        /// </summary>
        private System.Timers.Timer blinkTimer = new System.Timers.Timer(500);
        /// <summary>
        /// Every 300 ms the alarm state is re-evaluated, and the alarm sound is played while any
        /// limit is breached.
        /// </summary>
        private System.Timers.Timer AudioFeedbackTimer = new System.Timers.Timer(300);
        /// <summary>
        /// Not enabled in the constructor. NoDataNotification switches it on, and it switches
        /// itself off once every input has data again.
        /// </summary>
        private System.Timers.Timer NoDataNotificationTimer = new System.Timers.Timer(2000);
        /// <summary>
        /// Every 15 s one input saves its history, so each of the four saves once a minute.
        /// </summary>
        private System.Timers.Timer HistorySaveTimer = new System.Timers.Timer(15 * 1000);

        /// <summary>
        /// Flipped by blinkTimer. The paint methods draw an out-of-limit value only while this is
        /// true.
        /// </summary>
        private bool blinkVisible = false;
        /// <summary>
        /// Written by CheckAlarms. It chooses whether the alarm sound plays, and while it is true
        /// it also silences the per-beat sound in FlashHeartBeatSymbol.
        /// </summary>
        private bool AudioAlarmActivated = false;
        /// <summary>
        /// Makes a 300 ms alarm tick return at once while an earlier tick is still inside
        /// AudioFeedbackTimer_Elapsed.
        /// </summary>
        private bool IsPlayingAlarm = false;

        /// <summary>
        /// Settings load first because nearly every later step reads globalPreferences. Next come
        /// the timers and event handlers, then the inputs start, then the buttons and graph
        /// bindings are set up. The closing call to the resize handler computes the first layout
        /// and paints the first frame.
        /// </summary>
        public PatientMonitorForm()
        {
            // Load settings from file
            globalPreferences.LoadSettings();
            // Required for Windows Form Designer support
            InitializeComponent();

            // Initialize timers:
            // refreshTimer: refresh the form every 100 ms
            refreshTimer.Elapsed += new ElapsedEventHandler(refreshTimer_Elapsed);
            // AutoReset makes the timer keep firing at its interval instead of firing once.
            refreshTimer.AutoReset = true;
            refreshTimer.Enabled = true;

            // blinkTimer: blinks alarms highlighting
            blinkTimer.Elapsed += new ElapsedEventHandler(blinkTimer_Elapsed);
            blinkTimer.AutoReset = true;
            blinkTimer.Enabled = true;

            // AudioFeedbackTimer: plays alarm sounds
            AudioFeedbackTimer.Elapsed += new ElapsedEventHandler(AudioFeedbackTimer_Elapsed);
            AudioFeedbackTimer.AutoReset = true;
            AudioFeedbackTimer.Enabled = true;

            // NoDataNotificationTimer: starts playing the No Data alarm to let the user know he/she should check the sensor connection
            NoDataNotificationTimer.Elapsed += new ElapsedEventHandler(NoDataNotificationTimer_Elapsed);

            // HistorySaveTimer keeps its default interval setup from the field: 15 s, repeating.
            HistorySaveTimer.Elapsed += new ElapsedEventHandler(HistorySaveTimer_Elapsed);
            HistorySaveTimer.AutoReset = true;
            HistorySaveTimer.Enabled = true;

            // Pulseoximeter events
            mPulseoximeter.PulseBeatDetected += new Pulseoximeter.PulseBeatDetectedEventHandler(mPulseoximeter_PulseBeatDetected);

            // EKG events
            mEKG.PulseBeatDetected += new EKG.PulseBeatDetectedEventHandler(mEKG_PulseBeatDetected);

            // No data event
            mEKG.NoData += new Input.NoDataEventHandler(this.NoDataNotification);
            // All four inputs share one no-data handler. That handler only enables the
            // notification timer, and the timer itself checks which inputs lack data.
            mPulseoximeter.NoData += new Input.NoDataEventHandler(this.NoDataNotification);
            mManometer.NoData += new Input.NoDataEventHandler(this.NoDataNotification);
            mThermometer.NoData += new Input.NoDataEventHandler(this.NoDataNotification);

            // Start the simulation
            if (globalPreferences.SimulateData == true)
            {
                // SimulateData chooses between generated and device data for all four inputs
                // together. PreferencesButton_Click makes the same choice again after the dialog
                // closes.
                mPulseoximeter.StartSimulation();
                mEKG.StartSimulation();
                mManometer.StartSimulation();
                mThermometer.StartSimulation();
            }
            else
            {
                mEKG.Start();
                mPulseoximeter.Start();
                mManometer.Start();
                mThermometer.Start();
            }

            // Set heart beat symbol rectangle
            SetHeartBeatSymbolRectangle();

            // Adjust button appearance
            PreferencesButton.Text = "Preferences";
            // Button colours come from preferences here and again after the preferences dialog
            // closes.
            PreferencesButton.BackColor = globalPreferences.ButtonBackColor;
            PreferencesButton.Click += new EventHandler(PreferencesButton_Click);

            ChangeViewButton.Text = "Views";
            ChangeViewButton.BackColor = globalPreferences.ButtonBackColor;
            ChangeViewButton.Click += new EventHandler(ChangeViewButton_Click);

            ExitButton.Text = "Exit";
            ExitButton.BackColor = globalPreferences.ButtonBackColor;
            ExitButton.Click += new EventHandler(ExitButton_Click);

            // Set initial Graph Inputs
            globalPreferences.View1GraphInput[0] = new GraphInput();

            // View 2's first three entries get fresh empty values. SetGraphInputs, called next,
            // overwrites every entry it maps for both views.
            for (int i = 0; i < 3; i++)
            {
                globalPreferences.View2GraphInput[i] = new GraphInput();
            }

            // Binds each graph slot to an input and channel from the names saved in preferences.
            // This must happen before the first paint, because CustomGraph reads these bindings.
            SetGraphInputs();

            // Sender and arguments are not used by the handler. The call sets the border style,
            // computes the layout for the current view and paints one frame straight away.
            PatientMonitorForm_Resize(this, new EventArgs());
        }

        /// <summary>
        /// For each view, maps each saved graph name to an input and a channel and stores the pair
        /// in that view's GraphInput array. The views table holds the graph count per view: 1 for
        /// view 1 and 4 for view 2. Names are trimmed and lowercased before matching. A null or
        /// unknown name falls back to the EKG waveform. Example: a saved name of " SpO2 " becomes
        /// "spo2" and binds to the pulse oximeter's Saturation channel.
        /// </summary>
        private void SetGraphInputs()
        {
            // global structure
            // { View 1 # of graphs } { View 2 # of graphs } ...
            int[][] views = { new int[] { 1 }, new int[] { 4 } };

            // The table above is written for exactly Preferences.Views views. If that constant
            // changes, this throws at construction until the table and the switches below are
            // extended.
            if (views.Length != Preferences.Views) throw new IndexOutOfRangeException();

            // i is the 1-based view number, so the graph count is at views[i - 1][0].
            for (int i = 1; i <= Preferences.Views; i++)
            {
                // total # of graphs on current view
                for (int j = 0; j < views[i - 1][0]; j++)
                {
                    // Picks the saved name for graph j of view i. A view number without a case
                    // here leaves the name empty, which maps to the EKG default below.
                    string name = "";
                    switch (i)
                    {
                        case 1:
                            name = globalPreferences.View1GraphInputName[j];
                            break;
                        case 2:
                            name = globalPreferences.View2GraphInputName[j];
                            break;
                    }

                    if (name == null) name = "";

                    // Declared without an initializer and filled field by field. This compiles
                    // only because GraphInput is a struct and every branch assigns both input and
                    // channel, its only fields.
                    GraphInput GraphIn;

                    // The cases match spaced names such as "systolic pressure" and include
                    // "pulse". The click handler's graph switch matches the dialog's values, such
                    // as "systolicpressure", and has no "pulse" case.
                    switch (name.Trim().ToLower())
                    {
                        case "ekg":
                            GraphIn.input = mEKG;
                            GraphIn.channel = (int)EKGChannel.EKG;
                            break;

                        case "pulse":
                            GraphIn.input = mPulseoximeter;
                            GraphIn.channel = (int)PulseoximeterChannel.Pulse;
                            break;

                        case "pleth":
                            GraphIn.input = mPulseoximeter;
                            GraphIn.channel = (int)PulseoximeterChannel.Plethysmograph;
                            break;

                        case "spo2":
                            GraphIn.input = mPulseoximeter;
                            GraphIn.channel = (int)PulseoximeterChannel.Saturation;
                            break;

                        case "systolic pressure":
                            GraphIn.input = mManometer;
                            GraphIn.channel = (int)ManometerChannel.Systolic;
                            break;

                        case "diastolic pressure":
                            GraphIn.input = mManometer;
                            GraphIn.channel = (int)ManometerChannel.Diastolic;
                            break;

                        case "temperature":
                            GraphIn.input = mThermometer;
                            GraphIn.channel = (int)ThermometerChannel.Temperature;
                            break;

                        // Empty, null or unrecognised names land here and show the EKG waveform
                        // instead of failing.
                        default:
                            GraphIn.input = mEKG;
                            GraphIn.channel = (int)EKGChannel.EKG;
                            break;
                    }

                    // Stores the pair in the array of the view being processed. Since GraphInput
                    // is a struct, the array slot holds its own copy.
                    switch (i)
                    {
                        case 1:
                            globalPreferences.View1GraphInput[j] = GraphIn;
                            break;

                        case 2:
                            globalPreferences.View2GraphInput[j] = GraphIn;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Saves one input per tick in a fixed rotation. Example: ticks with counter values 0, 1,
        /// 2, 3 and 4 save the EKG, pulse oximeter, manometer, thermometer, and then the EKG again.
        /// </summary>
        private void HistorySaveTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            switch (InputHistorySaveCycle % 4)
            {
                case 0:
                    mEKG.SaveHistory();
                    break;
                case 1:
                    mPulseoximeter.SaveHistory();
                    break;
                case 2:
                    mManometer.SaveHistory();
                    break;
                case 3:
                    mThermometer.SaveHistory();
                    break;
            }

            InputHistorySaveCycle++;
        }

        /// <summary>
        /// Saves settings first, so the current view, pulse source, description and bindings
        /// persist. Then it stops all four inputs and the refresh timer. Only refreshTimer is
        /// stopped here; the blink, audio, no-data and history timers are left as they are.
        /// </summary>
        private void PatientMonitorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Save settings to file
            globalPreferences.SaveSettings();

            // Stop inputs
            mPulseoximeter.Stop();
            mEKG.Stop();
            mManometer.Stop();
            mThermometer.Stop();

            // Stop the refresh
            refreshTimer.Stop();
            // Blocks the UI thread for 200 ms, two refresh periods, before closing carries on.
            Thread.Sleep(200);
        }

        /// <summary>
        /// Closes only after OK is confirmed. Close raises FormClosing, which saves settings and
        /// stops the inputs.
        /// </summary>
        private void ExitButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to shutdown the monitor?", "Confirm shutdown", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                this.Close();
            }
        }

        /// <summary>
        /// The view dialog returns a view number. Only a result from 1 to Preferences.Views changes
        /// the view; anything else keeps the current one.
        /// </summary>
        private void ChangeViewButton_Click(object sender, EventArgs e)
        {
            int res = ViewDialog.ShowViewDialog(this.Location, this.Size);
            if (res > 0 && res <= Preferences.Views)
            {
                globalPreferences.currentView = res;
            }
            // Runs the resize handler whether or not the view changed, so layout and heart-beat
            // rectangles are recomputed and a frame is painted. The handler does not read its
            // EventArgs, so null is accepted.
            PatientMonitorForm_Resize(this, null);
        }

        /// <summary>
        /// Replaces the whole preferences object with the dialog's result, so all later reads see
        /// the new values. Afterwards it recolours the buttons and restarts every input in the mode
        /// SimulateData now selects.
        /// </summary>
        private void PreferencesButton_Click(object sender, EventArgs e)
        {
            // Pass the preferences to the form
            this.globalPreferences = PreferencesDialog.ShowPreferencesDialog(globalPreferences, this.Location, this.Size);

            // Recolour buttons
            PreferencesButton.BackColor = globalPreferences.ButtonBackColor;
            ChangeViewButton.BackColor = globalPreferences.ButtonBackColor;
            ExitButton.BackColor = globalPreferences.ButtonBackColor;

            // In simulation mode each input is stopped before its simulation starts. For live
            // data, Start is called directly on each input.
            if (globalPreferences.SimulateData == true)
            {
                mEKG.Stop();
                mEKG.StartSimulation();
                mPulseoximeter.Stop();
                mPulseoximeter.StartSimulation();
                mManometer.Stop();
                mManometer.StartSimulation();
                mThermometer.Stop();
                mThermometer.StartSimulation();
            }
            else
            {
                mEKG.Start();
                mPulseoximeter.Start();
                mManometer.Start();
                mThermometer.Start();
            }
        }

        /// <summary>
        /// Tests the click point against the layout regions in a fixed order, and the first hit
        /// handles the click and returns. Order matters: the pulse-source strip lies inside the
        /// pulse region, so it is tested first and a click there switches the source instead of
        /// opening the pulse alarm dialog. Every dialog's result is written straight back into
        /// preferences or into the inputs' alarm limits and graph properties.
        /// </summary>
        private void PatientMonitorForm_MouseClick(object sender, MouseEventArgs e)
        {
            // input is the preferences array itself, not a copy. Assignments such as
            // input[0].channel below change the stored binding directly.
            GraphInput[] input = null;
            switch (globalPreferences.currentView)
            {
                case 1:
                    input = globalPreferences.View1GraphInput;
                    break;

                case 2:
                    input = globalPreferences.View2GraphInput;
                    break;

                // In any view other than 1 or 2, clicks are ignored.
                default:
                    return;
            }

            if (DescriptionRectangle.Contains(e.Location))
            {
                // Opens the description dialog at the click point, sized to 70% of the client
                // area, and stores what it returns.
                globalPreferences.Description = DescriptionDialog.ShowDescriptionPropertiesDialog(this.PointToScreen(e.Location), new Size((int)(0.7 * this.DisplayRectangle.Width), (int)(0.7 * this.DisplayRectangle.Height)), globalPreferences.Description);
                return;
            }

            // The strip is split into thirds: a label, EKG, then Pleth, matching how the paint
            // methods draw it. A click on the label third changes nothing but still ends handling
            // here.
            if (PulseSourcesRectangle.Contains(e.Location))
            {
                Rectangle EKGRect = new Rectangle();
                // Example: a strip at x = 90 with width 150 gives EKG x 140 to 189 and Pleth x 190
                // to 239.
                EKGRect.Location = new Point(PulseSourcesRectangle.Location.X + PulseSourcesRectangle.Width / 3, PulseSourcesRectangle.Location.Y);
                EKGRect.Width = PulseSourcesRectangle.Width / 3;
                EKGRect.Height = PulseSourcesRectangle.Height;

                Rectangle PlethRect = new Rectangle();
                PlethRect.Location = new Point(PulseSourcesRectangle.Location.X + PulseSourcesRectangle.Width * 2 / 3, PulseSourcesRectangle.Location.Y);
                PlethRect.Size = EKGRect.Size;

                if (EKGRect.Contains(e.Location))
                    globalPreferences.PulseSourceCode = PulseSource.EKG;

                if (PlethRect.Contains(e.Location))
                    globalPreferences.PulseSourceCode = PulseSource.Pleth;

                return;
            }

            // Edits the pulse limits of the input that is the current pulse source. It then gives
            // the other input's pulse channel the same limits, so switching sources keeps the
            // alarm range.
            if (PulseRectangle.Contains(e.Location))
            {
                switch (globalPreferences.PulseSourceCode)
                {
                    case PulseSource.EKG:
                        // The dialog is placed at the region's screen position and sized as a
                        // square of the region's width.
                        mEKG.AlarmLimits[(int)EKGChannel.Pulse] = AlarmSettingsDialog.ShowAlarmSettingsDialog(this.PointToScreen(PulseRectangle.Location), new Size(PulseRectangle.Size.Width, PulseRectangle.Size.Width), "pulse", mEKG.AlarmLimits[(int)EKGChannel.Pulse]);
                        mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse] = mEKG.AlarmLimits[(int)EKGChannel.Pulse];
                        break;

                    case PulseSource.Pleth:
                        mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse] = AlarmSettingsDialog.ShowAlarmSettingsDialog(this.PointToScreen(PulseRectangle.Location), new Size(PulseRectangle.Size.Width, PulseRectangle.Size.Width), "pulse", mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse]);
                        mEKG.AlarmLimits[(int)EKGChannel.Pulse] = mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse];
                        break;
                }
                return;
            }

            if (SpO2Rectangle.Contains(e.Location))
            {
                // The saturation limits are held only by the pulse oximeter, so no second input is
                // updated.
                mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Saturation] = AlarmSettingsDialog.ShowAlarmSettingsDialog(this.PointToScreen(SpO2Rectangle.Location), new Size(SpO2Rectangle.Size.Width, SpO2Rectangle.Size.Width), "spo2", mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Saturation]);
                return;
            }

            // Opens two dialogs one after the other, systolic first and then diastolic, and each
            // result is stored as soon as its dialog returns.
            if (PressureRectangle.Contains(e.Location) && globalPreferences.currentView == 2)
            {
                mManometer.AlarmLimits[(int)ManometerChannel.Systolic] = AlarmSettingsDialog.ShowAlarmSettingsDialog(this.PointToScreen(PressureRectangle.Location), new Size(PressureRectangle.Size.Width, PressureRectangle.Size.Width), "systolicpressure", mManometer.AlarmLimits[(int)ManometerChannel.Systolic]);
                mManometer.AlarmLimits[(int)ManometerChannel.Diastolic] = AlarmSettingsDialog.ShowAlarmSettingsDialog(this.PointToScreen(PressureRectangle.Location), new Size(PressureRectangle.Size.Width, PressureRectangle.Size.Width), "diastolicpressure", mManometer.AlarmLimits[(int)ManometerChannel.Diastolic]);
                return;
            }

            // Temperature limits live on the thermometer's single channel. Like pressure, this
            // region only counts in view 2.
            if (TemperatureRectangle.Contains(e.Location) && globalPreferences.currentView == 2)
            {
                mThermometer.AlarmLimits[(int)ThermometerChannel.Temperature] = AlarmSettingsDialog.ShowAlarmSettingsDialog(this.PointToScreen(TemperatureRectangle.Location), new Size(TemperatureRectangle.Size.Width, TemperatureRectangle.Size.Width), "temperature", mThermometer.AlarmLimits[(int)ThermometerChannel.Temperature]);
                return;
            }

            // A click inside the graph lands on one of three targets: the pause button toggles
            // freezing, the tape button is consumed with no action, and anything else opens the
            // graph settings dialog.
            if (Graph1Rectangle.Contains(e.Location))
            {
                // The graph's current channel, read before the dialog may rebind it.
                int Graph1Channel = input[0].channel;

                // Same formulas CustomGraph uses to draw the buttons, so hits line up with the
                // images. Example: an area at x 10, y 300, width 500, height 100 puts Play at
                // (465, 307) and Tape at (465, 353), both 40 px square.
                Rectangle PlayButton = new Rectangle((int)(Graph1Rectangle.X + Graph1Rectangle.Width - 0.45 * Graph1Rectangle.Height), (int)(Graph1Rectangle.Y + 0.07 * Graph1Rectangle.Height), (int)(0.4 * Graph1Rectangle.Height), (int)(0.4 * Graph1Rectangle.Height));
                Rectangle TapeButton = new Rectangle((int)(Graph1Rectangle.Width + Graph1Rectangle.X - 0.45 * Graph1Rectangle.Height), (int)(Graph1Rectangle.Y + 0.53 * Graph1Rectangle.Height), (int)(0.4 * Graph1Rectangle.Height), (int)(0.4 * Graph1Rectangle.Height));

                if (PlayButton.Contains(e.Location))
                {
                    // Toggling Paused and stamping PauseTime makes CustomGraph draw only history
                    // up to this moment. Unpausing also stamps the time, but CustomGraph ignores
                    // PauseTime once Paused is false.
                    input[0].input.GraphProperties[Graph1Channel].Paused = !input[0].input.GraphProperties[Graph1Channel].Paused;
                    input[0].input.GraphProperties[Graph1Channel].PauseTime = DateTime.Now;
                    return;
                }

                if (TapeButton.Contains(e.Location))
                {
                    return;
                }

                string Graph1Name = input[0].input.GetDataChannelName(Graph1Channel);

                // The dialog gets the graph's current properties and channel name. It returns new
                // properties and the name of the graph the user picked.
                GraphSettingsDialogReturn dReturn = GraphSettingsDialog.ShowGraphPropertiesDialog(this.PointToScreen(e.Location), new Size(Graph1Rectangle.Width, Graph1Rectangle.Width), input[0].input.GraphProperties[Graph1Channel], Graph1Name);

                // Properties are written back before any rebinding, so they go to the channel that
                // was shown when the dialog opened.
                input[0].input.GraphProperties[Graph1Channel] = dReturn.GraphProperties;
                // Rebinding happens only when the returned name differs from the current channel
                // name in lowercase. A returned name that matches no case below leaves the binding
                // unchanged.
                if (dReturn.GraphSelected != Graph1Name.ToLower())
                {
                    switch (dReturn.GraphSelected)
                    {
                        case "ekg":
                            input[0].input = mEKG;
                            input[0].channel = (int)EKGChannel.EKG;
                            break;

                        case "pleth":
                            input[0].input = mPulseoximeter;
                            input[0].channel = (int)PulseoximeterChannel.Plethysmograph;
                            break;

                        case "spo2":
                            input[0].input = mPulseoximeter;
                            input[0].channel = (int)PulseoximeterChannel.Saturation;
                            break;

                        case "systolicpressure":
                            input[0].input = mManometer;
                            input[0].channel = (int)ManometerChannel.Systolic;
                            break;

                        case "diastolicpressure":
                            input[0].input = mManometer;
                            input[0].channel = (int)ManometerChannel.Diastolic;
                            break;

                        case "temperature":
                            input[0].input = mThermometer;
                            input[0].channel = (int)ThermometerChannel.Temperature;
                            break;
                    }
                }
                return;
            }

            // Same handling as graph 1, for binding index 1. This graph exists only in view 2.
            if (Graph2Rectangle.Contains(e.Location) && globalPreferences.currentView == 2)
            {
                // Channel of the second binding, read before the dialog may change it.
                int Graph2Channel = input[1].channel;

                Rectangle PlayButton = new Rectangle((int)(Graph2Rectangle.X + Graph2Rectangle.Width - 0.45 * Graph2Rectangle.Height), (int)(Graph2Rectangle.Y + 0.07 * Graph2Rectangle.Height), (int)(0.4 * Graph2Rectangle.Height), (int)(0.4 * Graph2Rectangle.Height));
                Rectangle TapeButton = new Rectangle((int)(Graph2Rectangle.Width + Graph2Rectangle.X - 0.45 * Graph2Rectangle.Height), (int)(Graph2Rectangle.Y + 0.53 * Graph2Rectangle.Height), (int)(0.4 * Graph2Rectangle.Height), (int)(0.4 * Graph2Rectangle.Height));

                if (PlayButton.Contains(e.Location))
                {
                    input[1].input.GraphProperties[Graph2Channel].Paused = !input[1].input.GraphProperties[Graph2Channel].Paused;
                    input[1].input.GraphProperties[Graph2Channel].PauseTime = DateTime.Now;
                    return;
                }

                if (TapeButton.Contains(e.Location))
                {
                    return;
                }

                // The current channel's name, used both to label the dialog and to detect whether
                // the user picked a different graph.
                string Graph2Name = input[1].input.GetDataChannelName(Graph2Channel);

                GraphSettingsDialogReturn dReturn = GraphSettingsDialog.ShowGraphPropertiesDialog(this.PointToScreen(e.Location), new Size(Graph2Rectangle.Width, Graph2Rectangle.Width), input[1].input.GraphProperties[Graph2Channel], Graph2Name);

                input[1].input.GraphProperties[Graph2Channel] = dReturn.GraphProperties;
                if (dReturn.GraphSelected != Graph2Name.ToLower())
                {
                    switch (dReturn.GraphSelected)
                    {
                        case "ekg":
                            input[1].input = mEKG;
                            input[1].channel = (int)EKGChannel.EKG;
                            break;

                        case "pleth":
                            input[1].input = mPulseoximeter;
                            input[1].channel = (int)PulseoximeterChannel.Plethysmograph;
                            break;

                        case "spo2":
                            input[1].input = mPulseoximeter;
                            input[1].channel = (int)PulseoximeterChannel.Saturation;
                            break;

                        case "systolicpressure":
                            input[1].input = mManometer;
                            input[1].channel = (int)ManometerChannel.Systolic;
                            break;

                        case "diastolicpressure":
                            input[1].input = mManometer;
                            input[1].channel = (int)ManometerChannel.Diastolic;
                            break;

                        case "temperature":
                            input[1].input = mThermometer;
                            input[1].channel = (int)ThermometerChannel.Temperature;
                            break;
                    }
                }
                return;
            }

            // Same handling for binding index 2, view 2 only.
            if (Graph3Rectangle.Contains(e.Location) && globalPreferences.currentView == 2)
            {
                int Graph3Channel = input[2].channel;

                Rectangle PlayButton = new Rectangle((int)(Graph3Rectangle.X + Graph3Rectangle.Width - 0.45 * Graph3Rectangle.Height), (int)(Graph3Rectangle.Y + 0.07 * Graph3Rectangle.Height), (int)(0.4 * Graph3Rectangle.Height), (int)(0.4 * Graph3Rectangle.Height));
                Rectangle TapeButton = new Rectangle((int)(Graph3Rectangle.Width + Graph3Rectangle.X - 0.45 * Graph3Rectangle.Height), (int)(Graph3Rectangle.Y + 0.53 * Graph3Rectangle.Height), (int)(0.4 * Graph3Rectangle.Height), (int)(0.4 * Graph3Rectangle.Height));

                if (PlayButton.Contains(e.Location))
                {
                    input[2].input.GraphProperties[Graph3Channel].Paused = !input[2].input.GraphProperties[Graph3Channel].Paused;
                    input[2].input.GraphProperties[Graph3Channel].PauseTime = DateTime.Now;
                    return;
                }

                if (TapeButton.Contains(e.Location))
                {
                    return;
                }

                string Graph3Name = input[2].input.GetDataChannelName(Graph3Channel);

                // The dialog size uses Graph2Rectangle's width. All four view 2 graph rectangles
                // share one width, so the square is the same.
                GraphSettingsDialogReturn dReturn = GraphSettingsDialog.ShowGraphPropertiesDialog(this.PointToScreen(e.Location), new Size(Graph2Rectangle.Width, Graph2Rectangle.Width), input[2].input.GraphProperties[Graph3Channel], Graph3Name);

                input[2].input.GraphProperties[Graph3Channel] = dReturn.GraphProperties;
                if (dReturn.GraphSelected != Graph3Name.ToLower())
                {
                    switch (dReturn.GraphSelected)
                    {
                        case "ekg":
                            input[2].input = mEKG;
                            input[2].channel = (int)EKGChannel.EKG;
                            break;

                        case "pleth":
                            input[2].input = mPulseoximeter;
                            input[2].channel = (int)PulseoximeterChannel.Plethysmograph;
                            break;

                        case "spo2":
                            input[2].input = mPulseoximeter;
                            input[2].channel = (int)PulseoximeterChannel.Saturation;
                            break;

                        case "systolicpressure":
                            input[2].input = mManometer;
                            input[2].channel = (int)ManometerChannel.Systolic;
                            break;

                        case "diastolicpressure":
                            input[2].input = mManometer;
                            input[2].channel = (int)ManometerChannel.Diastolic;
                            break;

                        case "temperature":
                            input[2].input = mThermometer;
                            input[2].channel = (int)ThermometerChannel.Temperature;
                            break;
                    }
                }
                return;
            }

            // Same handling for binding index 3, view 2 only.
            if (Graph4Rectangle.Contains(e.Location) && globalPreferences.currentView == 2)
            {
                int Graph4Channel = input[3].channel;

                Rectangle PlayButton = new Rectangle((int)(Graph4Rectangle.X + Graph4Rectangle.Width - 0.45 * Graph4Rectangle.Height), (int)(Graph4Rectangle.Y + 0.07 * Graph4Rectangle.Height), (int)(0.4 * Graph4Rectangle.Height), (int)(0.4 * Graph4Rectangle.Height));
                Rectangle TapeButton = new Rectangle((int)(Graph4Rectangle.Width + Graph4Rectangle.X - 0.45 * Graph4Rectangle.Height), (int)(Graph4Rectangle.Y + 0.53 * Graph4Rectangle.Height), (int)(0.4 * Graph4Rectangle.Height), (int)(0.4 * Graph4Rectangle.Height));

                if (PlayButton.Contains(e.Location))
                {
                    input[3].input.GraphProperties[Graph4Channel].Paused = !input[3].input.GraphProperties[Graph4Channel].Paused;
                    input[3].input.GraphProperties[Graph4Channel].PauseTime = DateTime.Now;
                    return;
                }

                if (TapeButton.Contains(e.Location))
                {
                    return;
                }

                string Graph4Name = input[3].input.GetDataChannelName(Graph4Channel);

                // Both dimensions come from graph widths that are equal in view 2, so the dialog
                // is a square.
                GraphSettingsDialogReturn dReturn = GraphSettingsDialog.ShowGraphPropertiesDialog(this.PointToScreen(e.Location), new Size(Graph4Rectangle.Width, Graph2Rectangle.Width), input[3].input.GraphProperties[Graph4Channel], Graph4Name);

                input[3].input.GraphProperties[Graph4Channel] = dReturn.GraphProperties;
                if (dReturn.GraphSelected != Graph4Name.ToLower())
                {
                    switch (dReturn.GraphSelected)
                    {
                        case "ekg":
                            input[3].input = mEKG;
                            input[3].channel = (int)EKGChannel.EKG;
                            break;

                        case "pleth":
                            input[3].input = mPulseoximeter;
                            input[3].channel = (int)PulseoximeterChannel.Plethysmograph;
                            break;

                        case "spo2":
                            input[3].input = mPulseoximeter;
                            input[3].channel = (int)PulseoximeterChannel.Saturation;
                            break;

                        case "systolicpressure":
                            input[3].input = mManometer;
                            input[3].channel = (int)ManometerChannel.Systolic;
                            break;

                        case "diastolicpressure":
                            input[3].input = mManometer;
                            input[3].channel = (int)ManometerChannel.Diastolic;
                            break;

                        case "temperature":
                            input[3].input = mThermometer;
                            input[3].channel = (int)ThermometerChannel.Temperature;
                            break;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Places the two beat dots for the current view as fractions of the client area, with
        /// diameters based on the width. Example: in view 1 at 1000 x 600 the pleth dot is at (70,
        /// 270) and the EKG dot at (140, 270), both 50 px. Any other view gives them zero size.
        /// </summary>
        private void SetHeartBeatSymbolRectangle()
        {
            int width = this.DisplayRectangle.Width;
            int height = this.DisplayRectangle.Height;

            switch (globalPreferences.currentView)
            {
                case 1:
                    PlethHeartBeatSymbol.Location = new Point((int)(0.07 * width), (int)(0.45 * height));
                    PlethHeartBeatSymbol.Size = new Size((int)(0.05 * width), (int)(0.05 * width));
                    EKGHeartBeatSymbol.Location = new Point((int)(0.14 * width), (int)(0.45 * height));
                    EKGHeartBeatSymbol.Size = new Size((int)(0.05 * width), (int)(0.05 * width));
                    break;

                case 2:
                    PlethHeartBeatSymbol.Location = new Point((int)(0.77 * width), (int)(0.19 * height));
                    PlethHeartBeatSymbol.Size = new Size((int)(0.025 * width), (int)(0.025 * width));
                    EKGHeartBeatSymbol.Location = new Point((int)(0.77 * width), (int)(0.15 * height));
                    EKGHeartBeatSymbol.Size = new Size((int)(0.025 * width), (int)(0.025 * width));
                    break;

                default:
                    PlethHeartBeatSymbol.Size = new Size(0, 0);
                    EKGHeartBeatSymbol.Size = new Size(0, 0);
                    break;
            }
        }

        /// <summary>
        /// Each detected beat starts a new thread for the flash. The input's event call returns at
        /// once instead of waiting through the flash's sleep.
        /// </summary>
        private void mEKG_PulseBeatDetected(object sender, PulseBeatDetectedEventArgs e)
        {
            System.Threading.Thread t = new System.Threading.Thread(delegate ()
            {
                this.FlashHeartBeatSymbol(PulseSource.EKG);
            });
            t.Start();
        }

        /// <summary>
        /// Same as the EKG beat handler, for the pleth dot.
        /// </summary>
        private void mPulseoximeter_PulseBeatDetected(object sender, PulseBeatDetectedEventArgs e)
        {
            System.Threading.Thread t = new System.Threading.Thread(delegate ()
            {
                FlashHeartBeatSymbol(PulseSource.Pleth);
            });
            t.Start();
        }

        /// <summary>
        /// Draws the dot for the given source straight onto the window, outside the frame buffer.
        /// It holds the dot for Refreshtime and then paints the background colour over it. The
        /// visible flag is set during the hold so that full repaints in that window draw the dot
        /// too. The beat sound plays only for the selected pulse source, when sounds are on and no
        /// alarm is active.
        /// </summary>
        private void FlashHeartBeatSymbol(PulseSource source)
        {
            // A Graphics for the window surface, separate from the one the paint methods use. It
            // is disposed at the end of this method.
            Graphics g = this.CreateGraphics();

            int width = this.DisplayRectangle.Width;
            int height = this.DisplayRectangle.Height;

            switch (source)
            {
                case PulseSource.EKG:
                    using (SolidBrush brush = new SolidBrush(mEKG.GraphProperties[(int)EKGChannel.EKG].GraphColor))
                        g.FillEllipse(brush, EKGHeartBeatSymbol);
                    EKGHeartBeatSymbolVisible = true;
                    break;

                case PulseSource.Pleth:
                    using (SolidBrush brush = new SolidBrush(mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Plethysmograph].GraphColor))
                        g.FillEllipse(brush, PlethHeartBeatSymbol);
                    PlethHeartBeatSymbolVisible = true;
                    break;
            }

            // Beats from the input that is not the pulse source still flash their dot but make no
            // sound.
            if (globalPreferences.PulseSourceCode == source)
            {
                if (globalPreferences.Sounds && !AudioAlarmActivated)
                {
                    // Selects the beat sound on the shared player. SoundPlayer.Play plays
                    // asynchronously, so this thread does not wait for the sound. A missing or
                    // unreadable file is ignored by the empty catch.
                    audioPlayer.SoundLocation = "obj/sounds/478Hz-100ms.wav";
                    try
                    {
                        audioPlayer.Play();
                    }
                    catch
                    {
                    }
                }
            }

            // How long the dot stays lit. Two beats from the same source within this time overlap
            // on separate threads.
            Thread.Sleep(Refreshtime);

            // Paints over the dot with the background colour and clears the flag, so the next full
            // frame leaves it out.
            switch (source)
            {
                case PulseSource.EKG:
                    using (SolidBrush brush = new SolidBrush(globalPreferences.BackgroundColor))
                        g.FillEllipse(brush, EKGHeartBeatSymbol);
                    EKGHeartBeatSymbolVisible = false;
                    break;

                case PulseSource.Pleth:
                    using (SolidBrush brush = new SolidBrush(globalPreferences.BackgroundColor))
                        g.FillEllipse(brush, PlethHeartBeatSymbol);
                    PlethHeartBeatSymbolVisible = false;
                    break;
            }
            g.Dispose();
        }

        /// <summary>
        /// Single entry point for full frames. It is called by the timer and, with null arguments,
        /// by the resize handler. Views other than 1 and 2 paint nothing.
        /// </summary>
        private void refreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                switch (globalPreferences.currentView)
                {
                    case 1:
                        PaintView1();
                        break;
                    case 2:
                        PaintView2();
                        break;
                }
            }
            catch
            {
                // A frame that fails is dropped. Only the paint that set the flag gets this far,
                // so it clears the flag for the next frame.
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Sets AudioAlarmActivated when any enabled input has data on a channel whose
        /// AudioFeedback is on and whose value is at or beyond a limit. It checks in a fixed order
        /// and returns at the first breach. Limits are inclusive: with limits 50 and 120, a pulse
        /// of 120 sounds the alarm. A pulse is checked only on the input that is the current pulse
        /// source.
        /// </summary>
        private void CheckAlarms()
        {
            if (mPulseoximeter.Enabled)
            {
                // Look for low and high pulse alarm limits detected by pleth
                if (globalPreferences.PulseSourceCode == PulseSource.Pleth)
                {
                    // Read is called before HasData, but the value is only compared when HasData
                    // is true.
                    double pulse = mPulseoximeter.Read((int)PulseoximeterChannel.Pulse);
                    if (mPulseoximeter.HasData((int)PulseoximeterChannel.Pulse))
                    {
                        if (mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse].AudioFeedback == true)
                        {
                            if (pulse <= mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse].LowerLimit || pulse >= mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse].UpperLimit)
                            {
                                AudioAlarmActivated = true;
                                return;
                            }
                        }
                    }
                }

                // Look for low and high SpO2 alarm limits
                double SpO2 = mPulseoximeter.Read((int)PulseoximeterChannel.Saturation);
                // Saturation is checked whenever the pulse oximeter is enabled, whatever the pulse
                // source.
                if (mPulseoximeter.HasData((int)PulseoximeterChannel.Saturation))
                {
                    if (mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Saturation].AudioFeedback == true)
                    {
                        if (SpO2 <= mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Saturation].LowerLimit || SpO2 >= mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Saturation].UpperLimit)
                        {
                            AudioAlarmActivated = true;
                            return;
                        }
                    }
                }
            }

            // Look for low and high pulse alarm limits detected by EKG
            if (mEKG.Enabled && globalPreferences.PulseSourceCode == PulseSource.EKG)
            {
                double pulse = mEKG.Read((int)EKGChannel.Pulse);
                if (mEKG.HasData((int)EKGChannel.Pulse))
                {
                    if (mEKG.AlarmLimits[(int)EKGChannel.Pulse].AudioFeedback == true)
                    {
                        if (pulse <= mEKG.AlarmLimits[(int)EKGChannel.Pulse].LowerLimit || pulse >= mEKG.AlarmLimits[(int)EKGChannel.Pulse].UpperLimit)
                        {
                            AudioAlarmActivated = true;
                            return;
                        }
                    }
                }
            }

            // Look for low and high systolic and diastolic pressure alarm limits
            if (mManometer.Enabled)
            {
                // Systolic is checked first and diastolic second. A systolic breach returns before
                // diastolic is read.
                double pressure = mManometer.Read((int)ManometerChannel.Systolic);
                if (mManometer.HasData((int)ManometerChannel.Systolic))
                {
                    if (mManometer.AlarmLimits[(int)ManometerChannel.Systolic].AudioFeedback == true)
                    {
                        if (pressure <= mManometer.AlarmLimits[(int)ManometerChannel.Systolic].LowerLimit || pressure >= mManometer.AlarmLimits[(int)ManometerChannel.Systolic].UpperLimit)
                        {
                            AudioAlarmActivated = true;
                            return;
                        }
                    }
                }

                pressure = mManometer.Read((int)ManometerChannel.Diastolic);
                if (mManometer.HasData((int)ManometerChannel.Diastolic))
                {
                    if (mManometer.AlarmLimits[(int)ManometerChannel.Diastolic].AudioFeedback == true)
                    {
                        if (pressure <= mManometer.AlarmLimits[(int)ManometerChannel.Diastolic].LowerLimit || pressure >= mManometer.AlarmLimits[(int)ManometerChannel.Diastolic].UpperLimit)
                        {
                            AudioAlarmActivated = true;
                            return;
                        }
                    }
                }
            }

            // Look for low and high temperature alarm limits
            if (mThermometer.Enabled)
            {
                // Temperature is checked last, so it only sets the alarm when no earlier channel
                // did.
                double temperature = mThermometer.Read((int)ThermometerChannel.Temperature);
                if (mThermometer.HasData((int)ThermometerChannel.Temperature))
                {
                    if (mThermometer.AlarmLimits[(int)ThermometerChannel.Temperature].AudioFeedback == true)
                    {
                        if (temperature <= mThermometer.AlarmLimits[(int)ThermometerChannel.Temperature].LowerLimit || temperature >= mThermometer.AlarmLimits[(int)ThermometerChannel.Temperature].UpperLimit)
                        {
                            AudioAlarmActivated = true;
                            return;
                        }
                    }
                }
            }

            // Reached only when no checked channel breached its limits. The alarm then clears by
            // itself on the next tick after values recover.
            AudioAlarmActivated = false;
        }

        /// <summary>
        /// Runs every 300 ms. It re-evaluates the alarms and, while one is active, starts the alarm
        /// sound. Play does not wait for the sound, so a tick ends quickly and consecutive ticks
        /// restart the sound.
        /// </summary>
        private void AudioFeedbackTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (IsPlayingAlarm)
                return;
            IsPlayingAlarm = true;

            CheckAlarms();

            if (AudioAlarmActivated)
            {
                // Changes the shared player's file, which FlashHeartBeatSymbol also sets for its
                // beat sound.
                audioPlayer.SoundLocation = "obj/sounds/800Hz-100ms.wav";
                try
                {
                    audioPlayer.Play();
                }
                catch
                {
                }
            }
            IsPlayingAlarm = false;
        }

        /// <summary>
        /// Only switches the notification timer on. Further no-data events while it runs have no
        /// extra effect.
        /// </summary>
        private void NoDataNotification(object sender, NoDataEventArgs e)
        {
            NoDataNotificationTimer.Enabled = true;
        }

        /// <summary>
        /// Every 2 s while enabled: once all four inputs report data through their parameterless
        /// HasData, the timer turns itself off. Otherwise the no-data sound plays again.
        /// </summary>
        private void NoDataNotificationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (mEKG.HasData() && mPulseoximeter.HasData() && mManometer.HasData() && mThermometer.HasData())
            {
                NoDataNotificationTimer.Enabled = false;
                return;
            }

            // A new player is created for each notification and disposed right after Play returns.
            // Load or play failures are swallowed.
            SoundPlayer audioNoData = new SoundPlayer("obj/images/200Hz-damped.wav");
            try
            {
                audioNoData.Play();
            }
            catch
            {
            }
            audioNoData.Dispose();
        }

        /// <summary>
        /// Flips blink visibility every 500 ms. The paint methods read the flag on their next
        /// frame.
        /// </summary>
        private void blinkTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            blinkVisible = !blinkVisible;
        }

        /// <summary>
        /// Hides the border while maximized and restores it otherwise. It then recomputes the
        /// beat-dot and layout rectangles for the current view and paints one frame at once. The
        /// constructor and the view button also call it to apply a layout.
        /// </summary>
        private void PatientMonitorForm_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Maximized)
            {
                FormBorderStyle = FormBorderStyle.None;
            }
            else
            {
                FormBorderStyle = FormBorderStyle.Sizable;
            }

            SetHeartBeatSymbolRectangle();

            switch (globalPreferences.currentView)
            {
                case 1:
                    PaintView1_Initialize();
                    break;

                case 2:
                    PaintView2_Initialize();
                    break;
            }

            // Painting goes through the refresh timer's handler, which clears the flag of a paint
            // that throws.
            refreshTimer_Elapsed(this, null);
        }

        /// <summary>
        /// Computes the view 1 regions as fractions of the client area: a header strip, pulse on
        /// the left half, SpO2 on the right half, and one wide graph below. Example at 1000 x 600:
        /// PulseRectangle is (50, 60) at 440 x 300, Graph1Rectangle is (50, 372) at 900 x 162, and
        /// the buttons sit at y 564.
        /// </summary>
        private void PaintView1_Initialize()
        {
            int width = this.DisplayRectangle.Width;
            int height = this.DisplayRectangle.Height;

            // Initialize rectangles
            DescriptionRectangle.Location = new Point((int)(0.01 * width), 0);
            // The header width subtracts a fixed 20 px rather than a fraction.
            DescriptionRectangle.Size = new Size(width - 20, (int)(0.05 * height));

            DateTimeRectangle.Location = new Point((int)(0.01 * width), 0);
            DateTimeRectangle.Size = new Size(width - 20, (int)(0.05 * height));

            PulseRectangle.Location = new Point((int)(0.05 * width), (int)(0.1 * height));
            PulseRectangle.Size = new Size((int)(0.44 * width), (int)(0.5 * height));

            PulseSourcesRectangle.Location = new Point((int)(0.18 * width), (int)(0.1 * height));
            PulseSourcesRectangle.Size = new Size((int)(0.3 * width), (int)(0.05 * height));

            SpO2Rectangle.Location = new Point((int)(0.51 * width), (int)(0.1 * height));
            SpO2Rectangle.Size = new Size((int)(0.44 * width), (int)(0.5 * height));

            Graph1Rectangle.Location = new Point((int)(0.05 * width), (int)(0.62 * height));
            Graph1Rectangle.Size = new Size((int)(0.9 * width), (int)(0.27 * height));

            // Adjust position and size of buttons
            this.Controls.Clear();

            // After Controls.Clear, the Contains checks below are always false, so all three
            // buttons are added back on every layout pass.
            PreferencesButton.Location = new Point((int)(0.05 * width), (int)(0.94 * height));
            PreferencesButton.Size = new Size((int)(0.18 * width), (int)(0.05 * height));
            // Font size is 1.5% of the client height, truncated to whole points, and at least 1
            // point, so a very low window does not make a font of size 0.
            PreferencesButton.Font = new Font("Arial", Math.Max(1, (int)(0.015 * height)), FontStyle.Bold);
            ChangeViewButton.Location = new Point((int)(0.735 * width), (int)(0.94 * height));
            ChangeViewButton.Size = new Size((int)(0.105 * width), (int)(0.05 * height));
            ChangeViewButton.Font = new Font("Arial", Math.Max(1, (int)(0.015 * height)), FontStyle.Bold);
            ExitButton.Location = new Point((int)(0.845 * width), (int)(0.94 * height));
            ExitButton.Size = new Size((int)(0.105 * width), (int)(0.05 * height));
            ExitButton.Font = new Font("Arial", Math.Max(1, (int)(0.015 * height)), FontStyle.Bold);

            if (!this.Controls.Contains(PreferencesButton))
            {
                this.Controls.Add(PreferencesButton);
            }

            if (!this.Controls.Contains(ChangeViewButton))
            {
                this.Controls.Add(ChangeViewButton);
            }

            if (!this.Controls.Contains(ExitButton))
            {
                this.Controls.Add(ExitButton);
            }
        }

        /// <summary>
        /// Draws one view 1 frame into an off-screen buffer: separator lines, header, the pulse
        /// value from the selected source, beat dots, the source strip, SpO2 and one graph. It then
        /// renders the buffer to the window, disposes the buffer and all frame resources, and
        /// clears the repaint flag. An out-of-limit value is drawn only while blinkVisible is true.
        /// Example: with limits 50 to 120, a pulse of 130 appears every other 500 ms tick.
        /// </summary>
        private void PaintView1()
        {
            // The refresh timer fires on pool threads every 100 ms, and a resize paints on the UI
            // thread. This flag drops a frame while another one is still painting. It is tested
            // and set under a lock, so only one thread paints at a time.
            lock (RefreshLock)
            {
                if (IsRefreshing == true)
                    return;

                IsRefreshing = true;
            }

            BufferedGraphicsContext currentContext = BufferedGraphicsManager.Current;
            // The window Graphics backing the buffer is registered as a frame resource, so it is
            // disposed with the rest of the frame.
            BufferedGraphics buffer = currentContext.Allocate(FrameResource(this.CreateGraphics()), this.DisplayRectangle);

            // Clears to the preferences colour, not to the form's BackColor set by the designer.
            buffer.Graphics.Clear(globalPreferences.BackgroundColor);

            int width = this.DisplayRectangle.Width;
            int height = this.DisplayRectangle.Height;

            // Plot helper lines
            // Horizontal lines
            buffer.Graphics.DrawLine(SeparatingLinesPen, (int)(0.05 * width), (int)(0.05 * height), (int)(0.95 * width), (int)(0.05 * height));
            buffer.Graphics.DrawLine(SeparatingLinesPen, width / 2, (int)(0.06 * height), width / 2, (int)(0.6 * height));
            buffer.Graphics.DrawLine(SeparatingLinesPen, (int)(0.05 * width), (int)(0.61 * height), (int)(0.95 * width), (int)(0.61 * height));
            buffer.Graphics.DrawLine(SeparatingLinesPen, (int)(0.05 * width), (int)(0.93 * height), (int)(0.95 * width), (int)(0.93 * height));

            // Plot description
            string Description = globalPreferences.Description.Bed + " - " + globalPreferences.Description.Name + " - " + globalPreferences.Description.Diagnosis;
            TextRenderer.DrawText(buffer.Graphics, Description, FrameResource(new Font("Arial", (int)(0.02 * height), FontStyle.Bold)), DescriptionRectangle, DescriptionColor, TextFormatFlags.VerticalCenter);
            TextRenderer.DrawText(buffer.Graphics, DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), FrameResource(new Font("Arial", (int)(0.03 * height), FontStyle.Bold)), DateTimeRectangle, DescriptionColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

            // Plot HR
            TextRenderer.DrawText(buffer.Graphics, "HR", FrameResource(new Font("Arial", (int)(0.04 * height), FontStyle.Bold)), new Point((int)(0.05 * width), (int)(0.1 * height)), DescriptionColor);

            // Stays -1 when there is no data, so the limit test below compares -1 against the
            // limits while "-?-" is shown.
            int pulse = -1;
            string stringValue;

            switch (globalPreferences.PulseSourceCode)
            {
                case PulseSource.EKG:
                    if (mEKG.Started && mEKG.HasData((int)EKGChannel.Pulse))
                    {
                        pulse = (int)mEKG.Read((int)EKGChannel.Pulse);
                        stringValue = pulse.ToString();
                    }
                    else
                    {
                        stringValue = "-?-";
                    }

                    // The value is drawn steadily when the EKG is not started, visual feedback is
                    // off, or the value is strictly inside the limits. Otherwise it shows only on
                    // blink-on ticks.
                    if (mEKG.Started == false || mEKG.AlarmLimits[(int)EKGChannel.Pulse].VisualFeedback == false || (pulse > mEKG.AlarmLimits[(int)EKGChannel.Pulse].LowerLimit && pulse < mEKG.AlarmLimits[(int)EKGChannel.Pulse].UpperLimit) || blinkVisible == true)
                    {
                        TextRenderer.DrawText(buffer.Graphics, stringValue, FrameResource(new Font("Arial", (int)(0.18 * height), FontStyle.Bold)), new Rectangle((int)(0.02 * width), (int)(0.2 * height), (int)(0.46 * width), (int)(0.4 * height)), mEKG.GraphProperties[(int)EKGChannel.EKG].GraphColor, AlignCenter);
                    }
                    break;

                case PulseSource.Pleth:
                    if (mPulseoximeter.Started && mPulseoximeter.HasData((int)PulseoximeterChannel.Pulse))
                    {
                        pulse = (int)mPulseoximeter.Read((int)PulseoximeterChannel.Pulse);
                        stringValue = pulse.ToString();
                    }
                    else
                    {
                        stringValue = "-?-";
                    }

                    // The pleth branch tests Enabled where the EKG branch tests Started; the rest
                    // of the condition is the same.
                    if (mPulseoximeter.Enabled == false || mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse].VisualFeedback == false || (pulse > mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse].LowerLimit && pulse < mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse].UpperLimit) || blinkVisible == true)
                    {
                        TextRenderer.DrawText(buffer.Graphics, stringValue, FrameResource(new Font("Arial", (int)(0.18 * height), FontStyle.Bold)), new Rectangle((int)(0.02 * width), (int)(0.2 * height), (int)(0.46 * width), (int)(0.4 * height)), mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Plethysmograph].GraphColor, AlignCenter);
                    }
                    break;
            }

            // Redraws beat dots that FlashHeartBeatSymbol is holding, so clearing the buffer does
            // not wipe them mid-flash.
            if (PlethHeartBeatSymbolVisible == true)
            {
                buffer.Graphics.FillEllipse(FrameResource(new SolidBrush(mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Plethysmograph].GraphColor)), PlethHeartBeatSymbol);
            }

            if (EKGHeartBeatSymbolVisible == true)
            {
                buffer.Graphics.FillEllipse(FrameResource(new SolidBrush(mEKG.GraphProperties[(int)EKGChannel.EKG].GraphColor)), EKGHeartBeatSymbol);
            }

            // The source strip is split into thirds: a "Sources:" label, then EKG, then Pleth. The
            // click handler uses the same second and third thirds.
            Rectangle SourcesRect = new Rectangle();
            SourcesRect.Location = PulseSourcesRectangle.Location;
            SourcesRect.Width = PulseSourcesRectangle.Width / 3;
            SourcesRect.Height = PulseSourcesRectangle.Height;

            Rectangle EKGRect = new Rectangle();
            EKGRect.Location = new Point(PulseSourcesRectangle.Location.X + PulseSourcesRectangle.Width / 3, PulseSourcesRectangle.Location.Y);
            EKGRect.Size = SourcesRect.Size;

            Rectangle PlethRect = new Rectangle();
            PlethRect.Location = new Point(PulseSourcesRectangle.Location.X + PulseSourcesRectangle.Width * 2 / 3, PulseSourcesRectangle.Location.Y);
            PlethRect.Size = SourcesRect.Size;

            buffer.Graphics.FillRectangle(FrameResource(new SolidBrush(Color.Red)), SourcesRect);
            TextRenderer.DrawText(buffer.Graphics, "Sources:", FrameResource(new Font("Arial", (int)(0.01 * height), FontStyle.Bold)), SourcesRect, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

            // The selected source is drawn filled, and the other one only as an outline with
            // coloured text, so the strip shows which source is active.
            if (globalPreferences.PulseSourceCode == PulseSource.EKG)
            {
                buffer.Graphics.FillRectangle(FrameResource(new SolidBrush(mEKG.GraphProperties[(int)EKGChannel.EKG].GraphColor)), EKGRect);
                TextRenderer.DrawText(buffer.Graphics, "EKG", FrameResource(new Font("Arial", (int)(0.01 * height), FontStyle.Bold)), EKGRect, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            else
            {
                buffer.Graphics.DrawRectangle(FrameResource(new Pen(mEKG.GraphProperties[(int)EKGChannel.EKG].GraphColor)), EKGRect);
                TextRenderer.DrawText(buffer.Graphics, "EKG", FrameResource(new Font("Arial", (int)(0.01 * height))), EKGRect, mEKG.GraphProperties[(int)EKGChannel.EKG].GraphColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            if (globalPreferences.PulseSourceCode == PulseSource.Pleth)
            {
                buffer.Graphics.FillRectangle(FrameResource(new SolidBrush(mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Plethysmograph].GraphColor)), PlethRect);
                TextRenderer.DrawText(buffer.Graphics, "Pleth", FrameResource(new Font("Arial", (int)(0.01 * height), FontStyle.Bold)), PlethRect, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            else
            {
                buffer.Graphics.DrawRectangle(FrameResource(new Pen(mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Plethysmograph].GraphColor)), PlethRect);
                TextRenderer.DrawText(buffer.Graphics, "Pleth", FrameResource(new Font("Arial", (int)(0.01 * height))), PlethRect, mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Plethysmograph].GraphColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            // Plot SpO2
            TextRenderer.DrawText(buffer.Graphics, "SpO2", FrameResource(new Font("Arial", (int)(0.04 * height), FontStyle.Bold)), new Point((int)(0.55 * width), (int)(0.1 * height)), DescriptionColor);

            // Same no-data convention as pulse: -1 together with "-?-".
            int SpO2 = -1;
            if (mPulseoximeter.Started && mPulseoximeter.HasData((int)PulseoximeterChannel.Saturation))
            {
                SpO2 = (int)mPulseoximeter.Read((int)PulseoximeterChannel.Saturation);
                stringValue = SpO2.ToString();
            }
            else
            {
                stringValue = "-?-";
            }

            if (mPulseoximeter.Enabled == false || mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Saturation].VisualFeedback == false || (SpO2 > mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Saturation].LowerLimit && SpO2 < mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Saturation].UpperLimit) || blinkVisible == true)
            {
                TextRenderer.DrawText(buffer.Graphics, stringValue, FrameResource(new Font("Arial", (int)(0.18 * height), FontStyle.Bold)), new Rectangle((int)(0.52 * width), (int)(0.2 * height), (int)(0.46 * width), (int)(0.4 * height)), mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Saturation].GraphColor, AlignCenter);
            }

            // Plot Graph 1
            CustomGraph(buffer, Graph1Rectangle, globalPreferences.View1GraphInput[0]);

            // Render copies the finished buffer to the window in one step. Nothing reaches the
            // screen until this call.
            buffer.Render();
            buffer.Dispose();
            // Disposes everything registered for this frame, including the window Graphics and the
            // graph images.
            DisposeFrameResources();

            // Cleared only after a complete frame. A frame that throws is cleared by the catch in
            // refreshTimer_Elapsed.
            IsRefreshing = false;
        }

        /// <summary>
        /// Computes the view 2 regions: values stacked in the right quarter (pulse, SpO2, pressure,
        /// temperature) and four equal graphs on the left. Example at 1000 x 600: Graph1Rectangle
        /// is (11, 36) at 733 x 108 and Graph2Rectangle starts at y 159. The graph tops are 0.206
        /// of the height apart, which leaves 0.026 of the height between graphs.
        /// </summary>
        private void PaintView2_Initialize()
        {
            int width = this.DisplayRectangle.Width;
            int height = this.DisplayRectangle.Height;

            // Initialize rectangles
            DescriptionRectangle.Location = new Point((int)(0.01 * width), 0);
            DescriptionRectangle.Size = new Size(width - 20, (int)(0.05 * height));

            DateTimeRectangle.Location = new Point((int)(0.01 * width), 0);
            DateTimeRectangle.Size = new Size(width - 20, (int)(0.05 * height));

            PulseRectangle.Location = new Point((int)(0.75 * width), (int)(0.05 * height));
            PulseRectangle.Size = new Size((int)(0.25 * width), (int)(0.19 * height));

            PulseSourcesRectangle.Location = new Point((int)(0.83 * width), (int)(0.06 * height));
            PulseSourcesRectangle.Size = new Size((int)(0.16 * width), (int)(0.04 * height));

            SpO2Rectangle.Location = new Point((int)(0.75 * width), (int)(0.25 * height));
            SpO2Rectangle.Size = new Size((int)(0.25 * width), (int)(0.22 * height));

            PressureRectangle.Location = new Point((int)(0.75 * width), (int)(0.48 * height));
            PressureRectangle.Size = new Size((int)(0.25 * width), (int)(0.18 * height));

            TemperatureRectangle.Location = new Point((int)(0.75 * width), (int)(0.67 * height));
            TemperatureRectangle.Size = new Size((int)(0.25 * width), (int)(0.18 * height));

            Graph1Rectangle.Location = new Point((int)(0.011 * width), (int)(0.06 * height));
            Graph1Rectangle.Size = new Size((int)(0.733 * width), (int)(0.18 * height));
            Graph2Rectangle.Location = new Point((int)(0.011 * width), (int)(0.266 * height));
            Graph2Rectangle.Size = new Size((int)(0.733 * width), (int)(0.18 * height));
            Graph3Rectangle.Location = new Point((int)(0.011 * width), (int)(0.472 * height));
            Graph3Rectangle.Size = new Size((int)(0.733 * width), (int)(0.18 * height));
            Graph4Rectangle.Location = new Point((int)(0.011 * width), (int)(0.678 * height));
            Graph4Rectangle.Size = new Size((int)(0.733 * width), (int)(0.18 * height));

            // Adjust position and size of buttons
            this.Controls.Clear();

            // Buttons sit under the value column. Their fonts are 2% of the height, with a floor
            // of 1 point.
            PreferencesButton.Location = new Point((int)(0.76 * width), (int)(0.87 * height));
            PreferencesButton.Size = new Size((int)(0.22 * width), (int)(0.055 * height));
            PreferencesButton.Font = new Font("Arial", Math.Max(1, (int)(0.02 * height)), FontStyle.Bold);
            ChangeViewButton.Location = new Point((int)(0.76 * width), (int)(0.935 * height));
            ChangeViewButton.Size = new Size((int)(0.105 * width), (int)(0.055 * height));
            ChangeViewButton.Font = new Font("Arial", Math.Max(1, (int)(0.02 * height)), FontStyle.Bold);
            ExitButton.Location = new Point((int)(0.875 * width), (int)(0.935 * height));
            ExitButton.Size = new Size((int)(0.105 * width), (int)(0.055 * height));
            ExitButton.Font = new Font("Arial", Math.Max(1, (int)(0.02 * height)), FontStyle.Bold);

            if (!this.Controls.Contains(PreferencesButton))
            {
                this.Controls.Add(PreferencesButton);
            }

            if (!this.Controls.Contains(ChangeViewButton))
            {
                this.Controls.Add(ChangeViewButton);
            }

            if (!this.Controls.Contains(ExitButton))
            {
                this.Controls.Add(ExitButton);
            }
        }

        /// <summary>
        /// Draws one view 2 frame, using the same buffer, flag and disposal sequence as PaintView1.
        /// It adds the lowest SpO2 with its timestamp, blood pressure as systolic / diastolic,
        /// temperature to one decimal, and four graphs.
        /// </summary>
        private void PaintView2()
        {
            // Same drop-if-busy test as PaintView1. The two methods share the flag, so they never
            // paint at once.
            lock (RefreshLock)
            {
                if (IsRefreshing == true)
                    return;

                IsRefreshing = true;
            }

            BufferedGraphicsContext currentContext = BufferedGraphicsManager.Current;
            BufferedGraphics buffer = currentContext.Allocate(FrameResource(this.CreateGraphics()), this.DisplayRectangle);

            buffer.Graphics.Clear(globalPreferences.BackgroundColor);

            int width = this.DisplayRectangle.Width;
            int height = this.DisplayRectangle.Height;

            // Plot helper lines
            // Horizontal lines
            buffer.Graphics.DrawLine(SeparatingLinesPen, (int)(0.01 * width), (int)(0.05 * height), (int)(0.99 * width), (int)(0.05 * height));
            // Vertical divider between the graphs and the value column, running from under the
            // header down to the bottom edge.
            buffer.Graphics.DrawLine(SeparatingLinesPen, (int)(0.75 * width), (int)(0.05 * height), (int)(0.75 * width), height);
            buffer.Graphics.DrawLine(SeparatingLinesPen, (int)(0.75 * width), (int)(0.25 * height), width, (int)(0.25 * height));
            buffer.Graphics.DrawLine(SeparatingLinesPen, (int)(0.75 * width), (int)(0.48 * height), width, (int)(0.48 * height));
            buffer.Graphics.DrawLine(SeparatingLinesPen, (int)(0.75 * width), (int)(0.67 * height), width, (int)(0.67 * height));
            buffer.Graphics.DrawLine(SeparatingLinesPen, (int)(0.75 * width), (int)(0.86 * height), width, (int)(0.86 * height));

            // Plot description
            string Description = globalPreferences.Description.Bed + " - " + globalPreferences.Description.Name + " - " + globalPreferences.Description.Diagnosis;
            TextRenderer.DrawText(buffer.Graphics, Description, FrameResource(new Font("Arial", (int)(0.02 * height), FontStyle.Bold)), DescriptionRectangle, DescriptionColor, TextFormatFlags.VerticalCenter);
            TextRenderer.DrawText(buffer.Graphics, DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), FrameResource(new Font("Arial", (int)(0.02 * height), FontStyle.Bold)), DateTimeRectangle, DescriptionColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);

            // Plot HR
            TextRenderer.DrawText(buffer.Graphics, "HR", FrameResource(new Font("Arial", (int)(0.03 * height), FontStyle.Bold)), new Point((int)(0.76 * width), (int)(0.06 * height)), DescriptionColor);

            int pulse = -1;
            string stringValue;

            switch (globalPreferences.PulseSourceCode)
            {
                case PulseSource.EKG:
                    if (mEKG.Started && mEKG.HasData((int)EKGChannel.Pulse))
                    {
                        pulse = (int)mEKG.Read((int)EKGChannel.Pulse);
                        stringValue = pulse.ToString();
                    }
                    else
                    {
                        stringValue = "-?-";
                    }

                    // In this view the EKG branch tests Enabled, unlike view 1, where it tests
                    // Started.
                    if (mEKG.Enabled == false || mEKG.AlarmLimits[(int)EKGChannel.Pulse].VisualFeedback == false || (pulse > mEKG.AlarmLimits[(int)EKGChannel.Pulse].LowerLimit && pulse < mEKG.AlarmLimits[(int)EKGChannel.Pulse].UpperLimit) || blinkVisible == true)
                    {
                        TextRenderer.DrawText(buffer.Graphics, stringValue, FrameResource(new Font("Arial", (int)(0.1 * height), FontStyle.Bold)), new Rectangle((int)(0.76 * width), (int)(0.094 * height), (int)(0.25 * width), (int)(0.14 * height)), mEKG.GraphProperties[(int)EKGChannel.EKG].GraphColor, TextFormatFlags.Right | TextFormatFlags.SingleLine);
                    }
                    break;

                case PulseSource.Pleth:
                    if (mPulseoximeter.Started && mPulseoximeter.HasData((int)PulseoximeterChannel.Pulse))
                    {
                        pulse = (int)mPulseoximeter.Read((int)PulseoximeterChannel.Pulse);
                        stringValue = pulse.ToString();
                    }
                    else
                    {
                        stringValue = "-?-";
                    }

                    if (mPulseoximeter.Enabled == false || mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse].VisualFeedback == false || (pulse > mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse].LowerLimit && pulse < mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Pulse].UpperLimit) || blinkVisible == true)
                    {
                        TextRenderer.DrawText(buffer.Graphics, stringValue, FrameResource(new Font("Arial", (int)(0.1 * height), FontStyle.Bold)), new Rectangle((int)(0.76 * width), (int)(0.094 * height), (int)(0.25 * width), (int)(0.14 * height)), mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Plethysmograph].GraphColor, TextFormatFlags.Right | TextFormatFlags.SingleLine);
                    }
                    break;
            }

            if (PlethHeartBeatSymbolVisible == true)
            {
                buffer.Graphics.FillEllipse(FrameResource(new SolidBrush(mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Plethysmograph].GraphColor)), PlethHeartBeatSymbol);
            }

            if (EKGHeartBeatSymbolVisible == true)
            {
                buffer.Graphics.FillEllipse(FrameResource(new SolidBrush(mEKG.GraphProperties[(int)EKGChannel.EKG].GraphColor)), EKGHeartBeatSymbol);
            }

            Rectangle SourcesRect = new Rectangle();
            SourcesRect.Location = PulseSourcesRectangle.Location;
            SourcesRect.Width = PulseSourcesRectangle.Width / 3;
            SourcesRect.Height = PulseSourcesRectangle.Height;

            Rectangle EKGRect = new Rectangle();
            EKGRect.Location = new Point(PulseSourcesRectangle.Location.X + PulseSourcesRectangle.Width / 3, PulseSourcesRectangle.Location.Y);
            EKGRect.Size = SourcesRect.Size;

            Rectangle PlethRect = new Rectangle();
            PlethRect.Location = new Point(PulseSourcesRectangle.Location.X + PulseSourcesRectangle.Width * 2 / 3, PulseSourcesRectangle.Location.Y);
            PlethRect.Size = SourcesRect.Size;

            buffer.Graphics.FillRectangle(FrameResource(new SolidBrush(Color.Red)), SourcesRect);
            TextRenderer.DrawText(buffer.Graphics, "Sources:", FrameResource(new Font("Arial", (int)(0.01 * height), FontStyle.Bold)), SourcesRect, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

            if (globalPreferences.PulseSourceCode == PulseSource.EKG)
            {
                buffer.Graphics.FillRectangle(FrameResource(new SolidBrush(mEKG.GraphProperties[(int)EKGChannel.EKG].GraphColor)), EKGRect);
                TextRenderer.DrawText(buffer.Graphics, "EKG", FrameResource(new Font("Arial", (int)(0.01 * height), FontStyle.Bold)), EKGRect, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            else
            {
                buffer.Graphics.DrawRectangle(FrameResource(new Pen(mEKG.GraphProperties[(int)EKGChannel.EKG].GraphColor)), EKGRect);
                TextRenderer.DrawText(buffer.Graphics, "EKG", FrameResource(new Font("Arial", (int)(0.01 * height))), EKGRect, mEKG.GraphProperties[(int)EKGChannel.EKG].GraphColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            if (globalPreferences.PulseSourceCode == PulseSource.Pleth)
            {
                buffer.Graphics.FillRectangle(FrameResource(new SolidBrush(mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Plethysmograph].GraphColor)), PlethRect);
                TextRenderer.DrawText(buffer.Graphics, "Pleth", FrameResource(new Font("Arial", (int)(0.01 * height), FontStyle.Bold)), PlethRect, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            else
            {
                buffer.Graphics.DrawRectangle(FrameResource(new Pen(mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Plethysmograph].GraphColor)), PlethRect);
                TextRenderer.DrawText(buffer.Graphics, "Pleth", FrameResource(new Font("Arial", (int)(0.01 * height))), PlethRect, mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Plethysmograph].GraphColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            // Plot SpO2
            TextRenderer.DrawText(buffer.Graphics, "SpO2", FrameResource(new Font("Arial", (int)(0.03 * height), FontStyle.Bold)), new Point((int)(0.76 * width), (int)(0.26 * height)), DescriptionColor);

            // Shows the input's minimum saturation and the time it occurred on two lines, next to
            // the SpO2 label.
            DataPoint SpO2min = mPulseoximeter.GetMinSpO2();
            string minText = "Min:   " + SpO2min.Value + "\n" + SpO2min.Timestamp.ToString("dd-MM-yyyy HH:mm:ss");
            TextRenderer.DrawText(buffer.Graphics, minText, FrameResource(new Font("Arial", (int)(0.015 * height))), new Point((int)(0.85 * width), (int)(0.263 * height)), mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Saturation].GraphColor);

            int SpO2 = -1;
            if (mPulseoximeter.Started && mPulseoximeter.HasData((int)PulseoximeterChannel.Saturation))
            {
                SpO2 = (int)mPulseoximeter.Read((int)PulseoximeterChannel.Saturation);
                stringValue = SpO2.ToString();
            }
            else
            {
                stringValue = "-?-";
            }

            if (mPulseoximeter.Started == false || mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Saturation].VisualFeedback == false || (SpO2 > mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Saturation].LowerLimit && SpO2 < mPulseoximeter.AlarmLimits[(int)PulseoximeterChannel.Saturation].UpperLimit) || blinkVisible == true)
            {
                TextRenderer.DrawText(buffer.Graphics, stringValue, FrameResource(new Font("Arial", (int)(0.1 * height), FontStyle.Bold)), new Rectangle((int)(0.76 * width), (int)(0.326 * height), (int)(0.25 * width), (int)(0.14 * height)), mPulseoximeter.GraphProperties[(int)PulseoximeterChannel.Saturation].GraphColor, TextFormatFlags.Right | TextFormatFlags.SingleLine);
            }

            // Plot Blood Pressure
            TextRenderer.DrawText(buffer.Graphics, "PR", FrameResource(new Font("Arial", (int)(0.025 * height), FontStyle.Bold)), new Point((int)(0.76 * width), (int)(0.49 * height)), DescriptionColor);

            // Both stay -1 without data, with the same effect on the limit tests as for pulse.
            int systolicPressure = -1;
            int diastolicPressure = -1;

            string stringSystolicPressure = "";
            string stringDiastolicPressure;

            // If either pressure channel has data, both are read and shown. With no data, the
            // systolic text stays empty and only the diastolic slot shows "-?-".
            if (mManometer.Started)
            {
                if (mManometer.HasData((int)ManometerChannel.Systolic) || mManometer.HasData((int)ManometerChannel.Diastolic))
                {
                    systolicPressure = (int)mManometer.Read((int)ManometerChannel.Systolic);
                    diastolicPressure = (int)mManometer.Read((int)ManometerChannel.Diastolic);

                    stringSystolicPressure = systolicPressure.ToString();
                    stringDiastolicPressure = diastolicPressure.ToString();
                }
                else
                {
                    stringDiastolicPressure = "-?-";
                }
            }
            else
            {
                stringDiastolicPressure = "-?-";
            }

            if (mManometer.Started == false || mManometer.AlarmLimits[(int)ManometerChannel.Systolic].VisualFeedback == false || (systolicPressure > mManometer.AlarmLimits[(int)ManometerChannel.Systolic].LowerLimit && systolicPressure < mManometer.AlarmLimits[(int)ManometerChannel.Systolic].UpperLimit) || blinkVisible == true)
            {
                TextRenderer.DrawText(buffer.Graphics, stringSystolicPressure, FrameResource(new Font("Arial", (int)(0.05 * height), FontStyle.Bold)), new Rectangle((int)(0.76 * width), (int)(0.54 * height), (int)(0.16 * width), (int)(0.12 * height)), PressureColor, TextFormatFlags.Right | TextFormatFlags.SingleLine);
            }

            // The slash is drawn only when a diastolic number is shown. Example: "120 / 80" with
            // data, and just "-?-" without.
            if (stringDiastolicPressure != "-?-")
            {
                TextRenderer.DrawText(buffer.Graphics, "/", FrameResource(new Font("Arial", (int)(0.05 * height), FontStyle.Bold)), new Rectangle((int)(0.89 * width), (int)(0.54 * height), (int)(0.05 * width), (int)(0.12 * height)), mManometer.GraphProperties[(int)ManometerChannel.Systolic].GraphColor, TextFormatFlags.Right | TextFormatFlags.SingleLine);
            }

            if (mManometer.Started == false || mManometer.AlarmLimits[(int)ManometerChannel.Diastolic].VisualFeedback == false || (diastolicPressure > mManometer.AlarmLimits[(int)ManometerChannel.Diastolic].LowerLimit && diastolicPressure < mManometer.AlarmLimits[(int)ManometerChannel.Diastolic].UpperLimit) || blinkVisible == true)
            {
                TextRenderer.DrawText(buffer.Graphics, stringDiastolicPressure, FrameResource(new Font("Arial", (int)(0.05 * height), FontStyle.Bold)), new Rectangle((int)(0.85 * width), (int)(0.54 * height), (int)(0.16 * width), (int)(0.12 * height)), mManometer.GraphProperties[(int)ManometerChannel.Diastolic].GraphColor, TextFormatFlags.Right | TextFormatFlags.SingleLine);
            }

            // Plot Temperature
            TextRenderer.DrawText(buffer.Graphics, "Temp", FrameResource(new Font("Arial", (int)(0.03 * height), FontStyle.Bold)), new Point((int)(0.76 * width), (int)(0.68 * height)), DescriptionColor);

            double temperature = -1;
            string stringTemperature;
            if (mThermometer.Started && mThermometer.HasData((int)ThermometerChannel.Temperature))
            {
                temperature = mThermometer.Read((int)ThermometerChannel.Temperature);
                // F1 gives one decimal in the current culture. Example: 36.64 becomes "36.6", and
                // the decimal mark follows the system culture.
                stringTemperature = temperature.ToString("F1");
            }
            else
            {
                stringTemperature = "-?-";
            }

            if (mThermometer.Enabled == false || mThermometer.AlarmLimits[(int)ThermometerChannel.Temperature].VisualFeedback == false || (temperature > mThermometer.AlarmLimits[(int)ThermometerChannel.Temperature].LowerLimit && temperature < mThermometer.AlarmLimits[(int)ThermometerChannel.Temperature].UpperLimit) || blinkVisible == true)
            {
                TextRenderer.DrawText(buffer.Graphics, stringTemperature, FrameResource(new Font("Arial", (int)(0.05 * height), FontStyle.Bold)), new Rectangle((int)(0.76 * width), (int)(0.74 * height), (int)(0.25 * width), (int)(0.12 * height)), mThermometer.GraphProperties[(int)ThermometerChannel.Temperature].GraphColor, TextFormatFlags.Right | TextFormatFlags.SingleLine);
            }

            // Plot Graph 1
            CustomGraph(buffer, Graph1Rectangle, globalPreferences.View2GraphInput[0]);

            CustomGraph(buffer, Graph2Rectangle, globalPreferences.View2GraphInput[1]);

            CustomGraph(buffer, Graph3Rectangle, globalPreferences.View2GraphInput[2]);

            CustomGraph(buffer, Graph4Rectangle, globalPreferences.View2GraphInput[3]);

            buffer.Render();
            buffer.Dispose();
            DisposeFrameResources();

            IsRefreshing = false;
        }
        /// <summary>
        /// Unpacks a binding into its input and channel.
        /// </summary>
        private void CustomGraph(BufferedGraphics buffer, Rectangle GraphArea, GraphInput gi)
        {
            CustomGraph(buffer, GraphArea, gi.input, gi.channel);
        }

        /// <summary>
        /// Draws one channel's history as a sweeping trace inside GraphArea, with a square strip on
        /// the right for the pause and tape buttons. Each sample's x is its timestamp modulo
        /// IntervalLength milliseconds, so the trace wraps like a sweeping monitor, and the point
        /// where it wraps back is split so no line crosses the graph. It draws zero, maximum and
        /// minimum labels and a red line at the first sample drawn, and it widens an automatic
        /// range to cover what was seen. Drawing is clipped to the area and the clip is reset at
        /// the end.
        /// </summary>
        private void CustomGraph(BufferedGraphics buffer, Rectangle GraphArea, Input input, int channel)
        {
            // An unbound graph draws nothing at all, not even its buttons.
            if (input == null)
                return;

            // Clips every drawing below to this graph's area. The region is a frame resource.
            buffer.Graphics.Clip = FrameResource(new System.Drawing.Region(GraphArea));
            GraphViewProperties Properties = input.GraphProperties[channel];

            int top = GraphArea.Y;
            // The plot stops half a graph height before the right edge, leaving room for the
            // buttons. Example: x 11, width 733, height 108 gives right = 690.
            int right = GraphArea.X + GraphArea.Width - (int)(0.5 * GraphArea.Height);
            int bottom = GraphArea.Y + GraphArea.Height;
            int left = GraphArea.X;

            // y of the value 0, found from the plain Minimum..Maximum span. Example: Minimum -1,
            // Maximum 2 and height 90 put it 60 px below the top.
            int zeroLine = top + (int)(Properties.Maximum * GraphArea.Height / (Properties.Maximum - Properties.Minimum));
            // Base line for fills. It is the zero line when that is inside the area; otherwise it
            // is the top when the whole range is negative, or the bottom.
            int zero = (zeroLine >= top && zeroLine <= bottom) ? zeroLine : ((Properties.Maximum < 0) ? top : bottom);
            Brush GraphBackgroundBrush;

            if (Properties.Gridlines == true)
            {
                GraphBackgroundBrush = FrameResource(new HatchBrush(HatchStyle.Cross, Color.LightGray, Properties.BackgroundColor));
            }
            else
            {
                GraphBackgroundBrush = FrameResource(new SolidBrush(Properties.BackgroundColor));
            }

            // The background leaves out the button strip on the right.
            buffer.Graphics.FillRectangle(GraphBackgroundBrush, new Rectangle(left, top, GraphArea.Width - (int)(0.5 * GraphArea.Height), GraphArea.Height));

            DateTime before = DateTime.Now;

            // A paused graph keeps asking for history up to the pause moment, so the trace stays
            // frozen while data keeps arriving.
            if (Properties.Paused == true) before = Properties.PauseTime;

            List<DataPoint> history = input.GetHistory(channel, before);

            // Fewer than four samples, or no history, shows the waiting text instead of a trace.
            if (history != null && history.Count > 3)
            {
                int n = history.Count;
                // Room for the n samples and the extra corner points: two at the wrap, two more at
                // the wrap in fill mode, and the two fill end points at the base line.
                Point[] points = new Point[n + 6];

                // x is measured from DateTime ticks zero, so a sample's position depends only on
                // its absolute time modulo the interval. Example: interval 5000 ms, plot width 679
                // and a timestamp 2500 ms into its interval gives x = left + 339.
                DateTime t = new DateTime(0);
                int lastX = 0, firstX = 0;
                int lowestPoint = 0;
                int boundaryPoint = 0;
                // Includes the 10% headroom used for y below.
                double range = Properties.Maximum - Properties.Minimum;
                range *= 1.10;

                double historyMinimum = double.MaxValue;
                double historyMaximum = double.MinValue;

                // Walks from the last list entry to the first. It tracks the history's own minimum
                // and maximum for auto-ranging and places each sample as it goes.
                for (int i = (n - 1); i >= 0; i--)
                {
                    if (history[i].Value < historyMinimum) historyMinimum = history[i].Value;

                    if (history[i].Value > historyMaximum) historyMaximum = history[i].Value;

                    int x = left + (int)((history[i].Timestamp - t).TotalMilliseconds % Properties.IntervalLength / Properties.IntervalLength * (GraphArea.Width - 0.5 * GraphArea.Height));
                    // Y is scaled against 110% of the Minimum..Maximum span, which leaves headroom
                    // above the trace. Example: Min 0, Max 100 and height 200 make range 110, so
                    // a value of 55 lands 100 px above the bottom.
                    int y = bottom - (int)((history[i].Value - Properties.Minimum) / range * GraphArea.Height);

                    // The first sample handled records the cursor x. In fill mode both ends of the
                    // polygon are anchored on the base line. Otherwise lowestPoint is set to -1 so
                    // the samples start at index 0.
                    if (i == (n - 1))
                    {
                        firstX = x;

                        if (Properties.FillGraph == true)
                        {
                            points[0].X = x;
                            points[0].Y = zero;
                            points[n + 5].X = x;
                            points[n + 5].Y = zero;
                        }
                        else
                        {
                            lowestPoint--;
                        }
                    }

                    // The first time x falls below the previous sample's x, the trace has wrapped.
                    // It is closed at the right edge at this y and reopened at the left edge, and
                    // boundaryPoint marks the split for line mode. Only the first wrap is handled,
                    // because boundaryPoint is then non-zero.
                    if (x < lastX && boundaryPoint == 0)
                    {
                        points[n - i + lowestPoint].X = right;
                        points[n - i + lowestPoint].Y = y;
                        lowestPoint++;
                        boundaryPoint = n - i + lowestPoint;

                        // In fill mode the wrap also drops to the base line at the right and rises
                        // from it at the left, so the filled shape does not span the gap.
                        if (Properties.FillGraph == true)
                        {
                            points[n - i + lowestPoint].X = right;
                            points[n - i + lowestPoint].Y = zero;
                            lowestPoint++;
                            points[n - i + lowestPoint].X = left;
                            points[n - i + lowestPoint].Y = zero;
                            lowestPoint++;
                        }

                        points[n - i + lowestPoint].X = left;
                        points[n - i + lowestPoint].Y = y;
                        lowestPoint++;
                    }

                    // Each sample's slot is offset by the corner points inserted so far.
                    points[n - i + lowestPoint].X = x;
                    points[n - i + lowestPoint].Y = y;

                    lastX = x;
                }

                // Fill mode closes the shape back to the base line and fills it. Tension 0 makes
                // straight segments, and Alternate fill keeps self-overlapping parts consistent.
                if (Properties.FillGraph == true)
                {
                    if (points[n + 5].X - points[n + 4].X > 5) // The distance between the last two points must not be too high in order that not to connect the given points with a straight line
                    {
                        points[n + 5].X = points[n + 4].X;
                        firstX = points[n + 4].X;
                    }

                    // Without a wrap, the trailing slots would be left unwritten. They are all set
                    // to the last sample's x on the base line so the shape closes straight down,
                    // and the cursor moves there.
                    if (lowestPoint == 0)
                    {
                        for (int i = (n + 5); i > n; i--)
                        {
                            points[i].X = points[n].X;
                            points[i].Y = zero;
                        }

                        firstX = points[n].X;
                    }

                    buffer.Graphics.FillClosedCurve(FrameResource(new SolidBrush(Properties.GraphColor)), points, FillMode.Alternate, 0f);
                }
                else
                {
                    // Line mode draws the two sides of the wrap as separate open curves, so no
                    // line joins the right edge to the left. Without a wrap, boundaryPoint is 0
                    // and only the first curve is drawn. Each curve needs at least two points,
                    // which the counts below check.
                    firstX = points[n - 1].X;

                    Point[] pointsA = new Point[n - boundaryPoint];
                    Point[] pointsB = new Point[boundaryPoint];

                    for (int i = boundaryPoint; i < n; i++)
                    {
                        pointsA[i - boundaryPoint] = points[i];
                    }

                    for (int i = 0; i < boundaryPoint; i++)
                    {
                        pointsB[i] = points[i];
                    }

                    if ((n - boundaryPoint) > 1) buffer.Graphics.DrawCurve(FrameResource(new Pen(Properties.GraphColor, 2)), pointsA, 0);
                    if ((boundaryPoint) > 1) buffer.Graphics.DrawCurve(FrameResource(new Pen(Properties.GraphColor, 2)), pointsB, 0);
                }

                // The zero line and its "0.0" label are drawn only when zero lies inside the area.
                // The label sits just above the line.
                if (zeroLine >= top && zeroLine <= bottom)
                {
                    buffer.Graphics.DrawLine(FrameResource(new Pen(GraphZeroLineColor, 2)), left, zeroLine, right, zeroLine);
                    TextRenderer.DrawText(buffer.Graphics, (0.0).ToString("F1"), FrameResource(new Font("Arial", (int)(0.08 * GraphArea.Height))), new Point(left, zeroLine - (int)(0.1 * GraphArea.Height)), Color.White);
                }

                // The maximum label at the top is skipped when the zero label would sit within a
                // tenth of the height of it. The minimum label at the bottom follows the same
                // rule.
                if (Math.Abs(zeroLine - (int)(0.1 * GraphArea.Height) - top) > (int)(0.1 * GraphArea.Height))
                    TextRenderer.DrawText(buffer.Graphics, Properties.Maximum.ToString("F1"), FrameResource(new Font("Arial", (int)(0.08 * GraphArea.Height))), new Point(left, top), Color.White);

                if (Math.Abs(bottom - (zeroLine - (int)(0.1 * GraphArea.Height))) > (int)(0.1 * GraphArea.Height))
                    TextRenderer.DrawText(buffer.Graphics, Properties.Minimum.ToString("F1"), FrameResource(new Font("Arial", (int)(0.08 * GraphArea.Height))), new Point(left, bottom - (int)(0.1 * GraphArea.Height)), Color.White);

                // Red cursor at the first sample handled, or at the fill-closing x chosen above.
                buffer.Graphics.DrawLine(FrameResource(new Pen(Color.Red, 2)), firstX, top, firstX, bottom);

                // Automatic ranges only ever widen, and they are written into the input's
                // properties so the next frame scales to them. Example: Minimum 0, Maximum 100 and
                // a history peak of 130 make Maximum 130 unless ManualMaximum is set.
                if (Properties.ManualMinimum == false) input.GraphProperties[channel].Minimum = historyMinimum < Properties.Minimum ? historyMinimum : Properties.Minimum;
                if (Properties.ManualMaximum == false) input.GraphProperties[channel].Maximum = historyMaximum > Properties.Maximum ? historyMaximum : Properties.Maximum;
            }
            else
            {
                TextRenderer.DrawText(buffer.Graphics, "Waiting for data...", FrameResource(new Font("Arial", (int)(0.1 * GraphArea.Height))), GraphArea, Properties.GraphColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            // Same formulas the click handler uses for hit testing, so any change must be made in
            // both places.
            Rectangle PlayButton = new Rectangle((int)(GraphArea.X + GraphArea.Width - 0.45 * GraphArea.Height), (int)(GraphArea.Y + 0.07 * GraphArea.Height), (int)(0.4 * GraphArea.Height), (int)(0.4 * GraphArea.Height));
            Rectangle TapeButton = new Rectangle((int)(GraphArea.Width + GraphArea.X - 0.45 * GraphArea.Height), (int)(GraphArea.Y + 0.53 * GraphArea.Height), (int)(0.4 * GraphArea.Height), (int)(0.4 * GraphArea.Height));

            // The images are loaded from disk on every repaint of every graph, and disposed with
            // the frame. A missing file throws here, on the timer thread.
            Image pauseButtonImage = FrameResource(Properties.Paused == true ? System.Drawing.Image.FromFile("obj/images/pause_active.png") : Image.FromFile("obj/images/pause_inactive.png"));

            // Both images go to the buffer and are disposed with the frame.
            buffer.Graphics.DrawImage(pauseButtonImage, PlayButton);
            buffer.Graphics.DrawImage(FrameResource(System.Drawing.Image.FromFile("obj/images/tape.png")), TapeButton);

            // Resets the clip to the whole client area, so later drawing in the frame, such as the
            // next graph, is not cut off.
            buffer.Graphics.Clip = FrameResource(new System.Drawing.Region(this.DisplayRectangle));
        }

        /// <summary>
        /// Keeps what a frame makes in FrameResources and hands it on.
        /// </summary>
        private T FrameResource<T>(T resource) where T : IDisposable
        {
            // Records the object in FrameResources and returns it, so it can wrap a constructor
            // call inline. Everything registered here is disposed together after the frame is
            // rendered.
            FrameResources.Add(resource);
            return resource;
        }

        /// <summary>
        /// Disposes every registered object in the order it was added and empties the list, so each
        /// object is disposed once. A frame that threw leaves its objects here until the next
        /// completed frame.
        /// </summary>
        private void DisposeFrameResources()
        {
            foreach (IDisposable resource in FrameResources)
            {
                resource.Dispose();
            }
            FrameResources.Clear();
        }

        /// <summary>
        /// A double-click only leaves the maximized state. Changing WindowState resizes the form,
        /// which raises Resize and relays out the view.
        /// </summary>
        private void PatientMonitorForm_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (WindowState == FormWindowState.Maximized)
            {
                WindowState = FormWindowState.Normal;
                FormBorderStyle = FormBorderStyle.Sizable;
            }
        }

        /// <summary>
        /// Designer setup: a 500 x 400 client area, no minimize box, and the close, click,
        /// double-click and resize handlers wired to the methods above.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PatientMonitorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(500, 400);
            this.MinimizeBox = false;
            this.Name = "PatientMonitorForm";
            this.Text = "Patient Monitor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PatientMonitorForm_FormClosing);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PatientMonitorForm_MouseClick);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.PatientMonitorForm_MouseDoubleClick);
            this.Resize += new System.EventHandler(this.PatientMonitorForm_Resize);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// components is never assigned in this class, so only base.Dispose does any work here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
