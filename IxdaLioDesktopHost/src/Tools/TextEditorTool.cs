using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Tools {
	#region TextEditorTool class
	[Description("Text Editor Tool class")]
	public class TextEditorTool : DesktopTool {
		#region Constructor
		[Description("Constructor.")]
		public TextEditorTool(Element element, IDesktopTool predecessorTool) {
			if (element == null) {
				throw new ArgumentNullException("element");
			}
			else {
				this.element = element;
			}
			// The parent is cast with "as", so for a parent that isn't a BaseObjectCollection this
			// is null and hooking CollectionChanged in Initialize throws.
			this.parent = this.element.Parent as BaseObjectCollection;
			this.predecessorTool = predecessorTool;
			this.editorTextBox = new TextBox();
		}
		#endregion

		#region Interactive Operations
		[Description("Draws the interactive drawing onto a graphics object.")]
		public override void Draw(Graphics graphics) {}
		#endregion

		#region BaseObject Event Handler
		[Description("Handle the BaseObject PropertyChanged for the element")]
		private void element_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			// Only style changes matter here. Bounds are fixed at Initialize so the box stays put
			// if the element moves or resizes during the edit.
			if (e.PropertyName.StartsWith("Style") || e.PropertyName == "LocalStyle") {
				// This takes the element's own font, not the zoom-scaled and clamped size set in
				// Initialize, so a style change during editing drops the zoom scaling.
				this.editorTextBox.Font = this.element.Style.TextProperties.Font;
				this.editorTextBox.ForeColor = this.element.Style.TextProperties.Color;
				switch (this.element.Style.TextProperties.HorizontalAlignment) {
					case StringAlignment.Near:
						this.editorTextBox.TextAlign = HorizontalAlignment.Left;
						break;
					case StringAlignment.Center:
						this.editorTextBox.TextAlign = HorizontalAlignment.Center;
						break;
					case StringAlignment.Far:
						this.editorTextBox.TextAlign = HorizontalAlignment.Right;
						break;
				}
			}
		}
		#endregion

		#region Mouse and Keyboard Event Handling
		#region Common
		[Description("Initializes the tool with the desktop host owner and page viewer.")]
		public override void Initialize(DesktopHost owner, PageViewer viewer) {
			base.Initialize(owner, viewer);

			// Make sure that the element that we're editing is visible
			if (!IxdaLio.CycadDOM.Actions.PageFunctionality.EnsureVisible(new SimpleElementCollection(this.element), ContentAlignment.MiddleCenter, false)) {
				IxdaLio.CycadDOM.Actions.PageFunctionality.ZoomToElements(new SimpleElementCollection(this.element));
			}
			// Hook up the editorTextBox; set the style
			this.editorTextBox.Text = this.element.Text;
			// ZoomLevel is a percentage, so 150 becomes a factor of 1.5. A page-less element is
			// shown at its own size.
			float zoomFactor = this.element.Page == null ? 1f : (float)this.element.Page.ZoomLevel.Value / 100f;
			// A 12 pt font at 150% zoom gives 18, which is kept. At 50% it gives 6, which is
			// raised to 10.
			float size = this.element.Style.TextProperties.Font.Size * zoomFactor;
			// Make sure that the text size does not become imperceptibly small or outrageously large
			if (size < 10) {
				size = 10;
			}
			else if (size > 72) {
				size = 72;
			}
			this.editorTextBox.Font = new System.Drawing.Font(this.element.Style.TextProperties.Font.FontFamily, size, this.element.Style.TextProperties.Font.Style);
			this.editorTextBox.BorderStyle = BorderStyle.FixedSingle;
			switch (this.element.Style.TextProperties.HorizontalAlignment) {
				case StringAlignment.Near:
					this.editorTextBox.TextAlign = HorizontalAlignment.Left;
					break;
				case StringAlignment.Center:
					this.editorTextBox.TextAlign = HorizontalAlignment.Center;
					break;
				case StringAlignment.Far:
					this.editorTextBox.TextAlign = HorizontalAlignment.Right;
					break;
			}
			// Artistic text stays on one line with no wrapping. Other elements get multi-line
			// wrapping text.
			this.editorTextBox.Multiline = !(element is ElementArtisticText);
			this.editorTextBox.WordWrap = !(element is ElementArtisticText);
			// Return and Tab must reach the TextBox. A plain Return still ends the edit through
			// textBox_KeyDown, and a modified Return inserts a line break.
			this.editorTextBox.AcceptsReturn = true;
			this.editorTextBox.AcceptsTab = true;
			// Show the editorTextBox
			// The editorTextBox should stay exactly as it is, should that element be resized or repositioned
			// while interactive edit is in progress
			Rectangle bounds = this.Viewer.GetElementRenderArea(this.element, typeof(ResizeHandle));
			// Widen a box narrower than one line height, growing it evenly on both sides so it
			// stays centred on the element.
			if (bounds.Width < this.editorTextBox.Font.Height) {
				int widthDelta = this.editorTextBox.Font.Height - bounds.Width;
				bounds.Width += widthDelta;
				bounds.X -= widthDelta / 2;
			}
			// Grow a box shorter than a line plus 8 pixels of border and padding, again centred,
			// so the text isn't clipped.
			if (bounds.Height < this.editorTextBox.Font.Height + 8) {
				int heightDelta = this.editorTextBox.Font.Height + 8 - bounds.Height;
				bounds.Height += heightDelta;
				bounds.Y -= heightDelta / 2;
			}
			this.editorTextBox.Bounds = bounds;
			this.Viewer.Controls.Add(this.editorTextBox);
			// Fire the start interactive edit event
			this.Viewer.RaiseStartInteractiveEditEvent();
			// Select all of the text in the textbox to indicate that the element is in edit mode
			this.editorTextBox.SelectAll();
			// And focus it so the user can type in without having to click on it
			this.editorTextBox.Select();
			// Hook up events
			this.editorTextBox.KeyDown += this.textBox_KeyDown;
			this.element.PropertyChanged += this.element_PropertyChanged;
			this.parent.CollectionChanged += this.parent_CollectionChanged;
		}

		[Description("Handles the double-click event for the editor.")]
		public override IDesktopTool OnDoubleClick(Point mouse, MouseButtons button) {
			return this;
		}

		[Description("Handles the key down event for the editor.")]
		public override IDesktopTool OnKeyDown(KeyEventArgs keys) {
			// Editor is overriding the regular Escape key to revert the text block to what it was before.
			if (keys.KeyCode == Keys.Escape) {
				this.Revoke(true);
				return null;
			}
			else {
				return this;
			}
		}
		[Description("Handles the key press event for the editor.")]
		public override IDesktopTool OnKeyPress(KeyPressEventArgs keys) {
			return this;
		}
		[Description("Handles the key up event for the editor.")]
		public override IDesktopTool OnKeyUp(KeyEventArgs keys) {
			return this;
		}
		[Description("Handles the mouse down event for the editor.")]
		public override IDesktopTool OnMouseDown(Point mouse, MouseButtons button) {
			this.Revoke(false);
			if (button == MouseButtons.Right) {
				this.Viewer.RevokeCurrentTool(false);
				return null;
			}
			else {
				// Re-initialze the tool to allow the switch to proceed
				if (this.PredecessorTool != null && this.Owner.CurrentToolInfo != null && this.PredecessorTool.GetType() == this.Owner.CurrentToolInfo.BuildTool().GetType()) {
					this.PredecessorTool.Initialize(Owner, this.Viewer);
					return this.PredecessorTool.OnMouseDown(mouse, button);
				}
				else {
					return null;
				}
			}
		}
		[Description("Handle the mouse move event for the editor")]
		public override IDesktopTool OnMouseMove(Point mouse, MouseButtons button) {
			return this;
		}
		[Description("Handles the mouse up event for the editor.")]
		public override IDesktopTool OnMouseUp(Point mouse, MouseButtons button) {
			return this;
		}
		[Description("Handles the mouse wheel event for the editor.")]
		public override IDesktopTool OnMouseWheel(Point mouse, int delta) {
			return this;
		}
		#endregion

		#region BaseObjectCollection Event Handler
		[Description("Handle the BaseObjectCollection CollectionChanged event")]
		private void parent_CollectionChanged(object sender, CollectionChangeEventArgs e) {
			// End the edit, without saving, when this element is removed from its parent or the
			// whole collection is refreshed, since the element may no longer exist.
			if (e.Action == CollectionChangeAction.Remove && e.Element == this.element || (e.Action == CollectionChangeAction.Refresh && e.Element == null)) {
				Viewer.RevokeCurrentTool(true);
			}
		}
		#endregion

		#region Revoke
		[Description("Revokes the tool from the page viewer prematurely.")]
		public override void Revoke(bool cancel) {
			// Unhook events
			this.editorTextBox.KeyDown -= this.textBox_KeyDown;
			this.element.PropertyChanged -= this.element_PropertyChanged;
			this.parent.CollectionChanged -= this.parent_CollectionChanged;
			// The start event must be coupled to the end event
			this.Viewer.RaiseEndInteractiveEditEvent();
			// Hide the editorTextBox
			this.Viewer.Controls.Remove(this.editorTextBox);
			// This reads a private field of ContainerControl by name. If the field isn't found,
			// the step is skipped.
			FieldInfo f = typeof(ContainerControl).GetField("unvalidatedControl", BindingFlags.NonPublic | BindingFlags.Instance);
			if (f != null) {
				if ((f.GetValue(Viewer.TopLevelControl) as Control) == editorTextBox) {
					// The TextBox was the unvalidated control on the form.  Unhook the TextBox reference
					// so the later SetFocus (in PredecessorTool.OnMouseDown) doesn't throw
					// An InvalidOperationException.
					// We ignore any reflection errors (perhaps based on .NET internals changes between versions)
					// and let normal exception handling go ahead.
					f.SetValue(Viewer.TopLevelControl, null);
				}
			}
			if (!cancel) {
				this.element.Text = this.editorTextBox.Text;
			}
		}
		#endregion

		#region Event Handler
		[Description("Handle the TextBox KeyDown event and checks if editing needs to be finished.")]
		private void textBox_KeyDown(object sender, KeyEventArgs e) {
			// Editor is overriding the regular Return and Escape keys based on the multi-line setting
			if (e.KeyCode == Keys.Return && e.Modifiers == 0) {
				this.Viewer.RevokeCurrentTool(false);
			}
			if (e.KeyCode == Keys.Escape) {
				this.Viewer.RevokeCurrentTool(true);
			}
		}
		#endregion
		#endregion

		#region Public Properties
		[Description("The bounding Rectangle for the tool's interactive drawing region.")]
		public override Rectangle BoundingRectangle {
			get {
				return this.editorTextBox.Bounds;
			}
		}
		protected IDesktopTool PredecessorTool {
			get {
				return this.predecessorTool;
			}
		}
		[Description("The flag to indicate that the system should provide a button menu item to select this tool.")]
		public override bool ProvideToolSelection {
			get {
				return false;
			}
		}
		[Description("The virtual point flags for the tool.")]
		public override DesktopVirtualPointFlags VirtualPointFlags {
			get {
				return DesktopVirtualPointFlags.NoVirtualPoints;
			}
		}
		#endregion

		#region Private Fields
		[Description("The actual UI text box for editing")]
		private TextBox editorTextBox;
		/// <summary>
		/// This is the element whose text is being edited.
		/// </summary>
		[Description("The actual UI text box for editing")]
		private Element element;
		[Description("The text element's parent BaseObjectCollection")]
		private BaseObjectCollection parent;
		[Description("The preceding tool that was in use at the time this tool got activated.")]
		private IDesktopTool predecessorTool;
		#endregion
	}
	#endregion
}
