/*
 * Adapts a Windows Forms ToolStripSplitButton to IToolStripSplitButton. Text, tooltip and enabled
 * state read and write the wrapped button directly, while image id, latched, menu items, shortcut
 * and the show flags are only stored here. The constructor hooks the native Click and
 * DropDownOpening once, and each fires this wrapper's matching event with the native sender.
 * Handlers therefore see the native button rather than the wrapper.
 */
#region Using directives

using System;
using System.Windows.Forms;

using IxdaLio.EditorBase.CommandManager;

#endregion

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Cycad Tool Strip Split Button class: wraps a Windows Forms split button, forwarding its
	/// Click and DropDownOpening with the native button as the sender.
	/// </summary>
	[System.ComponentModel.Description("Cycad Tool Strip Split Button class.")]
	public class CycadToolStripSplitButton : IToolStripSplitButton
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		[System.ComponentModel.Description("Constructor.")]
		public CycadToolStripSplitButton(ToolStripSplitButton button)
		{
			// The button must be non-null: the next two lines subscribe to its events and would
			// throw otherwise.
			this.button = button;
			// The handlers check for subscribers at the moment of the click, so handlers added to
			// this wrapper after construction still receive the events.
			this.button.Click += delegate(object sender, EventArgs e) { if (Click != null) Click(sender, e); };
			this.button.DropDownOpening += delegate(object sender, EventArgs e) { if (DropDownOpening != null) DropDownOpening(sender, e); };
		}
		#endregion Constructors

		#region IToolStripSplitButton Implementation

		/// <summary>
		/// Shows the drop-down part of the button.
		/// </summary>
		[System.ComponentModel.Description("Shows the drop menu for this toolbar button.")]
		public void DoDropMenu()
		{
			// Shows the native button's drop-down directly; this call does not use the MenuItems
			// stored here.
			this.button.ShowDropDown();
		}

		[System.ComponentModel.Description("Determines if the given object is the concrete instance of this toolbar button.")]
		public bool InstanceIs(object instance)
		{
			// Compares references, so a caller holding only the event sender (the native button)
			// can find the wrapper that owns it.
			return instance == this.button;
		}

		[System.ComponentModel.Description("The command UI component for this toolbar button if there is one.")]
		public ICommandUserInterfaceComponent Component
		{
			// Null unless the native button object itself implements
			// ICommandUserInterfaceComponent; a plain ToolStripSplitButton gives null.
			get { return this.button as ICommandUserInterfaceComponent; }
		}

		[System.ComponentModel.Description("The description (tooltip) text for the toolbar button.")]
		public string Description
		{
			get { return this.button.ToolTipText; }
			// Description maps onto the tooltip text, so setting it changes what the hover tip
			// shows.
			set { this.button.ToolTipText = value; }
		}

		[System.ComponentModel.Description("The enabled flag for the toolbar button.")]
		public bool Enabled
		{
			get { return this.button.Enabled; }
			set { this.button.Enabled = value; }
		}

		/// <summary>
		/// The image id is kept here; the button's image comes from the image provider.
		/// </summary>
		[System.ComponentModel.Description("The image ID for the toolbar button.")]
		public int ImageId { get; set; }

		/// <summary>
		/// A split button has no checked state, so the latched flag is kept here.
		/// </summary>
		[System.ComponentModel.Description("The latched flag for the toolbar button.")]
		public bool Latched { get; set; }

		[System.ComponentModel.Description("The menu item collection for the drop-down menu for the toolbar button.")]
		public SimpleMenuItemCollection MenuItems { get; set; }

		[System.ComponentModel.Description("The short cut key for the toolbar button.")]
		public Shortcut Shortcut { get; set; }

		[System.ComponentModel.Description("The flag to show image for the toolbar button.")]
		public bool ShowImage { get; set; }

		[System.ComponentModel.Description("The flag to show text for the toolbar button.")]
		public bool ShowText { get; set; }

		[System.ComponentModel.Description("The text for the toolbar button.")]
		public string Text
		{
			get { return this.button.Text; }
			set { this.button.Text = value; }
		}

		[System.ComponentModel.Description("The native split button.")]
		public object TSButton
		{
			get { return this.button; }
		}
		#endregion IToolStripSplitButton Implementation

		#region Members

		[System.ComponentModel.Description("The Click event is fired when the user clicks on the toolbar button.")]
		public event EventHandler Click;

		[System.ComponentModel.Description("The DropDown event is fired when the user clicks on the drop arrow.")]
		public event EventHandler DropDownOpening;

		[System.ComponentModel.Description("The internal split button.")]
		private ToolStripSplitButton button;
		#endregion Members
	}
}
