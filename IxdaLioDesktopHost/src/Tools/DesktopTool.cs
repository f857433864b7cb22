using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;

namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Desktop Tool class, the base of the interactive tools of the desktop host.
    /// </summary>
    [Description("Desktop Tool class, the base of the interactive tools of the desktop host.")]
    public abstract class DesktopTool : IDesktopTool
    {
        #region Fields ----------
        /// <summary>
        /// The index of the current cursor in the tool's cursor collection.
        /// </summary>
        [Description("The index of the current cursor in the tool's cursor collection.")]
        private int cursorIndex;

        /// <summary>
        /// The desktop host owner of the tool.
        /// </summary>
        [Description("The desktop host owner of the tool.")]
        private DesktopHost owner;

        /// <summary>
        /// The page viewer the tool works on.
        /// </summary>
        [Description("The page viewer the tool works on.")]
        private PageViewer viewer;
        #endregion Fields

        #region Constructors ----------
        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        protected DesktopTool()
        {
            this.cursorIndex = 0;
        }
        #endregion Constructors

        #region Methods ----------
        /// <summary>
        /// Determines if the current redo execution should be allowed or not.
        /// </summary>
        [Description("Determines if the current redo execution should be allowed or not.")]
        public virtual IDesktopTool AllowRedoExecution(out bool allowRedo)
        {
            // A redo in the middle of an interactive session would act under the tool's feet, so
            // it is refused while the tool stays current.
            allowRedo = false;
            return this;
        }

        /// <summary>
        /// Determines if the current undo execution should be allowed or not.
        /// </summary>
        [Description("Determines if the current undo execution should be allowed or not.")]
        public virtual IDesktopTool AllowUndoExecution(out bool allowUndo)
        {
            allowUndo = false;
            return this;
        }

        /// <summary>
        /// Gives a new element the document's default style: the values its kind does not set
        /// itself take the default style's (which the style modifiers change when nothing is
        /// selected).
        /// </summary>
        [Description("Gives a new element the document's default style.")]
        protected void ApplyDefaultStyle(Element element)
        {
            if (Owner.Document != null)
            {
                element.Style.SetExternalSource(Owner.Document.DefaultStyle, true);
                element.Style.Localize(false);
                element.Style.SetExternalSource(null, true);
            }
        }

        /// <summary>
        /// Handles command just fired in the command system.
        /// </summary>
        [Description("Handles command just fired in the command system.")]
        public virtual IDesktopTool CommandFired()
        {
            return this;
        }

        /// <summary>
        /// Handles command about to fire in the command system.
        /// </summary>
        [Description("Handles command about to fire in the command system.")]
        public virtual IDesktopTool CommandFiring()
        {
            return this;
        }

        /// <summary>
        /// Draws the interactive drawing onto a graphics.
        /// </summary>
        [Description("Draws the interactive drawing onto a graphics.")]
        public abstract void Draw(Graphics graphics);

        /// <summary>
        /// Gets the world location of a point in viewer control pixels.
        /// </summary>
        [Description("Gets the world location of a point in viewer control pixels.")]
        private Point2D ControlPixelToWorld(Point mouse)
        {
            return Viewer.ControlToWorld(new Point2D((PointF)mouse, Viewer.DpiX, Viewer.DpiY, Viewer.Page.PageUnitType));
        }

        /// <summary>
        /// Gets the world location for the end point of the element being created.  A virtual glue
        /// or merge point that can take the end gives its exact location.
        /// </summary>
        [Description("Gets the world location for the end point of the element being created.")]
        protected Point2D GetElementEndPoint(Point mouse)
        {
            Point2D location;
            if (GetVirtualPointLocation(Viewer.EndVirtualGluePoint, Viewer.EndVirtualMergePoint, out location))
            {
                return location;
            }
            return ControlPixelToWorld(mouse);
        }

        /// <summary>
        /// Gets the world location for a middle (control) point of the element being created.
        /// </summary>
        [Description("Gets the world location for a middle (control) point of the element being created.")]
        protected Point2D GetElementMiddlePoint(Point mouse)
        {
            return ControlPixelToWorld(mouse);
        }

        /// <summary>
        /// Gets the world location for the start point of the element being created.  A virtual
        /// glue or merge point that can take the start gives its exact location.
        /// </summary>
        [Description("Gets the world location for the start point of the element being created.")]
        protected Point2D GetElementStartPoint(Point mouse)
        {
            Point2D location;
            if (GetVirtualPointLocation(Viewer.StartVirtualGluePoint, Viewer.StartVirtualMergePoint, out location))
            {
                return location;
            }
            return ControlPixelToWorld(mouse);
        }

        /// <summary>
        /// Gets the page location of a point in viewer control pixels.
        /// </summary>
        [Description("Gets the page location of a point in viewer control pixels.")]
        protected Point2D GetPagePoint(Point mouse)
        {
            return Viewer.ControlToPage(new Point2D((PointF)mouse, Viewer.DpiX, Viewer.DpiY, Viewer.Page.PageUnitType));
        }

        /// <summary>
        /// Gets the world location of the committable virtual glue point, or else of the virtual
        /// merge point, when the current tool uses them.
        /// </summary>
        [Description("Gets the world location of the committable virtual glue point, or else of the virtual merge point.")]
        private bool GetVirtualPointLocation(PageViewer.VirtualGluePoint gluePoint, PlugPoint mergePoint, out Point2D location)
        {
            location = Point2D.Empty;
            DesktopHostToolInfo toolInfo = Owner.CurrentToolInfo;
            if ((toolInfo != null) && toolInfo.UsesVirtualGluePoints && (gluePoint != null) &&
                ((gluePoint.ConnectionPoint != null) || gluePoint.IsDynamic) && gluePoint.CanCommit())
            {
                location = Viewer.Page.PageToWorld(gluePoint.Location);
                return true;
            }
            if ((toolInfo != null) && toolInfo.UsesVirtualMergePoints && (mergePoint != null))
            {
                location = Viewer.Page.PageToWorld(CoordinateConverter.ContainerToPage(mergePoint.Owner, mergePoint.Location));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the world location of a point in viewer control pixels.
        /// </summary>
        [Description("Gets the world location of a point in viewer control pixels.")]
        protected Point2D GetWorldPoint(Point mouse)
        {
            return ControlPixelToWorld(mouse);
        }

        /// <summary>
        /// Initializes the tool with the desktop host owner and page viewer.
        /// </summary>
        [Description("Initializes the tool with the desktop host owner and page viewer.")]
        public virtual void Initialize(DesktopHost owner, PageViewer viewer)
        {
            this.owner = owner;
            this.viewer = viewer;
        }

        /// <summary>
        /// Handles the double-click event for the editor.
        /// </summary>
        [Description("Handles the double-click event for the editor.")]
        public abstract IDesktopTool OnDoubleClick(Point mouse, MouseButtons button);

        /// <summary>
        /// Handles the key down event for the editor.
        /// </summary>
        [Description("Handles the key down event for the editor.")]
        public abstract IDesktopTool OnKeyDown(KeyEventArgs keys);

        /// <summary>
        /// Handles the key press event for the editor.
        /// </summary>
        [Description("Handles the key press event for the editor.")]
        public abstract IDesktopTool OnKeyPress(KeyPressEventArgs keys);

        /// <summary>
        /// Handle the key up event for the editor
        /// </summary>
        [Description("Handle the key up event for the editor")]
        public abstract IDesktopTool OnKeyUp(KeyEventArgs keys);

        /// <summary>
        /// Handles the mouse down event for the editor.
        /// </summary>
        [Description("Handles the mouse down event for the editor.")]
        public abstract IDesktopTool OnMouseDown(Point mouse, MouseButtons button);

        /// <summary>
        /// Handles the mouse move event for the editor.
        /// </summary>
        [Description("Handles the mouse move event for the editor.")]
        public abstract IDesktopTool OnMouseMove(Point mouse, MouseButtons button);

        /// <summary>
        /// Handles the mouse up event for the editor.
        /// </summary>
        [Description("Handles the mouse up event for the editor.")]
        public abstract IDesktopTool OnMouseUp(Point mouse, MouseButtons button);

        /// <summary>
        /// Handles the mouse wheel event for the editor.
        /// </summary>
        [Description("Handles the mouse wheel event for the editor.")]
        public abstract IDesktopTool OnMouseWheel(Point mouse, int delta);

        /// <summary>
        /// Revokes the tool from the page viewer prematurely.
        /// </summary>
        [Description("Revokes the tool from the page viewer prematurely.")]
        public abstract void Revoke(bool cancel);
        #endregion Methods

        #region Properties ----------
        /// <summary>
        /// The bounding Rectangle for the tool's interactive drawing.
        /// </summary>
        [Description("The bounding Rectangle for the tool's interactive drawing.")]
        public virtual Rectangle BoundingRectangle
        {
            get { return Rectangle.Empty; }
        }

        /// <summary>
        /// The flag that tells whether the end point of the element follows the mouse: for a tool
        /// that creates elements, the point dragged with a button held is the end point.
        /// </summary>
        [Description("The flag that tells whether the end point of the element follows the mouse.")]
        public virtual bool ChangingEndPointOnMouseMove
        {
            get { return ElementCreationTool && (Control.MouseButtons != MouseButtons.None); }
        }

        /// <summary>
        /// The current cursor shape for the tool.
        /// </summary>
        [Description("The current cursor shape for the tool.")]
        public virtual Cursor CurrentCursor
        {
            get
            {
                Cursor[] toolCursors = Cursors;
                if ((toolCursors == null) || (cursorIndex < 0) || (cursorIndex >= toolCursors.Length))
                {
                    return null;
                }
                return toolCursors[cursorIndex];
            }
        }

        /// <summary>
        /// The index of the current cursor in the tool's cursor collection.
        /// </summary>
        [Description("The index of the current cursor in the tool's cursor collection.")]
        protected int CursorIndex
        {
            get { return cursorIndex; }
            set { cursorIndex = value; }
        }

        /// <summary>
        /// The collection of cursors for the desktop tool.
        /// </summary>
        [Description("The collection of cursors for the desktop tool.")]
        protected virtual Cursor[] Cursors
        {
            get { return null; }
        }

        /// <summary>
        /// The flag to indicate that this tool is used to create elements.
        /// </summary>
        [Description("The flag to indicate that this tool is used to create elements.")]
        public virtual bool ElementCreationTool
        {
            get { return false; }
        }

        /// <summary>
        /// The notification flags for the tool.
        /// </summary>
        [Description("The notification flags for the tool.")]
        public virtual DesktopNotificationFlags NotificationFlags
        {
            get { return DesktopNotificationFlags.NoNotification; }
        }

        /// <summary>
        /// The flag to indicate that elements should be notified of mouse events while this tool is active.
        /// </summary>
        [Description("The flag to indicate that elements should be notified of mouse events while this tool is active.")]
        public bool NotifyElementMouseEvents
        {
            get { return (NotificationFlags & DesktopNotificationFlags.NotifyElement) != 0; }
        }

        /// <summary>
        /// The flag to indicate that element points should be notified of mouse events while this tool is active.
        /// </summary>
        [Description("The flag to indicate that element points should be notified of mouse events while this tool is active.")]
        public bool NotifyElementPointMouseEvents
        {
            get { return (NotificationFlags & DesktopNotificationFlags.NotifyElementPoint) != 0; }
        }

        /// <summary>
        /// The flag to indicate that elements should be notified of mouse wheel events while this tool is active.
        /// </summary>
        [Description("The flag to indicate that elements should be notified of mouse wheel events while this tool is active.")]
        public bool NotifyMouseWheelEvents
        {
            get { return (NotificationFlags & DesktopNotificationFlags.NotifyMouseWheel) != 0; }
        }

        /// <summary>
        /// The flag to indicate that pages should be notified of mouse events while this tool is active.
        /// </summary>
        [Description("The flag to indicate that pages should be notified of mouse events while this tool is active.")]
        public bool NotifyPageMouseEvents
        {
            get { return (NotificationFlags & DesktopNotificationFlags.NotifyPage) != 0; }
        }

        /// <summary>
        /// The desktop host owner of the tool.
        /// </summary>
        [Description("The desktop host owner of the tool.")]
        protected DesktopHost Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// The flag to indicate that the system should provide a button menu item to select this tool.
        /// </summary>
        [Description("The flag to indicate that the system should provide a button menu item to select this tool.")]
        public virtual bool ProvideToolSelection
        {
            get { return true; }
        }

        /// <summary>
        /// The flag to indicate that this tool uses the mouse wheel interactively.
        /// </summary>
        [Description("The flag to indicate that this tool uses the mouse wheel interactively.")]
        public virtual bool UsesMouseWheelInteractively
        {
            get { return false; }
        }

        /// <summary>
        /// The flag that specifies whether the tool makes use of virtual glue elements.
        /// </summary>
        [Description("The flag that specifies whether the tool makes use of virtual glue elements.")]
        public bool UsesVirtualGlueElements
        {
            get { return (VirtualPointFlags & DesktopVirtualPointFlags.UsesVirtualGlueElements) != 0; }
        }

        /// <summary>
        /// The flag that specifies whether the tool makes use of virtual glue points.
        /// </summary>
        [Description("The flag that specifies whether the tool makes use of virtual glue points.")]
        public bool UsesVirtualGluePoints
        {
            get { return (VirtualPointFlags & DesktopVirtualPointFlags.UsesVirtualGluePoints) != 0; }
        }

        /// <summary>
        /// The flag that specifies whether the tool makes use of virtual merge points.
        /// </summary>
        [Description("The flag that specifies whether the tool makes use of virtual merge points.")]
        public bool UsesVirtualMergePoints
        {
            get { return (VirtualPointFlags & DesktopVirtualPointFlags.UsesVirtualMergePoints) != 0; }
        }

        /// <summary>
        /// The flag that specifies whether the tool makes use of virtual mouse position.
        /// </summary>
        [Description("The flag that specifies whether the tool makes use of virtual mouse position.")]
        public bool UsesVirtualMousePosition
        {
            get { return (VirtualPointFlags & DesktopVirtualPointFlags.UsesVirtualMousePosition) != 0; }
        }

        /// <summary>
        /// The page viewer the tool works on.
        /// </summary>
        [Description("The page viewer the tool works on.")]
        protected PageViewer Viewer
        {
            get { return viewer; }
        }

        /// <summary>
        /// The virtual point flags for the tool.
        /// </summary>
        [Description("The virtual point flags for the tool.")]
        public virtual DesktopVirtualPointFlags VirtualPointFlags
        {
            get { return DesktopVirtualPointFlags.NoVirtualPoints; }
        }
        #endregion Properties
    }
}
