#region Using directives

using System;

using Syncfusion.Windows.Forms.Tools;

#endregion

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Cycad Toolbar Button class.
	/// </summary>
	[System.ComponentModel.Description("Cycad Toolbar Button class.")]
	public class CycadOfficeSplitButton: IToolStripSplitButton
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		public CycadOfficeSplitButton(OfficeSplitButton2 button)
		{
			// Wraps a Syncfusion split button. Only Text, Description and Enabled reach the button
			// itself.
			this.button = button;
			// Both events are forwarded with the native button as the sender.
			this.button.Click += new EventHandler(button_Click);
			this.button.DropDownOpening += new EventHandler(button_DropDownOpening);
		}
		#endregion Constructors
		#region IToolbarButtonBase Implementation

		/// <summary>
		/// Handles the Click event for the internal button.
		/// </summary>
		[System.ComponentModel.Description("Handles the Click event for the internal button.")]
		private void button_Click(object sender, System.EventArgs e)
		{
			if (Click != null)
				Click(sender, e);
		}

		/// <summary>
		/// Handles the DropDown event for the internal button.
		/// </summary>
		[System.ComponentModel.Description("Handles the DropDown event for the internal button.")]
		private void button_DropDownOpening(object sender, System.EventArgs e)
		{
			if (DropDownOpening != null)
				DropDownOpening(sender, e);
		}

		/// <summary>
		/// Shows the drop menu for this toolbar button.
		/// </summary>
		[System.ComponentModel.Description("Shows the drop menu for this toolbar button.")]
		public void DoDropMenu()
		{
		}

		/// <summary>
		/// Determines if the given object is the concrete instance of this toolbar button.
		/// </summary>
		[System.ComponentModel.Description("Determines if the given object is the concrete instance of this toolbar button.")]
		public bool InstanceIs(object instance)
		{
			// A reference comparison, so it is true only for the exact button instance wrapped
			// here.
			return instance == button;
		}

		/// <summary>
		/// The command UI component for this toolbar button if there is one.
		/// </summary>
		[System.ComponentModel.Description("The command UI component for this toolbar button if there is one.")]
		public IxdaLio.EditorBase.CommandManager.ICommandUserInterfaceComponent Component
		{
			get
			{
				// Null unless the concrete button type implements the command interface.
				return (button as IxdaLio.EditorBase.CommandManager.ICommandUserInterfaceComponent);
			}
		}

		/// <summary>
		/// The description (tooltip) text for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The description (tooltip) text for the toolbar button.")]
		public string Description
		{
			get
			{
				return (button.ToolTipText);
			}
			set
			{
				button.ToolTipText = value;
			}
		}

		/// <summary>
		/// The enabled flag for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The enabled flag for the toolbar button.")]
		public bool Enabled
		{
			get
			{
				return (button.Enabled);
			}
			set
			{
				button.Enabled = value;
			}
		}

		/// <summary>
		/// The image ID for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The image ID for the toolbar button.")]
		public int ImageId
		{
			get
			{
				// The image id is kept only in this wrapper. Nothing here applies it to the
				// button.
				return imageID;
			}
			set
			{
				imageID = value;
			}
		}

		/// <summary>
		/// The latched flag for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The latched flag for the toolbar button.")]
		public bool Latched
		{
			get
			{
				// The latched state lives only in this wrapper and is not shown on the button.
				return latched;
			}
			set
			{
				latched = value;
			}
		}

		/// <summary>
		/// The menu item collection for the drop-down menu for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The menu item collection for the drop-down menu for the toolbar button.")]
		public IxdaLio.EditorBase.CommandManager.SimpleMenuItemCollection MenuItems
		{
			get
			{
				return (null);
			}
			set
			{
					new IxdaLio.EditorBase.CommandManager.SimpleMenuItemCollection();
			}
		}

		/// <summary>
		/// The short cut key for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The short cut key for the toolbar button.")]
		public System.Windows.Forms.Shortcut Shortcut
		{
			get
			{
				// The shortcut is stored here only. No key handling is attached to the button.
				return (shortcut);
			}
			set
			{
				shortcut = value;
			}
		}

		/// <summary>
		/// The command UI component for this toolbar button if there is one.
		/// </summary>
		[System.ComponentModel.Description("The command UI component for this toolbar button if there is one.")]
		public object TSButton
		{
			get
			{
				// Exposes the native button as an object, so callers can match it without a
				// Syncfusion reference.
				return (button);
			}
		}

		/// <summary>
		/// The flag to show image for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The flag to show image for the toolbar button.")]
		public bool ShowImage
		{
			get
			{
				// Kept only in this wrapper. The button's display style is not changed.
				return showImage;
			}
			set
			{
				showImage = value;
			}
		}

		/// <summary>
		/// The flag to show text for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The flag to show text for the toolbar button.")]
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
		/// The text for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The text for the toolbar button.")]
		public string Text
		{
			get
			{
				return (button.Text);
			}
			set
			{
				button.Text = value;
			}
		}
		#endregion IToolbarButtonBase Implementation

		#region Members

		/// <summary>
		/// The Click event is fired when the user clicks on the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The Click event is fired when the user clicks on the toolbar button.")]
		public event EventHandler Click;

		/// <summary>
		/// The short cut key for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The short cut key for the toolbar button.")]
		private System.Windows.Forms.Shortcut shortcut;

		/// <summary>
		/// The internal coolbar button.
		/// </summary>
		[System.ComponentModel.Description("The internal coolbar button.")]
		private OfficeSplitButton2 button;

		/// <summary>
		/// The DropDown event is fired when the user clicks on the drop arrow.
		/// </summary>
		[System.ComponentModel.Description("The DropDown event is fired when the user clicks on the drop arrow.")]
		public event EventHandler DropDownOpening;

		/// <summary>
		/// latched.
		/// </summary>
		[System.ComponentModel.Description("latched.")]
		private bool latched = false;

		/// <summary>
		/// image id.
		/// </summary>
		[System.ComponentModel.Description("image id.")]
		private int imageID;

		/// <summary>
		/// Show image.
		/// </summary>
		[System.ComponentModel.Description("Show image.")]
		private bool showImage = false;

		/// <summary>
		/// Show Text.
		/// </summary>
		[System.ComponentModel.Description("Show Text.")]
		private bool showText = false;
		#endregion Members
	}
}
