#region Using directives

using System;
using System.Collections.Specialized;

#endregion

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Cycad Toolbar Button class.
	/// </summary>
	[System.ComponentModel.Description("Cycad Toolbar Button class.")]
	public class CycadToolStripComboBox: IToolStripComboBox
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		public CycadToolStripComboBox(System.Windows.Forms.ToolStripComboBox comboBox)
		{
			// Wraps a ToolStripComboBox and forwards its events with the native combo box as the
			// sender.
			this.comboBox = comboBox;
			this.comboBox.SelectedIndexChanged += new System.EventHandler(comboBox_SelectedIndexChanged);
			this.comboBox.TextChanged += new System.EventHandler(comboBox_TextChanged);
			// Losing focus is reported as CancelText, so leaving the box counts as abandoning any
			// typed text.
			this.comboBox.LostFocus += new System.EventHandler(comboBox_CancelText);
		}
		#endregion Constructors
		#region IToolList Implementation

		/// <summary>
		/// Handles the CancelText event for the internal combo box.
		/// </summary>
		[System.ComponentModel.Description("Handles the CancelText event for the internal combo box.")]
		private void comboBox_CancelText(object sender, System.EventArgs e)
		{
			if (CancelText != null)
				CancelText(sender, e);
		}

		/// <summary>
		/// Handles the SelectedIndexChanged event for the internal combo box.
		/// </summary>
		[System.ComponentModel.Description("Handles the SelectedIndexChanged event for the internal combo box.")]
		private void comboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// Handles the TextChanged event for the internal combo box.
		/// </summary>
		[System.ComponentModel.Description("Handles the TextChanged event for the internal combo box.")]
		private void comboBox_TextChanged(object sender, System.EventArgs e)
		{
			if (TextChanged != null)
				TextChanged(sender, e);
		}

		/// <summary>
		/// Sets the values in the list to the values in the given collection.
		/// </summary>
		[System.ComponentModel.Description("Sets the values in the list to the values in the given collection.")]
		public void SetValues(System.Collections.Specialized.StringCollection values)
		{
			System.Windows.Forms.ToolStripComboBox comboBox = this.comboBox;
			comboBox.Items.Clear();
			// Items are added as plain strings in the given order. Duplicates are kept.
			foreach (string text in values)
				comboBox.Items.Add(text);
		}
		#endregion IToolList Implementation
		#region IToolbarButtonBase Implementation

		/// <summary>
		/// The flag to allow editing for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The flag to allow editing for the toolbar list.")]
		public bool AllowEdit
		{
			get
			{
				// Only the DropDown style counts as editable. Simple style reads as false, and
				// setting false picks DropDownList, which allows no typing.
				return comboBox.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown;
			}
			set
			{
				if (value == true)
					comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
				else
					comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			}
		}

		/// <summary>
		/// The command UI component for this toolbar button if there is one.
		/// </summary>
		[System.ComponentModel.Description("The command UI component for this toolbar button if there is one.")]
		public object TSComboBox
		{
			get
			{
				// Exposes the native combo box as an object for callers that match on it.
				return (comboBox);
			}
		}

		/// <summary>
		/// The command UI component for this toolbar list if there is one.
		/// </summary>
		[System.ComponentModel.Description("The command UI component for this toolbar list if there is one.")]
		public EditorBase.CommandManager.ICommandUserInterfaceComponent Component
		{
			get
			{
				return (comboBox as EditorBase.CommandManager.ICommandUserInterfaceComponent);
			}
		}

		/// <summary>
		/// The description (tooltip) text for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The description (tooltip) text for the toolbar list.")]
		public string Description
		{
			get
			{
				return (comboBox.ToolTipText);
			}
			set
			{
				comboBox.ToolTipText = value;
			}
		}

		/// <summary>
		/// The editor text for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The editor text for the toolbar list.")]
		public string EditorText
		{
			get
			{
				return comboBox.Text;
			}
			set
			{
				System.Windows.Forms.ToolStripComboBox comboBox = this.comboBox;
				// The caret and selection are saved before Text is set, because setting Text moves
				// them. Setting Text also raises TextChanged, which is forwarded.
				int selectionStart = comboBox.SelectionStart;
				int selectionLength = comboBox.SelectionLength;
				comboBox.Text = value;
				// Any failure while restoring the selection is ignored, and the new text stays in
				// place.
				try
				{
					comboBox.SelectionStart = selectionStart;
					comboBox.SelectionLength = selectionLength;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// The enabled flag for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The enabled flag for the toolbar list.")]
		public bool Enabled
		{
			get
			{
				// Goes through the hosted ComboBox control rather than the ToolStripItem's own
				// Enabled.
				return (comboBox.Control.Enabled);
			}
			set
			{
				comboBox.Control.Enabled = value;
			}
		}

		/// <summary>
		/// The image ID for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The image ID for the toolbar list.")]
		public int ImageId
		{
			get
			{
				// The image id defaults to -1 and is kept only in this wrapper.
				return imageId;
			}
			set
			{
				imageId = value;
			}
		}

		/// <summary>
		/// The internal coolbar list.
		/// </summary>
		[System.ComponentModel.Description("The internal coolbar list.")]
		public System.Windows.Forms.ToolStripComboBox InnerList
		{
			get
			{
				return (comboBox);
			}
		}

		/// <summary>
		/// The flag to allow only numbers during editing for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The flag to allow only numbers during editing for the toolbar list.")]
		public bool NumbersOnly
		{
			get
			{
				// Stored only. Nothing here filters keystrokes.
				return numbersOnly;
			}
			set
			{
				numbersOnly = value;
			}
		}

		/// <summary>
		/// The selected index for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The selected index for the toolbar list.")]
		public int SelectedIndex
		{
			get
			{
				return comboBox.SelectedIndex;
			}
			set
			{
				// Values of -1 and above that are less than the item count are accepted, and -1
				// clears the selection. Any other value makes ComboBox throw
				// ArgumentOutOfRangeException. A change raises SelectedIndexChanged.
				comboBox.SelectedIndex = value;
			}
		}

		/// <summary>
		/// The flag to show image for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The flag to show image for the toolbar list.")]
		public bool ShowImage
		{
			get
			{
				return showImage;
			}
			set
			{
				showImage = value;
			}
		}

		/// <summary>
		/// The flag to show text for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The flag to show text for the toolbar list.")]
		public bool ShowText
		{
			get
			{
				return showText;
			}
			set
			{
				showText = value;
			}
		}

		/// <summary>
		/// The text for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The text for the toolbar list.")]
		public string Text
		{
			get
			{
				// A separate stored string that defaults to empty. The text shown in the box is
				// read and written through EditorText.
				return (text);
			}
			set
			{
				text = value;
			}
		}
		#endregion IToolbarButtonBase Implementation

		#region Members

		/// <summary>
		/// The CancelText event is fired when the user looses the focus in an editable list.
		/// </summary>
		[System.ComponentModel.Description("The CancelText event is fired when the user looses the focus in an editable list.")]
		public event EventHandler CancelText;

		/// <summary>
		/// The internal coolbar combo box.
		/// </summary>
		[System.ComponentModel.Description("The internal coolbar combo box.")]
		private System.Windows.Forms.ToolStripComboBox comboBox;

		/// <summary>
		/// The image ID for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The image ID for the toolbar list.")]
		private int imageId = -1;

		/// <summary>
		/// The numbers-only flag for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The numbers-only flag for the toolbar list.")]
		private bool numbersOnly = false;

		/// <summary>
		/// The SelectedIndexChanged event is fired when the user changes the selection in a list.
		/// </summary>
		[System.ComponentModel.Description("The SelectedIndexChanged event is fired when the user changes the selection in a list.")]
		public event EventHandler SelectedIndexChanged;

		/// <summary>
		/// The show-image flag for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The show-image flag for the toolbar list.")]
		private bool showImage = false;

		/// <summary>
		/// The show-text flag for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The show-text flag for the toolbar list.")]
		private bool showText = false;

		/// <summary>
		/// The text for the toolbar list.
		/// </summary>
		[System.ComponentModel.Description("The text for the toolbar list.")]
		private string text = "";

		/// <summary>
		/// The TextChanged event is fired when the user changes the text in an editable list.
		/// </summary>
		[System.ComponentModel.Description("The TextChanged event is fired when the user changes the text in an editable list.")]
		public event EventHandler TextChanged;
		#endregion Members
	}
}
