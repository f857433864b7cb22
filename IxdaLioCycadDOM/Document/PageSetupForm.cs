/*
 * Shows a page's name, paper size, unit, orientation, drawing scale and ruler origin in a dialog
 * and writes the edited values back through ApplyTo. The constructor fills the controls from the
 * page, and the change handlers keep the paper list, the width and height, and the orientation
 * buttons consistent with one another. The updating flag stops handlers from reacting to values
 * that the code itself sets.
 */
namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// The page setup dialog: paper size and orientation, page units, drawing scale and ruler
	/// origin of a page. It edits copies; <see cref="ApplyTo"/> writes them to the page.
	/// </summary>
	public class PageSetupForm : Form
	{
		#region Controls

		private TextBox nameTextBox;
		private ComboBox paperComboBox;
		private NumericUpDown widthUpDown;
		private NumericUpDown heightUpDown;
		private ComboBox unitComboBox;
		private RadioButton portraitRadioButton;
		private RadioButton landscapeRadioButton;
		private NumericUpDown scalePageUpDown;
		private NumericUpDown scaleWorldUpDown;
		private ComboBox originComboBox;
		private Button okButton;
		private Button cancelButton;

		#endregion

		private static readonly MeasurementUnitType[] Units = { MeasurementUnitType.Millimeter, MeasurementUnitType.Centimeter, MeasurementUnitType.Inch, MeasurementUnitType.Point };
		private static readonly CoordinateSystem2D[] Origins = { CoordinateSystem2D.TopRighten, CoordinateSystem2D.BottomLeften, CoordinateSystem2D.TopLeften, CoordinateSystem2D.BottomRighten };
		private bool updating;

		/// <summary>
		/// Creates the dialog showing the page's settings.
		/// </summary>
		public PageSetupForm(Page page)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			this.InitializeComponent();
			// Set before any control is filled so that the change handlers ignore these
			// assignments; a unit the list lacks falls back to the first entry.
			this.updating = true;
			this.nameTextBox.Text = page.Name;
			MeasurementUnitType unit = page.PageUnitType;
			int unitIndex = Array.IndexOf(Units, unit);
			this.unitComboBox.SelectedIndex = unitIndex < 0 ? 0 : unitIndex;
			// The unit is selected first because SetSize converts the size into the unit shown in
			// the combo box.
			Size2D size = page.PageSize.DisplaySize.Size;
			this.SetSize(size);
			this.paperComboBox.SelectedIndex = this.FindPaper(size);
			double scale = page.PageSize.Scale.Value;
			this.scalePageUpDown.Value = 1;
			// The stored scale becomes the ratio 1 : 1/scale, so a scale of 0.01 shows as 1 : 100;
			// a zero or negative scale is treated as 1, and the result is kept within the up-down
			// range.
			this.scaleWorldUpDown.Value = (decimal)Math.Max(0.0001, Math.Min(1000000, 1d / (scale <= 0d ? 1d : scale)));
			int originIndex = Array.IndexOf(Origins, page.CoordinateSystem);
			this.originComboBox.SelectedIndex = originIndex < 0 ? 0 : originIndex;
			this.updating = false;
		}

		private void InitializeComponent()
		{
			this.Text = "Page Setup";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size(360, 300);

			int y = 12;
			this.nameTextBox = new TextBox();
			this.AddRow("Name:", this.nameTextBox, ref y);
			this.paperComboBox = new ComboBox();
			this.paperComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (PageDisplaySize paper in PageDisplaySize.StandardSizes)
				this.paperComboBox.Items.Add(paper);
			this.paperComboBox.Items.Add("Custom");
			this.paperComboBox.SelectedIndexChanged += new EventHandler(this.OnPaperChanged);
			this.AddRow("Paper:", this.paperComboBox, ref y);
			this.unitComboBox = new ComboBox();
			this.unitComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (MeasurementUnitType unit in Units)
				this.unitComboBox.Items.Add(unit.ToString());
			this.unitComboBox.SelectedIndexChanged += new EventHandler(this.OnUnitChanged);
			this.AddRow("Units:", this.unitComboBox, ref y);
			this.widthUpDown = NewUpDown(0.01m, 100000m, 2);
			this.widthUpDown.ValueChanged += new EventHandler(this.OnSizeEdited);
			this.AddRow("Width:", this.widthUpDown, ref y);
			this.heightUpDown = NewUpDown(0.01m, 100000m, 2);
			this.heightUpDown.ValueChanged += new EventHandler(this.OnSizeEdited);
			this.AddRow("Height:", this.heightUpDown, ref y);

			this.portraitRadioButton = new RadioButton();
			this.portraitRadioButton.Text = "Portrait";
			this.portraitRadioButton.Location = new Point(110, y);
			this.portraitRadioButton.AutoSize = true;
			this.portraitRadioButton.CheckedChanged += new EventHandler(this.OnOrientationChanged);
			this.landscapeRadioButton = new RadioButton();
			this.landscapeRadioButton.Text = "Landscape";
			this.landscapeRadioButton.Location = new Point(200, y);
			this.landscapeRadioButton.AutoSize = true;
			this.Controls.Add(this.portraitRadioButton);
			this.Controls.Add(this.landscapeRadioButton);
			y += 30;

			this.scalePageUpDown = NewUpDown(0.0001m, 1000000m, 4);
			this.scaleWorldUpDown = NewUpDown(0.0001m, 1000000m, 4);
			this.AddRow("Scale (page):", this.scalePageUpDown, ref y);
			this.AddRow("Scale (drawing):", this.scaleWorldUpDown, ref y);
			this.originComboBox = new ComboBox();
			this.originComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.originComboBox.Items.AddRange(new object[] { "Top left", "Bottom left", "Top right", "Bottom right" });
			this.AddRow("Ruler origin:", this.originComboBox, ref y);

			this.okButton = new Button();
			this.okButton.Text = "OK";
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(188, y + 6);
			this.cancelButton = new Button();
			this.cancelButton.Text = "Cancel";
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(272, y + 6);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(360, y + 42);
		}

		private void AddRow(string caption, Control control, ref int y)
		{
			Label label = new Label();
			label.Text = caption;
			label.Location = new Point(12, y + 3);
			label.AutoSize = true;
			control.Location = new Point(110, y);
			control.Width = 230;
			this.Controls.Add(label);
			this.Controls.Add(control);
			y += 30;
		}

		private static NumericUpDown NewUpDown(decimal minimum, decimal maximum, int decimals)
		{
			NumericUpDown upDown = new NumericUpDown();
			upDown.Minimum = minimum;
			upDown.Maximum = maximum;
			upDown.DecimalPlaces = decimals;
			return upDown;
		}

		#region Edits

		private MeasurementUnitType SelectedUnit
		{
			// An index of -1, meaning nothing is selected, reads as the first unit.
			get { return Units[Math.Max(0, this.unitComboBox.SelectedIndex)]; }
		}

		private Size2D EditedSize
		{
			get
			{
				MeasurementUnitType unit = this.SelectedUnit;
				return new Size2D(new MeasurementUnit((double)this.widthUpDown.Value, unit), new MeasurementUnit((double)this.heightUpDown.Value, unit));
			}
		}

		private void SetSize(Size2D size)
		{
			MeasurementUnitType unit = this.SelectedUnit;
			// The previous flag value is restored rather than cleared, so a call made while the
			// constructor is filling the controls does not switch the handlers back on.
			bool wasUpdating = this.updating;
			this.updating = true;
			this.widthUpDown.Value = Clamp(this.widthUpDown, MeasurementUnit.ConvertValue(size.Width, unit));
			this.heightUpDown.Value = Clamp(this.heightUpDown, MeasurementUnit.ConvertValue(size.Height, unit));
			// A square page counts as portrait.
			bool landscape = size.Width > size.Height;
			this.landscapeRadioButton.Checked = landscape;
			this.portraitRadioButton.Checked = !landscape;
			this.updating = wasUpdating;
		}

		private static decimal Clamp(NumericUpDown upDown, double value)
		{
			// The value is rounded to the control's decimal places and kept within its range,
			// because NumericUpDown throws when Value is set outside Minimum and Maximum.
			decimal d = (decimal)Math.Round(value, upDown.DecimalPlaces);
			return Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, d));
		}

		/// <summary>
		/// Matches in millimetres within 0.5 mm, in either orientation.
		/// </summary>
		private int FindPaper(Size2D size)
		{
			PageDisplaySize[] papers = PageDisplaySize.StandardSizes;
			for (int i = 0; i < papers.Length; i++)
			{
				Size2D p = papers[i].Size;
				double w = p.Width.Millimeter, h = p.Height.Millimeter;
				double sw = size.Width.Millimeter, sh = size.Height.Millimeter;
				if ((Math.Abs(w - sw) < 0.5 && Math.Abs(h - sh) < 0.5) || (Math.Abs(w - sh) < 0.5 && Math.Abs(h - sw) < 0.5))
					return i;
			}
			// No match returns the index of the "Custom" item, which is added after all standard
			// sizes.
			return papers.Length;
		}

		private void OnPaperChanged(object sender, EventArgs e)
		{
			if (this.updating)
				return;
			PageDisplaySize paper = this.paperComboBox.SelectedItem as PageDisplaySize;
			if (paper == null)
				return;
			Size2D size = paper.Size;
			// Standard sizes are swapped to width-over-height while landscape is checked.
			if (this.landscapeRadioButton.Checked)
				size = new Size2D(size.Height, size.Width);
			this.SetSize(size);
		}

		private void OnUnitChanged(object sender, EventArgs e)
		{
			if (this.updating)
				return;
			// The values stay the same lengths; only the unit they are shown in changes.
			PageDisplaySize paper = this.paperComboBox.SelectedItem as PageDisplaySize;
			// With a standard paper the size is reapplied in the new unit; with Custom the numbers
			// are left unchanged.
			if (paper != null)
				this.OnPaperChanged(sender, e);
		}

		private void OnSizeEdited(object sender, EventArgs e)
		{
			if (this.updating)
				return;
			this.updating = true;
			this.paperComboBox.SelectedIndex = this.FindPaper(this.EditedSize);
			this.updating = false;
		}

		/// <summary>
		/// Wired only to the portrait button, which raises CheckedChanged whether it is checked or
		/// unchecked, so this handler covers both directions.
		/// </summary>
		private void OnOrientationChanged(object sender, EventArgs e)
		{
			if (this.updating)
				return;
			Size2D size = this.EditedSize;
			bool landscape = this.landscapeRadioButton.Checked;
			// Swaps the sides only when the current shape disagrees with the chosen orientation.
			if (landscape != (size.Width > size.Height))
				this.SetSize(new Size2D(size.Height, size.Width));
		}

		#endregion

		/// <summary>
		/// Writes the edited settings to the page.
		/// </summary>
		public void ApplyTo(Page page)
		{
			if (page == null)
				throw new ArgumentNullException("page");
			page.Name = this.nameTextBox.Text;
			page.PageUnitType = this.SelectedUnit;
			PageDisplaySize paper = this.paperComboBox.SelectedItem as PageDisplaySize;
			// A Custom selection gives the paper the name "Custom".
			string paperName = paper == null ? "Custom" : paper.Name;
			// This reverses the constructor's calculation: for example, 1 : 100 gives 0.01.
			double scale = (double)this.scalePageUpDown.Value / (double)this.scaleWorldUpDown.Value;
			page.PageSize = new PageSize(new PageDisplaySize(paperName, this.EditedSize), new Scale((float)scale, 1f));
			page.CoordinateSystem = Origins[Math.Max(0, this.originComboBox.SelectedIndex)];
		}
	}
}
