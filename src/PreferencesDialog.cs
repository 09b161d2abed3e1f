/*
 * A borderless modal form edits a Preferences object in place. The constructor lays out each
 * label, colour button and checkbox as a fraction of the form's display area. The event handlers
 * write every change straight into the static preferences field. ShowPreferencesDialog creates the
 * form, blocks until it closes, disposes it and returns that same static field. The static
 * preferences field is shared by all instances, so whichever dialog was constructed last decides
 * which object the handlers change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PatientMonitor
{
    public class PreferencesDialog : Form
    {
        /// <summary>
        /// Holds the instance most recently created by ShowPreferencesDialog; each call overwrites
        /// it.
        /// </summary>
        private static PreferencesDialog dialog;
        /// <summary>
        /// Each constructor replaces this field, and the handlers and ShowPreferencesDialog then
        /// work on it.
        /// </summary>
        public static Preferences preferences;

        private Button ExitButton = new Button();

        private Label BackgroundColorLabel = new Label();
        private Button BackgroundColorButton = new Button();
        /// <summary>
        /// One ColorDialog serves both colour buttons, so it opens with whichever colour was last
        /// picked in either.
        /// </summary>
        private ColorDialog cDialog = new ColorDialog();

        private Label ButtonBackColorLabel = new Label();
        private Button ButtonBackColorButton = new Button();

        private Label SoundsLabel = new Label();
        private CheckBox SoundsCheckbox = new CheckBox();

        private Label SimulateDataLabel = new Label();
        private CheckBox SimulateDataCheckbox = new CheckBox();

        public PreferencesDialog(Preferences _preferences, Point location, Size size)
        {
            // Assigned before the controls are built, because the buttons and checkboxes below
            // read their initial values from it.
            preferences = _preferences;
            InitializeComponent();

            // Set location and size
            this.Location = location;
            // Set after InitializeComponent, so the caller's location and size replace the
            // designer's 292x266 client size.
            this.Size = size;

            // Get width and height of the display area
            int width = this.DisplayRectangle.Width;
            // Every position and size below is a fraction of this area; for example, a width of
            // 800 puts the exit button at x = 720.
            int height = this.DisplayRectangle.Height;

            // Create and add the exit button
            ExitButton.Location = new Point((int)(0.9 * width), (int)(0.01 * height));
            // Both sides come from the width, so the button stays square: 72x72 for a width of
            // 800.
            ExitButton.Size = new Size((int)(0.09 * width), (int)(0.09 * width));
            // The relative path is resolved against the working directory, and Image.FromFile
            // throws if the file is not there.
            ExitButton.BackgroundImage = Image.FromFile("obj/images/rightarrow.png");
            ExitButton.BackgroundImageLayout = ImageLayout.Zoom;
            this.Controls.Add(ExitButton);
            ExitButton.Click += new EventHandler(ExitButton_Click);

            // Background color preferences
            BackgroundColorLabel.Location = new Point((int)(0.07 * width), (int)(0.05 * height));
            BackgroundColorLabel.AutoSize = true;
            BackgroundColorLabel.Text = "Background Color";
            // The font size is truncated from 1.5% of the height: 600 pixels gives 9 points, and
            // below 67 pixels it becomes 0.
            BackgroundColorLabel.Font = new Font("Arial", (int)(0.015 * height), FontStyle.Bold);
            BackgroundColorLabel.ForeColor = Color.White;
            this.Controls.Add(BackgroundColorLabel);

            BackgroundColorButton.Location = new Point((int)(0.4 * width), (int)(0.05 * height));
            BackgroundColorButton.Size = new Size((int)(0.1 * width), (int)(0.05 * height));
            // The button's own background shows the colour currently stored in the preferences.
            BackgroundColorButton.BackColor = preferences.BackgroundColor;
            this.Controls.Add(BackgroundColorButton);
            BackgroundColorButton.Click += new EventHandler(BackgroundColorButton_Click);

            // Button background color preferences
            ButtonBackColorLabel.Location = new Point((int)(0.07 * width), (int)(0.12 * height));
            ButtonBackColorLabel.AutoSize = true;
            ButtonBackColorLabel.Text = "Button Color";
            ButtonBackColorLabel.Font = new Font("Arial", (int)(0.015 * height), FontStyle.Bold);
            ButtonBackColorLabel.ForeColor = Color.White;
            this.Controls.Add(ButtonBackColorLabel);

            ButtonBackColorButton.Location = new Point((int)(0.4 * width), (int)(0.12 * height));
            ButtonBackColorButton.Size = new Size((int)(0.1 * width), (int)(0.05 * height));
            ButtonBackColorButton.BackColor = preferences.ButtonBackColor;
            this.Controls.Add(ButtonBackColorButton);
            ButtonBackColorButton.Click += new EventHandler(ButtonBackColorButton_Click);

            // Enable audio feedback
            SoundsLabel.Location = new Point((int)(0.07 * width), (int)(0.19 * height));
            SoundsLabel.AutoSize = true;
            SoundsLabel.Text = "Sounds?";
            SoundsLabel.Font = new Font("Arial", (int)(0.015 * height), FontStyle.Bold);
            SoundsLabel.ForeColor = Color.White;
            this.Controls.Add(SoundsLabel);

            SoundsCheckbox.Location = new Point((int)(0.4 * width), (int)(0.19 * height));
            // Checked is set before the handler is attached, so loading the initial value does not
            // fire SoundsCheckbox_CheckedChanged.
            SoundsCheckbox.Checked = preferences.Sounds;
            this.Controls.Add(SoundsCheckbox);
            SoundsCheckbox.CheckedChanged += new EventHandler(SoundsCheckbox_CheckedChanged);

            // Simulate data
            SimulateDataLabel.Location = new Point((int)(0.07 * width), (int)(0.26 * height));
            SimulateDataLabel.AutoSize = true;
            SimulateDataLabel.Text = "Simulate data?";
            SimulateDataLabel.Font = new Font("Arial", (int)(0.015 * height), FontStyle.Bold);
            SimulateDataLabel.ForeColor = Color.White;
            this.Controls.Add(SimulateDataLabel);

            SimulateDataCheckbox.Location = new Point((int)(0.4 * width), (int)(0.26 * height));
            // Same ordering as the sounds checkbox: set the initial value first, then attach the
            // handler.
            SimulateDataCheckbox.Checked = preferences.SimulateData;
            this.Controls.Add(SimulateDataCheckbox);
            SimulateDataCheckbox.CheckedChanged += new EventHandler(SimulateDataCheckbox_CheckedChanged);
        }
        private void SimulateDataCheckbox_CheckedChanged(Object sender, EventArgs e)
        {
            // The change is written immediately; closing the dialog keeps it, because there is no
            // cancel path.
            preferences.SimulateData = SimulateDataCheckbox.Checked;
        }
        private void SoundsCheckbox_CheckedChanged(Object sender, EventArgs e)
        {
            preferences.Sounds = SoundsCheckbox.Checked;
        }
        private void ButtonBackColorButton_Click(object sender, EventArgs e)
        {
            // Only OK applies the pick; cancelling leaves both the stored colour and the button
            // unchanged.
            if (cDialog.ShowDialog() == DialogResult.OK)
            {
                preferences.ButtonBackColor = cDialog.Color;
                ButtonBackColorButton.BackColor = preferences.ButtonBackColor;
            }
        }
        private void BackgroundColorButton_Click(object sender, EventArgs e)
        {
            if (cDialog.ShowDialog() == DialogResult.OK)
            {
                // Same flow as the button colour: store the picked colour, then show it on the
                // button.
                preferences.BackgroundColor = cDialog.Color;
                BackgroundColorButton.BackColor = preferences.BackgroundColor;
            }
        }
        private void ExitButton_Click(Object sender, EventArgs e)
        {
            // Closing ends the modal ShowDialog call inside ShowPreferencesDialog.
            this.Close();
        }
        public static Preferences ShowPreferencesDialog(Preferences _preferences, Point location, Size size)
        {
            // Every call builds a fresh form, which reloads the exit image and replaces the static
            // preferences field.
            dialog = new PreferencesDialog(_preferences, location, size);
            dialog.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so Dispose is called
            // here; that also releases the exit image.
            dialog.Dispose();
            // Returns the static field, which is the object passed in with any edits made through
            // the handlers.
            return preferences;
        }
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so this branch only runs if it is set
            // elsewhere.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The loaded images are not disposed with their controls, and keep their files open.
            if (disposing)
            {
                // Disposing the bitmap releases the image file that Image.FromFile keeps open.
                ExitButton.BackgroundImage.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Sets a dark grey background and no border; the constructor later overrides the size and
        /// location.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ViewDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ViewDialog";
            this.Text = "ViewDialog";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
