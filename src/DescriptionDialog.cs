/*
 * Shows a borderless modal form for editing a patient's bed, name, age, diagnosis and notes.
 * ShowDescriptionPropertiesDialog stores the incoming record in the static
 * DescriptionDialogReturn. The constructor clamps the size and lays out labels and boxes filled
 * from that record. On closing, the FormClosing handler writes the edited text back into the same
 * static field, and the static method then returns it. The field must be set before the
 * constructor runs, because InitializeControls reads it while building the boxes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace PatientMonitor
{
    public class DescriptionDialog : Form
    {
        #region Members

        // User Input
        public static PatientInformation DescriptionDialogReturn;


        #region Graphic Components
        private Button ExitButton = new Button();

        private Label BedLabel = new Label();
        private Label NameLabel = new Label();
        private Label AgeLabel = new Label();
        private Label DiagnosisLabel = new Label();
        private Label NotesLabel = new Label();

        private TextBox BedTextBox = new TextBox();
        private TextBox NameTextBox = new TextBox();
        private TextBox AgeTextBox = new TextBox();
        private TextBox DiagnosisTextBox = new TextBox();
        /// <summary>
        /// Bed, name, age and diagnosis use single-line boxes; notes use a RichTextBox that later
        /// gets a taller area.
        /// </summary>
        private RichTextBox NotesTextBox = new RichTextBox();

        #endregion

        /// <summary>
        /// A static child that represents this descriptionDialog
        /// </summary>
        private static DescriptionDialog dialog;
        #endregion



        #region Constructors
        /// <summary>
        /// Constructor of the Description Dialog
        /// </summary>
        /// <remarks> CALL WITH DIALOGRESULT = DIALOG.Show() </remarks>
        /// <param name="location"> Where to locate the DescriptionDialog at its parent's coordinate space.</param>
        /// <param name="size">The size of the DescriptionDialog in pixels.</param>
        public DescriptionDialog(Point location, Size size)
        {
            InitializeComponent();

            // Fixing bad sizes
            if (size.Width < 400) { size.Width = 400; }
            if (size.Height < 300) { size.Height = 300; }
            // After this step the height is at least the width, so the next test always holds and
            // the final height is half the width: 500x350 becomes 500x500, then 500x250; the width
            // floor of 400 keeps the height at 200 or more.
            if (size.Height < size.Width)
            {
                size.Height = size.Width;
            }
            if (size.Height * 2 > size.Width)
            {
                size.Height = size.Width / 2;
            }

            // Size is set before InitializeControls because the layout reads DisplayRectangle,
            // which then reflects the clamped size.
            Size = size;
            // Locating description dialog in the center of the main frame
            StartPosition = FormStartPosition.CenterParent;

            InitializeControls();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Event that handles clicks in the ExitButton 
        /// </summary>
        private void ExitButton_Click(Object sender, EventArgs e)
        {
            // Closing raises FormClosing, which copies the box contents back into
            // DescriptionDialogReturn.
            Close();
        }

        /// <summary>
        /// Function that creats a PatientInformation dialog
        /// </summary>
        /// <param name="location"></param>
        /// <param name="size"></param>
        /// <param name="_Information"></param>
        /// <returns></returns>
        static public PatientInformation ShowDescriptionPropertiesDialog(Point location, Size size, PatientInformation _Information)
        {
            // Stored first because the constructor's layout fills the boxes from this record.
            DescriptionDialogReturn = _Information;
            dialog = new DescriptionDialog(location, size);
            // Blocks until the form closes, by which point FormClosing has updated
            // DescriptionDialogReturn.
            dialog.ShowDialog();
            // ShowDialog does not dispose the form, so it is disposed here, which also releases
            // the exit button image.
            dialog.Dispose();

            return DescriptionDialogReturn;
        }

        /// <summary>
        /// Every position and size is a fraction of the client area, so the layout scales with the
        /// clamped size; a 400x200 area puts the boxes at x=200, each 184 px wide.
        /// </summary>
        private void InitializeControls()
        {
            Int32 iWidth, iHeight;
            iWidth = DisplayRectangle.Width;
            iHeight = DisplayRectangle.Height;

            // Font size follows the height: 3% of 200 px gives 6, and 3% of 400 px gives 12.
            Font DialogFont = new Font("Arial", (Int32)(0.03 * iHeight), FontStyle.Bold);          // Font of every label and box

            #region Exit
            // The exit button is a square whose side is 10% of the height, placed in the top-left
            // corner.
            ExitButton.Location = new System.Drawing.Point((Int32)(0.01 * iWidth), (Int32)(0.01 * iHeight));
            ExitButton.Size = new System.Drawing.Size((Int32)(0.1 * iHeight), (Int32)(0.1 * iHeight));
            // The relative path is resolved against the working directory; if the file is missing,
            // Image.FromFile throws and the constructor fails.
            ExitButton.BackgroundImage = Image.FromFile("obj/images/leftarrow.png");
            ExitButton.BackgroundImageLayout = ImageLayout.Zoom;
            Controls.Add(ExitButton);

            ExitButton.Click += new System.EventHandler(this.ExitButton_Click);
            #endregion

            #region Bed
            // Rows sit at 5%, 20%, 35%, 50% and 65% of the height; labels start at 12% of the
            // width and boxes span from 50% to 96%.
            BedLabel.Location = new System.Drawing.Point((Int32)(0.12 * iWidth), (Int32)(0.05 * iHeight));
            BedLabel.AutoSize = true;
            BedLabel.Font = DialogFont;
            BedLabel.Text = "Bed: ";
            Controls.Add(BedLabel);

            BedTextBox.Location = new System.Drawing.Point((Int32)(0.5 * iWidth), (Int32)(0.05 * iHeight));
            BedTextBox.Size = new System.Drawing.Size((Int32)(0.46 * iWidth), (Int32)(0.08 * iHeight));
            BedTextBox.Font = DialogFont;
            // Each box starts with the matching value of the record passed in.
            BedTextBox.Text = DescriptionDialogReturn.Bed;
            Controls.Add(BedTextBox);
            #endregion

            #region Name
            NameLabel.Location = new System.Drawing.Point((Int32)(0.12 * iWidth), (Int32)(0.2 * iHeight));
            NameLabel.AutoSize = true;
            NameLabel.Font = DialogFont;
            NameLabel.Text = "Name: ";
            Controls.Add(NameLabel);

            NameTextBox.Location = new System.Drawing.Point((Int32)(0.5 * iWidth), (Int32)(0.2 * iHeight));
            NameTextBox.Size = new System.Drawing.Size((Int32)(0.46 * iWidth), (Int32)(0.08 * iHeight));
            NameTextBox.Font = DialogFont;
            NameTextBox.Text = DescriptionDialogReturn.Name;
            Controls.Add(NameTextBox);
            #endregion

            #region Age
            AgeLabel.Location = new System.Drawing.Point((Int32)(0.12 * iWidth), (Int32)(0.35 * iHeight));
            AgeLabel.AutoSize = true;
            AgeLabel.Text = "Age: ";
            AgeLabel.Font = DialogFont;
            Controls.Add(AgeLabel);

            AgeTextBox.Location = new System.Drawing.Point((Int32)(0.5 * iWidth), (Int32)(0.35 * iHeight));
            AgeTextBox.Size = new System.Drawing.Size((Int32)(0.46 * iWidth), (Int32)(0.08 * iHeight));
            AgeTextBox.Font = DialogFont;
            // Age is shown as a number, so a stored 0 appears as "0".
            AgeTextBox.Text = DescriptionDialogReturn.Age.ToString();
            Controls.Add(AgeTextBox);
            #endregion

            #region Diagnosis
            DiagnosisLabel.Location = new System.Drawing.Point((Int32)(0.12 * iWidth), (Int32)(0.5 * iHeight));
            DiagnosisLabel.AutoSize = true;
            DiagnosisLabel.Text = "Diagnosis: ";
            DiagnosisLabel.Font = DialogFont;
            Controls.Add(DiagnosisLabel);

            DiagnosisTextBox.Location = new System.Drawing.Point((Int32)(0.5 * iWidth), (Int32)(0.5 * iHeight));
            DiagnosisTextBox.Size = new System.Drawing.Size((Int32)(0.46 * iWidth), (Int32)(0.08 * iHeight));
            DiagnosisTextBox.Font = DialogFont;
            DiagnosisTextBox.Text = DescriptionDialogReturn.Diagnosis;
            Controls.Add(DiagnosisTextBox);
            #endregion

            #region Notes
            NotesLabel.Location = new System.Drawing.Point((Int32)(0.12 * iWidth), (Int32)(0.65 * iHeight));
            NotesLabel.AutoSize = true;
            NotesLabel.Text = "Notes: ";
            NotesLabel.Font = DialogFont;
            Controls.Add(NotesLabel);

            NotesTextBox.Location = new System.Drawing.Point((Int32)(0.5 * iWidth), (Int32)(0.65 * iHeight));
            // The notes box is 30% tall, so it reaches 95% of the height.
            NotesTextBox.Size = new System.Drawing.Size((Int32)(0.46 * iWidth), (Int32)(0.3 * iHeight));
            NotesTextBox.Font = DialogFont;
            NotesTextBox.Text = DescriptionDialogReturn.Notes;
            Controls.Add(NotesTextBox);
            #endregion
        }

        /// <summary>
        /// Draws the borders of the Description Dialog Form
        /// </summary>
        private void DrawBorder()
        {
            // Draws through CreateGraphics instead of the PaintEventArgs graphics; the using
            // blocks dispose both the graphics object and the pen.
            using (Graphics formGraphics = CreateGraphics())
            using (Pen borderPen = new Pen(Color.White, 3))
                formGraphics.DrawRectangle(borderPen, DisplayRectangle);
        }

        /// <summary>
        /// Event for painting the Description Dialog Form
        /// </summary>    
        private void DescriptionDialog_Paint(Object sender, PaintEventArgs e)
        {
            DrawBorder();
        }

        /// <summary>
        /// Copies the edits back whenever the form closes; bed, name and diagnosis are trimmed,
        /// while notes are kept as typed.
        /// </summary>
        private void DescriptionDialog_FormClosing(Object sender, FormClosingEventArgs e)
        {
            DescriptionDialogReturn.Bed = BedTextBox.Text.Trim();
            DescriptionDialogReturn.Name = NameTextBox.Text.Trim();
            try
            {
                // Convert.ToInt32 throws on empty, non-numeric or out-of-range text such as "" or
                // "abc", and the catch turns that into 0; surrounding spaces, as in " 42 ", still
                // parse.
                DescriptionDialogReturn.Age = Convert.ToInt32(AgeTextBox.Text);
            }
            catch
            { 
                // 0 age means no valid age inserted by user
                DescriptionDialogReturn.Age = 0;
            }
            DescriptionDialogReturn.Diagnosis = DiagnosisTextBox.Text.Trim();
            DescriptionDialogReturn.Notes = NotesTextBox.Text;
        }
        #endregion

        #region Infra Code

        private IContainer components = null;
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
            }
            // Base disposal also disposes the child controls added in InitializeControls.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Sets a dark gray background, white text and no border, and hooks up FormClosing and
        /// Paint; the edits are saved and the border is drawn only through these handlers. The
        /// constructor later replaces this client size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DescriptionDialog";
            this.Text = "DescriptionDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DescriptionDialog_FormClosing);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DescriptionDialog_Paint);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion

    }
}
