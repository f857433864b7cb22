/*
 * Hosts a diagram Document in a WinForms user control. It builds a page viewer, a vertical scroll
 * bar, and a bottom strip that holds a page navigator, a splitter, a zoom combo box and a
 * horizontal scroll bar, and RecalcLayout places all of them by hand. Setting Document hooks
 * handlers on the document, its pages collection, the active page, that page's view and its
 * selection. Page, zoom, scroll and selection changes then flow back into the navigator, zoom box,
 * scroll bars and style modifiers, while scroll bar and zoom box edits flow the other way into the
 * page view. Named tools and style modifiers are registered when the control is constructed, and
 * each modifier edit is written into the selected elements' styles or the document default style
 * inside an atomic action. Element and page context menus are rebuilt on every request and gated
 * by FeatureEnabled, and their handlers act on the elements captured when the menu was shown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Globalization;
using System.Security.Permissions;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost.Modifiers;
using IxdaLio.DesktopHost.Tools;
using IxdaLio.ToolBox.PageControl;
using IxdaLio.ToolboxCore;
using IxdaLio.Utility;
using DorneNor.ImageProvider;

namespace IxdaLio.DesktopHost
{
    /// <summary>
    /// A DesktopHost instance that provides diagram functionality.
    /// Please open the <see href="..\Diagram Features.htm">Diagram features affected by configuration tokens</see> help topic
    /// for a list of diagram features affected by configuration tokens 
    /// to effect customization of the application as needed.
    /// </summary>
    public class DesktopHost : UserControl, IDiagramHost
    {
        #region Constructors (2) 

        /// <summary>
        /// DesktopHost constructor. 
        /// </summary>
        private DesktopHost()
        {
            // The parameterless constructor sets the same field defaults as the public one. It
            // does not set the control style or create child controls, tools or modifiers, so the
            // panels, scroll bars and PageViewer stay null.
            showHorzScrollBar = true;
            showVertScrollBar = true;
            pageNavigatorWidth = 100;
            // Scales a 100 pixel width at 96 dpi to the primary output device. At 144 dpi this
            // gives (int)(100 * 144 / 96) = 150 pixels, and at 96 dpi it stays 100.
            zoomTrackerWidth = (int)(100d * UnitPixel.PrimaryOutputDeviceDpiX / 96d); //100 pixels @ 96 dpi assumed
            // The value -1 marks the scroll bar metrics as not yet read. The public constructor
            // replaces both through UpdateSystemDependentData.
            vertScrollBarWidth = -1;
            horzScrollBarHeight = -1;
            showRulers = true;
            showGrid = true;
            showGuides = true;
            // This default attribute set matches the DefaultValue attribute on
            // ShowElementAttributes, so a designer treats it as unchanged and does not serialize
            // it.
            showElementAttributes = ShowElementAttributes.Fill | ShowElementAttributes.TextFont | ShowElementAttributes.TextFore | ShowElementAttributes.TextBack | ShowElementAttributes.TextAlignment | ShowElementAttributes.Stroke | ShowElementAttributes.StrokeColor;

            rectViewerPanel = Rectangle.Empty;
            rectHorzPanel = Rectangle.Empty;
            rectVertPanel = Rectangle.Empty;
            rectPageNavigator = Rectangle.Empty;
            rectHorzScrollBar = Rectangle.Empty;
            rectZoomTracker = Rectangle.Empty;
            rectSplitter = Rectangle.Empty;
            rectScrollBox = Rectangle.Empty;
            // Layout starts out stale. The first read of any *Rectangle property, the first
            // background paint or OnLoad runs RecalcLayout.
            recalcLayoutDelayed = true;
            tools = new DesktopHostToolDictionary();
            modifiers = new DesktopHostModifierDictionary();
            defaultCardinalCurveTension = 0.5f;
            // An empty string means no page view property change is being tracked.
            // OnActivePageViewPropertyChanging fills it and OnActivePageViewPropertyChanged clears
            // it.
            updateScrollBarsTrigger = string.Empty;
            // Stays Guid.Empty until SetInstanceId is called. Every atomic action event this class
            // raises is tagged with this id.
            instanceId = Guid.Empty;
            contextMenuMousePosition = Point2D.Empty;
        }

        /// <summary>
        /// DesktopHost constructor. 
        /// </summary>
        public DesktopHost(bool canRecordActions)
        {
            showHorzScrollBar = true;
            showVertScrollBar = true;
            pageNavigatorWidth = 100;
            zoomTrackerWidth = (int)(100d * UnitPixel.PrimaryOutputDeviceDpiX / 96d); //100 pixels @ 96 dpi assumed
            vertScrollBarWidth = -1;
            horzScrollBarHeight = -1;
            showRulers = true;
            showGrid = true;
            showGuides = true;
            showElementAttributes = ShowElementAttributes.Fill | ShowElementAttributes.TextFont | ShowElementAttributes.TextFore | ShowElementAttributes.TextBack | ShowElementAttributes.TextAlignment | ShowElementAttributes.Stroke | ShowElementAttributes.StrokeColor;

            rectViewerPanel = Rectangle.Empty;
            rectHorzPanel = Rectangle.Empty;
            rectVertPanel = Rectangle.Empty;
            rectPageNavigator = Rectangle.Empty;
            rectHorzScrollBar = Rectangle.Empty;
            rectZoomTracker = Rectangle.Empty;
            rectSplitter = Rectangle.Empty;
            rectScrollBox = Rectangle.Empty;
            recalcLayoutDelayed = true;
            tools = new DesktopHostToolDictionary();
            modifiers = new DesktopHostModifierDictionary();
            defaultCardinalCurveTension = 0.5f;
            updateScrollBarsTrigger = string.Empty;
            instanceId = Guid.Empty;
            contextMenuMousePosition = Point2D.Empty;

            // Exposed only through the explicit IDiagramHost.CanRecordActions property and never
            // changed after construction.
            this.canRecordActions = canRecordActions;

            // Order matters. Child controls are created before InitializeTools and before any
            // setter that can recalculate layout, because RecalcLayout and the forwarded events
            // and properties dereference mainPanel and PageViewer.
            SetupControlStyle();
            CreateContainedControls();
            // Replaces the -1 scroll bar metrics with system values. The control is not yet
            // Created, so this only stores them and raises PropertyChanged without laying anything
            // out.
            UpdateSystemDependentData();
            // Registers the tools and modifiers and selects the Selection tool. No document is set
            // yet, so the modifiers are not initialized from a style here.
            InitializeTools();
        }

        #endregion Constructors 

        #region Delegates and Events 

        #region Delegates 

        /// <summary>
        /// The containing editor supplies this callback to report whether a named editor component
        /// is present. Both context menus add a Properties item only when it returns true for
        /// "PropertyBrowser".
        /// </summary>
        public delegate bool EditorComponentPresentDelegate(string componentName);

        /// <summary>
        /// Delegate for ensuring an editor component is visible.
        /// </summary>
        public delegate void EnsureEditorComponentVisibleDelegate(string componentName);

        /// <summary>
        /// Pushes the given objects into the editor components as their selection. The element
        /// Properties handler passes the captured elements and the page handler passes the active
        /// page.
        /// </summary>
        public delegate void ForceEditorSelectionsDelegate(object[] selections);

        #endregion Delegates 

        #region Events 

        // **ZERO*****************************************
        // **ONE******************************************

        /// <summary>
        /// Click event raised when page viewer area is clicked.
        /// </summary>
        [Description("Click event raised when page viewer area is clicked.")]
        public event System.EventHandler Click
        {
            // Handlers are attached to the inner PageViewer, not to this control, so the viewer is
            // the sender they receive. Clicks on the scroll bars or the bottom strip do not raise
            // this event, which hides Control.Click.
            add { PageViewer.Click += value; }
            remove { PageViewer.Click -= value; }
        }

        // **TWO******************************************

        /// <summary>
        /// DoubleClick event raised when page viewer area is double-clicked.
        /// </summary>
        [Description("DoubleClick event raised when page viewer area is double-clicked.")]
        public event System.EventHandler DoubleClick
        {
            // Forwarded to the PageViewer like Click. PageViewer must already exist, so
            // subscribing while it is null throws NullReferenceException.
            add { PageViewer.DoubleClick += value; }
            remove { PageViewer.DoubleClick -= value; }
        }

        // **THREE****************************************

        /// <summary>
        /// DragDrop event raised when drag-and-drop operation is completed over the page viewer area.
        /// </summary>
        [Description("DragDrop event raised when drag-and-drop operation is completed over the page viewer area.")]
        public event System.Windows.Forms.DragEventHandler DragDrop
        {
            // Drop events come from the PageViewer, which accepts drops only while AllowDrop is
            // true. This host forwards AllowDrop to the same viewer.
            add { PageViewer.DragDrop += value; }
            remove { PageViewer.DragDrop -= value; }
        }

        // **FOUR*****************************************

        /// <summary>
        /// DragEnter event raised when an object is dragged into the page viewer area.
        /// </summary>
        [Description("DragEnter event raised when an object is dragged into the page viewer area.")]
        public event System.Windows.Forms.DragEventHandler DragEnter
        {
            add { PageViewer.DragEnter += value; }
            remove { PageViewer.DragEnter -= value; }
        }

        // **FIVE*****************************************

        /// <summary>
        /// DragLeave event raised when an object is dragged out of the page viewer area.
        /// </summary>
        [Description("DragLeave event raised when an object is dragged out of the page viewer area.")]
        public event System.EventHandler DragLeave
        {
            add { PageViewer.DragLeave += value; }
            remove { PageViewer.DragLeave -= value; }
        }

        // **SIX******************************************

        /// <summary>
        /// DragOver event raised when an object is dragged over the page viewer area.
        /// </summary>
        [Description("DragOver event raised when an object is dragged over the page viewer area.")]
        public event System.Windows.Forms.DragEventHandler DragOver
        {
            // DragEnter, DragOver and DragLeave all attach to the PageViewer. A drag that moves
            // from the page area onto a scroll bar or the navigator therefore raises DragLeave
            // here.
            add { PageViewer.DragOver += value; }
            remove { PageViewer.DragOver -= value; }
        }

        // **SEVEN****************************************

        /// <summary>
        /// Enter event raised when the input focus enters the page viewer area.
        /// </summary>
        [Description("Enter event raised when the input focus enters the page viewer area.")]
        public event System.EventHandler Enter
        {
            // Focus events follow the PageViewer alone. Moving focus from the viewer into the zoom
            // combo box raises Leave here, while OnZoomTrackerEnter separately starts an
            // interactive edit.
            add { PageViewer.Enter += value; }
            remove { PageViewer.Enter -= value; }
        }

        // **EIGHT****************************************

        /// <summary>
        /// GiveFeedback event raised when a drag-and-drop operation is started in the page viewer area. 
        /// This event allows the source of a drag event to modify the appearance of the mouse pointer 
        /// in order to give the user visual feedback during a drag-and-drop operation.
        /// </summary>
        [Description("GiveFeedback event raised when a drag-and-drop operation is started in the page viewer area. This event allows the source of a drag event to modify the appearance of the mouse pointer in order to give the user visual feedback during a drag-and-drop operation.")]
        public event System.Windows.Forms.GiveFeedbackEventHandler GiveFeedback
        {
            add { PageViewer.GiveFeedback += value; }
            remove { PageViewer.GiveFeedback -= value; }
        }

        // **NINE*****************************************

        /// <summary>
        /// KeyDown event raised when a key is pressed while the page viewer area has focus.
        /// </summary>
        [Description("KeyDown event raised when a key is pressed while the page viewer area has focus.")]
        public event System.Windows.Forms.KeyEventHandler KeyDown
        {
            // Key events reach subscribers only while the PageViewer has focus. Keys typed in the
            // zoom combo box go to OnZoomTrackerKeyDown instead.
            add { PageViewer.KeyDown += value; }
            remove { PageViewer.KeyDown -= value; }
        }

        // **TEN******************************************

        /// <summary>
        /// KeyPress event raised when a key is pressed while the page viewer area has focus. 
        /// The KeyPress event is not raised by non-character keys; however, 
        /// the non-character keys do raise the KeyDown and KeyUp events.
        /// </summary>
        [Description("KeyPress event raised when a key is pressed while the page viewer area has focus. The KeyPress event is not raised by non-character keys; however, the non-character keys do raise the KeyDown and KeyUp events.")]
        public event System.Windows.Forms.KeyPressEventHandler KeyPress
        {
            add { PageViewer.KeyPress += value; }
            remove { PageViewer.KeyPress -= value; }
        }

        // **ELEVEN***************************************

        /// <summary>
        /// KeyUp event raised when a key is released while the page viewer area has focus.
        /// </summary>
        [Description("KeyUp event raised when a key is released while the page viewer area has focus.")]
        public event System.Windows.Forms.KeyEventHandler KeyUp
        {
            add { PageViewer.KeyUp += value; }
            remove { PageViewer.KeyUp -= value; }
        }

        // **TWELVE***************************************

        /// <summary>
        /// Leave event raised when the input focus leaves the page viewer area.
        /// </summary>
        [Description("Leave event raised when the input focus leaves the page viewer area.")]
        public event System.EventHandler Leave
        {
            add { PageViewer.Leave += value; }
            remove { PageViewer.Leave -= value; }
        }

        // **THIRTEEN*************************************

        /// <summary>
        /// MouseDown event raised when the mouse pointer is over the page viewer area and a mouse button is pressed.
        /// </summary>
        [Description("MouseDown event raised when the mouse pointer is over the page viewer area and a mouse button is pressed.")]
        public event System.Windows.Forms.MouseEventHandler MouseDown
        {
            // The PageViewer raises the mouse events, so their coordinates are in the viewer's
            // client space, not this control's.
            add { PageViewer.MouseDown += value; }
            remove { PageViewer.MouseDown -= value; }
        }

        // **FOURTEEN*************************************

        /// <summary>
        /// MouseEnter event raised when the mouse pointer enters the page viewer area.
        /// </summary>
        [Description("MouseEnter event raised when the mouse pointer enters the page viewer area.")]
        public event System.EventHandler MouseEnter
        {
            add { PageViewer.MouseEnter += value; }
            remove { PageViewer.MouseEnter -= value; }
        }

        // **FIFTEEN**************************************

        /// <summary>
        /// MouseHover event raised when the mouse pointer hovers over the page viewer area.
        /// </summary>
        [Description("MouseHover event raised when the mouse pointer hovers over the page viewer area.")]
        public event System.EventHandler MouseHover
        {
            add { PageViewer.MouseHover += value; }
            remove { PageViewer.MouseHover -= value; }
        }

        // **SIXTEEN**************************************

        /// <summary>
        /// MouseLeave event raised when the mouse pointer leaves the page viewer area.
        /// </summary>
        [Description("MouseLeave event raised when the mouse pointer leaves the page viewer area.")]
        public event System.EventHandler MouseLeave
        {
            add { PageViewer.MouseLeave += value; }
            remove { PageViewer.MouseLeave -= value; }
        }

        // **SEVENTEEN************************************

        /// <summary>
        /// MouseMove event raised when the mouse pointer is moved over the page viewer area.
        /// </summary>
        [Description("MouseMove event raised when the mouse pointer is moved over the page viewer area.")]
        public event System.Windows.Forms.MouseEventHandler MouseMove
        {
            add { PageViewer.MouseMove += value; }
            remove { PageViewer.MouseMove -= value; }
        }

        // **EIGHTEEN*************************************

        /// <summary>
        /// MouseUp event raised when the mouse pointer is over the page viewer area and a mouse button is released.
        /// </summary>
        [Description("MouseUp event raised when the mouse pointer is over the page viewer area and a mouse button is released.")]
        public event System.Windows.Forms.MouseEventHandler MouseUp
        {
            add { PageViewer.MouseUp += value; }
            remove { PageViewer.MouseUp -= value; }
        }

        // **NINETEEN*************************************

        /// <summary>
        /// Paint event raised when page viewer area is redrawn.
        /// </summary>
        [Description("Paint event raised when page viewer area is redrawn.")]
        public event System.Windows.Forms.PaintEventHandler Paint
        {
            // Paint subscribers draw on the PageViewer surface. This host's own OnPaint override
            // only sets rendering hints on its own Graphics.
            add { PageViewer.Paint += value; }
            remove { PageViewer.Paint -= value; }
        }

        // **TWENTY***************************************

        /// <summary>
        /// The PropertyChanged event, raised after any object property value has been changed.
        /// </summary>
        [Category("Property Changed")]
        [Description("The PropertyChanged event, raised after any object property value has been changed.")]
        public event PropertyChangedEventHandler PropertyChanged;

        // **TWENTY-ONE***********************************

        /// <summary>
        /// QueryContinueDrag event raised when there is a change in the keyboard or 
        /// mouse button state during a drag-and-drop operation. 
        /// This event allows the drag source to determine whether the drag-and-drop operation should be cancelled.
        /// </summary>
        [Description("QueryContinueDrag event raised when there is a change in the keyboard or mouse button state during a drag-and-drop operation. This event allows the drag source to determine whether the drag-and-drop operation should be cancelled.")]
        public event System.Windows.Forms.QueryContinueDragEventHandler QueryContinueDrag
        {
            add { PageViewer.QueryContinueDrag += value; }
            remove { PageViewer.QueryContinueDrag -= value; }
        }

        #endregion Events 

        #endregion Delegates and Events 

        #region Fields 

        /// <summary>
        /// Optional feature gate. While it is null, FeatureEnabled reports every feature as
        /// enabled.
        /// </summary>
        private IApplicationFunctionality applicationFunctionality;
        private bool canRecordActions;
        /// <summary>
        /// Set by ShowElementContextMenu and read by the element menu handlers. The align and
        /// resize handlers remove the last item from this collection before acting.
        /// </summary>
        private SimpleElementCollection contextMenuElements;
        /// <summary>
        /// The element that was under the mouse when the element context menu was opened.
        /// </summary>
        private Element contextMenuMouseOverElement;
        /// <summary>
        /// World-space point of the last context menu request, converted with ControlToWorld. The
        /// page menu's Paste handler uses it as the paste location.
        /// </summary>
        private Point2D contextMenuMousePosition;
        /// <summary>
        /// The style whose ValueChanged event is currently hooked so the modifiers refresh when it
        /// changes. HookCurrentStyle and UnhookCurrentStyle manage it.
        /// </summary>
        private Style currentHookedStyle;
        private InteractiveOperation currentInteractiveOperation;
        /// <summary>
        /// The selected tool info, chosen by name through CurrentTool. It is separate from
        /// PageViewer.CurrentTool, the running tool instance that GetCursor and the command
        /// handlers check first.
        /// </summary>
        private DesktopHostToolInfo currentTool;
        private float defaultCardinalCurveTension;
        private string defaultTool;
        /// <summary>
        /// The document currently shown. Only the Document setter assigns it, and Dispose clears
        /// it.
        /// </summary>
        private Document document;
        /// <summary>
        /// Public delegate fields filled in by the containing editor. Each one is checked for null
        /// before it is invoked.
        /// </summary>
        public EditorComponentPresentDelegate EditorComponentPresent;
        private EllipseBoundingMethods ellipseBounding;
        public EnsureEditorComponentVisibleDelegate EnsureEditorComponentVisible;
        public ForceEditorSelectionsDelegate ForceEditorSelections;
        private Panel horzPanel;
        private HScrollBar horzScrollBar;
        /// <summary>
        /// Height of the bottom strip and of every control in it. RecalcLayout also takes this
        /// amount off the viewer and vertical panel heights.
        /// </summary>
        private int horzScrollBarHeight;
        private Guid instanceId;
        private LibraryDatabase libraryDatabase;
        private Panel mainPanel;
        [NonSerialized]
        private DesktopHostModifierDictionary modifiers;
        private PageControl pageNavigator;
        private int pageNavigatorWidth;
        private PageViewer pageViewer;
        /// <summary>
        /// True while the cached layout rectangles are stale. Only RecalcLayout clears it, and
        /// DelayRecalcLayout sets it.
        /// </summary>
        private bool recalcLayoutDelayed;
        private RectangleBoundingMethods rectangleBounding;
        /// <summary>
        /// Cached rectangles computed by RecalcLayout. The viewer, vertical and horizontal panels
        /// and the scroll box use mainPanel client coordinates; the navigator, splitter, zoom box
        /// and horizontal scroll bar use horzPanel coordinates.
        /// </summary>
        private Rectangle rectHorzPanel;
        private Rectangle rectHorzScrollBar;
        private Rectangle rectPageNavigator;
        /// <summary>
        /// The bottom-right corner left over when both the vertical column and the bottom strip are
        /// shown. It is exposed through ScrollBoxRectangle.
        /// </summary>
        private Rectangle rectScrollBox;
        private Rectangle rectSplitter;
        private Rectangle rectVertPanel;
        private Rectangle rectViewerPanel;
        private Rectangle rectZoomTracker;
        private ShowElementAttributes showElementAttributes;
        private bool showGrid;
        private bool showGuides;
        private bool showHorzScrollBar;
        private bool showPageNavigator;
        private bool showRulers;
        private bool showVertScrollBar;
        private bool showZoomTracker;
        private Splitter splitter;
        [NonSerialized]
        private DesktopHostToolDictionary tools;
        /// <summary>
        /// Set when UpdateScrollBars is called during a bulk update. OnActivePagePropertyChanged
        /// runs the deferred update once BulkUpdate turns false.
        /// </summary>
        private bool updateScrollBarsAfterBulkUpdate;
        /// <summary>
        /// Name of the outermost page view property currently changing. When that property's
        /// PropertyChanged arrives, the scroll bars are updated once and this resets to empty.
        /// </summary>
        private string updateScrollBarsTrigger;
        private Panel vertPanel;
        private VScrollBar vertScrollBar;
        /// <summary>
        /// Width of the vertical scroll bar column, also taken off the viewer and bottom strip
        /// widths. It is -1 until the system metrics are read.
        /// </summary>
        private int vertScrollBarWidth;
        private Panel viewerPanel;
        private ComboBox zoomTracker;
        /// <summary>
        /// Width of the zoom box in pixels, scaled for DPI at construction.
        /// </summary>
        private int zoomTrackerWidth;

        #endregion Fields 

        #region Properties 

        // **ZERO*****************************************

        // **ONE******************************************

        [Description("Zee singleton image dictionary")]
        private ImageProvider _imageProvider = ImageProvider.GetInstance;

        /// <summary>
        /// Reads the active page from the document rather than from the viewer. OnActivePageChanged
        /// relies on that difference, because it compares this value with the page the PageViewer
        /// still holds.
        /// </summary>
        protected CycadDOM.Page ActivePage
        {
            get
            {
                if (document != null)
                {
                    return document.ActivePage;
                }
                return null;
            }
        }

        // **TWO******************************************

        public override bool AllowDrop
        {
            // Drop acceptance lives on the PageViewer. This override bypasses the base property in
            // both directions.
            get { return this.PageViewer.AllowDrop; }
            set { this.PageViewer.AllowDrop = value; }
        }

        // **THREE****************************************

        /// <summary>
        /// The application functionality for the system.
        /// </summary>
        [Description("The application functionality for the system.")]
        [Browsable(false)]
        public IApplicationFunctionality ApplicationFunctionality
        {
            get { return this.applicationFunctionality; }
        }

        // **FOUR*****************************************

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }

            set
            {
                // Pushes the color onto the main, vertical, bottom-strip and viewer panels, so the
                // scroll box corner and any gaps between controls match the host.
                base.BackColor = value;
                mainPanel.BackColor = value;
                vertPanel.BackColor = value;
                horzPanel.BackColor = value;
                viewerPanel.BackColor = value;
            }
        }

        // **FIVE*****************************************

        /// <summary>
        /// The border style for the control.
        /// </summary>
		[Category("Appearance")]
        [Description("The border style for the control.")]
        [DefaultValue(System.Windows.Forms.BorderStyle.None)]
        [Browsable(true)]
        public BorderStyle BorderStyle
        {
            get
            {
                return mainPanel.BorderStyle;
            }

            set
            {
                if (mainPanel.BorderStyle != value)
                {
                    // The border belongs to mainPanel, which fills the host. Changing it changes
                    // mainPanel's client rectangle, which is the area RecalcLayout divides.
                    mainPanel.BorderStyle = value;
                    // Layout is recomputed here only once the window handle exists. Before that,
                    // OnLoad performs the first real layout.
                    if (Created)
                    {
                        RecalcLayout();
                    }
                    RaisePropertyChangedEvent("BorderStyle");
                }
            }
        }

        // **SIX******************************************

        public override System.Windows.Forms.ContextMenu ContextMenu
        {
            get
            {
                // The menu is stored on the PageViewer. ShowPageContextMenu clones its items to
                // the top of every page context menu.
                return this.PageViewer.ContextMenu;
            }

            set
            {
                this.PageViewer.ContextMenu = value;
            }
        }

        // **SEVEN****************************************

        bool IDiagramHost.CanRecordActions
        {
            get { return canRecordActions; }
        }

        // **EIGHT****************************************

        public InteractiveOperation CurrentInteractiveOperation
        {
            get { return currentInteractiveOperation; }
            set { currentInteractiveOperation = value; }
        }

        // **NINE*****************************************

        string IDiagramHost.PrimaryRenderDeviceName
        {
            // A constant device name reported to the diagram model for on-screen rendering.
            get { return "Screen"; }
        }

        // **TEN******************************************

        [Browsable(false)]
        public string CurrentTool
        {
            get
            {
                if (currentTool == null)
                {
                    return null;
                }

                return currentTool.Name;
            }

            set
            {
                // Compares by name, so assigning the current name again does nothing. Otherwise
                // null clears the selection, any other name is looked up in tools, and
                // PropertyChanged is raised.
                if (value != CurrentTool)
                {
                    if (value == null)
                    {
                        currentTool = null;
                    }
                    else
                    {
                        // Changes only the selected tool info. The PageViewer's running tool is
                        // untouched.
                        currentTool = tools[value];
                    }
                    RaisePropertyChangedEvent("CurrentTool");
                }
            }
        }

        // **ELEVEN***************************************

        [Browsable(false)]
        public DesktopHostToolInfo CurrentToolInfo
        {
            get
            {
                return currentTool;
            }
        }

        // **TWELVE***************************************

        [Browsable(false)]
        public float DefaultCardinalCurveTension
        {
            get { return defaultCardinalCurveTension; }

            set
            {
                // Raised only on an actual change, using exact float comparison. The field default
                // is 0.5.
                if (value != defaultCardinalCurveTension)
                {
                    defaultCardinalCurveTension = value;
                    RaisePropertyChangedEvent("DefaultCardinalCurveTension");
                }
            }
        }

        // **THIRTEEN*************************************

        [Browsable(false)]
        public string DefaultTool
        {
            // Name of the fallback tool. InitializeTools sets it to "Selection".
            get { return defaultTool; }
            set { defaultTool = value; }
        }

        // **FOURTEEN*************************************

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Document Document
        {
            get
            {
                return document;
            }

            set
            {
                // Reference comparison, so assigning the same Document again does nothing.
                if (document != value)
                {
                    Document oldDocument = document;
                    // Clears the old document's Application only if it still points at this host.
                    // A document already attached to another host keeps that host.
                    if ((oldDocument != null) && (oldDocument.Application == this))
                    {
                        oldDocument.Application = null;
                    }

                    // Revokes the PageViewer's running tool before the swap, so no in-progress
                    // tool outlives the document it was working on.
                    this.PageViewer.RevokeCurrentTool(true);

                    document = value;
                    if (document != null)
                    {
                        document.Application = this;
                    }
                    // OnDocumentChanged first rewires the document handlers and rebuilds the
                    // navigator, and it may set ActivePageIndex to 0. OnActivePageChanged then
                    // attaches the viewer and handlers to the resulting active page.
                    OnDocumentChanged(oldDocument);
                    OnActivePageChanged();
                    RaisePropertyChangedEvent("Document");
                }
            }
        }

        // **FIFTEEN**************************************

        protected internal float DpiX
        {
            // DPI of the primary output device. Scrolling and the context menus use it to convert
            // between pixels and page units.
            get { return UnitPixel.PrimaryOutputDeviceDpiX; }
        }

        // **SIXTEEN**************************************

        protected internal float DpiY
        {
            get { return UnitPixel.PrimaryOutputDeviceDpiY; }
        }

        // **SEVENTEEN************************************

        [Browsable(false)]
        public EllipseBoundingMethods EllipseBounding
        {
            get
            {
                return ellipseBounding;
            }

            set
            {
                if (value != ellipseBounding)
                {
                    ellipseBounding = value;
                    RaisePropertyChangedEvent("EllipseBounding");
                }
            }
        }

        // **EIGHTEEN*************************************

        protected Panel HorizontalPanel
        {
            get
            {
                return horzPanel;
            }
        }

        // **NINETEEN*************************************

        protected Rectangle HorizontalPanelRectangle
        {
            get
            {
                // Recomputes a stale layout before returning the cached rectangle. Every
                // *Rectangle property follows the same lazy pattern.
                if (RecalcLayoutDelayed)
                {
                    RecalcLayout();
                }
                return rectHorzPanel;
            }
        }

        // **TWENTY***************************************

        protected internal HScrollBar HorizontalScrollBar
        {
            get
            {
                return horzScrollBar;
            }
        }

        // **TWENTY-ONE***********************************
        protected int HorizontalScrollBarHeight
        {
            get
            {
                return horzScrollBarHeight;
            }

            set
            {
                if (horzScrollBarHeight != value)
                {
                    horzScrollBarHeight = value;
                    // Recalculates only when some bottom-strip control is shown, because otherwise
                    // RecalcLayout never uses this height.
                    if (showHorzScrollBar || showPageNavigator || showZoomTracker)
                    {
                        if (Created)
                        {
                            RecalcLayout();
                        }
                    }
                    RaisePropertyChangedEvent("HorizontalScrollBarHeight");
                }
            }
        }

        // **TWENTY-TWO***********************************

        protected Rectangle HorizontalScrollBarRectangle
        {
            get
            {
                if (RecalcLayoutDelayed)
                {
                    RecalcLayout();
                }
                return rectHorzScrollBar;
            }
        }

        // **TWENTY-THREE*********************************

        /// <summary>
        /// The instance ID for the diagram host.
        /// </summary>
        [Description("The instance ID for the diagram host.")]
        [Browsable(false)]
        public Guid InstanceId
        {
            get { return this.instanceId; }
        }

        // **TWENTY-FOUR**********************************

        /// <summary>
        /// The library database open in the system.
        /// </summary>
        [Description("The library database open in the system.")]
        [Browsable(false)]
        public LibraryDatabase LibraryDatabase
        {
            get { return this.libraryDatabase; }
        }

        // **TWENTY-FIVE**********************************

        protected Panel MainPanel
        {
            get
            {
                return mainPanel;
            }
        }

        // **TWENTY-SIX***********************************

        /// <summary>
        /// The DesktopHostModifierDictionary for the modifiers in this desktop host
        /// </summary>
        [Description("The DesktopHostModifierDictionary for the modifiers in this desktop host")]
        [Browsable(false)]
        public DesktopHostModifierDictionary Modifiers
        {
            get { return modifiers; }
        }

        // **TWENTY-SEVEN*********************************

        [Browsable(false)]
        public virtual ContentAlignment PageAlignment
        {
            get
            {
                return ContentAlignment.MiddleCenter;
            }

            set
            {
                // Only the centered alignment is accepted, and any other value throws
                // NotSupportedException. The getter always reports MiddleCenter.
                if (value != ContentAlignment.MiddleCenter)
                {
                    throw new NotSupportedException("Setting page alignment in DesktopHost is not supported");
                }
            }
        }

        // **TWENTY-EIGHT*********************************

        protected PageControl PageNavigator
        {
            get
            {
                return pageNavigator;
            }
        }

        // **TWENTY-NINE**********************************

        [Browsable(true)]
        [DefaultValue(100)]
        [Category("Layout")]
        [Description("The minimum width in pixels that the area occupied by the page navigator control can be resized to.")]
        public int PageNavigatorMinResizeWidth
        {
            get
            {
                // Stored directly on the splitter as its MinSize, which limits how narrow the
                // navigator can be dragged. CreateContainedControls starts it at 100.
                return splitter.MinSize;
            }

            set
            {
                if (PageNavigatorMinResizeWidth != value)
                {
                    splitter.MinSize = value;
                    if (showPageNavigator && Created)
                    {
                        RecalcLayout();
                    }
                    RaisePropertyChangedEvent("PageNavigatorMinResizeWidth");
                }
            }
        }

        // **THIRTY***************************************

        protected Rectangle PageNavigatorRectangle
        {
            get
            {
                if (RecalcLayoutDelayed)
                {
                    RecalcLayout();
                }
                return rectPageNavigator;
            }
        }

        // **THIRTY-ONE***********************************

        /// <summary>
        /// The width in pixels of the area occupied by the page navigator control.
        /// </summary>
        [DefaultValue(100)]
        [Description("The width in pixels of the area occupied by the page navigator control.")]
        [Category("Layout")]
        [Browsable(true)]
        public int PageNavigatorWidth
        {
            get
            {
                return pageNavigatorWidth;
            }

            set
            {
                if (pageNavigatorWidth != value)
                {
                    // OnSplitterMoved also sets this when the user drags the splitter, so a drag
                    // raises PropertyChanged like a programmatic change.
                    pageNavigatorWidth = value;
                    if (showPageNavigator && Created)
                    {
                        RecalcLayout();
                    }
                    RaisePropertyChangedEvent("PageNavigatorWidth");
                }
            }
        }

        // **THIRTY-TWO***********************************

        [Browsable(false)]
        public PageViewer PageViewer
        {
            get { return this.pageViewer; }
        }

        // **THIRTY-THREE*********************************

        protected bool RecalcLayoutDelayed
        {
            get { return recalcLayoutDelayed; }
        }

        // **THIRTY-FOUR**********************************

        [Browsable(false)]
        public RectangleBoundingMethods RectangleBounding
        {
            get
            {
                return rectangleBounding;
            }

            set
            {
                if (value != rectangleBounding)
                {
                    rectangleBounding = value;
                    RaisePropertyChangedEvent("RectangleBounding");
                }
            }
        }

        // **THIRTY-FIVE**********************************

        protected Rectangle ScrollBoxRectangle
        {
            get
            {
                if (RecalcLayoutDelayed)
                {
                    RecalcLayout();
                }
                return rectScrollBox;
            }
        }

        // **THIRTY-SIX***********************************

        [Description("Determines the set of attributes allowed to be rendered for elements in the hosted diagram.")]
        [Category("Diagram Appearance")]
        [DefaultValue(ShowElementAttributes.Fill | ShowElementAttributes.TextFont | ShowElementAttributes.TextFore | ShowElementAttributes.TextBack | ShowElementAttributes.TextAlignment | ShowElementAttributes.Stroke | ShowElementAttributes.StrokeColor)]
        public ShowElementAttributes ShowElementAttributes
        {
            get
            {
                return showElementAttributes;
            }

            set
            {
                showElementAttributes = value;
                RaisePropertyChangedEvent("ShowElementAttributes");
            }
        }

        // **THIRTY-SEVEN*********************************

        /// <summary>
        /// Determines if grid lines are displayed in the hosted diagram.
        /// </summary>
        [Description("Determines if grid lines are displayed in the hosted diagram.")]
        [Category("Diagram Appearance")]
        public bool ShowGrid
        {
            get
            {
                return showGrid;
            }

            set
            {
                showGrid = value;
                RaisePropertyChangedEvent("ShowGrid");
            }
        }

        // **THIRTY-EIGHT*********************************

        [Category("Diagram Appearance")]
        [Description("Determines if guides are allowed to be displayed in the hosted diagram.")]
        public bool ShowGuides
        {
            get
            {
                return showGuides;
            }

            set
            {
                showGuides = value;
                RaisePropertyChangedEvent("ShowGuides");
            }
        }

        // **THIRTY-NINE**********************************

        /// <summary>
        /// Determines if a horizontal scroll bar is displayed.
        /// </summary>
        [DefaultValue(true)]
        [Description("Determines if a horizontal scroll bar is displayed.")]
        [Category("Behavior")]
        [Browsable(true)]
        public bool ShowHorizontalScrollBar
        {
            get
            {
                return showHorzScrollBar;
            }

            set
            {
                if (showHorzScrollBar != value)
                {
                    showHorzScrollBar = value;
                    if (Created)
                    {
                        RecalcLayout();
                    }
                    RaisePropertyChangedEvent("ShowHorizontalScrollBar");
                }
            }
        }

        // **FOURTY***************************************

        /// <summary>
        /// Indicates whether or not to show the page navigator control.
        /// </summary>
        [DefaultValue(false)]
        [Description("Indicates whether or not to show the page navigator control.")]
        [Category("Behavior")]
        [Browsable(true)]
        public bool ShowPageNavigator
        {
            get
            {
                return showPageNavigator;
            }

            set
            {
                if (showPageNavigator != value)
                {
                    showPageNavigator = value;
                    if (Created)
                    {
                        RecalcLayout();
                    }
                    RaisePropertyChangedEvent("ShowPageNavigator");
                }
            }
        }

        // **FORTY-ONE************************************

        /// <summary>
        /// Determines if rulers in the hosted diagram are displayed.
        /// </summary>
        [Description("Determines if rulers in the hosted diagram are displayed.")]
        [Category("Diagram Appearance")]
        public bool ShowRulers
        {
            get
            {
                return showRulers;
            }

            set
            {
                showRulers = value;
                RaisePropertyChangedEvent("ShowRulers");
            }
        }

        // **FORTY-TWO************************************

        /// <summary>
        /// Determines if a vertical scroll bar is displayed.
        /// </summary>
        [DefaultValue(true)]
        [Description("Determines if a vertical scroll bar is displayed.")]
        [Category("Behavior")]
        [Browsable(true)]
        public bool ShowVerticalScrollBar
        {
            get
            {
                return showVertScrollBar;
            }

            set
            {
                if (showVertScrollBar != value)
                {
                    showVertScrollBar = value;
                    if (Created)
                    {
                        RecalcLayout();
                    }
                    RaisePropertyChangedEvent("ShowVerticalScrollBar");
                }
            }
        }

        // **FORTY-THREE**********************************

        /// <summary>
        /// Determines if the zoom tracker control is displayed.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        [Description("Determines if the zoom tracker control is displayed.")]
        [DefaultValue(false)]
        public bool ShowZoomTracker
        {
            get
            {
                return showZoomTracker;
            }

            set
            {
                if (showZoomTracker != value)
                {
                    showZoomTracker = value;
                    if (Created)
                    {
                        RecalcLayout();
                    }
                    RaisePropertyChangedEvent("ShowZoomTracker");
                }
            }
        }

        // **FORTY-FOUR***********************************
        protected Splitter Splitter
        {
            get
            {
                return splitter;
            }
        }

        // **FORTY-FIVE***********************************
        protected Rectangle SplitterRectangle
        {
            get
            {
                if (RecalcLayoutDelayed)
                {
                    RecalcLayout();
                }
                return rectSplitter;
            }
        }

        // **FORTY-SIX************************************

        /// <summary>
        /// The width in pixels of the area occupied by the splitter control. Splitter divides the page navigator and zoom tracker areas and can be used to interactively change the width of page navigator area.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(3)]
        [Description("The width in pixels of the area occupied by the splitter control. Splitter divides the page navigator and zoom tracker areas and can be used to interactively change the width of page navigator area.")]
        [Category("Layout")]
        public int SplitterWidth
        {
            get
            {
                // The splitter is null before CreateContainedControls and after Dispose, and 3 is
                // reported then.
                if (splitter != null)
                {
                    return splitter.Width;
                }
                return 3;
            }

            set
            {
                // The comparison goes through the getter, so the fallback of 3 counts as the
                // current value. The assignment below then dereferences splitter directly.
                if (SplitterWidth != value)
                {
                    splitter.Width = value;
                    // Splitter width affects layout only when the navigator shares the strip with
                    // the zoom box or the scroll bar. This matches the rule RecalcLayout uses to
                    // place the splitter.
                    if (showPageNavigator)
                    {
                        if (showHorzScrollBar || showZoomTracker)
                        {
                            if (Created)
                            {
                                RecalcLayout();
                            }
                        }
                    }
                    RaisePropertyChangedEvent("SplitterWidth");
                }
            }
        }

        // **FORTY-SEVEN**********************************
        /// <summary>
        /// The DesktopHostToolDictionary for the tools in this desktop host
        /// </summary>
        [Browsable(false)]
        [Description("The DesktopHostToolDictionary for the tools in this desktop host")]
        public DesktopHostToolDictionary Tools
        {
            get
            {
                return tools;
            }
        }

        // **FORTY-EIGHT***********************************

        protected Panel VerticalPanel
        {
            get
            {
                return vertPanel;
            }
        }

        // **FORTY-NINE************************************

        protected internal VScrollBar VerticalScrollBar
        {
            get
            {
                return vertScrollBar;
            }
        }

        // **FIFTY*****************************************

        protected int VerticalScrollBarWidth
        {
            get
            {
                return vertScrollBarWidth;
            }

            set
            {
                if (vertScrollBarWidth != value)
                {
                    vertScrollBarWidth = value;
                    if (showVertScrollBar && Created)
                    {
                        RecalcLayout();
                    }
                    RaisePropertyChangedEvent("VerticalScrollBarWidth");
                }
            }
        }

        // **FIFTY-ONE*************************************

        protected Rectangle VertricalPanelRectangle
        {
            get
            {
                if (RecalcLayoutDelayed)
                {
                    RecalcLayout();
                }
                return rectVertPanel;
            }
        }

        // **FIFTY-TWO*************************************

        protected Panel ViewerPanel
        {
            get
            {
                return viewerPanel;
            }
        }

        protected Rectangle ViewerPanelRectangle
        {
            get
            {
                if (RecalcLayoutDelayed)
                {
                    RecalcLayout();
                }
                return rectViewerPanel;
            }
        }

        // **FIFTY-FOUR*************************************

        [Browsable(false)]
        public virtual Point2D ViewOffset
        {
            get
            {
                // The view offset is fixed at Point2D.Empty. Assigning Empty is accepted and any
                // other value throws NotSupportedException.
                return IxdaLio.CycadDOM.Geometry2D.Point2D.Empty;
            }

            set
            {
                if (value != IxdaLio.CycadDOM.Geometry2D.Point2D.Empty)
                {
                    throw new NotSupportedException("Setting view offset in DesktopHost is not supported");
                }
            }
        }

        // **FIFTY-FIVE************************************

        protected ComboBox ZoomTracker
        {
            get
            {
                return zoomTracker;
            }
        }

        // **FIFTY-SIX*************************************

        protected Rectangle ZoomTrackerRectangle
        {
            get
            {
                if (RecalcLayoutDelayed)
                {
                    RecalcLayout();
                }
                return rectZoomTracker;
            }
        }

        // **FIFTY-SEVEN************************************

        /// <summary>
        /// The width in pixels of the area occupied by the zoom tracker control.
        /// </summary>
        [Browsable(true)]
        [Category("Layout")]
        [Description("The width in pixels of the area occupied by the zoom tracker control.")]
        public int ZoomTrackerWidth
        {
            get
            {
                return zoomTrackerWidth;
            }

            set
            {
                if (zoomTrackerWidth != value)
                {
                    zoomTrackerWidth = value;
                    if (ShowZoomTracker && Created)
                    {
                        RecalcLayout();
                    }
                    RaisePropertyChangedEvent("ZoomTrackerWidth");
                }
            }
        }

        #endregion Properties 

        #region Methods 

        // **ZERO*****************************************
        protected override void Dispose(bool disposing)
        {
            // Cleanup runs inside try, so base.Dispose still runs if unhooking throws.
            try
            {
                if (disposing)
                {
                    // Detaches from the hooked style first, so style changes during teardown do
                    // not reach UpdateModifiersWithSelection.
                    UnhookCurrentStyle();
                    //
                    // Unhook event handlers
                    //
                    if (zoomTracker != null)
                    {
                        // Removing a freshly created delegate works because delegates compare
                        // equal when their target and method match.
                        zoomTracker.Enter -= new EventHandler(OnZoomTrackerEnter);
                        zoomTracker.Leave -= new EventHandler(OnZoomTrackerLeave);
                        zoomTracker.SelectedIndexChanged -= new System.EventHandler(OnZoomTrackerSelectedIndexChanged);
                        zoomTracker.LostFocus -= new System.EventHandler(OnZoomTrackerLostFocus);
                        zoomTracker.KeyDown -= new KeyEventHandler(OnZoomTrackerKeyDown);
                        // Only the fields are cleared here. The controls stay in the Controls
                        // tree, and base.Dispose disposes child controls.
                        zoomTracker = null;
                    }
                    if (pageNavigator != null)
                    {
                        pageNavigator.SelectedPageChanged -= new System.EventHandler(OnPageNavigatorSelectedPageChanged);
                        pageNavigator = null;
                    }
                    if (splitter != null)
                    {
                        splitter.SplitterMoved -= new SplitterEventHandler(OnSplitterMoved);
                        splitter = null;
                    }
                    if (vertScrollBar != null)
                    {
                        vertScrollBar.ValueChanged -= new System.EventHandler(OnVerticalScrollValueChanged);
                        vertScrollBar = null;
                    }
                    if (horzScrollBar != null)
                    {
                        horzScrollBar.ValueChanged -= new System.EventHandler(OnHorizontalScrollValueChanged);
                        horzScrollBar = null;
                    }
                    // Removes the handlers that OnDocumentChanged and OnActivePageChanged attached
                    // to the document, its pages collection, its active page, that page's view and
                    // its selection.
                    if (document != null)
                    {
                        document.Pages.CollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(OnDocumentPageCollectionChanged);
                        document.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnDocumentPropertyChanged);
                        Page page = document.ActivePage;
                        if (page != null)
                        {
                            page.PropertyChanging -= new PropertyChangedEventHandler(OnActivePagePropertyChanging);
                            page.PropertyChanged -= new PropertyChangedEventHandler(OnActivePagePropertyChanged);
                            page.PageView.PropertyChanging -= new PropertyChangedEventHandler(OnActivePageViewPropertyChanging);
                            page.PageView.PropertyChanged -= new PropertyChangedEventHandler(OnActivePageViewPropertyChanged);
                            page.SelectedElements.CollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(OnActivePageSelectedElementsCollectionChanged);
                        }

                        document = null;
                    }
                    //
                    // Cleanup desktop tools
                    //
                    if (tools != null)
                    {
                        tools.Clear();
                        tools = null;
                    }
                    //
                    // Cleanup modifiers
                    //
                    if (modifiers != null)
                    {
                        // Removes each modifier's ValueChanged handler and disposes modifiers that
                        // implement IDisposable. Entries that are not IDesktopModifier are
                        // skipped.
                        foreach (DictionaryEntry de in modifiers)
                        {
                            IDesktopModifier modifier = de.Value as IDesktopModifier;
                            if (modifier != null)
                            {
                                modifier.ValueChanged -= new EventHandler(modifier_ValueChanged);

                                if (modifier is IDisposable)
                                {
                                    ((IDisposable)modifier).Dispose();
                                }
                            }
                        }
                        modifiers = null;
                    }
                    contextMenuElements = null;
                    pageViewer = null;
                    mainPanel = null;
                    horzPanel = null;
                    vertPanel = null;
                    viewerPanel = null;
                    currentTool = null;
                    contextMenuMouseOverElement = null;
                    libraryDatabase = null;
                    this.applicationFunctionality = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // **ONE******************************************
        private void InitializeComponent()
        {
            this.Name = "DesktopHost";
        }

        // **TWO******************************************
        [Description("Adds a desktop tool to the system.")]
        public void AddDesktopTool(string toolName, Type toolType)
        {
            // Registers a tool type under a name, which CurrentTool and GetToolInfo use as the
            // key. ReplaceDesktopTool removes an existing name before adding.
            tools.Add(new DesktopHostToolInfo(toolName, toolType));
        }

        // **THREE****************************************
        [Description("Determines if the current redo execution should be allowed or not.")]
        public bool AllowRedoExecution()
        {
            // Redo is allowed when there is no PageViewer. Otherwise the viewer decides.
            return ((this.PageViewer == null) || this.PageViewer.AllowRedoExecution());
        }

        // **FOUR*****************************************
        [Description("Determines if the current undo execution should be allowed or not.")]
        public bool AllowUndoExecution()
        {
            return ((this.PageViewer == null) || this.PageViewer.AllowUndoExecution());
        }

        // **FIVE*****************************************

        /// <summary>
        /// Handles command just fired in the command system.
        /// </summary>
        [Description("Handles command just fired in the command system.")]
        public virtual void CommandFired()
        {
            // Lets the PageViewer's running tool react after a command has fired. Nothing happens
            // when no tool is running.
            if (this.PageViewer.CurrentTool != null)
            {
                // The old bounds are captured before the tool can replace itself, so the area the
                // old tool covered is repainted too.
                Rectangle rectCurrentTool = this.PageViewer.CurrentTool.BoundingRectangle;
                // The tool's CommandFired returns the tool that should run next, and the
                // PageViewer adopts it. A null result leaves no running tool, and only the old
                // bounds are repainted.
                this.PageViewer.SetCurrentTool(this.PageViewer.CurrentTool.CommandFired());
                if (this.PageViewer.CurrentTool != null)
                {
                    Rectangle rectTemp = this.PageViewer.CurrentTool.BoundingRectangle;
                    // An empty old rectangle is replaced rather than unioned, so an empty
                    // rectangle at the origin cannot stretch the region. For example, old
                    // (10,10,20,20) with new (25,5,10,10) unions to (10,5,25,25).
                    if (!rectCurrentTool.Size.IsEmpty)
                    {
                        rectCurrentTool = Rectangle.Union(rectCurrentTool, rectTemp);
                    }
                    else
                    {
                        rectCurrentTool = rectTemp;
                    }
                }

                // Repaints only when some area is left. Update paints synchronously unless the
                // page is in a bulk update, in which case the invalidated area waits for a normal
                // paint.
                if (!rectCurrentTool.Size.IsEmpty)
                {
                    this.PageViewer.Invalidate(rectCurrentTool);
                    if ((this.PageViewer.Page == null) || (!this.PageViewer.Page.BulkUpdate))
                    {
                        this.PageViewer.Update();
                    }
                }
            }
        }

        // **SIX******************************************

        /// <summary>
        /// Handles command about to fire in the command system.
        /// </summary>
        [Description("Handles command about to fire in the command system.")]
        public virtual void CommandFiring()
        {
            // Same repaint logic as CommandFired, but the tool reacts before the command runs
            // through its CommandFiring.
            if (this.PageViewer.CurrentTool != null)
            {
                Rectangle rectCurrentTool = this.PageViewer.CurrentTool.BoundingRectangle;
                this.PageViewer.SetCurrentTool(this.PageViewer.CurrentTool.CommandFiring());
                if (this.PageViewer.CurrentTool != null)
                {
                    Rectangle rectTemp = this.PageViewer.CurrentTool.BoundingRectangle;
                    if (!rectCurrentTool.Size.IsEmpty)
                    {
                        rectCurrentTool = Rectangle.Union(rectCurrentTool, rectTemp);
                    }
                    else
                    {
                        rectCurrentTool = rectTemp;
                    }
                }

                if (!rectCurrentTool.Size.IsEmpty)
                {
                    this.PageViewer.Invalidate(rectCurrentTool);
                    if ((this.PageViewer.Page == null) || (!this.PageViewer.Page.BulkUpdate))
                    {
                        this.PageViewer.Update();
                    }
                }
            }
        }

        // **SEVEN****************************************
        void IDiagramHost.OnDiagramObjectInvalidated(BaseObject baseObject)
        {
            // Redraws only objects on the page the viewer shows. Objects on other pages, or any
            // object when no page is shown, are ignored.
            if ((this.PageViewer != null) && (this.PageViewer.Page != null))
            {
                // Each kind of object has its own redraw: an element redraws itself, and a layer
                // redraws each of its elements. A page redraws its background and contents, and
                // the current document redraws only the background.
                if (baseObject is Element)
                {
                    Element elem = (Element)baseObject;
                    if (elem.Page == this.PageViewer.Page)
                    {
                        this.PageViewer.RedrawElement(elem, false);
                    }
                }
                else if (baseObject is Layer)
                {
                    Layer layer = (Layer)baseObject;
                    if (layer.Page == this.PageViewer.Page)
                    {
                        foreach (CycadDOM.Element elem in layer.Elements)
                        {
                            this.PageViewer.RedrawElement(elem, false);
                        }
                    }
                }
                else if (baseObject is Page)
                {
                    if ((Page)baseObject == this.PageViewer.Page)
                    {
                        this.PageViewer.RedrawBackground(false);
                        this.PageViewer.RedrawContents(false);
                    }
                }
                else if (baseObject is Document)
                {
                    if ((Document)baseObject == this.Document)
                    {
                        this.PageViewer.RedrawBackground(false);
                    }
                }
            }
        }

        // **EIGHT****************************************
        protected virtual void CreateContainedControls()
        {
            // mainPanel fills the host and carries the border. The viewer, bottom-strip and
            // vertical panels inside it are positioned through Bounds in RecalcLayout.
            mainPanel = new Panel();
            mainPanel.Dock = DockStyle.Fill;

            this.Controls.AddRange(new Control[] { mainPanel });

            viewerPanel = new Panel();
            horzPanel = new Panel();
            vertPanel = new Panel();

            mainPanel.Controls.AddRange(new Control[] { viewerPanel, horzPanel, vertPanel });

            pageViewer = new PageViewer();
            // The viewer keeps a back reference to this host through Owner.
            pageViewer.Owner = this;
            pageViewer.Dock = DockStyle.Fill;
            this.PageViewer.Cursor = System.Windows.Forms.Cursors.Arrow;

            viewerPanel.Controls.AddRange(new Control[] { pageViewer });

            vertScrollBar = new VScrollBar();
            // The scroll bar fills vertPanel, so its size follows the bounds RecalcLayout gives
            // that panel.
            vertScrollBar.Dock = DockStyle.Fill;
            vertScrollBar.ValueChanged += new EventHandler(OnVerticalScrollValueChanged);

            vertPanel.Controls.AddRange(new Control[] { vertScrollBar });

            pageNavigator = new PageControl();
            // ShowPageNavigator is false at construction, so the navigator starts with zero size
            // until layout gives it a rectangle.
            if (!ShowPageNavigator)
            {
                pageNavigator.Size = System.Drawing.Size.Empty;
            }
            pageNavigator.PageSize = IxdaLio.ToolBox.PageControl.PageControl.PageNodeSize.Large;
            pageNavigator.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pageNavigator.Dock = DockStyle.Left;
            pageNavigator.SelectedPageChanged += new EventHandler(OnPageNavigatorSelectedPageChanged);

            splitter = new Splitter();
            // The starting minimum drag width. PageNavigatorMinResizeWidth reads and writes this
            // value.
            splitter.MinSize = 100;
            splitter.SplitterMoved += new SplitterEventHandler(OnSplitterMoved);
            splitter.Dock = DockStyle.Left;

            zoomTracker = new ComboBox();
            if (!ShowZoomTracker)
            {
                zoomTracker.Size = System.Drawing.Size.Empty;
            }
            zoomTracker.DropDownStyle = ComboBoxStyle.DropDown;
            zoomTracker.MaxDropDownItems = 20;
            zoomTracker.Enter += new EventHandler(OnZoomTrackerEnter);
            zoomTracker.Leave += new EventHandler(OnZoomTrackerLeave);
            // Adds one item per PredefinedZoomValue except None, in enum order, with text such as
            // the level's Value followed by "%". OnZoomLevelChanged and UpdateZoomTracker map item
            // index i to PredefinedZoomValue i + 1.
            foreach (PredefinedZoomValue zoomValue in Enum.GetValues(typeof(PredefinedZoomValue)))
            {
                if (zoomValue != PredefinedZoomValue.None)
                {
                    zoomTracker.Items.Add(new ZoomLevel(zoomValue).Value.ToString() + "%");
                }
            }
            // These two must stay last. The zoom handlers find Whole Page at Items.Count - 2 and
            // Page Width at Items.Count - 1.
            zoomTracker.Items.Add("Whole Page");
            zoomTracker.Items.Add("Page Width");
            zoomTracker.SelectedIndexChanged += new EventHandler(OnZoomTrackerSelectedIndexChanged);

            zoomTracker.LostFocus += new EventHandler(OnZoomTrackerLostFocus);
            zoomTracker.KeyDown += new KeyEventHandler(OnZoomTrackerKeyDown);

            horzScrollBar = new HScrollBar();
            horzScrollBar.ValueChanged += new EventHandler(OnHorizontalScrollValueChanged);

            // The four bottom-strip controls are sized and placed by RecalcLayout in horzPanel
            // coordinates.
            horzPanel.Controls.AddRange(new Control[] { splitter, pageNavigator, zoomTracker, horzScrollBar });
        }

        // **NINE*****************************************
        protected virtual void currentHookedStyle_ValueChanged(object sender, IxdaLio.CycadDOM.StylePropertyValueChangedEventArgs e)
        {
            // Any change to the hooked style re-reads the selection and refreshes every modifier,
            // which also re-hooks the style.
            UpdateModifiersWithSelection();
        }

        // **TEN******************************************
        public void DelayRecalcLayout()
        {
            // Only marks the layout stale. The next *Rectangle read, background paint or explicit
            // RecalcLayout recomputes it.
            recalcLayoutDelayed = true;
        }

        // **ELEVEN***************************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Align' Bottom item.
        /// </summary>
        private void elementContextMenu_Align_Bottom_Click(object sender, System.EventArgs e)
        {
            // The last captured element is the reference. It is removed from contextMenuElements
            // and the rest are aligned to it with ElementAlignment.Bottom, so for A, B, C the
            // elements A and B are aligned to C.
            if (contextMenuElements != null)
            {
                // Align items are offered only when more than one element is captured, so Count -
                // 1 is at least 1 here.
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                // After this removal contextMenuElements holds only the elements being aligned.
                // The reference is passed separately.
                contextMenuElements.Remove(lastSelection);
                ElementFunctionality.AlignElements(lastSelection, contextMenuElements, ElementAlignment.Bottom);
            }
        }

        // **TWELVE***************************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Align' Center item.
        /// </summary>
        private void elementContextMenu_Align_Center_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                // Same pattern as the Bottom handler: the last element is the reference and the
                // others get ElementAlignment.Center.
                ElementFunctionality.AlignElements(lastSelection, contextMenuElements, ElementAlignment.Center);
            }
        }

        // **THIRTEEN*************************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Align' Horizontal Pinpoint.
        /// </summary>
        private void elementContextMenu_Align_HorizontalPinpoint_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                // The last element supplies the pinpoint reference for a horizontal pinpoint
                // alignment of the others.
                ElementFunctionality.AlignElements(lastSelection, contextMenuElements, ElementAlignment.HorizontalPinpoint);
            }
        }

        // **FOURTEEN*************************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Align' Left item.
        /// </summary>
        private void elementContextMenu_Align_Left_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                // The last element is the reference for left alignment of the remaining elements.
                ElementFunctionality.AlignElements(lastSelection, contextMenuElements, ElementAlignment.Left);
            }
        }

        // **FIFTEEN**************************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Align' Middle item.
        /// </summary>
        private void elementContextMenu_Align_Middle_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                // The last element is the reference for middle alignment of the remaining
                // elements.
                ElementFunctionality.AlignElements(lastSelection, contextMenuElements, ElementAlignment.Middle);
            }
        }

        // **SIXTEEN**************************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Align' Right item.
        /// </summary>
        private void elementContextMenu_Align_Right_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                // The last element is the reference for right alignment of the remaining elements.
                ElementFunctionality.AlignElements(lastSelection, contextMenuElements, ElementAlignment.Right);
            }
        }

        // **SEVENTEEN************************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Align' Top item.
        /// </summary>
        private void elementContextMenu_Align_Top_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                // The last element is the reference for top alignment of the remaining elements.
                ElementFunctionality.AlignElements(lastSelection, contextMenuElements, ElementAlignment.Top);
            }
        }

        // **EIGHTEEN*************************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Align' Vertical Pinpoint.
        /// </summary>
        private void elementContextMenu_Align_VerticalPinpoint_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                // The last element supplies the pinpoint reference for a vertical pinpoint
                // alignment of the others.
                ElementFunctionality.AlignElements(lastSelection, contextMenuElements, ElementAlignment.VerticalPinpoint);
            }
        }

        // **NINETEEN*************************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Align' VerticalEqual item.
        /// </summary>
        private void elementContextMenu_Align_VerticalEqual_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                // The last element is passed as the reference and the rest are equalized
                // vertically.
                ElementFunctionality.AlignElements(lastSelection, contextMenuElements, ElementAlignment.VerticalEqualized);
            }
        }
        // **TWENTY***************************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Align' HorizontalEqual item.
        /// </summary>
        private void elementContextMenu_Align_HorizontalEqual_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                // The last element is passed as the reference and the rest are equalized
                // horizontally.
                ElementFunctionality.AlignElements(lastSelection, contextMenuElements, ElementAlignment.HorizontalEqualized);
            }
        }

        // **TWENTY-ONE***********************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Combine Elements' item.
        /// </summary>
        private void elementContextMenu_CombineElements_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // Combines all captured elements. The menu item's enabled state came from
                // CanCombineElements when the menu was built.
                ElementFunctionality.CombineElements(contextMenuElements);
            }
        }

        // **TWENTY-TWO***********************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Convert to new Type' item.
        /// </summary>
        private void elementContextMenu_ConvertToTemplateInstanceType_Click(object sender, System.EventArgs e)
        {
            // Requires at least one element, because the first element seeds the template.
            if ((contextMenuElements != null) && (contextMenuElements.Count > 0))
            {
                ElementClipping clipping = new ElementClipping();
                // The first element is copied into a clipping and wrapped in a temporary Template
                // that the type editor works on. The template is disposed after the dialog closes.
                clipping.CopyElement(contextMenuElements[0]);
                Template template = new Template(clipping);
                TemplateInstanceTypeEditor templateInstanceTypeEditor = new TemplateInstanceTypeEditor(LibraryDatabase, template, true);
                if (templateInstanceTypeEditor.ShowDialog() == DialogResult.OK)
                {
                    TemplateInstanceType instanceType = templateInstanceTypeEditor.SelectedInstanceType;
                    if (instanceType != null)
                    {
                        // The descriptor is built from the chosen type's owner assembly name,
                        // instance type and type name. Every conversion below shares it.
                        TemplateInstanceTypeDescriptor instanceTypeDescriptor = new TemplateInstanceTypeDescriptor(instanceType.Owner.AssemblyName, instanceType.InstanceType, instanceType.TypeName);

                        // The start and end atomic action events bracket all conversions, so they
                        // are recorded as one action.
                        ActionUtility.RaiseStartAtomicActionEvent(InstanceId, "Convert to new type", "Convert selected elements to template instance type");
                        bool commit = false;
                        CycadDOM.Page page = this.ActivePage;
                        // Bulk-update threshold: more than 30 elements, or more than half of the
                        // page's elements when also more than 10. For example, 12 of 20 qualifies
                        // because 12 > 10, while 12 of 30 does not, since 12 is above neither 15
                        // nor 30.
                        bool largeSelection = (contextMenuElements.Count > 30) ||
                            ((contextMenuElements.Count > (page.Elements.Count / 2)) && (contextMenuElements.Count > 10));
                        if (largeSelection)
                        {
                            // For large selections, page updates and selection change events are
                            // held until the finally block releases them, instead of firing for
                            // each conversion.
                            page.BeginUpdate(true, false, true);
                            page.SelectedElements.DelayCollectionChangedEvent(true, true);
                        }
                        try
                        {
                            foreach (Element element in contextMenuElements)
                            {
                                // Elements that cannot be converted are skipped. Each convertible
                                // element is converted on its own through a one-element
                                // collection.
                                if (element.CanBeConverted())
                                {
                                    ElementFunctionality.ConvertToTemplateInstanceType(new SimpleElementCollection(element), instanceTypeDescriptor, true);
                                }
                            }
                            // Reached only when every conversion returned without throwing.
                            commit = true;
                        }
                        finally
                        {
                            if (largeSelection)
                            {
                                page.SelectedElements.DelayCollectionChangedEvent(false, true);
                                page.EndUpdate(true, false, true);
                            }
                            // The second argument is !commit, which is true when an exception
                            // interrupted the loop. The end event is raised in either case.
                            ActionUtility.RaiseEndAtomicActionEvent(InstanceId, !commit);
                        }
                    }
                }
                template.Dispose();
            }
        }

        // **TWENTY-THREE*********************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Copy Element' item.
        /// </summary>
        private void elementContextMenu_CopyElement_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // Copies every captured element through the page clipboard functionality.
                PageFunctionality.CopyElements(contextMenuElements);
            }
        }

        // **TWENTY-FOUR**********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Cut Element' item.
        /// </summary>
        private void elementContextMenu_CutElement_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                PageFunctionality.CutElements(contextMenuElements);
            }
        }

        // **TWENTY-FIVE**********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'DecomposeElement' item.
        /// </summary>
        private void elementContextMenu_DecomposeElement_Click(object sender, System.EventArgs e)
        {
            if ((contextMenuElements != null) && (contextMenuElements[0] is Shape))
            {
                // Only the first captured element is decomposed, and only when it is a Shape.
                ElementFunctionality.DecomposeElement(contextMenuElements[0] as Shape);
            }
        }

        // **TWENTY-SIX***********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Delete Element' item.
        /// </summary>
        private void elementContextMenu_DeleteElement_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                PageFunctionality.DeleteElements(contextMenuElements);
            }
        }

        // **TWENTY-SEVEN*********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Edit Elements' item.
        /// </summary>
        private void elementContextMenu_EditElementText_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // Starts text editing on the first captured element. The menu offers this item
                // only for a single element that can edit text.
                this.PageViewer.EditElementText(contextMenuElements[0]);
            }
        }

        // **TWENTY-EIGHT*********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Flip X' item.
        /// </summary>
        private void elementContextMenu_Flip_FlipX_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // Flip handlers act on all captured elements. X maps to ElementFlip.Horizontal, Y
                // to Vertical, and XY to Both.
                ElementFunctionality.FlipElements(contextMenuElements, ElementFlip.Horizontal);
            }
        }

        // **TWENTY-NINE**********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Flip XY' item.
        /// </summary>
        private void elementContextMenu_Flip_FlipXY_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                ElementFunctionality.FlipElements(contextMenuElements, ElementFlip.Both);
            }
        }

        // **THIRTY**************************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Flip Y' item.
        /// </summary>
        private void elementContextMenu_Flip_FlipY_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                ElementFunctionality.FlipElements(contextMenuElements, ElementFlip.Vertical);
            }
        }

        // **THIRTY-ONE**********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'GroupElements' item.
        /// </summary>
        private void elementContextMenu_GroupElements_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                ElementFunctionality.GroupElements(contextMenuElements);
            }
        }

        // **THIRTY-TWO**********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Layout Elements' item.
        /// </summary>
        [Description("Handles the MenuItem Click event for the context menu 'Layout Elements' item.")]
        private void elementContextMenu_LayoutElements_Clicked(object sender, System.EventArgs e)
        {
            // Runs the layout engine of the first captured element only when that element is an
            // IElementContainer. A wait cursor is shown during the layout, but only in interactive
            // sessions.
            if ((contextMenuElements != null) && (contextMenuElements[0] is IElementContainer))
            {
                Cursor currentCursor = Cursor.Current;
                if (Environment.UserInteractive)
                {
                    Cursor.Current = Cursors.WaitCursor;
                }
                (contextMenuElements[0] as IElementContainer).LayoutEngine.LayoutElements();
                // Concrete ElementContainer instances also normalize their bounding rectangle
                // after their contents have been laid out.
                if (contextMenuElements[0] is ElementContainer)
                {
                    (contextMenuElements[0] as ElementContainer).NormalizeBoundingRectangle(false);
                }
                if (Environment.UserInteractive)
                {
                    Cursor.Current = currentCursor;
                }
            }
        }

        // **THIRTY-THREE********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Order' BringForward item.
        /// </summary>
        private void elementContextMenu_Order_BringForward_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // All Order commands act on every captured element, and each handler calls the
                // matching ElementFunctionality method.
                ElementFunctionality.BringElementsForward(contextMenuElements);
            }
        }

        // **THIRTY-FOUR*********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Order' BringToFront item.
        /// </summary>
        private void elementContextMenu_Order_BringToFront_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                ElementFunctionality.BringElementsToFront(contextMenuElements);
            }
        }

        // **THIRTY-FIVE*********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Order' SendBackward item.
        /// </summary>
        private void elementContextMenu_Order_SendBackward_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                ElementFunctionality.SendElementsBackward(contextMenuElements);
            }
        }

        // **THIRTY-SIX**********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Order' SendToBack item.
        /// </summary>
        private void elementContextMenu_Order_SendToBack_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                ElementFunctionality.SendElementsToBack(contextMenuElements);
            }
        }

        // **THIRTY-SEVEN********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Show Element Properties' item.
        /// </summary>
        private void elementContextMenu_Properties_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // Brings the property browser into view first, then hands it the captured elements
                // as its selection. Each step is skipped if its delegate is not set.
                if (EnsureEditorComponentVisible != null)
                {
                    EnsureEditorComponentVisible("PropertyBrowser");
                }
                if (ForceEditorSelections != null)
                {
                    // Copies the collection into an object array, the form ForceEditorSelections
                    // takes.
                    Object[] objs = new Object[contextMenuElements.Count];
                    contextMenuElements.CopyTo(objs, 0);
                    ForceEditorSelections(objs);
                }
            }
        }

        // **THIRTY-EIGHT********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Remove From Group' item.
        /// </summary>
        private void elementContextMenu_RemoveFromGroup_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // Removes only the first captured element from its group. The menu offers this for
                // a single element whose container is an Element.
                ElementFunctionality.RemoveElementFromGroup(contextMenuElements[0]);
            }
        }

        // **THIRTY-NINE*********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Resize' both item.
        /// </summary>
        private void elementContextMenu_ResizeDiagonally_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // The last element is the reference and is removed from the collection. The others
                // are resized to it in both directions.
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                ElementFunctionality.ResizeElements(lastSelection, contextMenuElements, ElementSize.Both);
            }
        }

        // **FOURTY**************************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Resize' horizontally item.
        /// </summary>
        private void elementContextMenu_ResizeHorizontally_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // The last element is the size reference, and the others take its width through
                // ElementSize.Horizontal.
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                ElementFunctionality.ResizeElements(lastSelection, contextMenuElements, ElementSize.Horizontal);
            }
        }

        // **FOURTY-ONE**********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Resize' vertically item.
        /// </summary>
        private void elementContextMenu_ResizeVertically_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // The last element is the size reference, and the others take its height through
                // ElementSize.Vertical.
                Element lastSelection = contextMenuElements[contextMenuElements.Count - 1];
                contextMenuElements.Remove(lastSelection);
                ElementFunctionality.ResizeElements(lastSelection, contextMenuElements, ElementSize.Vertical);
            }
        }

        // **FOURTY-TWO**********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Rotate 180 Degrees' item.
        /// </summary>
        private void elementContextMenu_Rotate_Rotate180_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // Rotations use Angle constants: 180 degrees here, 270 for Rotate Left and 90 for
                // Rotate Right.
                ElementFunctionality.RotateElements(contextMenuElements, CycadDOM.Measurement.Angle.Degree180);
            }
        }

        // **FOURTY-THREE********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Rotate Left' item.
        /// </summary>
        private void elementContextMenu_Rotate_RotateLeft_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                // A 90 degree left turn is passed as Degree270.
                ElementFunctionality.RotateElements(contextMenuElements, CycadDOM.Measurement.Angle.Degree270);
            }
        }

        // **FOURTY-FOUR*********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Rotate Right' item.
        /// </summary>
        private void elementContextMenu_Rotate_RotateRight_Click(object sender, System.EventArgs e)
        {
            if (contextMenuElements != null)
            {
                ElementFunctionality.RotateElements(contextMenuElements, CycadDOM.Measurement.Angle.Degree90);
            }
        }

        // **FOURTY-FIVE*********************************
        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'UngroupElement' item.
        /// </summary>
        private void elementContextMenu_UngroupElement_Click(object sender, System.EventArgs e)
        {
            // Ungroups only when the first captured element is a Group.
            if ((contextMenuElements != null) && (contextMenuElements[0] is Group))
            {
                ElementFunctionality.UngroupElement(contextMenuElements[0] as Group);
            }
        }

        // **FOURTY-SIX**********************************
        public bool FeatureEnabled(string unitName, string subUnitName, string featureName)
        {
            // With no ApplicationFunctionality every feature is enabled. Otherwise the gate
            // decides by unit, sub-unit and feature name.
            return (ApplicationFunctionality == null) || ApplicationFunctionality.FeatureEnabled(unitName, subUnitName, featureName);
        }

        // **FOURTY-SEVEN********************************
        public Cursor GetCursor(Element targetElement, ElementPoint targetElementPoint)
        {
            // Two cases. With no running PageViewer tool, the cursor comes from the selected tool
            // info and what lies under the mouse; with a running tool, that tool's own cursor
            // wins.
            if (this.PageViewer.CurrentTool == null)
            {
                if (currentTool != null)
                {
                    // Element-sensitive cursors apply only to tools whose info asks for page mouse
                    // events.
                    if (CurrentToolInfo.NotifyPageMouseEvents)
                    {
                        if (targetElementPoint != null)
                        {
                            // Element point cursors are shown only when element editing is
                            // enabled. Otherwise the code falls through to the element's own
                            // cursor.
                            if (FeatureEnabled("Diagram", "Element", "Edit"))
                            {
                                // No pressed button means hovering and gives HoveredCursor. Any
                                // pressed button gives DraggedCursor.
                                if (MouseButtons == MouseButtons.None)
                                {
                                    return targetElementPoint.HoveredCursor;
                                }
                                return targetElementPoint.DraggedCursor;
                            }
                        }
                        if (targetElement != null)
                        {
                            // The element's behavior cursor takes precedence over the tool's
                            // cursor.
                            return GetElementCursor(targetElement);
                        }
                    }

                    if (currentTool.Cursor != null)
                    {
                        return currentTool.Cursor;
                    }
                }
                // The host's own Cursor is the last fallback when the tool info has no cursor or
                // no tool is selected.
                return this.Cursor;
            }
            else
            {
                if (this.PageViewer.CurrentTool.CurrentCursor != null)
                {
                    return this.PageViewer.CurrentTool.CurrentCursor;
                }
                else if ((currentTool != null) && (currentTool.Cursor != null))
                {
                    return currentTool.Cursor;
                }
            }

            return this.Cursor;
        }

        // **FOURTY-EIGHT********************************
        public Cursor GetElementCursor(Element targetElement)
        {
            if (targetElement != null)
            {
                // Maps the element's behavior cursor style to a standard WinForms cursor.
                // Automatic, any unlisted style and a null element all give the host cursor.
                switch (targetElement.Behavior.Cursor)
                {
                    case CursorStyle.Automatic:
                        return this.Cursor;

                    case CursorStyle.Arrow:
                        return Cursors.Arrow;

                    case CursorStyle.VerticalResize:
                        return Cursors.SizeNS;

                    case CursorStyle.HorizontalResize:
                        return Cursors.SizeWE;

                    case CursorStyle.DiagonalResizeNESW:
                        return Cursors.SizeNESW;

                    case CursorStyle.DiagonalResizeNWSE:
                        return Cursors.SizeNWSE;

                    case CursorStyle.Move:
                        return Cursors.SizeAll;

                    case CursorStyle.Crosshair:
                        return Cursors.Cross;

                    case CursorStyle.Hand:
                        return Cursors.Hand;

                    case CursorStyle.Wait:
                        return Cursors.WaitCursor;

                    case CursorStyle.TextSelect:
                        return Cursors.IBeam;

                    case CursorStyle.Help:
                        return Cursors.Help;
                }
            }
            return this.Cursor;
        }

        // **FOURTY-NINE*********************************
        public DesktopHostToolInfo GetToolInfo(String toolName)
        {
            return tools[toolName];
        }

        // **FIFTY***************************************
        private void HookCurrentStyle(Style style)
        {
            // Stores the style and hooks its ValueChanged event. UpdateModifiersWithSelection
            // unhooks the previous style first, and a null style leaves nothing hooked.
            currentHookedStyle = style;
            if (currentHookedStyle != null)
            {
                currentHookedStyle.ValueChanged += new IxdaLio.CycadDOM.StylePropertyValueChangedEventHandler(currentHookedStyle_ValueChanged);
            }
        }

        // **FIFTY-ONE***********************************
        protected virtual void InitializeTools()
        {
            //
            //First Row
            //
            AddDesktopTool("Selection", typeof(SelectionTool));
            // The tool names registered here are the keys that CurrentTool, GetToolInfo and
            // ReplaceDesktopTool use. This method is virtual and called from the constructor, so
            // an override changes the registered set.
            AddDesktopTool("Zoom", typeof(ZoomTool));
            AddDesktopTool("Pan", typeof(PanTool));

            //
            //Second Row
            //
            AddDesktopTool("Connector", typeof(ConnectorTool));
            AddDesktopTool("CloudConnector", typeof(CloudTool));

            //
            //Third Row                
            //                
            AddDesktopTool("Line", typeof(LineTool));
            AddDesktopTool("LineToLine", typeof(LineToLineTool));
            AddDesktopTool("CircularArc", typeof(CircularArcTool));

            //
            //Fourth Row
            //
            AddDesktopTool("Curve", typeof(CurveTool));
            AddDesktopTool("Bezier", typeof(BezierTool));
            AddDesktopTool("BezierToBezier", typeof(BezierToBezierTool));

            //
            //Fifth Row
            //
            AddDesktopTool("FreehandLine", typeof(FreehandLineTool));
            AddDesktopTool("CardinalCurve", typeof(CardinalCurveTool));

            //
            //Sixth Row
            //
            AddDesktopTool("Rectangle", typeof(RectangleTool));
            AddDesktopTool("Ellipse", typeof(EllipseTool));

            //
            //Seventh Row
            //
            AddDesktopTool("ArtisticText", typeof(ArtisticTextTool));
            AddDesktopTool("ParagraphText", typeof(ParagraphTextTool));

            //
            //Eigth Row
            //
            AddDesktopTool("Image", typeof(ImageTool));

            //
            //Invisible tools
            //
            AddDesktopTool("Moving", typeof(MovingTool));
            // These tools are registered under fixed names like the others, so ReplaceDesktopTool
            // with the same name swaps their implementing type.
            AddDesktopTool("ElementPoint", typeof(ElementPointTool));
            AddDesktopTool("TextEditor", typeof(TextEditorTool));

            // Selection is both the default and the initial tool. During construction
            // PropertyChanged has no subscribers yet, so the CurrentTool notification goes
            // nowhere.
            DefaultTool = "Selection";
            CurrentTool = DefaultTool;

            //
            //Add desktop modifiers				
            //
            TextBoldModifier textBoldModifier = new TextBoldModifier(this);
            // Every modifier's ValueChanged goes to modifier_ValueChanged, which writes the
            // modifier's value into the selected elements or the default style. Dispose removes
            // these handlers.
            textBoldModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            // Modifiers are keyed by DesktopHostModifiers constants, so callers can look them up
            // through Modifiers.
            modifiers.Add(DesktopHostModifiers.TextBold, textBoldModifier);

            TextItalicsModifier textItalicsModifier = new TextItalicsModifier(this);
            textItalicsModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.TextItalics, textItalicsModifier);

            TextUnderlineModifier textUnderlineModifier = new TextUnderlineModifier(this);
            textUnderlineModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.TextUnderline, textUnderlineModifier);

            TextFontFaceModifier textFontFaceModifier = new TextFontFaceModifier(this);
            textFontFaceModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.TextFontFace, textFontFaceModifier);

            TextHorizontalAlignmentModifier textHorizontalAlignmentModifier = new TextHorizontalAlignmentModifier(this);
            textHorizontalAlignmentModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.TextHorizontalAlignment, textHorizontalAlignmentModifier);

            TextVerticalAlignmentModifier textVerticalAlignmentModifier = new TextVerticalAlignmentModifier(this);
            textVerticalAlignmentModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.TextVerticalAlignment, textVerticalAlignmentModifier);

            TextFontSizeModifier textFontSizeModifier = new TextFontSizeModifier(this);
            textFontSizeModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.TextFontSize, textFontSizeModifier);

            TextColorModifier textColorModifier = new TextColorModifier(this);
            textColorModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.TextColor, textColorModifier);

            TextBackgroundColorModifier textBackgroundColorModifier = new TextBackgroundColorModifier(this);
            textBackgroundColorModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.TextBackgroundColor, textBackgroundColorModifier);

            FillTypeModifier fillTypeModifier = new FillTypeModifier(this);
            fillTypeModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.FillType, fillTypeModifier);

            FillColorModifier fillColorModifier = new FillColorModifier(this);
            fillColorModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.FillColor, fillColorModifier);

            FillEndColorModifier fillEndColorModifier = new FillEndColorModifier(this);
            fillEndColorModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.FillEndColor, fillEndColorModifier);

            FillGradientTypeModifier fillGradientTypeModifier = new FillGradientTypeModifier(this);
            fillGradientTypeModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.FillGradientType, fillGradientTypeModifier);

            FillHatchTypeModifier fillHatchTypeModifier = new FillHatchTypeModifier(this);
            fillHatchTypeModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.FillHatchType, fillHatchTypeModifier);

            DrawingShadowColorModifier drawingShadowColorModifier = new DrawingShadowColorModifier(this);
            drawingShadowColorModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.DrawingShadowColor, drawingShadowColorModifier);

            StrokeColorModifier strokeColorModifier = new StrokeColorModifier(this);
            strokeColorModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.StrokeColor, strokeColorModifier);

            StrokeStartCapModifier strokeStartCapModifier = new StrokeStartCapModifier(this);
            strokeStartCapModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.StrokeStartCap, strokeStartCapModifier);

            StrokeEndCapModifier strokeEndCapModifier = new StrokeEndCapModifier(this);
            strokeEndCapModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.StrokeEndCap, strokeEndCapModifier);

            StrokeDashTypeModifier strokeDashTypeModifier = new StrokeDashTypeModifier(this);
            strokeDashTypeModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.StrokeDashType, strokeDashTypeModifier);

            StrokeWeightModifier strokeWeightModifier = new StrokeWeightModifier(this);
            strokeWeightModifier.ValueChanged += new System.EventHandler(modifier_ValueChanged);
            modifiers.Add(DesktopHostModifiers.StrokeWeight, strokeWeightModifier);

            //
            //Initialize all desktop modifiers if possible
            //
            if (document != null)
            {
                // Runs only if a document is already set. From the constructor document is null,
                // and the modifiers are first initialized when setting Document reaches
                // UpdateModifiersWithSelection.
                foreach (IDesktopModifier desktopModifier in this.Modifiers)
                {
                    desktopModifier.InitializeFromStyle(document.DefaultStyle);
                }
            }
        }

        // **FIFTY-FIVE**********************************
        protected virtual void modifier_ValueChanged(object sender, System.EventArgs e)
        {
            // A modifier change is ignored while no document is set.
            if (this.Document != null)
            {
                IDesktopModifier modifier = sender as IDesktopModifier;
                if (modifier != null)
                {
                    Page page = this.Document.ActivePage;
                    // With a selection, the modifier's value is applied to each selected element's
                    // style. With no active page or an empty selection, it is applied to the
                    // document's default style.
                    if ((page != null) && (page.SelectedElements.Count > 0))
                    {
                        // The action name and description are built from the modifier's StyleName.
                        // A StyleName of "Weight", for example, gives "Set Weight" and "Sets the
                        // weight on the selected elements".
                        ActionUtility.RaiseStartAtomicActionEvent(InstanceId, "Set " + modifier.StyleName, "Sets the " + modifier.StyleName.ToLower() + " on the selected elements");
                        // Same large-selection threshold as the template conversion: more than 30
                        // elements, or more than half the page's elements when also more than 10.
                        bool largeSelection = (page.SelectedElements.Count > 30) ||
                            ((page.SelectedElements.Count > (page.Elements.Count / 2)) && (page.SelectedElements.Count > 10));
                        if (largeSelection)
                        {
                            page.BeginUpdate(false, false, true);
                        }
                        // Applying the value to the first selected element's style can raise
                        // ValueChanged on the hooked style. That refreshes the modifiers through
                        // UpdateModifiersWithSelection.
                        foreach (Element elem in page.SelectedElements)
                        {
                            modifier.ApplyStyle(elem.Style);
                        }
                        if (largeSelection)
                        {
                            page.EndUpdate(false, false, true);
                        }
                        ActionUtility.RaiseEndAtomicActionEvent(InstanceId, false);
                    }
                    else
                    {
                        ActionUtility.RaiseStartAtomicActionEvent(InstanceId, "Set " + modifier.StyleName, "Sets the current " + modifier.StyleName.ToLower());
                        modifier.ApplyStyle(this.Document.DefaultStyle);
                        ActionUtility.RaiseEndAtomicActionEvent(InstanceId, false);
                    }
                }
            }
        }

        // **FIFTY-SIX***********************************
        protected virtual void OnActivePageChanged()
        {
            // pageViewer.Page still holds the previous page here, so the handlers are removed from
            // it before the viewer switches.
            Page page = this.pageViewer.Page;
            if (page != null)
            {
                page.PropertyChanging -= new PropertyChangedEventHandler(OnActivePagePropertyChanging);
                page.PropertyChanged -= new PropertyChangedEventHandler(OnActivePagePropertyChanged);
                page.PageView.PropertyChanging -= new PropertyChangedEventHandler(OnActivePageViewPropertyChanging);
                page.PageView.PropertyChanged -= new PropertyChangedEventHandler(OnActivePageViewPropertyChanged);
                page.SelectedElements.CollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(OnActivePageSelectedElementsCollectionChanged);
            }

            Page newActivePage = this.ActivePage;
            if (newActivePage != null)
            {
                // The new page is held in an update while the viewer, navigator, zoom box, scroll
                // bars and modifiers are brought in line, and released after its handlers are
                // attached.
                newActivePage.BeginUpdate(false, false, false);
            }

            // The viewer is switched before the Update* calls, because UpdateScrollBars reads
            // PageViewer state such as AdjustedZoomLevel and ClientSize.
            this.pageViewer.Page = newActivePage;
            UpdatePageNavigatorSelection();
            UpdateZoomTracker();
            UpdateScrollBars();
            UpdateModifiersWithSelection();

            if (newActivePage != null)
            {
                // Handlers are attached before EndUpdate, so any notification EndUpdate raises
                // already reaches this host.
                newActivePage.PropertyChanging += new PropertyChangedEventHandler(OnActivePagePropertyChanging);
                newActivePage.PropertyChanged += new PropertyChangedEventHandler(OnActivePagePropertyChanged);
                newActivePage.PageView.PropertyChanging += new PropertyChangedEventHandler(OnActivePageViewPropertyChanging);
                newActivePage.PageView.PropertyChanged += new PropertyChangedEventHandler(OnActivePageViewPropertyChanged);
                newActivePage.SelectedElements.CollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(OnActivePageSelectedElementsCollectionChanged);
                newActivePage.EndUpdate(false, false, false);
            }
        }

        // **FIFTY-SEVEN*********************************
        protected virtual void OnActivePagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When a bulk update ends and UpdateScrollBars was skipped during it, the scroll bars
            // are updated once now.
            if (e.PropertyName == "BulkUpdate")
            {
                if (!this.ActivePage.BulkUpdate)
                {
                    if (updateScrollBarsAfterBulkUpdate)
                    {
                        // Cleared first, so if UpdateScrollBars finds another bulk update it can
                        // set the flag again.
                        updateScrollBarsAfterBulkUpdate = false;
                        UpdateScrollBars();
                    }
                }
            }
        }

        // **FIFTY-NINE*********************************
        protected virtual void OnActivePagePropertyChanging(object sender, PropertyChangedEventArgs e)
        {
        }

        // **SIXTY**************************************
        private void OnActivePageSelectedElementsCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            // Any selection change refreshes the modifiers from the first selected element, or
            // from the default style when the selection is empty.
            UpdateModifiersWithSelection();
        }

        // **SIXTY-ONE**********************************
        protected virtual void OnActivePageViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string actualPropertyName = e.PropertyName;

            // ZoomLevel and ZoomOption changes refresh the zoom box, and a ViewRectangle change
            // redraws the page contents.
            if (actualPropertyName == "ZoomLevel")
            {
                UpdateZoomTracker();
            }
            else if (actualPropertyName == "ZoomOption")
            {
                UpdateZoomTracker();
            }
            else if (actualPropertyName == "ViewRectangle")
            {
                this.PageViewer.RedrawContents(false);
            }

            // Scroll bars update only when the outermost changing property completes. If ZoomLevel
            // starts changing and ViewRectangle changes inside it, the trigger is ZoomLevel, so
            // only ZoomLevel's completion runs one update.
            if (actualPropertyName == this.updateScrollBarsTrigger)
            {
                UpdateScrollBars();
                updateScrollBarsTrigger = string.Empty;
            }
        }

        // **SIXTY-TWO**********************************
        protected virtual void OnActivePageViewPropertyChanging(object sender, PropertyChangedEventArgs e)
        {
            // Records only the first property to start changing. Nested changes leave the trigger
            // alone until it is reset to empty.
            if (this.updateScrollBarsTrigger.Length == 0)
            {
                this.updateScrollBarsTrigger = e.PropertyName;
            }
        }

        // **SIXTY-THREE********************************
        protected override void OnDockChanged(System.EventArgs e)
        {
            // Layout is recomputed whenever the docking changes.
            RecalcLayout();
            base.OnDockChanged(e);
        }

        // **SIXTY-FOUR*********************************
        protected virtual void OnDocumentChanged(Document oldDocument)
        {
            // Only document-level handlers are removed here. The old active page's handlers are
            // removed by OnActivePageChanged, which reads the page still in the viewer.
            if (oldDocument != null)
            {
                oldDocument.Pages.CollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(OnDocumentPageCollectionChanged);
                oldDocument.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnDocumentPropertyChanged);
            }

            //
            //Update the page navigator based on the new document
            //
            UpdatePageNavigatorContents();

            //
            //If possible set the active page index property
            //
            if ((document != null) && (document.ActivePage == null) && (document.Pages.Count > 0))
            {
                // A document with pages but no active page gets page 0 activated. Its handlers are
                // attached only afterwards, so this change does not reach
                // OnDocumentPropertyChanged; the Document setter calls OnActivePageChanged itself.
                document.ActivePageIndex = 0;
            }

            if (document != null)
            {
                document.Pages.CollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(OnDocumentPageCollectionChanged);
                document.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnDocumentPropertyChanged);
            }
        }

        // **SIXTY-FIVE*********************************
        protected virtual void OnDocumentPageCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            // An added or removed page rebuilds the navigator from scratch. Refresh rebuilds only
            // when it names no single page.
            switch (e.Action)
            {
                case System.ComponentModel.CollectionChangeAction.Add:
                    UpdatePageNavigatorContents();
                    break;

                case System.ComponentModel.CollectionChangeAction.Remove:
                    UpdatePageNavigatorContents();
                    break;

                case System.ComponentModel.CollectionChangeAction.Refresh:
                    if (e.Element == null)
                    {
                        UpdatePageNavigatorContents();
                    }
                    break;

                default:
                    throw new NotSupportedException(System.String.Format("Support for CollectionChangeAction.{0} is not implemented", e.Action.ToString()));
            }
        }

        // **SIXTY-SIX***********************************

        protected virtual void OnDocumentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            string propName = e.PropertyName;
            switch (propName)
            {
                // Only ActivePage is handled, and it rewires the host to the new active page.
                // Other document properties are ignored here.
                case "ActivePage":
                    OnActivePageChanged();
                    break;
            }
        }

        // **SIXTY-SEVEN********************************

        protected virtual void OnHorizontalScrollValueChanged(object sender, EventArgs e)
        {
            OnScrollPositionChanged(true, false);
        }

        // **SIXTY-EIGHT********************************
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The first real layout, now that the handle exists. The zoom box and scroll bars are
            // then set from the active page.
            RecalcLayout();
            UpdateZoomTracker();
            UpdateScrollBars();
        }

        // **SIXTY-NINE*********************************
        protected virtual void OnPageNavigatorSelectedPageChanged(object sender, EventArgs e)
        {
            // Writes the selected node's index back to the document. UpdatePageNavigatorContents
            // and UpdatePageNavigatorSelection detach this handler while they set the selection,
            // so their changes are not written back.
            document.ActivePageIndex = pageNavigator.Pages.IndexOf(pageNavigator.SelectedPage);
        }

        // **SEVENTY************************************
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Only sets rendering hints on this control's Graphics. The diagram itself is drawn by
            // the PageViewer.
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        }

        // **SEVENTY-ONE********************************
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // Recomputes a layout made stale by DelayRecalcLayout before the background is
            // painted.
            if (RecalcLayoutDelayed)
            {
                RecalcLayout();
            }
            base.OnPaintBackground(e);
        }

        // **SEVENTY-TWO********************************
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        // **SEVENTY-THREE******************************
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Layout follows every size change of the host.
            RecalcLayout();
            base.OnResize(e);
        }

        // **SEVENTY-FOUR*******************************
        protected virtual void OnScrollPositionChanged(bool horzScrollPositionChanged, bool vertScrollPositionChanged)
        {
            // Revokes the running tool first, because the view it works against is about to move.
            this.PageViewer.RevokeCurrentTool(false);

            CycadDOM.Page page = this.ActivePage;
            int vertValue = vertScrollBar.Value;
            int horzValue = horzScrollBar.Value;
            if (horzScrollPositionChanged)
            {
                // Clamps the value so the visible window fits inside the range. With Maximum 1000
                // and LargeChange 400, a value of 700 becomes 600.
                if (horzValue + horzScrollBar.LargeChange > horzScrollBar.Maximum)
                {
                    horzValue = horzScrollBar.Maximum - horzScrollBar.LargeChange;
                }
            }
            if (vertScrollPositionChanged)
            {
                if (vertValue + vertScrollBar.LargeChange > vertScrollBar.Maximum)
                {
                    vertValue = vertScrollBar.Maximum - vertScrollBar.LargeChange;
                }
            }
            // Pixel offsets are converted to page units at the device DPI, then un-zoomed into the
            // page's original coordinates.
            CycadDOM.Geometry2D.Point2D offset = new Point2D(UnitPixel.FromPixel(horzValue, DpiX, page.PageUnitType), UnitPixel.FromPixel(vertValue, DpiY, page.PageUnitType));
            offset = this.PageViewer.AdjustedZoomLevel.ZoomedToOriginal(offset);

            CycadDOM.Geometry2D.Rectangle2D rectVisible = document.ActivePage.PageView.ViewRectangle;
            CycadDOM.Geometry2D.Rectangle2D paddedArea = document.ActivePage.PageView.PadAreaRectangle;
            CycadDOM.Geometry2D.Point2D ptLocation = rectVisible.Location;
            // Only the axis that changed moves. The other axis keeps the current view location,
            // and the view size stays the same.
            if (horzScrollPositionChanged)
            {
                // The pad area's left edge corresponds to scroll value 0. This matches
                // UpdateScrollBars, which sets the value from the visible left minus the pad area
                // left.
                ptLocation.X = paddedArea.Left + offset.X;
            }
            if (vertScrollPositionChanged)
            {
                ptLocation.Y = paddedArea.Top + offset.Y;
            }
            page.PageView.SetViewRectangle(new CycadDOM.Geometry2D.Rectangle2D(ptLocation, rectVisible.Size), true);
        }

        // **SEVENTY-FIVE*******************************
        protected virtual void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            // The splitter reports the navigator's new width in e.X. Setting PageNavigatorWidth
            // recalculates the layout and raises PropertyChanged.
            PageNavigatorWidth = e.X;
        }

        // **SEVENTY-SIX********************************
        protected override void OnSystemColorsChanged(EventArgs e)
        {
            base.OnSystemColorsChanged(e);
            // Re-reads the system scroll bar sizes when system settings change.
            UpdateSystemDependentData();
        }

        // **SEVENTY-SEVEN******************************
        protected virtual void OnVerticalScrollValueChanged(object sender, EventArgs e)
        {
            OnScrollPositionChanged(false, true);
        }

        // **SEVENTY-EIGHT******************************
        protected virtual void OnZoomLevelChanged()
        {
            // Applies the zoom box selection or its typed text to the active page. It runs on
            // SelectedIndexChanged and when Return is pressed in the box.
            this.PageViewer.RevokeCurrentTool(false);

            bool largeSelection = false;
            bool isDirty = false;
            // Zoom changes are kept out of the action record and the dirty state: recording is
            // switched off and IsDirty is restored in the finally block. Here largeSelection only
            // marks that recording was switched off.
            if ((ActivePage != null) && (ActivePage.Document != null))
            {
                largeSelection = true;
                ActivePage.Document.RecordingActions = false;
                isDirty = ActivePage.Document.IsDirty;
            }
            try
            {
                ZoomLevel newZoomLevel = null;
                // A selected item is either a predefined zoom, Whole Page at Items.Count - 2, or
                // Page Width at Items.Count - 1. No selected item means the user typed text.
                if (zoomTracker.SelectedIndex >= 0)
                {
                    // Item index i is cast to PredefinedZoomValue i + 1, which relies on the item
                    // order built in CreateContainedControls. Index 0 gives value 1, and indexes
                    // above 9 fall through to the two option items.
                    if (zoomTracker.SelectedIndex + 1 <= 10)
                    {
                        newZoomLevel = new ZoomLevel((PredefinedZoomValue)(zoomTracker.SelectedIndex + 1));
                        if ((newZoomLevel != null) && (this.ActivePage != null))
                        {
                            this.ActivePage.ZoomLevel = newZoomLevel;
                        }
                    }
                    else if (zoomTracker.SelectedIndex == (zoomTracker.Items.Count - 2))
                    {
                        if (this.ActivePage != null)
                        {
                            // Switches to the whole-page option only if it is not already active,
                            // keeping the current render size.
                            if (this.ActivePage.PageView.ZoomOption != PageZoomOption.WholePage)
                            {
                                this.ActivePage.PageView.SetRenderSize(this.ActivePage.PageView.RenderSize, PageZoomOption.WholePage);
                            }
                        }
                    }
                    else if (zoomTracker.SelectedIndex == (zoomTracker.Items.Count - 1))
                    {
                        if ((this.ActivePage != null) && (this.ActivePage.PageView.ZoomOption != PageZoomOption.PageWidth))
                        {
                            this.ActivePage.PageView.SetRenderSize(this.ActivePage.PageView.RenderSize, PageZoomOption.PageWidth);
                        }
                    }
                }
                else
                {
                    // The trailing percent signs are removed and the rest is parsed with the
                    // current culture. "150%" becomes ZoomLevel(150), while zero, negative or
                    // unparsable text is invalid.
                    string txt = zoomTracker.Text.TrimEnd(new char[] { '%' });
                    double dblVal = 0;
                    bool invalidValue = true;
                    if ((double.TryParse(txt, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out dblVal)) &&
                        (dblVal > 0))
                    {
                        newZoomLevel = new ZoomLevel(dblVal);
                        invalidValue = false;
                    }

                    if ((newZoomLevel != null) && (this.ActivePage != null))
                    {
                        // The page may reject the level with ArgumentOutOfRangeException, which is
                        // treated as invalid input rather than an error.
                        try
                        {
                            this.ActivePage.ZoomLevel = newZoomLevel;
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            invalidValue = true;
                        }
                    }
                    // For invalid input, the box shows the page's current zoom again, either as
                    // its predefined item or as the level's own text.
                    if (invalidValue && (this.ActivePage != null))
                    {
                        if (this.ActivePage.PageView.ZoomLevel.PredefinedZoomValue != PredefinedZoomValue.None)
                        {
                            zoomTracker.SelectedIndex = ((int)this.ActivePage.PageView.ZoomLevel.PredefinedZoomValue) - 1;
                            zoomTracker.Text = zoomTracker.GetItemText(zoomTracker.Items[zoomTracker.SelectedIndex]);
                        }
                        else
                        {
                            zoomTracker.SelectedIndex = -1;
                            zoomTracker.Text = this.ActivePage.PageView.ZoomLevel.ToString();
                        }
                    }
                }
            }
            finally
            {
                ActivePage.Document.IsDirty = isDirty;
                if (largeSelection)
                {
                    ActivePage.Document.RecordingActions = true;
                }
            }
        }

        // **SEVENTY-NINE*******************************

        private void OnZoomTrackerEnter(object sender, EventArgs e)
        {
            // Entering the zoom box starts an interactive edit on the viewer, and
            // OnZoomTrackerLeave ends it.
            this.pageViewer.RaiseStartInteractiveEditEvent();
        }

        // **EIGHTY*************************************

        protected virtual void OnZoomTrackerKeyDown(object sender, KeyEventArgs e)
        {
            // Return applies typed text. A choice from the drop-down is applied through
            // SelectedIndexChanged instead.
            if (e.KeyCode == Keys.Return)
            {
                OnZoomLevelChanged();
            }
        }

        // **EIGHTY-ONE*********************************

        private void OnZoomTrackerLeave(object sender, EventArgs e)
        {
            this.pageViewer.RaiseEndInteractiveEditEvent();
        }

        // **EIGHTY-TWO*********************************

        protected virtual void OnZoomTrackerLostFocus(object sender, EventArgs e)
        {
            // Losing focus redisplays the page's actual zoom, discarding text that was typed but
            // not applied.
            UpdateZoomTracker();
        }

        // **EIGHTY-THREE*******************************

        protected virtual void OnZoomTrackerSelectedIndexChanged(object sender, System.EventArgs e)
        {
            OnZoomLevelChanged();
        }

        // **EIGHTY-FOUR********************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Add Layer' item.
        /// </summary>
        private void pageContextMenu_AddLayer_Click(object sender, System.EventArgs e)
        {
            PageFunctionality.AddLayer(this.Document.ActivePage, false);
        }

        // **EIGHTY-FIVE********************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'CopyAll Element' item.
        /// </summary>
        private void pageContextMenu_CopyAllElements_Click(object sender, System.EventArgs e)
        {
            // Gathers every element of the active page into a new collection, so the page-level
            // command acts on all of them.
            SimpleElementCollection col = new SimpleElementCollection();
            foreach (Element element in this.Document.ActivePage.Elements)
            {
                col.Add(element);
            }
            // The check runs before acting. A refusal is reported with a message box only in
            // interactive sessions; otherwise the method returns silently.
            if (!ElementClipping.CanCopyElements(col))
            {
                if (Environment.UserInteractive)
                {
                    // The message box title comes from the top-level window through TitleStripper.
                    MessageBox.Show("Cannot copy one or more of the elements", TitleStripper.GetStrippedTitle(this.TopLevelControl), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return;
            }
            IxdaLio.CycadDOM.Actions.PageFunctionality.CopyElements(col);
        }

        // **EIGHTY-SIX*********************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'CutAll Element' item.
        /// </summary>
        private void pageContextMenu_CutAllElements_Click(object sender, System.EventArgs e)
        {
            SimpleElementCollection col = new SimpleElementCollection();
            foreach (Element element in this.Document.ActivePage.Elements)
            {
                col.Add(element);
            }
            if (!ElementClipping.CanCutElements(col))
            {
                if (Environment.UserInteractive)
                {
                    MessageBox.Show("Cannot cut one or more of the elements", TitleStripper.GetStrippedTitle(this.TopLevelControl), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return;
            }
            PageFunctionality.CutElements(col);
        }

        // **EIGHTY-SEVEN*******************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'DeleteAll Element' item.
        /// </summary>
        private void pageContextMenu_DeleteAllElements_Click(object sender, System.EventArgs e)
        {
            SimpleElementCollection col = new SimpleElementCollection();
            foreach (Element element in this.Document.ActivePage.Elements)
            {
                col.Add(element);
            }
            if (!ElementClipping.CanDeleteElements(col))
            {
                if (Environment.UserInteractive)
                {
                    MessageBox.Show("Cannot delete one or more of the elements", TitleStripper.GetStrippedTitle(this.TopLevelControl), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return;
            }
            PageFunctionality.DeleteElements(col);
        }

        // **EIGHTY-EIGHT*******************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'DeletePage' item.
        /// </summary>
        private void pageContextMenu_DeletePage_Click(object sender, System.EventArgs e)
        {
            try
            {
                // If Execute throws, an end-atomic-action event with true is raised for this
                // host's instance id, and the exception is rethrown.
                ClipboardPageFunctionality.Execute(this.TopLevelControl, this.Document.ActivePage, ClipboardOperation.Delete);
            }
            catch
            {
                ActionUtility.RaiseEndAtomicActionEvent(this.InstanceId, true);
                throw;
            }
        }

        // **EIGHTY-NINE********************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Layout Elements' item.
        /// </summary>
        [Description("Handles the MenuItem Click event for the context menu 'Layout Elements' item.")]
        private void pageContextMenu_LayoutElements_Clicked(object sender, System.EventArgs e)
        {
            Cursor currentCursor = Cursor.Current;
            if (Environment.UserInteractive)
            {
                Cursor.Current = Cursors.WaitCursor;
            }
            // Lays out all elements of the active page with the page's layout engine, under a wait
            // cursor in interactive sessions.
            this.ActivePage.LayoutEngine.LayoutElements();
            if (Environment.UserInteractive)
            {
                Cursor.Current = currentCursor;
            }
        }

        // **NINETY-EIGTH********************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Page Setup' item.
        /// </summary>
        private void pageContextMenu_PageSetup_Click(object sender, System.EventArgs e)
        {
            PageFunctionality.ShowPageSetup(Document.ActivePage);
        }

        // **NINETY-NINE********************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Paste Element' item.
        /// </summary>
        private void pageContextMenu_Paste_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Pastes at contextMenuMousePosition, the world point captured when the menu
                // opened. Failures are shown in interactive sessions and otherwise swallowed.
                ClipboardPageFunctionality.Execute(this.TopLevelControl, Document.ActivePage, contextMenuMousePosition, ClipboardOperation.Paste);
            }
            catch (Exception ex)
            {
                if (Environment.UserInteractive)
                {
                    MessageBox.Show("Failed to paste the clipping to the editor:\n\n" + ex.Message + ".", TitleStripper.GetStrippedTitle(this.TopLevelControl), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        // **ONE HUNDRED********************************

        /// <summary>
        /// Handles the MenuItem Click event for the context menu 'Show Page Properties' item.
        /// </summary>
        private void pageContextMenu_Properties_Click(object sender, System.EventArgs e)
        {
            if (EnsureEditorComponentVisible != null)
            {
                EnsureEditorComponentVisible("PropertyBrowser");
            }
            if (ForceEditorSelections != null)
            {
                // Hands the active page itself to the editors as the selection.
                Object[] objs = new Object[] { this.Document.ActivePage };
                ForceEditorSelections(objs);
            }
        }

        // **ONE HUNDRED-ONE*********************************
        protected void RaisePropertyChangedEvent(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventArgs args = new System.ComponentModel.PropertyChangedEventArgs(propertyName);
            OnPropertyChanged(args);
        }

        // **ONE HUNDRED-TWO*********************************
        public virtual void RecalcLayout()
        {
            // Divides mainPanel's client area: the viewer gets what remains after a bottom strip
            // of horzScrollBarHeight and a right column of vertScrollBarWidth. With an 800x600
            // client, both sizes 17 and everything shown, the viewer is 783x583, the column spans
            // x 783 to 800 with height 583, and the strip spans y 583 to 600 with width 783.
            Rectangle rectLayout = mainPanel.ClientRectangle;
            rectViewerPanel = rectLayout;
            rectHorzPanel = Rectangle.Empty;
            rectPageNavigator = Rectangle.Empty;
            rectSplitter = Rectangle.Empty;
            rectZoomTracker = Rectangle.Empty;
            rectHorzScrollBar = Rectangle.Empty;
            rectVertPanel = Rectangle.Empty;
            rectScrollBox = Rectangle.Empty;
            // The bottom strip exists when any of the horizontal scroll bar, navigator or zoom box
            // is shown. The vertical column depends only on showVertScrollBar.
            bool anyHorzControls = (showHorzScrollBar || showPageNavigator || showZoomTracker);
            bool vert = showVertScrollBar;
            //
            //Shift for horz scroll bar if necessary
            //
            if (anyHorzControls)
            {
                rectViewerPanel.Height -= horzScrollBarHeight;
            }
            //
            //Shift for vert scroll bar if necessary
            //
            if (vert)
            {
                rectViewerPanel.Width -= vertScrollBarWidth;
            }
            //
            //Layout scroll box if present
            //
            if (vert && anyHorzControls)
            {
                rectScrollBox =
                    Rectangle.FromLTRB(rectViewerPanel.Right, rectViewerPanel.Bottom, rectLayout.Right, rectLayout.Bottom);
            }
            //
            //Layout vert controls
            //
            if (vert)
            {
                rectVertPanel =
                    Rectangle.FromLTRB(rectViewerPanel.Right, rectLayout.Top, rectLayout.Right, rectLayout.Bottom);
                if (anyHorzControls)
                {
                    rectVertPanel.Height -= horzScrollBarHeight;
                }
            }
            //
            //Layout horz controls
            //
            if (anyHorzControls)
            {
                rectHorzPanel =
                    Rectangle.FromLTRB(rectLayout.Left, rectViewerPanel.Bottom, rectLayout.Right, rectLayout.Bottom);
                if (vert)
                {
                    rectHorzPanel.Width -= vertScrollBarWidth;
                }
            }
            //
            //Layout page navigator
            //
            rectPageNavigator = Rectangle.Empty;
            if (showPageNavigator)
            {
                // The navigator starts at the strip's left edge with its preferred width and the
                // full strip height.
                rectPageNavigator = new Rectangle(0, 0, pageNavigatorWidth, horzScrollBarHeight);
                if (showZoomTracker)
                {
                    // Shrinks the navigator so the splitter and zoom box still fit. In a 150-pixel
                    // strip with splitter 3 and zoom box 100, a 100-pixel navigator becomes 150 -
                    // 3 - 100 = 47.
                    if (rectHorzPanel.Width < rectPageNavigator.Width + SplitterWidth + zoomTrackerWidth)
                    {
                        rectPageNavigator.Width = rectHorzPanel.Width - SplitterWidth - zoomTrackerWidth;
                    }
                }
                else
                {
                    if (showHorzScrollBar)
                    {
                        if (rectHorzPanel.Width < rectPageNavigator.Width + SplitterWidth)
                        {
                            rectPageNavigator.Width = rectHorzPanel.Width - SplitterWidth;
                        }
                    }
                }
                // Final clamp to the strip width, never below 0.
                if (rectPageNavigator.Right > rectHorzPanel.Width)
                {
                    rectPageNavigator.Width -= rectPageNavigator.Right - rectHorzPanel.Width;
                    if (rectPageNavigator.Width < 0)
                    {
                        rectPageNavigator.Width = 0;
                    }
                }
            }
            //
            //Layout splitter
            //
            if (showPageNavigator)
            {
                // The splitter is placed only when the scroll bar or zoom box sits to its right.
                // Otherwise its rectangle stays empty, which hides it when the layout is applied.
                if (showHorzScrollBar || showZoomTracker)
                {
                    rectSplitter = new Rectangle(rectPageNavigator.Right,
                        rectPageNavigator.Top,
                        SplitterWidth,
                        horzScrollBarHeight);
                    if (rectSplitter.Right > rectHorzPanel.Width)
                    {
                        rectSplitter.Width -= rectSplitter.Right - rectHorzPanel.Width;
                        if (rectSplitter.Width < 0)
                        {
                            rectSplitter.Width = 0;
                        }
                    }
                }
            }
            //
            //Layout zoom tracker
            //
            if (showZoomTracker)
            {
                if (showPageNavigator)
                {
                    // The zoom box follows the splitter, or starts at the left edge when there is
                    // no navigator, and is clipped to the strip.
                    rectZoomTracker = new Rectangle(rectSplitter.Right,
                        rectPageNavigator.Top,
                        zoomTrackerWidth,
                        horzScrollBarHeight);
                }
                else
                {
                    rectZoomTracker = new Rectangle(0,
                        0,
                        zoomTrackerWidth,
                        horzScrollBarHeight);
                }
                if (rectZoomTracker.Right > rectHorzPanel.Width)
                {
                    rectZoomTracker.Width -= rectZoomTracker.Right - rectHorzPanel.Width;
                    if (rectZoomTracker.Width < 0)
                    {
                        rectZoomTracker.Width = 0;
                    }
                }
            }
            //
            //Layout horzScrollBar
            //
            rectHorzScrollBar = Rectangle.Empty;
            if (showHorzScrollBar)
            {
                if (showZoomTracker)
                {
                    // The scroll bar takes whatever lies right of the last placed control. With
                    // navigator 100, splitter 3 and zoom box 100 in a 783-wide strip, it spans 203
                    // to 783, which is 580 pixels.
                    rectHorzScrollBar = Rectangle.FromLTRB(rectZoomTracker.Right,
                        rectPageNavigator.Top,
                        rectHorzPanel.Width,
                        horzScrollBarHeight);
                }
                else
                {
                    if (showPageNavigator)
                    {
                        rectHorzScrollBar =
                            Rectangle.FromLTRB(rectSplitter.Right,
                            rectPageNavigator.Top,
                            rectHorzPanel.Width,
                            horzScrollBarHeight);
                    }
                    else
                    {
                        rectHorzScrollBar = Rectangle.FromLTRB(0,
                            0,
                            rectHorzPanel.Width,
                            horzScrollBarHeight);
                    }
                }
                // The width can go negative when earlier controls already fill the strip, so it is
                // clamped to 0.
                if (rectHorzScrollBar.Width < 0)
                {
                    rectHorzScrollBar.Width = 0;
                }
            }
            //
            //Apply layout
            //
            if (Created)
            {
                //
                //Suspend layout
                //
                this.SuspendLayout();
                //
                //Apply layout to panels
                //
                viewerPanel.Bounds = rectViewerPanel;
                // Bounds are applied only once the control is Created. Before that the rectangles
                // are computed and cached but no control moves.
                vertPanel.Bounds = rectVertPanel;
                horzPanel.Bounds = rectHorzPanel;
                //
                //Apply layout to controls
                //
                pageNavigator.Bounds = rectPageNavigator;
                // The navigator recomputes its own internal layout for its new bounds.
                pageNavigator.RecalcLayout();
                // An empty splitter rectangle hides the splitter instead of giving it a size.
                if (rectSplitter.IsEmpty)
                {
                    splitter.Hide();
                }
                else
                {
                    splitter.Show();
                }

                // MinExtra keeps at least the zoom box width free to the right of the splitter
                // while it is dragged.
                splitter.MinExtra = rectZoomTracker.Width;
                zoomTracker.Bounds = rectZoomTracker;
                horzScrollBar.Bounds = rectHorzScrollBar;
                // A combo box may keep a height taller than the strip. It is then moved up by half
                // the excess to stay centered, so a 21-pixel box in a 17-pixel strip moves up 2.
                if (zoomTracker.Bounds.Height > rectZoomTracker.Height)
                {
                    rectZoomTracker.Y -= (zoomTracker.Bounds.Height - rectZoomTracker.Height) / 2;
                    zoomTracker.Bounds = rectZoomTracker;
                }
                //
                //Resume layout
                //
                this.ResumeLayout();
            }
            // Cleared in both cases, so the cached rectangles count as fresh even when they have
            // not yet been applied to the controls.
            recalcLayoutDelayed = false;
        }

        // **ONE HUNDRED-THREE*******************************

        /// <summary>
        /// Removes a desktop tool from the system.
        /// </summary>
        [Description("Removes a desktop tool from the system.")]
        public void RemoveDesktopTool(string toolName)
        {
            this.tools.Remove(toolName);
        }

        // **ONE HUNDRED-FOUR********************************
        /// <summary>
        /// Replaces a desktop tool to the system.
        /// </summary>
        [Description("Replaces a desktop tool to the system.")]
        public void ReplaceDesktopTool(string toolName, Type toolType)
        {
            // Removes the name's registration, then registers the new type under the same name.
            this.tools.Remove(toolName);
            this.tools.Add(new DesktopHostToolInfo(toolName, toolType));
        }

        // **ONE HUNDRED-FIVE********************************
        /// <summary>
        /// Sets the application functionality object for the system.
        /// </summary>
        [Description("Sets the application functionality object for the system.")]
        public void SetApplicationFunctionality(IApplicationFunctionality applicationFunctionality)
        {
            this.applicationFunctionality = applicationFunctionality;
        }

        // **ONE HUNDRED-SIX*********************************
        /// <summary>
        /// Sets the instance ID for the system.
        /// </summary>
        [Description("Sets the instance ID for the system.")]
        public void SetInstanceId(Guid instanceId)
        {
            // Should be set before actions are raised, because the menu and modifier handlers tag
            // their atomic actions with this id.
            this.instanceId = instanceId;
        }

        // **ONE HUNDRED-SEVEN*******************************
        /// <summary>
        /// Sets the open library database object for the system.
        /// </summary>
        [Description("Sets the open library database object for the system.")]
        public void SetLibraryDatabase(LibraryDatabase libraryDatabase)
        {
            this.libraryDatabase = libraryDatabase;
        }

        // **ONE HUNDRED-EIGHT*******************************

        protected virtual void SetupControlStyle()
        {
            //
            //Do base Windows Form control specific bootstrapping initialization
            //
            this.SetStyle(ControlStyles.Selectable, true);

            // The Selectable style plus TabStop lets the host take keyboard focus by tabbing, and
            // UpdateStyles applies the style change.
            this.TabStop = true;
            this.UpdateStyles();
        }

        // **ONE HUNDRED-NINE*******************************

        public void ShowElementContextMenu(System.Drawing.Point mouse, SimpleElementCollection elements, Element mouseOverElement, ElementPoint mouseOverElementPoint)
        {
            // The whole menu is suppressed when the element context menu feature is off.
            if (!FeatureEnabled("Diagram", "Element", "ContextMenu"))
            {
                return;
            }
            CoolMenuOrganizer menuOrganizer = new CoolMenuOrganizer();
            ContextMenu contextMenu = new ContextMenu();
            // The collection and the mouse-over element are stored for the click handlers. The
            // collection reference is kept as passed, not copied.
            this.contextMenuElements = elements;
            this.contextMenuMouseOverElement = mouseOverElement;
            bool trailingSeparator;
            Point2D ptPage;

            //
            //Check whether there's zero or one elements selected, then
            //we have to see whether the only selected element is an IElementContainer.
            //If it is one, then allow elements contained therein to be layed out.
            //            
            if (elements.Count == 1)
            {
                // The Layout item appears for a single container when layout is enabled. It is
                // disabled when the container has no layout engine.
                if ((elements[0] is IElementContainer) && this.FeatureEnabled("Diagram", "Element", "Layout"))
                {
                    MenuItem layoutElementsLayoutMenuItem = new CoolMenuItem("La&yout Elements", new EventHandler(this.elementContextMenu_LayoutElements_Clicked));
                    layoutElementsLayoutMenuItem.Enabled = ((IElementContainer)elements[0]).LayoutEngine != null;
                    contextMenu.MenuItems.Add(contextMenu.MenuItems.Count, layoutElementsLayoutMenuItem);
                    contextMenu.MenuItems.Add("-");            // separator item
                }
            }
            if ((this.LibraryDatabase != null) && (this.FeatureEnabled("Diagram", "Element", "Convert")))
            {
                foreach (Element elem in this.contextMenuElements)
                {
                    if (elem.CanBeConverted())
                    {
                        break;
                    }
                }
            }
            //
            //Check whether there's one element selected
            //
            if ((elements.Count == 1) && elements[0].CanEditText() &&
                (this.FeatureEnabled("Diagram", "Element", "Edit")))
            {
                // Edit Text appears only for a single element that can edit text and only when
                // element editing is enabled.
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem("&Edit Text",
                    new EventHandler(this.elementContextMenu_EditElementText_Click)));
                contextMenu.MenuItems.Add("-");            // separator item
            }
            //
            //Check whether there's more than one element selected
            //
            if ((elements.Count > 1) && FeatureEnabled("Diagram", "Group", "Create"))
            {
                // Group appears for two or more elements. Like most items below, its enabled flag
                // comes from the matching Can* check on the captured elements.
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem("&Group Elements",
                        _imageProvider.GetImage("DrArrangeGroup.bmp"),
                        ElementFunctionality.CanGroupElements(elements),
                        new EventHandler(this.elementContextMenu_GroupElements_Click)));
                contextMenu.MenuItems.Add("-");            // separator item
            }
            //
            //Check whether there's one element selected
            //and that element is a group
            //
            if ((elements.Count == 1) && (elements[0] is Group) && (FeatureEnabled("Diagram", "Group", "Ungroup")))
            {
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem("Un&group",
                        _imageProvider.GetImage("DrArrangeUnGroup.bmp"),
                        ElementFunctionality.CanUngroupElement(elements[0] as Group),
                        new EventHandler(this.elementContextMenu_UngroupElement_Click)));
                contextMenu.MenuItems.Add("-");            // separator item
            }
            //
            //Check whether there's one element selected
            //and that element is a group child element
            //
            if ((elements.Count == 1) && (elements[0].Container != null) && (elements[0].Container is Element) &&
                (FeatureEnabled("Diagram", "Group", "Ungroup")))
            {
                // A container that is itself an Element marks a group child, which this item
                // removes from its group.
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem("&Remove From Group",
                        _imageProvider.GetImage("DrArrangeUnGroup.bmp"),
                        ElementFunctionality.CanRemoveElementFromGroup(elements[0]),
                        new EventHandler(this.elementContextMenu_RemoveFromGroup_Click)));
                contextMenu.MenuItems.Add("-");            // separator item
            }
            //
            //Check whether there's more than one element selected
            //
            if ((elements.Count > 1) && FeatureEnabled("Diagram", "Shape", "Create"))
            {
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem("&Combine",
                        _imageProvider.GetImage("DrArrangeCombine.bmp"),
                        ElementFunctionality.CanCombineElements(elements),
                        new EventHandler(this.elementContextMenu_CombineElements_Click)));
                contextMenu.MenuItems.Add("-");            // separator item
            }
            //
            //Check whether there's one element selected
            //and that element is a shape
            //
            if ((elements.Count == 1) && (elements[0] is Shape) && (FeatureEnabled("Diagram", "Shape", "Decompose")))
            {
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem("&Decompose",
                        _imageProvider.GetImage("DrArrangeSplit.bmp"),
                        ElementFunctionality.CanDecomposeElement(elements[0] as Shape),
                        new EventHandler(this.elementContextMenu_DecomposeElement_Click)));
                contextMenu.MenuItems.Add("-");            // separator item
            }
            //
            //Context menu for element reordering
            //
            trailingSeparator = false;
            // trailingSeparator records that a submenu was added, so the next section starts with
            // a separator. Order, Align, Resize, Flip and Rotate pass it along in turn.
            if (FeatureEnabled("Diagram", "Element", "Reorder"))
            {
                CoolMenuItem orderMenuItem = new CoolMenuItem("Order");
                orderMenuItem.MenuItems.Add(
                    orderMenuItem.MenuItems.Count,
                    new CoolMenuItem("Bring to &Front",
                        _imageProvider.GetImage("DrArrangeBringToFront.bmp"),
                        new EventHandler(this.elementContextMenu_Order_BringToFront_Click)));
                orderMenuItem.MenuItems.Add(
                    orderMenuItem.MenuItems.Count,
                    new CoolMenuItem("Bring F&orward",
                        _imageProvider.GetImage("DrArrangeBringForwards.bmp"),
                        new EventHandler(this.elementContextMenu_Order_BringForward_Click)));
                orderMenuItem.MenuItems.Add(
                    orderMenuItem.MenuItems.Count,
                    new CoolMenuItem("Send B&ackward",
                        _imageProvider.GetImage("DrArrangeSendBackwards.bmp"),
                       new EventHandler(this.elementContextMenu_Order_SendBackward_Click)));
                orderMenuItem.MenuItems.Add(
                    orderMenuItem.MenuItems.Count,
                    new CoolMenuItem("Send to &Back",
                        _imageProvider.GetImage("DrArrangeSendToBack.bmp"),
                        new EventHandler(this.elementContextMenu_Order_SendToBack_Click)));
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    orderMenuItem);
                trailingSeparator = true;
            }
            //
            //Context menu for element alignment - only show if multiple elements selected
            //
            if ((elements.Count > 1) && FeatureEnabled("Diagram", "Element", "Align"))
            {
                if (trailingSeparator)
                {
                    contextMenu.MenuItems.Add("-");       // separator item
                }
                CoolMenuItem alignMenuItem = new CoolMenuItem("Align");

                // The align items' enabled flags are computed on a clone without its last element,
                // mirroring the handlers that move every element but the last. Horizontal
                // movability drives Left, Center, Right and the horizontal items; vertical
                // movability drives Top, Middle, Bottom and the vertical items.
                SimpleElementCollection col2 = elements.Clone() as SimpleElementCollection;
                Element lastSelection = col2[col2.Count - 1];
                col2.Remove(lastSelection);
                bool objmoves = ElementFunctionality.CanMoveElements(col2, ElementMove.Horizontal);
                bool objResizes = ElementFunctionality.CanMoveElements(col2, ElementMove.Vertical);

                alignMenuItem.MenuItems.Add(
                    alignMenuItem.MenuItems.Count,
                    new CoolMenuItem("Left",
                        _imageProvider.GetImage("DrArrangeAlignLeft.bmp"),
                        objmoves,
                        new EventHandler(this.elementContextMenu_Align_Left_Click)));
                alignMenuItem.MenuItems.Add(
                    alignMenuItem.MenuItems.Count,
                    new CoolMenuItem("Center",
                        _imageProvider.GetImage("DrArrangeAlignCenter.bmp"),
                        objmoves,
                        new EventHandler(this.elementContextMenu_Align_Center_Click)));
                alignMenuItem.MenuItems.Add(
                    alignMenuItem.MenuItems.Count,
                    new CoolMenuItem("Right",
                        _imageProvider.GetImage("DrArrangeAlignRight.bmp"),
                        objmoves,
                        new EventHandler(this.elementContextMenu_Align_Right_Click)));
                alignMenuItem.MenuItems.Add("-");            // separator item
                alignMenuItem.MenuItems.Add(
                    alignMenuItem.MenuItems.Count,
                    new CoolMenuItem("Top",
                        _imageProvider.GetImage("DrArrangeAlignTop.bmp"),
                        objResizes,
                        new EventHandler(this.elementContextMenu_Align_Top_Click)));
                alignMenuItem.MenuItems.Add(
                    alignMenuItem.MenuItems.Count,
                    new CoolMenuItem("Middle",
                        _imageProvider.GetImage("DrArrangeAlignMiddle.bmp"),
                        objResizes,
                        new EventHandler(this.elementContextMenu_Align_Middle_Click)));
                alignMenuItem.MenuItems.Add(
                    alignMenuItem.MenuItems.Count,
                    new CoolMenuItem("Bottom",
                        _imageProvider.GetImage("DrArrangeAlignBottom.bmp"),
                        objResizes,
                        new EventHandler(this.elementContextMenu_Align_Bottom_Click)));
                alignMenuItem.MenuItems.Add("-");            // separator item
                alignMenuItem.MenuItems.Add(
                    alignMenuItem.MenuItems.Count,
                    new CoolMenuItem("Horizontally to Pinpoint",
                        objmoves,
                        new EventHandler(this.elementContextMenu_Align_HorizontalPinpoint_Click)));
                alignMenuItem.MenuItems.Add(
                    alignMenuItem.MenuItems.Count,
                    new CoolMenuItem("Vertically to Pinpoint",
                        objResizes,
                        new EventHandler(this.elementContextMenu_Align_VerticalPinpoint_Click)));
                alignMenuItem.MenuItems.Add("-");            // separator item
                alignMenuItem.MenuItems.Add(
                    alignMenuItem.MenuItems.Count,
                    new CoolMenuItem("Equally spaced Horizontally",
                        objmoves,
                        new EventHandler(this.elementContextMenu_Align_HorizontalEqual_Click)));
                alignMenuItem.MenuItems.Add(
                    alignMenuItem.MenuItems.Count,
                    new CoolMenuItem("Equally spaced Vertically",
                        objResizes,
                        new EventHandler(this.elementContextMenu_Align_VerticalEqual_Click)));

                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    alignMenuItem);
                trailingSeparator = true;
            }
            //
            //Context menu for element resizing - only show if multiple elements selected
            //
            if ((elements.Count > 1) && FeatureEnabled("Diagram", "Element", "Size"))
            {
                if (trailingSeparator)
                {
                    contextMenu.MenuItems.Add("-");       // separator item
                }
                CoolMenuItem resizeElementsMenuItem = new CoolMenuItem("Resize Equally");
                // The same clone-minus-reference check is used for resizing, and only the
                // Horizontally and Vertically items are added.
                SimpleElementCollection col3 = elements.Clone() as SimpleElementCollection;
                Element lastSelection = col3[col3.Count - 1];
                col3.Remove(lastSelection);

                bool objResizesx = ElementFunctionality.CanResizeElements(col3, ElementSize.Horizontal);
                bool objResizesy = ElementFunctionality.CanResizeElements(col3, ElementSize.Vertical);
                bool objResizesxy = ElementFunctionality.CanResizeElements(col3, ElementSize.Both);

                resizeElementsMenuItem.MenuItems.Add(
                    resizeElementsMenuItem.MenuItems.Count,
                    new CoolMenuItem("Horizontally",
                        _imageProvider.GetImage("DrArrangeResizeHorizontal.bmp"),
                        objResizesx,
                        new EventHandler(this.elementContextMenu_ResizeHorizontally_Click)));
                resizeElementsMenuItem.MenuItems.Add(
                    resizeElementsMenuItem.MenuItems.Count,
                    new CoolMenuItem("Vertically",
                        _imageProvider.GetImage("DrArrangeResizeVertical.bmp"),
                        objResizesy,
                        new EventHandler(this.elementContextMenu_ResizeVertically_Click)));
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    resizeElementsMenuItem);
                trailingSeparator = true;
            }
            //
            //Context menu for element flipping
            //
            bool trailingSecondarySeparator = false;
            // Flip sets trailingSecondarySeparator, so Rotate follows Flip in the same group with
            // no separator between them. Without Flip, Rotate gets a separator after any earlier
            // submenu.
            if (FeatureEnabled("Diagram", "Element", "Flip"))
            {
                if (trailingSeparator)
                {
                    contextMenu.MenuItems.Add("-");       // separator item
                }
                CoolMenuItem flipElementsMenuItem = new CoolMenuItem("Flip");
                flipElementsMenuItem.MenuItems.Add(
                    flipElementsMenuItem.MenuItems.Count,
                    new CoolMenuItem("Flip &Horizontally",
                        _imageProvider.GetImage("DrArrangeFlipHorizontal.bmp"),
                        ElementFunctionality.CanFlipElements(elements, ElementFlip.Horizontal),
                        new EventHandler(this.elementContextMenu_Flip_FlipX_Click)));
                flipElementsMenuItem.MenuItems.Add(
                    flipElementsMenuItem.MenuItems.Count,
                    new CoolMenuItem("Flip &Vertically",
                        _imageProvider.GetImage("DrArrangeFlipVertical.bmp"),
                        ElementFunctionality.CanFlipElements(elements, ElementFlip.Vertical),
                        new EventHandler(this.elementContextMenu_Flip_FlipY_Click)));
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    flipElementsMenuItem);
                trailingSeparator = true;
                trailingSecondarySeparator = true;
            }
            //
            //Context menu for element rotating
            //
            if (FeatureEnabled("Diagram", "Element", "Rotate"))
            {
                if (trailingSeparator)
                {
                    if (!trailingSecondarySeparator)
                    {
                        contextMenu.MenuItems.Add("-");       // separator item
                    }
                }
                CoolMenuItem rotateElementsMenuItem = new CoolMenuItem("Rotate");
                bool canRotate = ElementFunctionality.CanRotateElements(elements);
                rotateElementsMenuItem.MenuItems.Add(
                    rotateElementsMenuItem.MenuItems.Count,
                    new CoolMenuItem("Rotate 90 Degrees &Left",
                        _imageProvider.GetImage("DrArrangeRotate90Left.bmp"),
                        canRotate,
                        new EventHandler(this.elementContextMenu_Rotate_RotateLeft_Click)));
                rotateElementsMenuItem.MenuItems.Add(
                    rotateElementsMenuItem.MenuItems.Count,
                    new CoolMenuItem("Rotate 180 &Degrees",
                        _imageProvider.GetImage("DrArrangeRotate180.bmp"),
                        canRotate,
                        new EventHandler(this.elementContextMenu_Rotate_Rotate180_Click)));
                rotateElementsMenuItem.MenuItems.Add(
                    rotateElementsMenuItem.MenuItems.Count,
                    new CoolMenuItem("Rotate 90 Degrees &Right",
                        _imageProvider.GetImage("DrArrangeRotate90Right.bmp"),
                        canRotate,
                        new EventHandler(this.elementContextMenu_Rotate_RotateRight_Click)));
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    rotateElementsMenuItem);
                trailingSeparator = true;
            }
            // A separator comes before the clipboard items whenever any arrangement submenu was
            // added.
            if (trailingSeparator)
            {
                contextMenu.MenuItems.Add("-");            // separator item
            }
            if (FeatureEnabled("Diagram", "Element", "Delete"))
            {
                // Labels add "s" for more than one element, so three elements give "C&uts". This
                // item is gated by the Delete feature, the same one the Delete item uses.
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem(
                    "C&ut" + ((elements.Count > 1) ? "s" : ""),
                    _imageProvider.GetImage("HomeClipCut.png"),
                     ElementClipping.CanCutElements(elements),
                        new EventHandler(this.elementContextMenu_CutElement_Click)));
            }
            if (FeatureEnabled("Diagram", "Element", "Copy"))
            {
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem(
                    "&Copy" + ((elements.Count > 1) ? "s" : ""),
                    _imageProvider.GetImage("HomeClipCopy.png"),
                    ElementClipping.CanCopyElements(elements),
                        new EventHandler(this.elementContextMenu_CopyElement_Click)));
            }
            if (FeatureEnabled("Diagram", "Element", "Delete"))
            {
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem(
                    "&Delete" + ((elements.Count > 1) ? "s" : ""),
                    _imageProvider.GetImage("HomeClipDelete.bmp"),
                    ElementClipping.CanDeleteElements(elements),
                        new EventHandler(this.elementContextMenu_DeleteElement_Click)));
            }
            //
            //Context menu for additional actions
            //
            if (EditorComponentPresent != null && EditorComponentPresent("PropertyBrowser"))
            {
                contextMenu.MenuItems.Add("-");            // separator item
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem(
                    "P&roperties...",
                    _imageProvider.GetImage("HomeClipProp.png"),
                    new EventHandler(this.elementContextMenu_Properties_Click)));
            }
            //
            //Allow elements to complete their own context menus            
            //
            ptPage = new Point2D(mouse, DpiX, DpiY, this.PageViewer.Page.PageUnitType);
            // The mouse point in control pixels is converted to page units at the device DPI, then
            // to world coordinates, before elements complete the menu.
            ptPage = this.PageViewer.ControlToWorld(ptPage);
            if (mouseOverElement != null)
            {
                // The element under the mouse, and then the element point under it, may append
                // their own items to the menu.
                mouseOverElement.CompleteContextMenu(
                    elements,
                    ContextMenuContext.Page,
                    ptPage,
                    contextMenu);
            }
            if (mouseOverElementPoint != null)
            {
                mouseOverElementPoint.CompleteContextMenu(
                    elements,
                    ContextMenuContext.Page,
                    ptPage,
                    contextMenu);
            }
            // Saved for pageContextMenu_Paste_Click, which pastes at this world point.
            contextMenuMousePosition = ptPage;
            //
            //Cleanup context menu
            //
            MenuHelper.CleanMenu(contextMenu);
            //
            //Release menu organizer
            //
            menuOrganizer.AttachMenu(contextMenu);
            // Shows the menu over the PageViewer at the control-space mouse point. The menu
            // organizer is disposed right after this call.
            ContextMenuHandler.ShowMenu(this.PageViewer, contextMenu, mouse, true);
            menuOrganizer.Dispose();
        }

        // **ONE HUNDRED-TEN********************************

        public void ShowPageContextMenu(System.Drawing.Point mouse)
        {
            if (!FeatureEnabled("Diagram", "Page", "ContextMenu"))
            {
                return;
            }

            Type itemType;
            Type parentType;
            CoolMenuOrganizer menuOrganizer = new CoolMenuOrganizer();
            ContextMenu contextMenu = new ContextMenu();
            // User items come from the PageViewer's ContextMenu, which this host's ContextMenu
            // property exposes.
            System.Windows.Forms.ContextMenu pageContextMenu = this.ContextMenu;

            //
            //Clone user context if present
            //
            if ((pageContextMenu != null) && (pageContextMenu.MenuItems.Count > 0))
            {
                foreach (MenuItem item in pageContextMenu.MenuItems)
                {
                    // Each item is cloned, so the user's menu keeps its own items.
                    contextMenu.MenuItems.Add(item.CloneMenu());
                }
                contextMenu.MenuItems.Add("-");            // separator item
            }
            FeatureEnabled("Diagram", "Layer", "Add");
            SimpleElementCollection clipping = new SimpleElementCollection();
            // All elements of the active page form the collection that the page-level Cut, Copy
            // and Delete items act on.
            foreach (Element element in this.Document.ActivePage.Elements)
            {
                clipping.Add(element);
            }
            if ((clipping.Count != 0) && (this.ActivePage != null))
            {
                FeatureEnabled("Diagram", "Element", "Layout");
            }
            bool trailingSeparator = false;
            if (clipping.Count != 0)
            {
                // A separator opens the element section, and trailingSeparator then stops Paste
                // from adding a second one.
                contextMenu.MenuItems.Add("-");            // separator item
                trailingSeparator = true;
                if (FeatureEnabled("Diagram", "Element", "Delete"))
                {
                    contextMenu.MenuItems.Add(
                        contextMenu.MenuItems.Count,
                        new CoolMenuItem(
                        "&Cut",
                        _imageProvider.GetImage("HomeClipCut.png"),
                        ElementClipping.CanCutElements(clipping),
                        new EventHandler(this.pageContextMenu_CutAllElements_Click)));
                }
                if (FeatureEnabled("Diagram", "Element", "Copy"))
                {
                    contextMenu.MenuItems.Add(
                        contextMenu.MenuItems.Count,
                        new CoolMenuItem(
                        "&Copy",
                        _imageProvider.GetImage("HomeClipCopy.png"),
                        ElementClipping.CanCopyElements(clipping),
                        new EventHandler(this.pageContextMenu_CopyAllElements_Click)));
                }
            }
            // CanExecutePaste reports the clipboard item type and parent type, which are used
            // below to gate template and element pastes separately.
            bool pasteable = ClipboardPageFunctionality.CanExecutePaste(this.Document.ActivePage, out itemType, out parentType);
            // An element whose parent is a Template needs PasteTemplate, and any element paste
            // also needs PasteElement, so a template element needs both features.
            if (pasteable && (itemType == typeof(CycadDOM.Element)) && (parentType == typeof(CycadDOM.Library.Template)) &&
                (!FeatureEnabled("Diagram", "Element", "PasteTemplate")))
            {
                pasteable = false;
            }
            if (pasteable && (itemType == typeof(CycadDOM.Element)) &&
                (!FeatureEnabled("Diagram", "Element", "PasteElement")))
            {
                pasteable = false;
            }
            if (pasteable)
            {
                if (!trailingSeparator)
                {
                    contextMenu.MenuItems.Add("-");       // separator item
                }
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem(
                    "&Paste",
                    _imageProvider.GetImage("HomeClipPaste_small.png"),
                    new EventHandler(this.pageContextMenu_Paste_Click)));
            }
            if ((clipping.Count != 0) && (FeatureEnabled("Diagram", "Element", "Delete")))
            {
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem(
                    "&Delete",
                    _imageProvider.GetImage("HomeClipDelete.bmp"),
                    ElementClipping.CanDeleteElements(clipping),
                        new EventHandler(this.pageContextMenu_DeleteAllElements_Click)));
            }
            contextMenu.MenuItems.Add("-");            // separator item
            if (FeatureEnabled("Diagram", "Page", "Delete"))
            {
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem(
                    "&Delete Page",
                    _imageProvider.GetImage("HomePageDelete.bmp"),
                    new EventHandler(this.pageContextMenu_DeletePage_Click)));
                contextMenu.MenuItems.Add("-");            // separator item
            }
            if (FeatureEnabled("Diagram", "Page", "Edit"))
            {
                contextMenu.MenuItems.Add(
                    contextMenu.MenuItems.Count,
                    new CoolMenuItem(
                    "&Page Setup",
                    new EventHandler(this.pageContextMenu_PageSetup_Click)));
            }
            if (EditorComponentPresent != null)
            {
                if (EditorComponentPresent("PropertyBrowser"))
                {
                    contextMenu.MenuItems.Add("-");            // separator item
                    contextMenu.MenuItems.Add(
                        contextMenu.MenuItems.Count,
                        new CoolMenuItem(
                        "P&roperties...",
                        _imageProvider.GetImage("HomeClipProp.png"),
                        new EventHandler(this.pageContextMenu_Properties_Click)));
                }
            }
            //
            //Allow page to complete it's own context menu            
            //
            Point2D ptPage = new Point2D(mouse, DpiX, DpiY, this.PageViewer.Page.PageUnitType);
            // Same pixel-to-world conversion as the element menu. The active page then completes
            // the menu, with itself as the only target object.
            ptPage = this.PageViewer.ControlToWorld(ptPage);
            ArrayList objList = new ArrayList();
            objList.Add(this.Document.ActivePage);
            this.Document.ActivePage.CompleteContextMenu(
                    objList,
                    ContextMenuContext.Page,
                    ptPage,
                    contextMenu);
            contextMenuMousePosition = ptPage;
            //
            //Cleanup context menu
            //
            MenuHelper.CleanMenu(contextMenu);
            //
            //Release menu organizer
            //
            menuOrganizer.AttachMenu(contextMenu);
            ContextMenuHandler.ShowMenu(this.PageViewer, contextMenu, mouse, true);
            menuOrganizer.Dispose();
        }

        // **ONE HUNDRED-ELEVEN********************************

        private void UnhookCurrentStyle()
        {
            if (currentHookedStyle != null)
            {
                currentHookedStyle.ValueChanged -= new IxdaLio.CycadDOM.StylePropertyValueChangedEventHandler(currentHookedStyle_ValueChanged);
                currentHookedStyle = null;
            }
        }

        // **ONE HUNDRED-TWELVE********************************
        private void UpdateModifiersWithSelection()
        {
            // Unhooks first, so at most one style is hooked after this call.
            UnhookCurrentStyle();
            if ((this.ActivePage != null) && (this.ActivePage.SelectedElements.Count != 0))
            {
                // Only the first selected element's style feeds the modifiers. With mixed styles,
                // they show the first element's values.
                Element selectedElement = this.ActivePage.SelectedElements[0];
                HookCurrentStyle(selectedElement.Style);
                foreach (DictionaryEntry entry in Modifiers)
                {
                    IDesktopModifier desktopModifier = entry.Value as IDesktopModifier;
                    if (desktopModifier != null)
                    {
                        desktopModifier.InitializeFromStyle(selectedElement.Style);
                        // Element modifiers are enabled only when both the ModifyStyle and Edit
                        // features are on for elements.
                        desktopModifier.Enabled = FeatureEnabled("Diagram", "Element", "ModifyStyle") && FeatureEnabled("Diagram", "Element", "Edit");
                    }
                }
            }
            else if (this.document != null)
            {
                // With no selection, the modifiers show and edit the document default style, gated
                // by the document Edit feature. With no document, nothing is hooked and the
                // modifiers keep their last state.
                HookCurrentStyle(this.document.DefaultStyle);
                foreach (DictionaryEntry entry in Modifiers)
                {
                    IDesktopModifier desktopModifier = entry.Value as IDesktopModifier;
                    if (desktopModifier != null)
                    {
                        desktopModifier.InitializeFromStyle(this.document.DefaultStyle);
                        desktopModifier.Enabled = FeatureEnabled("Diagram", "Document", "Edit");
                    }
                }
            }
        }

        // **ONE HUNDRED-THIRTEEN********************************

        protected virtual void UpdatePageNavigatorContents()
        {
            // The selection handler is detached during the rebuild, so setting SelectedPage here
            // does not write back to document.ActivePageIndex.
            pageNavigator.SelectedPageChanged -= new System.EventHandler(this.OnPageNavigatorSelectedPageChanged);
            //
            //Update page navigator selected index
            //
            pageNavigator.BeginUpdate();
            pageNavigator.Pages.Clear();
            if (document != null)
            {
                for (int i = 0; i < document.Pages.Count; i++)
                {
                    // One node per page, carrying its index, so three pages give nodes 0, 1 and 2.
                    PageNode page = new PageNode(i);
                    pageNavigator.Pages.Add(page);
                }
                // An index of -1 means there is no active page, so no node is selected.
                if (document.ActivePageIndex != -1)
                {
                    pageNavigator.SelectedPage = pageNavigator.Pages[document.ActivePageIndex];
                }
            }
            pageNavigator.EndUpdate();
            pageNavigator.SelectedPageChanged += new System.EventHandler(this.OnPageNavigatorSelectedPageChanged);
        }

        // **ONE HUNDRED-FOURTEEN********************************

        protected virtual void UpdatePageNavigatorSelection()
        {
            pageNavigator.SelectedPageChanged -= new System.EventHandler(this.OnPageNavigatorSelectedPageChanged);
            //
            //Update page navigator selected index
            //
            if ((document != null) && (document.ActivePageIndex != -1))
            {
                // Expects the navigator to already have a node for each page index, as built by
                // UpdatePageNavigatorContents.
                pageNavigator.SelectedPage = pageNavigator.Pages[document.ActivePageIndex];
            }
            pageNavigator.SelectedPageChanged += new System.EventHandler(this.OnPageNavigatorSelectedPageChanged);
        }

        // **ONE HUNDRED-FIFTEEN********************************

        protected virtual void UpdateScrollBars()
        {
            // Skipped entirely while the viewer is adjusting its zoom level.
            if (!this.PageViewer.AdjustingZoomLevel)
            {
                // During a bulk update the work is deferred by a flag until the page's BulkUpdate
                // turns false.
                if ((ActivePage != null) && (ActivePage.BulkUpdate))
                {
                    updateScrollBarsAfterBulkUpdate = true;
                    return;
                }
                // ValueChanged handlers are removed while values are set, so these changes do not
                // move the view back through OnScrollPositionChanged.
                vertScrollBar.ValueChanged -= new System.EventHandler(this.OnVerticalScrollValueChanged);
                horzScrollBar.ValueChanged -= new System.EventHandler(this.OnHorizontalScrollValueChanged);
                CycadDOM.Page page = this.ActivePage;
                if (page != null)
                {
                    CycadDOM.ZoomLevel zoomLevel = this.PageViewer.AdjustedZoomLevel;
                    CycadDOM.Geometry2D.Rectangle2D paddedArea = page.PageView.PadAreaRectangle;
                    CycadDOM.Geometry2D.Rectangle2D visibleArea = page.PageView.ViewRectangle;
                    // The pad area and view rectangle are converted to zoomed sizes, so their
                    // pixel measures match the screen.
                    paddedArea = zoomLevel.OriginalToZoomed(paddedArea);
                    visibleArea = zoomLevel.OriginalToZoomed(visibleArea);
                    //
                    //Update vertical scroll bar
                    //
                    Size client = this.PageViewer.ClientSize;
                    // Maximum is the zoomed pad area height in pixels. When the client is at least
                    // that tall nothing can scroll, so the bar is disabled at its minimum.
                    vertScrollBar.Maximum = (int)paddedArea.Height.GetPixel(DpiY);
                    if (client.Height >= vertScrollBar.Maximum)
                    {
                        vertScrollBar.Enabled = false;
                        vertScrollBar.Value = vertScrollBar.Minimum;
                    }
                    else
                    {
                        vertScrollBar.Enabled = true;
                        // One page of scrolling equals the client height and one line is a tenth
                        // of it, rounded up, so a 405-pixel client gives SmallChange 41.
                        vertScrollBar.LargeChange = client.Height;
                        vertScrollBar.SmallChange = (int)Math.Ceiling(vertScrollBar.LargeChange / 10d);
                        // The value is the distance in pixels from the pad area top to the visible
                        // top, clamped to the bar's range.
                        CycadDOM.Measurement.MeasurementUnit topOffset = visibleArea.Top - paddedArea.Top;
                        int heightOffset = (int)topOffset.GetPixel(DpiY);
                        if (heightOffset < vertScrollBar.Minimum)
                        {
                            heightOffset = vertScrollBar.Minimum;
                        }
                        else if (heightOffset > vertScrollBar.Maximum)
                        {
                            heightOffset = vertScrollBar.Maximum;
                        }
                        vertScrollBar.Value = heightOffset;
                    }
                    //
                    //Update horizontal scroll bar
                    //
                    horzScrollBar.Maximum = (int)paddedArea.Width.GetPixel(DpiX);
                    // The horizontal bar follows the same rules, using widths and the left edges.
                    if (client.Width >= horzScrollBar.Maximum)
                    {
                        horzScrollBar.Enabled = false;
                        horzScrollBar.Value = horzScrollBar.Minimum;
                    }
                    else
                    {
                        horzScrollBar.Enabled = true;
                        horzScrollBar.LargeChange = client.Width;
                        horzScrollBar.SmallChange = (int)Math.Ceiling(horzScrollBar.LargeChange / 10d);
                        CycadDOM.Measurement.MeasurementUnit leftOffset = visibleArea.Left - paddedArea.Left;
                        int widthOffset = (int)leftOffset.GetPixel(DpiX);
                        if (widthOffset < horzScrollBar.Minimum)
                        {
                            widthOffset = horzScrollBar.Minimum;
                        }
                        else if (widthOffset > horzScrollBar.Maximum)
                        {
                            widthOffset = horzScrollBar.Maximum;
                        }
                        horzScrollBar.Value = widthOffset;
                    }
                }
                else
                {
                    // Without an active page both bars are disabled.
                    vertScrollBar.Enabled = false;
                    horzScrollBar.Enabled = false;
                }

                vertScrollBar.ValueChanged += new System.EventHandler(this.OnVerticalScrollValueChanged);
                horzScrollBar.ValueChanged += new System.EventHandler(this.OnHorizontalScrollValueChanged);
            }
        }

        // **ONE HUNDRED-SIXTEEN********************************

        protected virtual void UpdateSystemDependentData()
        {
            //
            //Save off state for system dependent metrics
            //
            VerticalScrollBarWidth = System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
            // Assigned through the properties, so once the control is Created a changed metric
            // recalculates layout and raises PropertyChanged.
            HorizontalScrollBarHeight = System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight;
        }

        // **ONE HUNDRED-SEVENTEEN********************************

        protected virtual void UpdateZoomTracker()
        {
            // Handlers are detached while the box is set here, so setting SelectedIndex or Text
            // does not apply a zoom back to the page.
            zoomTracker.SelectedIndexChanged -= new System.EventHandler(this.OnZoomTrackerSelectedIndexChanged);
            zoomTracker.LostFocus -= new System.EventHandler(this.OnZoomTrackerLostFocus);
            zoomTracker.KeyDown -= new KeyEventHandler(this.OnZoomTrackerKeyDown);
            CycadDOM.Page page = this.ActivePage;
            if (page == null)
            {
                // With no active page the box is disabled and its text is left as it was.
                zoomTracker.Enabled = false;
            }
            else
            {
                zoomTracker.Enabled = true;
                CycadDOM.PageZoomOption zoomOption = page.PageView.ZoomOption;
                switch (zoomOption)
                {
                    case CycadDOM.PageZoomOption.FixedLevel:
                        // A custom fixed level shows its own text with no selected item. A
                        // predefined level selects item value - 1, so value 3 selects index 2.
                        if (page.PageView.ZoomLevel.PredefinedZoomValue == PredefinedZoomValue.None)
                        {
                            zoomTracker.SelectedIndex = -1;
                            zoomTracker.Text = page.PageView.ZoomLevel.ToString();
                        }
                        else
                        {
                            zoomTracker.SelectedIndex = ((int)page.PageView.ZoomLevel.PredefinedZoomValue) - 1;
                            zoomTracker.Text = this.zoomTracker.GetItemText(zoomTracker.Items[zoomTracker.SelectedIndex]);
                        }
                        break;

                    case CycadDOM.PageZoomOption.PageWidth:
                        // Page Width is the last item and Whole Page the one before it, in the
                        // order CreateContainedControls added them.
                        zoomTracker.SelectedIndex = zoomTracker.Items.Count - 1;
                        zoomTracker.Text = this.zoomTracker.GetItemText(zoomTracker.Items[zoomTracker.SelectedIndex]);
                        break;

                    case CycadDOM.PageZoomOption.WholePage:
                        zoomTracker.SelectedIndex = zoomTracker.Items.Count - 2;
                        zoomTracker.Text = this.zoomTracker.GetItemText(zoomTracker.Items[zoomTracker.SelectedIndex]);
                        break;

                    default:
                        // Any other zoom option throws NotSupportedException.
                        throw new NotSupportedException(string.Format("Support for PageZoomOption.{0} is not implemented", zoomOption));
                }
            }
            // The caret goes to the start, as setting an edit's text does on Windows. Mono's edit
            // otherwise keeps the text scrolled out of view when it was set at zero size.
            zoomTracker.Select(0, 0);
            zoomTracker.SelectedIndexChanged += new System.EventHandler(this.OnZoomTrackerSelectedIndexChanged);
            zoomTracker.LostFocus += new System.EventHandler(this.OnZoomTrackerLostFocus);
            zoomTracker.KeyDown += new KeyEventHandler(this.OnZoomTrackerKeyDown);
        }

        #endregion Methods 
    }
}
