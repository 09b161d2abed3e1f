/*
 * Provides a borderless modal dialog that edits the alarm limits and feedback flags for one
 * vital-sign category. ShowAlarmSettingsDialog copies the caller's AlarmSettings into the static
 * AlarmLimits field, builds and shows the form, then returns that field after the form closes.
 * While the form is open, the constructor reads AlarmLimits to set up its controls, and the scroll
 * bar and image click handlers write each change straight back into it. Scroll bar positions are
 * whole units, except for temperature, where they count tenths of a degree.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PatientMonitor
{
    /// <summary>
    /// This is a plain value type, so the caller of ShowAlarmSettingsDialog gets its own copy and
    /// not a reference to the dialog's static field.
    /// </summary>
    public struct AlarmSettings
    {
        private double dLowerLimit;
        private double dUpperLimit;
        private bool bAudioFeedback;
        private bool bVisualFeedback;

        public double LowerLimit
        {
            get { return dLowerLimit; }
            set { dLowerLimit = value; }
        }

        public double UpperLimit
        {
            get { return dUpperLimit; }
            set { dUpperLimit = value; }
        }

        public bool AudioFeedback
        {
            get { return bAudioFeedback; }
            set { bAudioFeedback = value; }
        }

        public bool VisualFeedback
        {
            get { return bVisualFeedback; }
            set { bVisualFeedback = value; }
        }
    }

    public class AlarmSettingsDialog : Form
    {
        /// <summary>
        /// Every instance and every handler shares this field, and ShowAlarmSettingsDialog
        /// overwrites it on each call, so it can hold the edits of only one dialog at a time.
        /// </summary>
        public static AlarmSettings AlarmLimits;
        private static AlarmSettingsDialog AlarmDialog;
        private System.ComponentModel.IContainer components = null;
        Button ExitButton = new Button();
        Label TitleLabel = new Label();
        Label LowerLimitLabel = new Label();
        Label UpperLimitLabel = new Label();
        HScrollBar LowerLimitScrollbar = new HScrollBar();
        HScrollBar UpperLimitScrollbar = new HScrollBar();
        PictureBox AudioFeedbackImage = new PictureBox();
        PictureBox VisualFeedbackImage = new PictureBox();
        /// <summary>
        /// The caller chooses this category key. It selects the scroll bar ranges and the title,
        /// and the value "temperature" makes the limits use tenths.
        /// </summary>
        string category;

        public AlarmSettingsDialog(Point location, Size size, string _category)
        {
            category = _category;
            InitializeComponent();
            Location = location;
            Size = size;
            StartPosition = FormStartPosition.Manual;
            using (Graphics graphics = CreateGraphics())
            using (Pen pen = new Pen(Color.Red, 4))
                graphics.DrawRectangle(pen, DisplayRectangle);
            // Layout is proportional to the client area. For example, a width of 400 puts the exit
            // button at x 4 and makes it 60 by 60, because both of its sides are taken from width.
            int width = DisplayRectangle.Width, height = DisplayRectangle.Height;

            ExitButton.Location = new Point((int)(0.01 * width), (int)(0.01 * height));
            ExitButton.Size = new Size((int)(0.15 * width), (int)(0.15 * width));
            ExitButton.BackgroundImage = System.Drawing.Image.FromFile("obj/images/leftarrow.png");
            ExitButton.BackgroundImageLayout = ImageLayout.Zoom;
            Controls.Add(ExitButton);
            ExitButton.Click += new System.EventHandler(ExitButton_Click);
            string title = "";

            // Each case sets the raw scroll ranges. An unrecognised category falls through to the
            // default 0 to 109 range with an "Unknown input" title instead of failing.
            switch (category)
            {
                case "pulse":
                    LowerLimitScrollbar.Minimum = 0;
                    LowerLimitScrollbar.Maximum = 69;
                    UpperLimitScrollbar.Minimum = 0;
                    UpperLimitScrollbar.Maximum = 209;
                    title = "Pulse (bpm)";
                    break;
                case "spo2":
                    LowerLimitScrollbar.Minimum = 5;
                    LowerLimitScrollbar.Maximum = 109;
                    UpperLimitScrollbar.Minimum = 50;
                    UpperLimitScrollbar.Maximum = 109;
                    title = "Oxygen saturation (%)";
                    break;
                case "systolicpressure":
                    LowerLimitScrollbar.Minimum = 50;
                    LowerLimitScrollbar.Maximum = 209;
                    UpperLimitScrollbar.Minimum = 100;
                    UpperLimitScrollbar.Maximum = 259;
                    title = "Systolic pressure (mmHg)";
                    break;
                case "diastolicpressure":
                    LowerLimitScrollbar.Minimum = 0;
                    LowerLimitScrollbar.Maximum = 109;
                    UpperLimitScrollbar.Minimum = 40;
                    UpperLimitScrollbar.Maximum = 159;
                    title = "Diastolic pressure (mmHg)";
                    break;
                case "temperature":
                    // Temperature ranges are in tenths, so 250 to 389 on the raw scale covers 25.0
                    // to 38.9 °C.
                    LowerLimitScrollbar.Minimum = 250;
                    LowerLimitScrollbar.Maximum = 389;
                    UpperLimitScrollbar.Minimum = 340;
                    UpperLimitScrollbar.Maximum = 509;
                    title = "Temperature (°C)";
                    break;
                default:
                    LowerLimitScrollbar.Minimum = 0;
                    LowerLimitScrollbar.Maximum = 109;
                    UpperLimitScrollbar.Minimum = 0;
                    UpperLimitScrollbar.Maximum = 109;
                    title = "Unknown input";
                    break;
            }

            TitleLabel.Location = new Point((int)(0.2 * width), (int)(0.05 * height));
            TitleLabel.AutoSize = true;
            TitleLabel.Text = title;
            TitleLabel.Font = new Font("Arial",(int)(0.05*width), FontStyle.Bold);
            TitleLabel.ForeColor = Color.White;
            Controls.Add(TitleLabel);

            LowerLimitLabel.Location = new Point((int)(0.05 * width), (int)(0.2 * height));
            LowerLimitLabel.AutoSize = true;
            // The label shows the stored limit to one decimal place, whether or not the scroll bar
            // below can be set to that value.
            LowerLimitLabel.Text = "Lower alarm limit:  " + AlarmLimits.LowerLimit.ToString("F1");
            LowerLimitLabel.Font = new Font("Arial", (int)(0.05 * height), FontStyle.Bold | FontStyle.Underline);
            LowerLimitLabel.ForeColor = Color.White;
            Controls.Add(LowerLimitLabel);

            LowerLimitScrollbar.Location = new Point((int)(0.05 * width), (int)(0.30 * height));
            // Converts the stored limit to the scroll bar's integer scale by truncation. For
            // example, a temperature of 36.57 becomes 365 and a pulse of 59.9 becomes 59.
            int scrollbarvalue = (category == "temperature") ? (int)(AlarmLimits.LowerLimit*10) : (int)AlarmLimits.LowerLimit;
            // With the default LargeChange of 10, a user can only move a WinForms scroll bar up to
            // Maximum - 9, so the initial position is kept inside that reachable range. A limit
            // outside the range leaves the bar where it is rather than throwing on assignment. For
            // example, the pulse lower bar, with Maximum 69, accepts 0 to 60.
            if (scrollbarvalue >= LowerLimitScrollbar.Minimum && scrollbarvalue <= LowerLimitScrollbar.Maximum - 9)
                LowerLimitScrollbar.Value = scrollbarvalue;
            LowerLimitScrollbar.Size = new Size((int)(0.9 * width), (int)(0.1 * height));
            Controls.Add(LowerLimitScrollbar);
            // The handler is attached after the initial Value assignment, so setting the starting
            // position neither clamps the value nor writes it back into AlarmLimits.
            LowerLimitScrollbar.ValueChanged += new System.EventHandler(LowerLimitScrollbar_ValueChanged);

            UpperLimitLabel.Location = new Point((int)(0.05 * width), (int)(0.45 * height));
            UpperLimitLabel.AutoSize = true;
            UpperLimitLabel.Text = "Upper alarm limit:  " + AlarmLimits.UpperLimit.ToString("F1");
            UpperLimitLabel.Font = new Font("Arial", (int)(0.05 * height), FontStyle.Bold | FontStyle.Underline);
            UpperLimitLabel.ForeColor = Color.White;
            Controls.Add(UpperLimitLabel);

            UpperLimitScrollbar.Location = new Point((int)(0.05 * width), (int)(0.55 * height));
            scrollbarvalue = (category == "temperature") ? (int)(AlarmLimits.UpperLimit * 10) : (int)AlarmLimits.UpperLimit;           
            if (scrollbarvalue >= UpperLimitScrollbar.Minimum && scrollbarvalue <= UpperLimitScrollbar.Maximum - 9)
                UpperLimitScrollbar.Value = scrollbarvalue;
            UpperLimitScrollbar.Size = new Size((int)(0.9 * width), (int)(0.1 * height));
            Controls.Add(UpperLimitScrollbar);
            UpperLimitScrollbar.ValueChanged += new System.EventHandler(UpperLimitScrollbar_ValueChanged);

            AudioFeedbackImage.Location = new Point((int)(0.1 * width), (int)(0.74 * height));
            // Both sides are taken from width, so the icon box is always 4:3 whatever the form's
            // height.
            AudioFeedbackImage.Size = new Size((int)(0.24 * width), (int)(0.18 * width));
            // The icon shows the current flag. The path is relative to the working directory, so a
            // missing file makes Image.FromFile throw here while the form is being built.
            AudioFeedbackImage.BackgroundImage = AlarmLimits.AudioFeedback ? Image.FromFile("obj/images/speaker_activated.png") : Image.FromFile("obj/images/speaker_deactivated.png");
            AudioFeedbackImage.BackgroundImageLayout = ImageLayout.Zoom;
            Controls.Add(AudioFeedbackImage);
            AudioFeedbackImage.Click += new System.EventHandler(AudioFeedbackImage_Click);

            VisualFeedbackImage.Location = new Point((int)(0.45 * width), (int)(0.74 * height));
            VisualFeedbackImage.Size = new Size((int)(0.24 * width), (int)(0.18 * width));
            VisualFeedbackImage.BackgroundImage = AlarmLimits.VisualFeedback ? Image.FromFile("obj/images/blinkscreen_activated.png") : Image.FromFile("obj/images/blinkscreen_deactivated.png");
            VisualFeedbackImage.BackgroundImageLayout = ImageLayout.Zoom;
            Controls.Add(VisualFeedbackImage);
            VisualFeedbackImage.Click += new System.EventHandler(VisualFeedbackImage_Click);
        }

        /// <summary>
        /// Toggles the flag in the shared settings and swaps the icon. The old image is disposed
        /// before it is replaced.
        /// </summary>
        private void VisualFeedbackImage_Click(object sender, EventArgs e)
        {
            AlarmLimits.VisualFeedback = !AlarmLimits.VisualFeedback;
            VisualFeedbackImage.BackgroundImage.Dispose();
            VisualFeedbackImage.BackgroundImage = AlarmLimits.VisualFeedback ? Image.FromFile("obj/images/blinkscreen_activated.png") : Image.FromFile("obj/images/blinkscreen_deactivated.png");
        }

        /// <summary>
        /// Follows the same pattern as the visual toggle, for the audio flag and the speaker icons.
        /// </summary>
        private void AudioFeedbackImage_Click(object sender, EventArgs e)
        {
            AlarmLimits.AudioFeedback = !AlarmLimits.AudioFeedback;
            AudioFeedbackImage.BackgroundImage.Dispose();
            AudioFeedbackImage.BackgroundImage = AlarmLimits.AudioFeedback ? Image.FromFile("obj/images/speaker_activated.png") : Image.FromFile("obj/images/speaker_deactivated.png");
        }

        private void LowerLimitScrollbar_ValueChanged(object sender, EventArgs e)
        {
            // Keeps lower ≤ upper on the raw scale. The assignment raises ValueChanged again, and
            // on that second pass the check is false, so the label and limit are written with the
            // clamped value. For example, dragging lower to 130 while upper is 120 stores 120.
            if (LowerLimitScrollbar.Value > UpperLimitScrollbar.Value)
                LowerLimitScrollbar.Value = UpperLimitScrollbar.Value;

            if (category == "temperature")
            {
                // Converts tenths back to degrees, so a position of 365 is stored as 36.5 and
                // shown as "36.5".
                LowerLimitLabel.Text = "Lower alarm limit:  " + (LowerLimitScrollbar.Value / 10.0).ToString("F1");
                AlarmLimits.LowerLimit = LowerLimitScrollbar.Value / 10.0;
            }
            else
            {
                LowerLimitLabel.Text = "Lower alarm limit:  " + (LowerLimitScrollbar.Value).ToString("F1");
                AlarmLimits.LowerLimit = LowerLimitScrollbar.Value;
            }
        }

        private void UpperLimitScrollbar_ValueChanged(object sender, EventArgs e)
        {
            // Mirrors the lower-limit clamp, so the upper limit can never drop below the lower
            // one.
            if (UpperLimitScrollbar.Value < LowerLimitScrollbar.Value)
                UpperLimitScrollbar.Value = LowerLimitScrollbar.Value;

            if (category == "temperature")
            {
                UpperLimitLabel.Text = "Upper alarm limit:  " + (UpperLimitScrollbar.Value / 10.0).ToString("F1");
                AlarmLimits.UpperLimit = UpperLimitScrollbar.Value / 10.0;
            }
            else
            {
                UpperLimitLabel.Text = "Upper alarm limit:  " + (UpperLimitScrollbar.Value).ToString("F1");
                AlarmLimits.UpperLimit = UpperLimitScrollbar.Value;
            }
        }

        private void ExitButton_Click(object sender, EventArgs e)
        {            
            Close();
        }

        /// <summary>
        /// Callers use this method. It seeds the static settings, blocks in ShowDialog until the
        /// exit button closes the form, disposes the form, and returns the copy, which may have
        /// been edited. If the user touches no control, the input comes back unchanged.
        /// </summary>
        public static AlarmSettings ShowAlarmSettingsDialog(Point location, Size size, string category, AlarmSettings _AlarmLimits)
        {
            AlarmLimits = _AlarmLimits;
            AlarmDialog = new AlarmSettingsDialog(location, size, category);
            AlarmDialog.ShowDialog();
            AlarmDialog.Dispose();
            return AlarmSettingsDialog.AlarmLimits;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The loaded images are not disposed with their controls, and keep their files open.
            if (disposing)
            {
                ExitButton.BackgroundImage.Dispose();
                AudioFeedbackImage.BackgroundImage.Dispose();
                VisualFeedbackImage.BackgroundImage.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the base look: a dark grey background, white text and no border. The ClientSize set
        /// here is replaced when the constructor assigns Size afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(64, 64, 64);
            this.ClientSize = new Size(292, 266);
            this.ForeColor = Color.White;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "AlarmSettingsDialog";
            this.Text = "AlarmSettingsDialog";
            this.ResumeLayout(false);
        }
    }
}
