/*
 * Shows a dialog for choosing a library element type. The user picks a family from a drop-down,
 * and each change of family refills the type list from the library database. OK or a double-click
 * closes the dialog, and the caller then reads SelectedInstanceType.
 */
namespace IxdaLio.CycadDOM.Library
{
	#region Using Directives

	using System;
	using System.Drawing;
	using System.Windows.Forms;

	#endregion

	/// <summary>
	/// Lets the user choose the library element type that elements are converted to.
	/// </summary>
	public class TemplateInstanceTypeEditor : Form
	{
		private LibraryDatabase libraryDatabase;
		private Template template;
		private ComboBox familyComboBox;
		private ListBox typeListBox;
		private Button okButton;
		private Button cancelButton;

		/// <summary>
		/// Creates the editor over the library for converting the template's elements.
		/// <paramref name="listAllFamilies"/> offers every family; otherwise the "Deprecated",
		/// "Internal" and "Development" families are left out.
		/// </summary>
		public TemplateInstanceTypeEditor(LibraryDatabase libraryDatabase, Template template, bool listAllFamilies)
		{
			if (libraryDatabase == null)
				throw new ArgumentNullException("libraryDatabase");
			this.libraryDatabase = libraryDatabase;
			// The template may be null, since it only adds its name to the caption.
			this.template = template;
			this.InitializeComponent();
			if (template != null && template.Name.Length > 0)
				this.Text += " - " + template.Name;
			foreach (string family in libraryDatabase.Families)
			{
				if (listAllFamilies || (family != "Deprecated" && family != "Internal" && family != "Development"))
					this.familyComboBox.Items.Add(family);
			}
			// Setting SelectedIndex raises SelectedIndexChanged, which fills the type list before
			// the dialog shows. This relies on InitializeComponent having hooked up the handler
			// above.
			if (this.familyComboBox.Items.Count > 0)
				this.familyComboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Gets the chosen element type (null if none).
		/// </summary>
		public TemplateInstanceType SelectedInstanceType
		{
			get { return this.typeListBox.SelectedItem as TemplateInstanceType; }
		}

		private void InitializeComponent()
		{
			this.Text = "Convert to Type";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size(320, 330);

			this.familyComboBox = new ComboBox();
			this.familyComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.familyComboBox.SetBounds(12, 12, 296, 21);
			this.familyComboBox.SelectedIndexChanged += new EventHandler(this.OnFamilyChanged);

			this.typeListBox = new ListBox();
			this.typeListBox.SetBounds(12, 42, 296, 240);
			this.typeListBox.DoubleClick += new EventHandler(this.OnTypeDoubleClick);

			this.okButton = new Button();
			this.okButton.Text = "OK";
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.SetBounds(152, 292, 75, 25);
			this.cancelButton = new Button();
			this.cancelButton.Text = "Cancel";
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.SetBounds(233, 292, 75, 25);

			this.Controls.AddRange(new Control[] { this.familyComboBox, this.typeListBox, this.okButton, this.cancelButton });
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
		}

		private void OnFamilyChanged(object sender, EventArgs e)
		{
			// Clearing first keeps types of the previous family from remaining when the new family
			// has none.
			this.typeListBox.Items.Clear();
			string family = this.familyComboBox.SelectedItem as string;
			if (family != null)
				this.typeListBox.Items.AddRange(this.libraryDatabase.GetElementTypes(family));
		}

		private void OnTypeDoubleClick(object sender, EventArgs e)
		{
			// A double-click with no type selected leaves the dialog open.
			if (this.SelectedInstanceType != null)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}
	}
}
