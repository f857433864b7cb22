#region Using directives

using System;

#endregion

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Cycad Toolbar Button class.
	/// </summary>
	[System.ComponentModel.Description("Cycad Toolbar Button class.")]
	public class CycadToolStripButton: IToolStripButton
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		public CycadToolStripButton(System.Windows.Forms.ToolStripButton button)
		{
			// Wraps a ToolStripButton. Text, Enabled, Latched and the tooltip read through to the
			// button. Shortcut, image and show flags are kept here only.
			this.button = button;
			// Clicks are forwarded with the native button as the sender.
			this.button.Click += new EventHandler(button_Click);
		}
		#endregion Constructors
		#region IToolStripButton Implementation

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
		/// Determines if the given object is the concrete instance of this toolbar button.
		/// </summary>
		[System.ComponentModel.Description("Determines if the given object is the concrete instance of this toolbar button.")]
		public bool InstanceIs(object instance)
		{
			// A reference comparison against the wrapped button.
			return (instance == button);
		}

		/// <summary>
		/// The command UI component for this toolbar button if there is one.
		/// </summary>
		[System.ComponentModel.Description("The command UI component for this toolbar button if there is one.")]
		public EditorBase.CommandManager.ICommandUserInterfaceComponent Component
		{
			get
			{
				// Null unless the concrete ToolStripButton subclass implements the command
				// interface.
				return (button as EditorBase.CommandManager.ICommandUserInterfaceComponent);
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
				return (button);
			}
		}
		#endregion IToolStripButton Implementation
		#region IToolbarButtonBase Implementation

		/// <summary>
		/// The description (tooltip) text for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The description (tooltip) text for the toolbar button.")]
		public string Description
		{
			get
			{
				// Reads the button's own tooltip text.
				return (button.ToolTipText);
			}
			set
			{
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
		/// The latched flag for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The latched flag for the toolbar button.")]
		public bool Latched
		{
			get
			{
				// Latched maps to the button's Checked state, so it is shown as a pressed button.
				return (button.Checked);
			}
			set
			{
				button.Checked = value;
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
				// Stored here only. The ToolStripButton receives no shortcut from this wrapper.
				return (shortcut);
			}
			set
			{
				shortcut = value;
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
		/// The image ID for the toolbar button.
		/// </summary>
		[System.ComponentModel.Description("The image ID for the toolbar button.")]
		public int ImageId
		{
			get
			{
				// The image id is stored but never applied to the button's image.
				return imageID;
			}
			set
			{
				imageID = value;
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
		private System.Windows.Forms.ToolStripButton button;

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
