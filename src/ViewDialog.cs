using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace PatientMonitor
{
    /// <summary>
    /// Borderless layout chooser; the choice is passed back through the static SelectedView.
    /// </summary>
    public class ViewDialog : Form
    {
        #region Graphic Components

        private Button ExitButton = new Button();
        private Button View1Button = new Button();
        private Button View2Button = new Button();

        #endregion



        /// <summary>
        /// The return value of this ViewDialog
        /// </summary>
        public static Int32 SelectedView = 0;

        /// <summary>
        /// A static child that represents this ViewDialog
        /// </summary>
        private static ViewDialog dialog;


        #region Constructors
        
        /// <summary>
        /// Constructor of the ViewDialog
        /// </summary>
        /// <remarks> CALL WITH DIALOGRESULT = DIALOG.Show() </remarks>
        /// <param name="location"> Where to locate the ViewDialog at its parent's coordinate space.</param>
        /// <param name="size">The size of the ViewDialog in pixels.</param>
        public ViewDialog(Point location, Size size)
        {
            // Runs first so that the Location and Size set below override the designer's 292x266
            // client size.
            InitializeComponent();
            Location = location;
            Size = size;

            Int32 iWidth, iHeight;      // Used to store the size of the ViewDialog
            // Layout is read after Size is set, so every control scales with the requested size.
            iWidth = DisplayRectangle.Width;
            iHeight = DisplayRectangle.Height;

            
            // ExitButton

            ExitButton.Location = new System.Drawing.Point((Int32)(0.9 * iWidth), (Int32)(0.01 * iHeight));
            // Square, sized from width only: a 1000 px wide area gives a 90x90 button at x = 900.
            ExitButton.Size = new System.Drawing.Size((Int32)(0.09 * iWidth), (Int32)(0.09 * iWidth));
            // The path is relative to the working directory; Image.FromFile throws if the file is
            // missing, which stops construction.
            ExitButton.BackgroundImage = Image.FromFile("obj/images/rightarrow.png");
            ExitButton.BackgroundImageLayout = ImageLayout.Zoom;
            Controls.Add(ExitButton);

            ExitButton.Click += new System.EventHandler(this.ExitButton_Click);

            // View1Button

            View1Button.Location = new System.Drawing.Point((Int32)(0.05 * iWidth), (Int32)(0.05 * iHeight));
            // Both sides come from height: a 600 px tall area gives a 288x240 button. The width
            // stops at 39% of the area's width, so the view and exit buttons never overlap.
            View1Button.Size = new System.Drawing.Size((Int32)Math.Min(0.48 * iHeight, 0.39 * iWidth), (Int32)(0.4 * iHeight));
            View1Button.BackgroundImage = Image.FromFile("obj/images/View1.png");
            View1Button.BackgroundImageLayout = ImageLayout.Stretch;
           
            Controls.Add(View1Button);
            View1Button.Click += new System.EventHandler(this.View1Button_Click);

            // View2Button

            View2Button.Location = new System.Drawing.Point((Int32)(0.505 * iWidth), (Int32)(0.05 * iHeight));
            View2Button.Size = View1Button.Size;
            View2Button.BackgroundImage = Image.FromFile("obj/images/View2.png");
            View2Button.BackgroundImageLayout = ImageLayout.Stretch;

            Controls.Add(View2Button);
            View2Button.Click += new System.EventHandler(this.View2Button_Click);
        }

        /// <summary>
        /// Event that handles clicks in the View1Button
        /// </summary>
        private void View1Button_Click(object sender, EventArgs e)
        {
            SelectedView = 1;
            Close();
        }

        /// <summary>
        /// Event that handles clicks in the View2Button
        /// </summary>
        private void View2Button_Click(object sender, EventArgs e)
        {
            SelectedView = 2;
            Close();
        }

        /// <summary>
        /// Event that handles clicks in the ExitButton
        /// </summary>
        private void ExitButton_Click(object sender, EventArgs e)
        {
            // Leaves SelectedView unchanged.
            Close();
        }

        /// <summary>
        /// Function that creats a ViewDialog
        /// </summary>
        /// <param name="location"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        static public Int32 ShowViewDialog(Point location, Size size)
        {
            // SelectedView is static and not reset here, so closing with Exit returns the previous
            // choice, or 0 if none was made.
            dialog = new ViewDialog(location, size);
            // Blocks until one of the buttons calls Close.
            dialog.ShowDialog();
            dialog.Dispose();

            return SelectedView;
        }
        #endregion


        #region Methods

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
                View1Button.BackgroundImage.Dispose();
                View2Button.BackgroundImage.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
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

        #endregion
    }
}
