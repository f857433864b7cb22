/*
 * Shows a TimerController's timing settings in text and combo boxes and its actions as rows of a
 * three-column grid, and rebuilds the controller from them when ApplyParameters succeeds.
 * LoadParameters copies the controller into the controls. ApplyParameters checks both times,
 * parses the grid rows into a new ArrayList of DataXYZ, and assigns fields only after nothing has
 * failed. The constructor casts the element, builds the controls and then loads, and that order
 * matters because loading writes into the controls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Edits a TimerController: cycle period, initial start, periodicity, control type, value unit
	/// and the timer actions (start, end, value), one per row. Rows are read down to the first one
	/// with a blank cell, as the ramp dialog reads its points. OK writes everything when the
	/// cycle period, the initial start and every action hold numbers. For any other element
	/// nothing is loaded or written.
	/// </summary>
	public class ControllerTimerParametersForm : ParameterForm
	{
		/// <summary>
		/// Rows offered for timer actions, as many as the ramp dialog offers for its points.
		/// </summary>
		private const int ActionRows = 50;

		private TimerController timerController;
		private System.Windows.Forms.Panel panelFields;
		private System.Windows.Forms.TextBox cyclePeriodText;
		private System.Windows.Forms.ComboBox timeUnitBox;
		private System.Windows.Forms.TextBox initialTimeText;
		private System.Windows.Forms.ComboBox initialTimeUnitBox;
		private System.Windows.Forms.ComboBox periodicityBox;
		private System.Windows.Forms.ComboBox controlTypeBox;
		private System.Windows.Forms.ComboBox valueUnitBox;
		private FarPoint.Win.Spread.FpSpread fpSpread1;
		private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;

		public ControllerTimerParametersForm(object element)
		{
			// The as cast gives null for any other element type, which is the null that both
			// LoadParameters and ApplyParameters check.
			this.timerController = element as TimerController;
			this.InitializeComponent();
			this.LoadParameters();
		}

		private void InitializeComponent()
		{
			this.panelFields = new System.Windows.Forms.Panel();
			this.cyclePeriodText = new System.Windows.Forms.TextBox();
			this.timeUnitBox = new System.Windows.Forms.ComboBox();
			this.initialTimeText = new System.Windows.Forms.TextBox();
			this.initialTimeUnitBox = new System.Windows.Forms.ComboBox();
			this.periodicityBox = new System.Windows.Forms.ComboBox();
			this.controlTypeBox = new System.Windows.Forms.ComboBox();
			this.valueUnitBox = new System.Windows.Forms.ComboBox();
			this.cyclePeriodText.Name = "cyclePeriodText";
			this.timeUnitBox.Name = "timeUnitBox";
			this.initialTimeText.Name = "initialTimeText";
			this.initialTimeUnitBox.Name = "initialTimeUnitBox";
			this.periodicityBox.Name = "periodicityBox";
			this.controlTypeBox.Name = "controlTypeBox";
			this.valueUnitBox.Name = "valueUnitBox";
			this.timeUnitBox.Items.AddRange(new object[] { "s", "hr", "day" });
			this.initialTimeUnitBox.Items.AddRange(new object[] { "s", "hr", "day" });
			this.periodicityBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.periodicityBox.Items.AddRange(Enum.GetNames(typeof(eTimerPeriodicityType)));
			this.controlTypeBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.controlTypeBox.Items.AddRange(Enum.GetNames(typeof(eTimerControlType)));
			AddField(this.panelFields, "Cycle period:", this.cyclePeriodText);
			AddField(this.panelFields, "Cycle period unit:", this.timeUnitBox);
			AddField(this.panelFields, "Initial start:", this.initialTimeText);
			AddField(this.panelFields, "Initial start unit:", this.initialTimeUnitBox);
			AddField(this.panelFields, "Periodicity:", this.periodicityBox);
			AddField(this.panelFields, "Control type:", this.controlTypeBox);
			AddField(this.panelFields, "Value unit:", this.valueUnitBox);

			this.fpSpread1 = CreateGrid(out this.fpSpread1_Sheet1, "Start", "End", "Value");
			this.fpSpread1_Sheet1.RowCount = ActionRows;
			this.fpSpread1.Name = "fpSpread1";
			this.fpSpread1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.fpSpread1.Location = new Point(0, 7 * 27 + 6);
			this.fpSpread1.Size = new Size(336, 200);
			this.panelFields.Controls.Add(this.fpSpread1);
			this.InitializeParameters("Timer Control Parameters", "Timer settings and actions (start, end, value):", this.panelFields, 360, 7 * 27 + 206);
		}

		public void LoadParameters()
		{
			if (this.timerController == null)
			{
				return;
			}
			this.cyclePeriodText.Text = this.timerController.CyclePeriod.Time;
			this.timeUnitBox.Text = this.timerController.CyclePeriod.Unit;
			this.initialTimeText.Text = this.timerController.InitialTime.Time;
			this.initialTimeUnitBox.Text = this.timerController.InitialTime.Unit;
			// The string matches one of the enum names added in InitializeComponent, so the item
			// is found by name.
			this.periodicityBox.SelectedItem = this.timerController.Periodicity.ToString();
			this.controlTypeBox.SelectedItem = this.timerController.TimerControlType.ToString();
			// The unit choices come from the controller rather than a fixed list, so they are
			// filled here and not in InitializeComponent.
			this.valueUnitBox.Items.AddRange(this.timerController.timerControlTypeUnit);
			this.valueUnitBox.Text = this.timerController.ValueUnit;

			int row = 0;
			// Each action fills one row from row 0 down, in list order, with X, Y and Z in the
			// Start, End and Value columns.
			foreach (DataXYZ action in this.timerController.Data)
			{
				this.fpSpread1_Sheet1.Cells[row, 0].Text = action.X.ToString();
				this.fpSpread1_Sheet1.Cells[row, 1].Text = action.Y.ToString();
				this.fpSpread1_Sheet1.Cells[row, 2].Text = action.Z.ToString();
				row++;
			}
		}

		public override string ApplyParameters()
		{
			if (this.timerController == null)
			{
				return null;
			}
			// Both numbers are parsed only to check them; the box text, not the parsed value, is
			// what gets written back below.
			double period, initial;
			string timeMessage = ReadNumber(this.cyclePeriodText.Text, "The cycle period", out period)
				?? ReadNumber(this.initialTimeText.Text, "The initial start", out initial);
			if (timeMessage != null)
			{
				return timeMessage;
			}
			ArrayList actions = new ArrayList();
			for (int row = 0; row < this.fpSpread1_Sheet1.RowCount; row++)
			{
				string start = this.fpSpread1_Sheet1.Cells[row, 0].Text;
				string end = this.fpSpread1_Sheet1.Cells[row, 1].Text;
				string value = this.fpSpread1_Sheet1.Cells[row, 2].Text;
				// Any blank cell ends the list, so rows after a gap are dropped; if rows 0, 1 and
				// 3 are filled, only two actions are kept.
				if (start == string.Empty || end == string.Empty || value == string.Empty)
				{
					break;
				}
				// Messages number rows from 1, so row 0 gives "Action 1: the start".
				string name = "Action " + (row + 1).ToString() + ": the ";
				double x = 0, y = 0, z = 0;
				string message = ReadNumber(start, name + "start", out x)
					?? ReadNumber(end, name + "end", out y)
					?? ReadNumber(value, name + "value", out z);
				if (message != null)
				{
					// Returning here leaves the controller untouched, because every assignment
					// comes after the loop.
					return message;
				}
				actions.Add(new DataXYZ(x, y, z));
			}

			this.timerController.CyclePeriod.Time = this.cyclePeriodText.Text;
			this.timerController.CyclePeriod.Unit = this.timeUnitBox.Text;
			this.timerController.InitialTime.Time = this.initialTimeText.Text;
			this.timerController.InitialTime.Unit = this.initialTimeUnitBox.Text;
			// Parsing the selected name reverses the ToString used by LoadParameters.
			this.timerController.Periodicity = (eTimerPeriodicityType)Enum.Parse(typeof(eTimerPeriodicityType), (string)this.periodicityBox.SelectedItem);
			this.timerController.TimerControlType = (eTimerControlType)Enum.Parse(typeof(eTimerControlType), (string)this.controlTypeBox.SelectedItem);
			this.timerController.ValueUnit = this.valueUnitBox.Text;
			// Data is replaced by the new list, not merged with it, so actions cleared from the
			// grid are gone.
			this.timerController.Data = actions;
			return null;
		}
	}
}
