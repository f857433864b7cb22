namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using IxdaLio.CycadDOM.Actions;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Library;

	#endregion

	/// <summary>
	/// Handles the building of a page's context menu.
	/// </summary>
	public delegate void PageContextMenuEventHandler(object sender, PageContextMenuEventArgs e);

	/// <summary>
	/// The context menu being built on a page: the objects it acts on, where it opened and the menu.
	/// </summary>
	public class PageContextMenuEventArgs : EventArgs
	{
		private IList activeObjects;
		private ContextMenuContext context;
		private Point2D location;
		private ContextMenu menu;

		/// <summary>
		/// Creates the event data.
		/// </summary>
		public PageContextMenuEventArgs(IList activeObjects, ContextMenuContext context, Point2D location, ContextMenu menu)
		{
			this.activeObjects = activeObjects;
			this.context = context;
			this.location = location;
			this.menu = menu;
		}

		/// <summary>Gets the objects the menu acts on.</summary>
		public IList ActiveObjects { get { return this.activeObjects; } }
		/// <summary>Gets where the menu was opened.</summary>
		public ContextMenuContext Context { get { return this.context; } }
		/// <summary>Gets the world location the menu was opened at.</summary>
		public Point2D Location { get { return this.location; } }
		/// <summary>Gets the menu being built.</summary>
		public ContextMenu Menu { get { return this.menu; } }
	}

	public partial class Page
	{
		#region Events

		/// <summary>Raised when the page background is clicked.</summary>
		public event DiagramMouseEventHandler Click;
		/// <summary>Raised when the page background is double-clicked.</summary>
		public event DiagramMouseEventHandler DoubleClick;
		/// <summary>Raised when a mouse button goes down over the page.</summary>
		public event DiagramMouseEventHandler MouseDown;
		/// <summary>Raised when a mouse button goes up over the page.</summary>
		public event DiagramMouseEventHandler MouseUp;
		/// <summary>Raised when the mouse moves over the page.</summary>
		public event DiagramMouseEventHandler MouseMove;
		/// <summary>Raised when the mouse rests over the page.</summary>
		public event DiagramMouseEventHandler MouseHover;
		/// <summary>Raised when the mouse enters the page.</summary>
		public event DiagramMouseEventHandler MouseEnter;
		/// <summary>Raised when the mouse leaves the page.</summary>
		public event DiagramMouseEventHandler MouseLeave;
		/// <summary>Raised when the mouse wheel turns over the page.</summary>
		public event DiagramMouseEventHandler MouseWheel;
		/// <summary>Raised when a key goes down while the page has the focus.</summary>
		public event KeyEventHandler KeyDown;
		/// <summary>Raised when a key goes up while the page has the focus.</summary>
		public event KeyEventHandler KeyUp;
		/// <summary>Raised when a character key is pressed while the page has the focus.</summary>
		public event KeyPressEventHandler KeyPress;
		/// <summary>Raised when a drag enters the page.</summary>
		public event DiagramDragEventHandler DragEnter;
		/// <summary>Raised while a drag moves over the page.</summary>
		public event DiagramDragEventHandler DragOver;
		/// <summary>Raised when a drag leaves the page.</summary>
		public event DiagramDragEventHandler DragLeave;
		/// <summary>Raised when something is dropped on the page (before the page places library items).</summary>
		public event DiagramDragEventHandler DragDrop;
		/// <summary>Raised when the context menu of the page is built; handlers add their items.</summary>
		public event PageContextMenuEventHandler CompletingContextMenu;

		#endregion

		#region Raising

		/// <summary>
		/// Lets the handlers of <see cref="CompletingContextMenu"/> add their items to the
		/// context menu opened on the page (the host adds the page commands itself).
		/// </summary>
		public void CompleteContextMenu(IList activeObjects, ContextMenuContext context, Point2D location, ContextMenu menu)
		{
			if (menu == null)
				throw new ArgumentNullException("menu");
			if (this.CompletingContextMenu != null)
				this.CompletingContextMenu(this, new PageContextMenuEventArgs(activeObjects, context, location, menu));
		}

		/// <summary>Raises <see cref="Click"/>.</summary>
		public void RaiseClickEvent(DiagramMouseEventArgs e) { if (this.Click != null) this.Click(this, e); }
		/// <summary>Raises <see cref="DoubleClick"/>.</summary>
		public void RaiseDoubleClickEvent(DiagramMouseEventArgs e) { if (this.DoubleClick != null) this.DoubleClick(this, e); }
		/// <summary>Raises <see cref="MouseDown"/>.</summary>
		public void RaiseMouseDownEvent(DiagramMouseEventArgs e) { if (this.MouseDown != null) this.MouseDown(this, e); }
		/// <summary>Raises <see cref="MouseUp"/>.</summary>
		public void RaiseMouseUpEvent(DiagramMouseEventArgs e) { if (this.MouseUp != null) this.MouseUp(this, e); }
		/// <summary>Raises <see cref="MouseMove"/>.</summary>
		public void RaiseMouseMoveEvent(DiagramMouseEventArgs e) { if (this.MouseMove != null) this.MouseMove(this, e); }
		/// <summary>Raises <see cref="MouseHover"/>.</summary>
		public void RaiseMouseHoverEvent(DiagramMouseEventArgs e) { if (this.MouseHover != null) this.MouseHover(this, e); }
		/// <summary>Raises <see cref="MouseEnter"/>.</summary>
		public void RaiseMouseEnterEvent(DiagramMouseEventArgs e) { if (this.MouseEnter != null) this.MouseEnter(this, e); }
		/// <summary>Raises <see cref="MouseLeave"/>.</summary>
		public void RaiseMouseLeaveEvent(DiagramMouseEventArgs e) { if (this.MouseLeave != null) this.MouseLeave(this, e); }
		/// <summary>Raises <see cref="MouseWheel"/>.</summary>
		public void RaiseMouseWheelEvent(DiagramMouseEventArgs e) { if (this.MouseWheel != null) this.MouseWheel(this, e); }
		/// <summary>Raises <see cref="KeyDown"/>.</summary>
		public void RaiseKeyDownEvent(KeyEventArgs e) { if (this.KeyDown != null) this.KeyDown(this, e); }
		/// <summary>Raises <see cref="KeyUp"/>.</summary>
		public void RaiseKeyUpEvent(KeyEventArgs e) { if (this.KeyUp != null) this.KeyUp(this, e); }
		/// <summary>Raises <see cref="KeyPress"/>.</summary>
		public void RaiseKeyPressEvent(KeyPressEventArgs e) { if (this.KeyPress != null) this.KeyPress(this, e); }

		/// <summary>
		/// Raises <see cref="DragEnter"/>; library items and templates are accepted as copies.
		/// </summary>
		public void RaiseDragEnterEvent(DiagramDragEventArgs e)
		{
			this.AcceptLibraryData(e);
			if (this.DragEnter != null)
				this.DragEnter(this, e);
		}

		/// <summary>
		/// Raises <see cref="DragOver"/>; library items and templates are accepted as copies.
		/// </summary>
		public void RaiseDragOverEvent(DiagramDragEventArgs e)
		{
			this.AcceptLibraryData(e);
			if (this.DragOver != null)
				this.DragOver(this, e);
		}

		/// <summary>Raises <see cref="DragLeave"/>.</summary>
		public void RaiseDragLeaveEvent(DiagramDragEventArgs e)
		{
			if (this.DragLeave != null)
				this.DragLeave(this, e);
		}

		/// <summary>
		/// Raises <see cref="DragDrop"/>, then places a dropped library item (a
		/// <see cref="TemplateInstanceType"/>, an element type or a <see cref="Template"/>) on the
		/// page, centred on the drop point, as one undoable action.
		/// </summary>
		public void RaiseDragDropEvent(DiagramDragEventArgs e)
		{
			if (this.DragDrop != null)
				this.DragDrop(this, e);
			if (e.Effect == DragDropEffects.None && LibraryDatabase.GetDropData(e.Data) == null)
				return;
			if (this.DropLibraryData(e.Data, e.DiagramPoint))
				e.Effect = DragDropEffects.Copy;
		}

		private void AcceptLibraryData(DiagramDragEventArgs e)
		{
			if (LibraryDatabase.GetDropData(e.Data) != null && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
				e.Effect = DragDropEffects.Copy;
		}

		/// <summary>
		/// Places the library item held by the data on the page, centred on the page point.
		/// Returns whether something was placed.
		/// </summary>
		private bool DropLibraryData(IDataObject data, Point2D pagePoint)
		{
			object item = LibraryDatabase.GetDropData(data);
			if (item == null)
				return false;

			Guid instanceId = this.document == null ? Guid.Empty : this.document.DiagramHostInstanceId;
			ActionUtility.RaiseStartAtomicActionEvent(instanceId, "Drop Element", "Dropping a library element on the page");
			bool success = false;
			try
			{
				SimpleElementCollection placed = LibraryDatabase.CreateElements(item, this);
				if (placed.Count == 0)
					return false;
				Point2D target = this.PageToWorld(pagePoint);
				this.selectedElements.Clear();
				CenterElements(placed, target);
				foreach (Element element in placed)
				{
					if (element.Page != this)
						PageFunctionality.AddElementToPage(this, element);
					element.Selected = true;
				}
				// A process unit takes its own size as it is placed (keeping its top-left corner),
				// so the elements are centred again with the bounds they have now.
				CenterElements(placed, target);
				success = true;
				return true;
			}
			finally
			{
				ActionUtility.RaiseEndAtomicActionEvent(instanceId, !success);
			}
		}

		/// <summary>
		/// Moves the elements so that their common bounds are centred on the world point.
		/// </summary>
		private static void CenterElements(SimpleElementCollection elements, Point2D target)
		{
			Rectangle2D bounds = elements[0].Bounds;
			foreach (Element element in elements)
				bounds = Rectangle2D.Union(bounds, element.Bounds);
			Point2D center = bounds.Center;
			Size2D offset = new Size2D(target.X - center.X, target.Y - center.Y);
			foreach (Element element in elements)
				element.Location = new Point2D(element.Location.X + offset.Width, element.Location.Y + offset.Height);
		}

		#endregion
	}
}
