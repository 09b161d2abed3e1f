/*
 * Shows a borderless modal form where the user picks which vital-sign trace a graph displays and
 * edits how that graph is drawn. The static ShowGraphPropertiesDialog loads the incoming
 * properties and graph key into the static GraphDialogReturn, builds and shows the form, disposes
 * it and returns that same static value. The settings handlers write into
 * GraphDialogReturn.GraphProperties as the user edits, so there is no separate apply step. Time
 * interval and resolution are scrollbar codes turned into milliseconds through a fixed table, and
 * resolution is held to at least a tenth of the interval. Clicking a different graph name hides
 * the settings and paints a Confirm/Cancel prompt, whose clicks are caught by a form-level
 * MouseClick handler: Confirm commits the new key and closes, while Cancel restores the settings
 * view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace PatientMonitor
{
	/////////////////////
	/// CLASS DEFINITION
	/////////////////////
	public class GraphSettingsDialog : Form
	{
		#region GraphSettingsDialog Member Variables

		/// buttons & labels
		private Button ExitButton = new Button();

		/// <summary>
		/// The six graph-name labels act as buttons. Their Click handlers start the change-graph
		/// prompt, and their colour marks the current or pending graph.
		/// </summary>
		private Label EKGGraphLabel = new Label();
		private Label PlethGraphLabel = new Label();
		private Label SpO2GraphLabel = new Label();
		private Label SystolicPressureGraphLabel = new Label();
		private Label DiastolicPressureGraphLabel = new Label();
		private Label TemperatureGraphLabel = new Label();

		/// <summary>
		/// Captions for each setting. The interval, resolution, lower-limit and upper-limit
		/// captions are rewritten by their scrollbars' handlers to show the current value.
		/// </summary>
		private Label IntervalLabel = new Label();
		private Label ResolutionIntervalLabel = new Label();
		private Label GraphtypeLabel = new Label();
		private Label GraphColorLabel = new Label();
		private Label BackgroundColorLabel = new Label();
		private Label GridlinesLabel = new Label();
		private Label MinValueLabel = new Label();
		private Label MaxValueLabel = new Label();

		/// <summary>
		/// Both scrollbars hold interval codes, not milliseconds, and IntervalCodeToMilliseconds
		/// turns a code into a time.
		/// </summary>
		private HScrollBar IntervalScrollbar = new HScrollBar();
		private HScrollBar ResolutionIntervalScrollbar = new HScrollBar();
		private CheckBox FillGraphCheckbox = new CheckBox();
		private Button GraphColorButton = new Button();
		private Button BackgroundColorButton = new Button();
		/// <summary>
		/// One colour picker serves both colour buttons, and each button click preloads it with the
		/// colour being edited.
		/// </summary>
		private ColorDialog cDialog = new ColorDialog();
		private CheckBox GridlinesCheckbox = new CheckBox();
		private CheckBox AutoMinValueCheckbox = new CheckBox();
		/// <summary>
		/// The min and max scrollbars hold limits in tenths, so a value of 523 stands for 52.3.
		/// </summary>
		private HScrollBar MinValueScrollbar = new HScrollBar();
		private CheckBox AutoMaxValueCheckbox = new CheckBox();
		private HScrollBar MaxValueScrollbar = new HScrollBar();

		private IContainer components = null;

		/// <summary>
		/// Graph key picked by a label click and waiting for Confirm. It is copied into
		/// GraphDialogReturn.GraphSelected only when Confirm is clicked.
		/// </summary>
		private string GraphSelectedNotConfirmed;
		
		/// <summary>
		/// Hit areas of the painted Confirm and Cancel buttons. DrawConfirmCancelButtons sets them
		/// and GraphSettingsDialog_MouseClick tests them; they stay empty until the prompt is first
		/// drawn.
		/// </summary>
		private Rectangle ConfirmRectangle;
		private Rectangle CancelRectangle;

		/// <summary>
		/// Result shared between the static entry point and this form's handlers:
		/// ShowGraphPropertiesDialog loads it, the handlers edit it in place, and the same static
		/// value is returned once the form closes.
		/// </summary>
		public static GraphSettingsDialogReturn GraphDialogReturn;

		/// <summary>
		/// The form instance most recently created by ShowGraphPropertiesDialog.
		/// </summary>
		private static GraphSettingsDialog GraphPropertiesDialog;

		/// <summary>
		/// Runs when ShowGraphPropertiesDialog disposes the form after ShowDialog returns.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components stays null in this class.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The loaded images are not disposed with their controls, and keep their files open.
			if (disposing)
			{
				ExitButton.BackgroundImage.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// GraphSettingsDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "GraphSettingsDialog";
			this.Text = "GraphSettingsDialog";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.GraphSettingsDialog_Paint);
			this.ResumeLayout(false);

		}

		#endregion GraphSettingsDialog Member Variables


		/// <summary>
		/// Size is adjusted in three steps, so the form ends at least 400 wide and no more than
		/// half as tall as wide. Example: 400 x 300 passes both minimums, then 300 * 2 = 600 &gt;
		/// 400 cuts the height to 200. 1000 x 400 stays as given, because 800 is not above 1000.
		/// </summary>
		public GraphSettingsDialog(Point location, Size size)
		{
			// InitializeComponent sets the grey background, the borderless style and the Paint
			// hook; its 292 x 266 client size is replaced by the size assigned below.
			InitializeComponent();

			if(size.Width < 400)
				{ size.Width = 400; }
			if (size.Height < 300)
				{ size.Height = 300; }
			if ((size.Height * 2) > size.Width)
				{ size.Height = size.Width / 2; }
			this.Size = size;
			
			this.StartPosition = FormStartPosition.CenterParent;
			
			// Every control is placed as a fraction of DisplayRectangle, so this has to run after
			// the final size is set.
			InitializeControls();
		}

		// temperature graph label click
		private void TemperatureGraphLabel_Click(object sender, EventArgs e)
		{
			// Clicking the graph that is already selected does nothing. Otherwise the key is held
			// in GraphSelectedNotConfirmed, only this label is highlighted, the settings controls
			// are detached and the prompt is painted in their place. GraphDialogReturn is
			// untouched until Confirm, and the other five label handlers follow the same steps
			// with their own key, colour and question.
			if (GraphDialogReturn.GraphSelected != "temperature")
			{ 
				GraphSelectedNotConfirmed = "temperature";
				// The highlight colour is the one InitializeControls gives this graph when it is
				// the current one.
				TemperatureGraphLabel.ForeColor = Color.LightBlue;
				DiastolicPressureGraphLabel.ForeColor = Color.LightGray;
				SystolicPressureGraphLabel.ForeColor = Color.LightGray;
				SpO2GraphLabel.ForeColor = Color.LightGray;
				PlethGraphLabel.ForeColor = Color.LightGray;
				EKGGraphLabel.ForeColor = Color.LightGray;

				// Detaching the settings controls clears the area the prompt is painted over;
				// Cancel brings them back through RedrawAllControls.
				RemoveSettingsControls();
				// DrawConfirmCancelButtons also hooks the form's MouseClick, so the painted
				// buttons respond.
				DrawConfirmCancelButtons("Change this graph to Temperature?");
			}
		}
		// diastolic blood pressure graph label click
		private void DiastolicPressureGraphLabel_Click(object sender, EventArgs e)
		{
			if (GraphDialogReturn.GraphSelected != "diastolicpressure")
			{ 
				GraphSelectedNotConfirmed = "diastolicpressure";
				TemperatureGraphLabel.ForeColor = Color.LightGray;
				DiastolicPressureGraphLabel.ForeColor = Color.Yellow;
				SystolicPressureGraphLabel.ForeColor = Color.LightGray;
				SpO2GraphLabel.ForeColor = Color.LightGray;
				PlethGraphLabel.ForeColor = Color.LightGray;
				EKGGraphLabel.ForeColor = Color.LightGray;

				RemoveSettingsControls();
				DrawConfirmCancelButtons("Change this graph to Diastolic Pressure?");
			}
		}

		// systolic blood pressure graph label click
		private void SystolicPressureGraphLabel_Click(object sender, EventArgs e)
		{
			if (GraphDialogReturn.GraphSelected != "systolicpressure")
			{ 
				GraphSelectedNotConfirmed = "systolicpressure";
				TemperatureGraphLabel.ForeColor = Color.LightGray;
				DiastolicPressureGraphLabel.ForeColor = Color.LightGray;
				SystolicPressureGraphLabel.ForeColor = Color.Yellow;
				SpO2GraphLabel.ForeColor = Color.LightGray;
				PlethGraphLabel.ForeColor = Color.LightGray;
				EKGGraphLabel.ForeColor = Color.LightGray;

				RemoveSettingsControls();
				DrawConfirmCancelButtons("Change this graph to Systolic Pressure?");
			}
			
		}
		// SpO2 graph label click
		private void SpO2GraphLabel_Click(object sender, EventArgs e)
		{
			if (GraphDialogReturn.GraphSelected != "spo2")
			{ 
				GraphSelectedNotConfirmed = "spo2";
				TemperatureGraphLabel.ForeColor = Color.LightGray;
				DiastolicPressureGraphLabel.ForeColor = Color.LightGray;
				SystolicPressureGraphLabel.ForeColor = Color.LightGray;
				SpO2GraphLabel.ForeColor = Color.Red;
				PlethGraphLabel.ForeColor = Color.LightGray;
				EKGGraphLabel.ForeColor = Color.LightGray;

				RemoveSettingsControls();
				DrawConfirmCancelButtons("Change this graph to SpO2?");
			}
		}
		// pleth graph label click
		private void PlethGraphLabel_Click(object sender, EventArgs e)
		{
			if (GraphDialogReturn.GraphSelected != "pleth")
			{ 
				GraphSelectedNotConfirmed = "pleth";
				TemperatureGraphLabel.ForeColor = Color.LightGray;
				DiastolicPressureGraphLabel.ForeColor = Color.LightGray;
				SystolicPressureGraphLabel.ForeColor = Color.LightGray;
				SpO2GraphLabel.ForeColor = Color.LightGray;
				PlethGraphLabel.ForeColor = Color.MediumVioletRed;
				EKGGraphLabel.ForeColor = Color.LightGray;
				
				RemoveSettingsControls();
				DrawConfirmCancelButtons("Change this graph to Pleth?");
			}
		}
		// ekg graph label click
		private void EKGGraphLabel_Click(object sender, EventArgs e)
		{
			if (GraphDialogReturn.GraphSelected != "ekg")
			{ 
				GraphSelectedNotConfirmed = "ekg";
				TemperatureGraphLabel.ForeColor = Color.LightGray;
				DiastolicPressureGraphLabel.ForeColor = Color.LightGray;
				SystolicPressureGraphLabel.ForeColor = Color.LightGray;
				SpO2GraphLabel.ForeColor = Color.LightGray;
				PlethGraphLabel.ForeColor = Color.LightGray;
				EKGGraphLabel.ForeColor = Color.FromArgb(0, 255, 0); // green
			
				RemoveSettingsControls();
				DrawConfirmCancelButtons("Change this graph to EKG?");
			}
		}

		// auto max value checkbox change
		private void AutoMaxValueCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			// A checked box means an automatic limit, so ManualMaximum is its negation. The
			// scrollbar is enabled only for a manual limit, and that Enabled state also switches
			// on the separation check in MinValueScrollbar_ValueChanged.
			GraphDialogReturn.GraphProperties.ManualMaximum = !AutoMaxValueCheckbox.Checked;
			MaxValueScrollbar.Enabled = GraphDialogReturn.GraphProperties.ManualMaximum;
		}

		// auto min value checkbox change
		private void AutoMinValueCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			// Works like the max checkbox. A disabled min scrollbar also stops
			// MaxValueScrollbar_ValueChanged from pushing the maximum above it.
			GraphDialogReturn.GraphProperties.ManualMinimum = !AutoMinValueCheckbox.Checked;
			MinValueScrollbar.Enabled = GraphDialogReturn.GraphProperties.ManualMinimum;
		}

		// min value scrollbar value change
		private void MinValueScrollbar_ValueChanged(object sender, EventArgs e)
		{
			// When the maximum is manual and not above the new minimum, the minimum is pulled to
			// one tenth below it. Example: with the max bar at 500 (50.0), dragging the min bar to
			// 520 makes value 49.9 and sets the bar to 499. That assignment raises ValueChanged
			// again; the nested call passes the check and stores 49.9, and the outer call then
			// stores the same value.
			double value = MinValueScrollbar.Value / 10d;

			// make sure max is not less than/equal to min
			if((MaxValueScrollbar.Enabled)&&((MaxValueScrollbar.Value / 10d) <= value))
			{
				value = (MaxValueScrollbar.Value / 10d) - 0.1d;
				MinValueScrollbar.Value = MaxValueScrollbar.Value - 1;
			}

			GraphDialogReturn.GraphProperties.Minimum = value;
			// "F1" shows one decimal, matching the tenth steps of the bar.
			MinValueLabel.Text = "Lower Limit: " + GraphDialogReturn.GraphProperties.Minimum.ToString("F1");
		}


		// max value scrollbar value change
		private void MaxValueScrollbar_ValueChanged(object sender, EventArgs e)
		{
			// Works like the minimum handler. When the minimum is manual and not below the new
			// maximum, the maximum is raised to one tenth above it. Example: with the min bar at
			// 300 (30.0), dragging the max bar to 250 makes value 30.1 and sets the bar to 301,
			// which re-enters this handler once.
			double value = MaxValueScrollbar.Value / 10d;

			// make sure max is not less than/equal to min
			if((MinValueScrollbar.Enabled)&&((MinValueScrollbar.Value / 10d) >= value))
			{
				value = (MinValueScrollbar.Value / 10d) + 0.1d;
				MaxValueScrollbar.Value = MinValueScrollbar.Value + 1;
			}

			GraphDialogReturn.GraphProperties.Maximum = value;
			MaxValueLabel.Text = "Upper Limit: " + GraphDialogReturn.GraphProperties.Maximum.ToString("F1");
		}

		// gridlines checkbox checked change
		private void GridlinesCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			GraphDialogReturn.GraphProperties.Gridlines = GridlinesCheckbox.Checked;
		}

		// background color button click
		private void BackgroundColorButton_Click(object sender, EventArgs e)
		{
			// The picker opens on the stored colour rather than the last one picked in it, because
			// cDialog is shared with the line-colour button. If the user cancels the picker,
			// neither the property nor the button changes.
			cDialog.Color = GraphDialogReturn.GraphProperties.BackgroundColor;

			// Update the button color if the user clicks OK 
			if (cDialog.ShowDialog() == DialogResult.OK)
			{
				GraphDialogReturn.GraphProperties.BackgroundColor = cDialog.Color;
				// The button's own background serves as the swatch for the chosen colour.
				BackgroundColorButton.BackColor = cDialog.Color;
			}
		}

		// graph color button click
		private void GraphColorButton_Click(object sender, EventArgs e)
		{
			// Same flow as the background button, for the line colour.
			cDialog.Color = GraphDialogReturn.GraphProperties.GraphColor;

			// Update the button color if the user clicks OK 
			if (cDialog.ShowDialog() == DialogResult.OK)
			{
				GraphDialogReturn.GraphProperties.GraphColor = cDialog.Color;
				GraphColorButton.BackColor = cDialog.Color;
			}
		}

		// fill graph checkbox checked change
		private void FillGraphCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			GraphDialogReturn.GraphProperties.FillGraph = FillGraphCheckbox.Checked;
		}

		// resolution interval scrollbar value change
		private void ResolutionIntervalScrollbar_ValueChanged(object sender, EventArgs e)
		{
			// Keep the resolution step at no less than a tenth of the time interval. Example: with
			// a 30000 ms interval, a 1000 ms step gives 10000 < 30000, so the bar steps up to the
			// code for 3000 ms (code 4), and 3000 * 10 is no longer below 30000.
			while(IntervalCodeToMilliseconds(ResolutionIntervalScrollbar.Value) * 10 < GraphDialogReturn.GraphProperties.IntervalLength)
			{
				// Each step raises ValueChanged again. The handler re-enters and steps on until the
				// floor is met, then falls through to update the label and property.
				ResolutionIntervalScrollbar.Value++;
			}

			// Resolution is stored as the code's milliseconds divided by 100, and the label shows
			// that scaled value as a time. Example: code 4 maps to 3000, so Resolution becomes 30
			// and the label reads "30 ms". With a 30000 ms interval, the floor above therefore
			// keeps Resolution at 30 or more.
			ResolutionIntervalLabel.Text = "Resolution interval:     " + MillisecondsToString((IntervalCodeToMilliseconds(ResolutionIntervalScrollbar.Value) / 100d));
			GraphDialogReturn.GraphProperties.Resolution = IntervalCodeToMilliseconds(ResolutionIntervalScrollbar.Value) / 100d;
		}

		// interval scrollbar value change
		private void IntervalScrollbar_ValueChanged(object sender, EventArgs e)
		{
			// Compares the newly chosen interval against the current resolution step before
			// IntervalLength is updated below, and steps the resolution up to the first code that
			// is at least a tenth of it.
			while(IntervalCodeToMilliseconds(ResolutionIntervalScrollbar.Value) * 10 < IntervalCodeToMilliseconds(IntervalScrollbar.Value))
			{
				// Once the resolution handler is attached, each step fires it. That handler
				// updates the resolution label and property but still tests against the old
				// IntervalLength, so this loop keeps stepping until the new interval's floor is
				// met. Lowering the interval never lowers the resolution.
				ResolutionIntervalScrollbar.Value++;
			}

			IntervalLabel.Text = "Time interval:     " + MillisecondsToString(IntervalCodeToMilliseconds(IntervalScrollbar.Value));
			// Storing the code's value snaps IntervalLength to the table. Example: a stored 28000
			// becomes code 8 during setup and is written back here as 30000.
			GraphDialogReturn.GraphProperties.IntervalLength = IntervalCodeToMilliseconds(IntervalScrollbar.Value);
		}
		// exit button click
		private void ExitButton_Click(object sender, EventArgs e)
		{
			// Closes without changing GraphSelected. Settings edited so far stay in
			// GraphDialogReturn, because each settings handler writes as it goes.
			Close();
		}
				
		// show the dialog and return the chosen graph and settings
		static public GraphSettingsDialogReturn ShowGraphPropertiesDialog(Point location, Size size, GraphViewProperties _Properties, string input)
		{
			// Loads the shared result before the form is built, because the constructor reads
			// GraphProperties and GraphSelected to give every control its starting state. input
			// must not be null, since InitializeControls calls ToLower on it.
			GraphDialogReturn.GraphProperties = _Properties;
			GraphDialogReturn.GraphSelected = input;

			GraphPropertiesDialog = new GraphSettingsDialog(location, size);
			// ShowDialog blocks until the form closes, for example through Exit or Confirm.
			// Disposing afterwards also releases the exit button's image file through the Dispose
			// override.
			GraphPropertiesDialog.ShowDialog();
			// wait here until dialog receives input
			GraphPropertiesDialog.Dispose();
			// Returns the static value the handlers edited. After Exit or Cancel, GraphSelected
			// still holds input.
			return GraphDialogReturn;
		}

		// instantiate all of the controls with properties and events
		private void InitializeControls()
		{
			// Positions, sizes and fonts below are fractions of the client area, so the layout
			// scales with the size set in the constructor. Example for a 400 x 200 form: the
			// interval scrollbar sits at (200, 12) and is 184 wide and 12 high.
			int DialogWidth, DialogHeight;
			DialogWidth = this.DisplayRectangle.Width;
			DialogHeight = this.DisplayRectangle.Height;
						
			// exit button			
			this.ExitButton.Location = new Point((int)(0.01 * DialogWidth), (int)(0.01 * DialogHeight) );
			this.ExitButton.Size = new Size((int)(0.1 * DialogHeight), (int)(0.1 * DialogHeight));
			// The relative path is resolved against the process's working directory; FromFile
			// throws if the file is not found there.
			this.ExitButton.BackgroundImage = Image.FromFile("obj/images/leftarrow.png");
			this.ExitButton.BackgroundImageLayout = ImageLayout.Zoom;
			this.Controls.Add(ExitButton);
			this.ExitButton.Click += new EventHandler(this.ExitButton_Click);

			// ekg graph label
			this.EKGGraphLabel.Location = new Point((int)(0.01 * DialogWidth), (int)(0.15 * DialogHeight) );
			this.EKGGraphLabel.AutoSize = true;
			this.EKGGraphLabel.Text = "EKG";
			// Font sizes are cast to int, so the smallest possible height of 200 gives 7-point
			// graph names.
			this.EKGGraphLabel.Font = new Font("Arial", (int)(0.035 * DialogHeight), FontStyle.Bold);
			// Only the label matching the incoming key is coloured, and the key is lowercased
			// before the comparison.
			this.EKGGraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "ekg") ? Color.FromArgb(0, 255, 0) : Color.LightGray;
			this.Controls.Add(EKGGraphLabel);
			this.EKGGraphLabel.Click += new EventHandler(this.EKGGraphLabel_Click);
			// pleth graph label
			this.PlethGraphLabel.Location = new Point((int)(0.01 * DialogWidth), (int)(0.25 * DialogHeight) );
			this.PlethGraphLabel.AutoSize = true;
			this.PlethGraphLabel.Text = "PLETH";
			this.PlethGraphLabel.Font = new Font("Arial", (int)(0.035 * DialogHeight), FontStyle.Bold);
			this.PlethGraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "pleth") ? Color.MediumVioletRed : Color.LightGray;
			this.Controls.Add(PlethGraphLabel);
			this.PlethGraphLabel.Click += new EventHandler(this.PlethGraphLabel_Click);
			// spo2 graph label
			this.SpO2GraphLabel.Location = new Point((int)(0.01 * DialogWidth), (int)(0.35 * DialogHeight) );
			this.SpO2GraphLabel.AutoSize = true;
			this.SpO2GraphLabel.Text = "SPO2";
			this.SpO2GraphLabel.Font = new Font("Arial", (int)(0.035 * DialogHeight), FontStyle.Bold);
			this.SpO2GraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "spo2") ? Color.Red : Color.LightGray;
			this.Controls.Add(SpO2GraphLabel);
			this.SpO2GraphLabel.Click += new EventHandler(this.SpO2GraphLabel_Click);
			// systolic pressure graph label
			this.SystolicPressureGraphLabel.Location = new Point((int)(0.01 * DialogWidth), (int)(0.45 * DialogHeight) );
			this.SystolicPressureGraphLabel.AutoSize = true;
			this.SystolicPressureGraphLabel.Text = "PR SYST";
			this.SystolicPressureGraphLabel.Font = new Font("Arial", (int)(0.035 * DialogHeight), FontStyle.Bold);
			this.SystolicPressureGraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "systolic pressure") ? Color.Yellow : Color.LightGray;
			this.Controls.Add(SystolicPressureGraphLabel);
			this.SystolicPressureGraphLabel.Click += new EventHandler(this.SystolicPressureGraphLabel_Click);
			// diastolic pressure graph label
			this.DiastolicPressureGraphLabel.Location = new Point((int)(0.01 * DialogWidth), (int)(0.55 * DialogHeight) );
			this.DiastolicPressureGraphLabel.AutoSize = true;
			this.DiastolicPressureGraphLabel.Text = "PR DIAS";
			this.DiastolicPressureGraphLabel.Font = new Font("Arial", (int)(0.035 * DialogHeight), FontStyle.Bold);
			this.DiastolicPressureGraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "diastolic pressure") ? Color.Yellow : Color.LightGray;
			this.Controls.Add(DiastolicPressureGraphLabel);
			this.DiastolicPressureGraphLabel.Click += new EventHandler(this.DiastolicPressureGraphLabel_Click);
			// temperature graph label
			this.TemperatureGraphLabel.Location = new Point((int)(0.01 * DialogWidth), (int)(0.65 * DialogHeight) );
			this.TemperatureGraphLabel.AutoSize = true;
			this.TemperatureGraphLabel.Text = "TEMP";
			this.TemperatureGraphLabel.Font = new Font("Arial", (int)(0.035 * DialogHeight), FontStyle.Bold);
			this.TemperatureGraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "temperature") ? Color.LightBlue : Color.LightGray;
			this.Controls.Add(TemperatureGraphLabel);
			this.TemperatureGraphLabel.Click += new EventHandler(this.TemperatureGraphLabel_Click);
			
			// interval scrollbar
			this.IntervalLabel.Location = new Point((int)(0.12 * DialogWidth), (int)(0.05 * DialogHeight) );
			this.IntervalLabel.AutoSize = true;
			this.IntervalLabel.Font = new Font("Arial", (int)(0.03 * DialogHeight), FontStyle.Bold);
			this.Controls.Add(IntervalLabel);
			this.IntervalScrollbar.Location = new Point((int)(0.5 * DialogWidth), (int)(0.06 * DialogHeight) );
			this.IntervalScrollbar.Size = new Size((int)(0.46 * DialogWidth), (int)(0.06 * DialogHeight) );
			this.IntervalScrollbar.Minimum = 0;
			// With the default LargeChange of 10, the user can drag only to 25 - 10 + 1 = 16.
			// Values 0 to 16 are exactly the codes that IntervalCodeToMilliseconds lists; any
			// higher code falls to its 5000 default.
			this.IntervalScrollbar.Maximum = 25;
			// The value is set before the handler is attached, so no event fires. The handler is
			// then called directly to fill the label and snap IntervalLength.
			this.IntervalScrollbar.Value = MillisecondsToIntervalCode(GraphDialogReturn.GraphProperties.IntervalLength);
			this.Controls.Add(IntervalScrollbar);
			this.IntervalScrollbar.ValueChanged += new EventHandler(this.IntervalScrollbar_ValueChanged);
			// Running this before the resolution bar is set up stores the snapped IntervalLength,
			// which the resolution handler's floor check reads below. The resolution bar is still
			// at 0 with no handler here, so any stepping it does is silent and is replaced by the
			// stored resolution next.
			this.IntervalScrollbar_ValueChanged(this, null);
			// resolution interval scrollbar
			this.ResolutionIntervalLabel.Location = new Point((int)(0.12 * DialogWidth), (int)(0.15 * DialogHeight) );
			this.ResolutionIntervalLabel.AutoSize = true;
			this.ResolutionIntervalLabel.Font = new Font("Arial", (int)(0.03 * DialogHeight), FontStyle.Bold);
			this.Controls.Add(ResolutionIntervalLabel);
			this.ResolutionIntervalScrollbar.Location = new Point((int)(0.5 * DialogWidth), (int)(0.15 * DialogHeight) );
			this.ResolutionIntervalScrollbar.Size = new Size((int)(0.46 * DialogWidth), (int)(0.06 * DialogHeight) );
			this.ResolutionIntervalScrollbar.Minimum = 0;
			this.ResolutionIntervalScrollbar.Maximum = 25;
			// Resolution is kept as milliseconds divided by 100, so it is scaled back up before
			// being turned into a code. Example: Resolution 30 gives 3000 ms, which is code 4.
			this.ResolutionIntervalScrollbar.Value = MillisecondsToIntervalCode(GraphDialogReturn.GraphProperties.Resolution * 100);
			this.Controls.Add(ResolutionIntervalScrollbar);
			this.ResolutionIntervalScrollbar.ValueChanged += new EventHandler(this.ResolutionIntervalScrollbar_ValueChanged);
			// The direct call raises the resolution to at least a tenth of the interval, fills the
			// label and writes the snapped value back to Resolution.
			this.ResolutionIntervalScrollbar_ValueChanged(this, null);

			// fill graph checkbox
			this.GraphtypeLabel.Location = new Point((int)(0.12 * DialogWidth), (int)(0.25 * DialogHeight) );
			this.GraphtypeLabel.AutoSize = true;
			this.GraphtypeLabel.Text = "Fill Graph ";
			this.GraphtypeLabel.Font = new Font("Arial", (int)(0.03 * DialogHeight), FontStyle.Bold);
			this.Controls.Add(GraphtypeLabel);
			this.FillGraphCheckbox.Location = new Point((int)(0.6 * DialogWidth), (int)(0.25 * DialogHeight) );
			// Checked is assigned before CheckedChanged is hooked, so loading the stored value
			// does not run the handler. The gridlines and auto checkboxes below follow the same
			// order.
			this.FillGraphCheckbox.Checked = GraphDialogReturn.GraphProperties.FillGraph;
			this.Controls.Add(FillGraphCheckbox);
			this.FillGraphCheckbox.CheckedChanged += new EventHandler(this.FillGraphCheckbox_CheckedChanged);
			
			// color buttons
			this.GraphColorLabel.Location = new Point((int)(0.12 * DialogWidth), (int)(0.35 * DialogHeight) );
			this.GraphColorLabel.AutoSize = true;
			this.GraphColorLabel.Text = "Graph Line Color ";
			this.GraphColorLabel.Font = new Font("Arial", (int)(0.03 * DialogHeight), FontStyle.Bold);
			this.Controls.Add(GraphColorLabel);
			this.GraphColorButton.Location = new Point((int)(0.5 * DialogWidth), (int)(0.35 * DialogHeight) );
			this.GraphColorButton.Size = new Size((int)(0.2 * DialogWidth), (int)(0.08 * DialogHeight) );
			this.GraphColorButton.BackColor = GraphDialogReturn.GraphProperties.GraphColor;
			this.Controls.Add(GraphColorButton);
			this.GraphColorButton.Click += new EventHandler(this.GraphColorButton_Click);

			this.BackgroundColorLabel.Location = new Point((int)(0.12 * DialogWidth), (int)(0.45 * DialogHeight) );
			this.BackgroundColorLabel.AutoSize = true;
			this.BackgroundColorLabel.Text = "Graph Background Color ";
			this.BackgroundColorLabel.Font = new Font("Arial", (int)(0.03 * DialogHeight), FontStyle.Bold);
			this.Controls.Add(BackgroundColorLabel);
			this.BackgroundColorButton.Location = new Point((int)(0.5 * DialogWidth), (int)(0.45 * DialogHeight) );
			this.BackgroundColorButton.Size = new Size((int)(0.2 * DialogWidth), (int)(0.08 * DialogHeight) );
			this.BackgroundColorButton.BackColor = GraphDialogReturn.GraphProperties.BackgroundColor;
			this.Controls.Add(BackgroundColorButton);
			this.BackgroundColorButton.Click += new EventHandler(this.BackgroundColorButton_Click);

			// gridlines checkbox
			this.GridlinesLabel.Location = new Point((int)(0.12 * DialogWidth), (int)(0.55 * DialogHeight) );
			this.GridlinesLabel.AutoSize = true;
			this.GridlinesLabel.Text = " Show Gridlines ";
			this.GridlinesLabel.Font = new Font("Arial", (int)(0.03 * DialogHeight), FontStyle.Bold);
			this.Controls.Add(GridlinesLabel);
			this.GridlinesCheckbox.Location = new Point((int)(0.6 * DialogWidth), (int)(0.55 * DialogHeight) );
			this.GridlinesCheckbox.Checked = GraphDialogReturn.GraphProperties.Gridlines;
			this.Controls.Add(GridlinesCheckbox);
			this.GridlinesCheckbox.CheckedChanged += new EventHandler(this.GridlinesCheckbox_CheckedChanged);

			// min value scrollbar
			this.MinValueLabel.Location = new Point((int)(0.12 * DialogWidth), (int)(0.65 * DialogHeight) );
			this.MinValueLabel.AutoSize = true;
			this.MinValueLabel.Text = "Lower Limit: " + GraphDialogReturn.GraphProperties.Minimum.ToString("F1");
			this.MinValueLabel.Font = new Font("Arial", (int)(0.03 * DialogHeight), FontStyle.Bold);
			this.Controls.Add(MinValueLabel);
			this.MinValueScrollbar.Location = new Point((int)(0.5 * DialogWidth), (int)(0.65 * DialogHeight) );
			this.MinValueScrollbar.Size = new Size((int)(0.37 * DialogWidth), (int)(0.06 * DialogHeight) );
			// The range -200 to 1509 allows -20.0 to 150.9 when set in code. Dragging stops at
			// 1509 - 10 + 1 = 1500, that is 150.0.
			this.MinValueScrollbar.Minimum = -200;
			this.MinValueScrollbar.Maximum = 1509;
			// The cast truncates to tenths, so 12.34 becomes 123. The stored Minimum must lie
			// within -20.0 to 150.9 here, or setting Value throws ArgumentOutOfRangeException.
			this.MinValueScrollbar.Value = (int)(GraphDialogReturn.GraphProperties.Minimum * 10);
			this.MinValueScrollbar.Enabled = GraphDialogReturn.GraphProperties.ManualMinimum;
			this.Controls.Add(MinValueScrollbar);
			// Unlike the interval handlers, this handler is not called during setup, so the stored
			// limits are shown as given, without the separation check.
			this.MinValueScrollbar.ValueChanged += new EventHandler(this.MinValueScrollbar_ValueChanged);
			this.AutoMinValueCheckbox.Location = new Point((int)(0.88 * DialogWidth), (int)(0.65 * DialogHeight) );
			// Auto is the inverse of ManualMinimum, the same flag that set the scrollbar's Enabled
			// state above.
			this.AutoMinValueCheckbox.Checked = !GraphDialogReturn.GraphProperties.ManualMinimum;
			this.AutoMinValueCheckbox.Text = "Auto";
			this.AutoMinValueCheckbox.Font = new Font("Arial", (int)(0.02 * DialogHeight), FontStyle.Bold);
			this.AutoMinValueCheckbox.Margin = Padding.Empty;
			this.Controls.Add(AutoMinValueCheckbox);
			this.AutoMinValueCheckbox.CheckedChanged += new EventHandler(this.AutoMinValueCheckbox_CheckedChanged);

			// max value scrollbar
			this.MaxValueLabel.Location = new Point((int)(0.12 * DialogWidth), (int)(0.75 * DialogHeight) );
			this.MaxValueLabel.AutoSize = true;
			this.MaxValueLabel.Text = "Upper Limit: " + GraphDialogReturn.GraphProperties.Maximum.ToString("F1");
			this.MaxValueLabel.Font = new Font("Arial", (int)(0.03 * DialogHeight), FontStyle.Bold);
			this.Controls.Add(MaxValueLabel);
			this.MaxValueScrollbar.Location = new Point((int)(0.5 * DialogWidth), (int)(0.75 * DialogHeight) );
			this.MaxValueScrollbar.Size = new Size((int)(0.37 * DialogWidth), (int)(0.06 * DialogHeight) );
			this.MaxValueScrollbar.Minimum = 0;
			// The range 0 to 2009 allows up to 200.9 when set in code, and dragging stops at 2000,
			// that is 200.0. The stored Maximum times ten must fit this range, or setting Value
			// throws.
			this.MaxValueScrollbar.Maximum = 2009;
			this.MaxValueScrollbar.Value = (int)(GraphDialogReturn.GraphProperties.Maximum * 10);
			this.MaxValueScrollbar.Enabled = GraphDialogReturn.GraphProperties.ManualMaximum;
			this.Controls.Add(MaxValueScrollbar);
			this.MaxValueScrollbar.ValueChanged += new EventHandler(this.MaxValueScrollbar_ValueChanged);
			this.AutoMaxValueCheckbox.Location = new Point((int)(0.88 * DialogWidth), (int)(0.75 * DialogHeight) );
			this.AutoMaxValueCheckbox.Checked = !GraphDialogReturn.GraphProperties.ManualMaximum;
			this.AutoMaxValueCheckbox.Text = "Auto";
			this.AutoMaxValueCheckbox.Font = new Font("Arial", (int)(0.02 * DialogHeight), FontStyle.Bold);
			this.Controls.Add(AutoMaxValueCheckbox);
			this.AutoMaxValueCheckbox.CheckedChanged += new EventHandler(this.AutoMaxValueCheckbox_CheckedChanged);

		}

		/// <summary>
		/// Puts back the settings controls that RemoveSettingsControls detached, when the prompt is
		/// cancelled. The SpO2 and diastolic labels are not in this list, and
		/// RemoveSettingsControls never detaches them.
		/// </summary>
		private void RedrawAllControls()
		{
			this.Controls.Add(ExitButton);
			this.Controls.Add(EKGGraphLabel);
			this.Controls.Add(PlethGraphLabel);
			this.Controls.Add(SystolicPressureGraphLabel);
			this.Controls.Add(TemperatureGraphLabel);
			this.Controls.Add(IntervalLabel);
			this.Controls.Add(IntervalScrollbar);
			this.Controls.Add(ResolutionIntervalLabel);
			this.Controls.Add(ResolutionIntervalScrollbar);
			this.Controls.Add(GraphtypeLabel);
			this.Controls.Add(FillGraphCheckbox);
			this.Controls.Add(GraphColorLabel);
			this.Controls.Add(GraphColorButton);
			this.Controls.Add(BackgroundColorLabel);
			this.Controls.Add(BackgroundColorButton);
			this.Controls.Add(GridlinesLabel);
			this.Controls.Add(GridlinesCheckbox);
			this.Controls.Add(MinValueLabel);
			this.Controls.Add(MinValueScrollbar);
			this.Controls.Add(AutoMinValueCheckbox);
			this.Controls.Add(MaxValueLabel);
			this.Controls.Add(MaxValueScrollbar);
			this.Controls.Add(AutoMaxValueCheckbox);
		}

		/// <summary>
		/// Detaches every settings control but leaves the exit button and all six graph labels, so
		/// the user can still leave or pick another graph while the prompt shows. The detached
		/// controls keep their values and handlers.
		/// </summary>
		private void RemoveSettingsControls()
		{
			this.Controls.Remove(IntervalLabel);
			this.Controls.Remove(IntervalScrollbar);
			this.Controls.Remove(ResolutionIntervalLabel);
			this.Controls.Remove(ResolutionIntervalScrollbar);
			this.Controls.Remove(GraphtypeLabel);
			this.Controls.Remove(FillGraphCheckbox);
			this.Controls.Remove(GraphColorLabel);
			this.Controls.Remove(GraphColorButton);
			this.Controls.Remove(BackgroundColorLabel);
			this.Controls.Remove(BackgroundColorButton);
			this.Controls.Remove(GridlinesLabel);
			this.Controls.Remove(GridlinesCheckbox);
			this.Controls.Remove(MinValueLabel);
			this.Controls.Remove(MinValueScrollbar);
			this.Controls.Remove(AutoMinValueCheckbox);
			this.Controls.Remove(MaxValueLabel);
			this.Controls.Remove(MaxValueScrollbar);
			this.Controls.Remove(AutoMaxValueCheckbox);
		}

		/// <summary>
		/// Runs on every Paint, so the border comes back whenever the form repaints. The 3-pixel
		/// pen is centred on the edges of the client rectangle.
		/// </summary>
		private void DrawBorder()
		{
			// draw border
			using (Graphics G = this.CreateGraphics())
			using (Pen BorderPen = new Pen(Color.White, 3))
			{
				G.DrawRectangle(BorderPen, DisplayRectangle);
			}
		}

		// draw the question with confirm and cancel buttons
		private void DrawConfirmCancelButtons(string question)
		{
			// Paints the prompt straight onto the form through CreateGraphics instead of adding
			// controls, so it is not kept. Any repaint covers it with the background, and Paint
			// draws back only the border. Example for a 400 x 200 form: the question starts at
			// (80, 40), Confirm spans (120, 60) to (200, 120), and Cancel spans (240, 60) to (320,
			// 120).
			int DialogWidth, DialogHeight;
			DialogWidth = this.DisplayRectangle.Width;
			DialogHeight = this.DisplayRectangle.Height;

			Graphics G = this.CreateGraphics();
			TextRenderer.DrawText(G, question, 
				new Font("Arial", (int)(0.04 * DialogHeight), FontStyle.Bold | FontStyle.Italic), 
				new Point((int)(0.2 * DialogWidth), (int)(0.2 * DialogHeight)), Color.White);

			// The rectangles are kept in fields so that GraphSettingsDialog_MouseClick can
			// hit-test against what was painted.
			ConfirmRectangle = new Rectangle((int)(0.3 * DialogWidth), (int)(0.3 * DialogHeight), (int)(0.2 * DialogWidth), (int)(0.3 * DialogHeight));
			G.FillRectangle(new LinearGradientBrush(ConfirmRectangle, Color.Green, Color.LightGreen, LinearGradientMode.ForwardDiagonal), ConfirmRectangle);
			TextRenderer.DrawText(G, "Confirm", 
				new Font("Arial", (int)(0.03 * DialogHeight), FontStyle.Bold), 
				ConfirmRectangle, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

			CancelRectangle = new Rectangle((int)(0.6 * DialogWidth), (int)(0.3 * DialogHeight), (int)(0.2 * DialogWidth), (int)(0.3 * DialogHeight));
			G.FillRectangle(new LinearGradientBrush(CancelRectangle, Color.Gray, Color.LightGray, LinearGradientMode.ForwardDiagonal), CancelRectangle);
			TextRenderer.DrawText(G, "Cancel", 
				new Font("Arial", (int)(0.03 * DialogHeight), FontStyle.Bold), 
				CancelRectangle, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

			// The form is borderless and these buttons are only painted, so clicks are detected on
			// the form itself, by one handler however often the prompt is drawn.
			this.MouseClick -= new MouseEventHandler(this.GraphSettingsDialog_MouseClick);
			this.MouseClick += new MouseEventHandler(this.GraphSettingsDialog_MouseClick); 
		}

		// used for confirm cancel dialog
		private void GraphSettingsDialog_MouseClick(object sender, MouseEventArgs e)
		{
			// Hit-tests the click against the rectangles stored when the prompt was drawn; a click
			// outside both does nothing. Confirm commits the pending key and closes, and settings
			// edited before the prompt stay in GraphDialogReturn.
			if(ConfirmRectangle.Contains(e.Location))
			{
				GraphDialogReturn.GraphSelected = GraphSelectedNotConfirmed;
				Close();
			}
			if(CancelRectangle.Contains(e.Location))
			{
				// Cancel stops listening for the prompt's buttons, wipes the painted prompt with the
				// form's background grey, puts the settings controls back, whose handlers are still
				// attached, and highlights the current graph again.
				this.MouseClick -= new MouseEventHandler(this.GraphSettingsDialog_MouseClick);
				using (Graphics G = this.CreateGraphics())
				{
					G.Clear(Color.FromArgb(64, 64, 64));
				}
				RedrawAllControls();
				// Label colours are recomputed from the committed key, which removes the pending
				// highlight.
				this.EKGGraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "ekg") ? Color.FromArgb(0, 255, 0) : Color.LightGray;
				this.PlethGraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "pleth") ? Color.MediumVioletRed : Color.LightGray;
				this.SpO2GraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "spo2") ? Color.Red : Color.LightGray;
				this.SystolicPressureGraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "systolic pressure") ? Color.Yellow : Color.LightGray;
				this.DiastolicPressureGraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "diastolic pressure") ? Color.Yellow : Color.LightGray;
				this.TemperatureGraphLabel.ForeColor = (GraphDialogReturn.GraphSelected.ToLower() == "temperature") ? Color.LightBlue : Color.LightGray;
			}
		}

		// convert the value on the scrollbar to a string for the interval text box
		private string MillisecondsToString(double milliseconds)
		{
			// Formats a millisecond count. Below 1000 it prints whole milliseconds, so 30 gives
			// "30 ms". Below a minute it prints seconds and any leftover milliseconds, so 1500
			// gives "1 s 500 ms" and 5000 gives "5 s". From a minute up it prints whole minutes
			// only and drops leftover seconds, so 90000 gives "1 min".
			string ret = "";

			if (milliseconds < 1000) // milliseconds
			{
				ret = milliseconds.ToString("F0") + " ms";
				return ret;
			}
			
			int seconds;
			seconds = (int)(milliseconds / 1000d);
			// The cast drops any fraction before taking the remainder, so 1500.7 leaves 500.
			milliseconds = (int)milliseconds % 1000;
			if (seconds < 60) // seconds
			{
				if (milliseconds == 0) 
				{ 
					ret = (seconds).ToString() + " s"; 
				} 
				else 
				{ 
					ret = (seconds).ToString() + " s " + milliseconds.ToString("F0") + " ms"; 
				}
				return ret;
			}
			
			// seconds minus seconds % 60 is a whole multiple of 60, so the division is exact: 180
			// s gives 3.
			ret = ((seconds - (seconds % 60)) / 60).ToString() + " min";
			return ret;

		}

		/// <summary>
		/// Maps a millisecond value to a code. Each code owns a band that contains its own table
		/// value, so converting a table value and back returns the same code, and a free value
		/// snaps to a nearby code. Example: 28000 lies in 25000 to 45000, which is code 8 and maps
		/// back to 30000. The bands meet edge to edge, so negatives give 0 and infinity gives 16.
		/// Only NaN, for which every comparison is false, reaches the final return.
		/// </summary>
		private int MillisecondsToIntervalCode(double milliseconds)
		{
			if (milliseconds < 150) 
			{ 
				return 0; 
			}
			if ((milliseconds >= 150) && (milliseconds < 400)) 
			{ 
				return 1; 
			}
			if ((milliseconds >= 400) && (milliseconds < 800)) 
			{ 
				return 2; 
			}
			if ((milliseconds >= 800) && (milliseconds < 1500)) 
			{ 
				return 3; 
			}
			if ((milliseconds >= 1500) && (milliseconds < 4000)) 
			{ 
				return 4; 
			}
			if ((milliseconds >= 4000) && (milliseconds < 7000)) 
			{ 
				return 5; 
			}
			if ((milliseconds >= 7000) && (milliseconds < 15000)) 
			{ 
				return 6; 
			}
			if ((milliseconds >= 15000) && (milliseconds < 25000)) 
			{ 
				return 7; 
			}
			if ((milliseconds >= 25000) && (milliseconds < 45000)) 
			{ 
				return 8; 
			}
			if ((milliseconds >= 45000) && (milliseconds < 120000)) 
			{ 
				return 9; 
			}
			if ((milliseconds >= 120000) && (milliseconds < 200000)) 
			{ 
				return 10; 
			}
			if ((milliseconds >= 200000) && (milliseconds < 450000)) 
			{ 
				return 11; 
			}
			if ((milliseconds >= 450000) && (milliseconds < 750000)) 
			{ 
				return 12; 
			}
			if ((milliseconds >= 750000) && (milliseconds < 1150000)) 
			{ 
				return 13; 
			}
			if ((milliseconds >= 1150000) && (milliseconds < 1500000)) 
			{ 
				return 14; 
			}
			if ((milliseconds >= 1500000) && (milliseconds < 2500000)) 
			{ 
				return 15; 
			}
			if (milliseconds >= 2500000) 
			{ 
				return 16; 
			}
			return 5; // should not get here, default of 5 seconds
		}

		/// <summary>
		/// Fixed table from scrollbar code to milliseconds, running from 100 ms at code 0 to
		/// 3600000 ms (one hour) at code 16. Any other code, including 17 to 25 that the scrollbars
		/// can hold when set in code, falls to 5000, the same as code 5.
		/// </summary>
		private double IntervalCodeToMilliseconds(int code)
		{
			switch(code)
			{
				case 0:
					return 100;
				case 1:
					return 300;
				case 2:
					return 500;
				case 3:
					return 1000;
				case 4:
					return 3000;
				case 5:
					return 5000;
				case 6:
					return 10000;
				case 7:
					return 20000;
				case 8:
					return 30000;
				case 9:
					return 60000;
				case 10:
					return 180000;
				case 11:
					return 300000;
				case 12:
					return 600000;
				case 13:
					return 900000;
				case 14:
					return 1200000;
				case 15:
					return 1800000;
				case 16:
					return 3600000;
				default:
					return 5000;
            }
		}

		/// <summary>
		/// Paint only redraws the border. The controls paint themselves, and the confirm prompt is
		/// not repainted here.
		/// </summary>
		private void GraphSettingsDialog_Paint(object sender, PaintEventArgs e)
		{
			DrawBorder();
		}
	}
}
