namespace IxdaLio.CycadDOM.Design
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	#endregion

	/// <summary>
	/// Edits a text property in the property grid with a multi-line text box dropped down below
	/// the property. Enter starts a new line; the text is taken when the drop-down closes, Escape
	/// keeps the old text.
	/// </summary>
	public class MultilineTextEditor : UITypeEditor
	{
		/// <summary>
		/// The editor drops down below the property.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Shows the text in a multi-line text box and returns the edited text (the old value
		/// when the edit is cancelled or no editor service is there).
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider == null)
				return value;
			IWindowsFormsEditorService service = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (service == null)
				return value;

			using (EditorTextBox textBox = new EditorTextBox(service))
			{
				textBox.Text = value == null ? string.Empty : value.ToString();
				textBox.SelectionStart = textBox.Text.Length;
				service.DropDownControl(textBox);
				if (textBox.Cancelled)
					return value;
				return textBox.Text;
			}
		}

		/// <summary>
		/// The drop-down text box: multi-line, Escape cancels.
		/// </summary>
		private class EditorTextBox : TextBox
		{
			private IWindowsFormsEditorService service;
			private bool cancelled;

			public EditorTextBox(IWindowsFormsEditorService service)
			{
				this.service = service;
				this.Multiline = true;
				this.AcceptsReturn = true;
				this.AcceptsTab = false;
				this.WordWrap = true;
				this.ScrollBars = ScrollBars.Vertical;
				this.BorderStyle = BorderStyle.None;
				this.Size = new Size(240, 120);
			}

			public bool Cancelled
			{
				get { return this.cancelled; }
			}

			protected override bool ProcessDialogKey(Keys keyData)
			{
				if (keyData == Keys.Escape)
				{
					this.cancelled = true;
					this.service.CloseDropDown();
					return true;
				}
				return base.ProcessDialogKey(keyData);
			}
		}
	}
}
