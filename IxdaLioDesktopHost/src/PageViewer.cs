/*
 * Shows a page inside a Windows Forms control and keeps the interaction state for tools that draw
 * on it. It tracks candidate glue points between elements, the virtual glue and merge points, the
 * hovered element and cached images. Before a tool takes a mouse point, AdjustEndPoint and
 * AdjustMiddlePoint adjust it: a committable virtual glue or merge point wins outright, and
 * otherwise the point snaps to grid, guides or nearby elements. The static hint styles are shared
 * by every viewer instance.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost.Tools;

namespace IxdaLio.DesktopHost
{
	public partial class PageViewer : UserControl
	{
		private ZoomLevel adjustedZoomLevel;
		private bool adjustingZoomLevel;
		private MouseButtons buttonForClickEvent;
		private ContextMenu controlContextMenu;
		private IDesktopTool currentTool;
		private Element dragOverElement;
		private bool drawingRulerHints;
		private PageViewer.VirtualGluePoint endVirtualGluePoint;
		private PlugPoint endVirtualMergePoint;
		/// <summary>
		/// Public static and shared, so changing this or the other hint styles affects every
		/// PageViewer at once.
		/// </summary>
		public static OutlineProperties GlueHintOutlineProperties;
		private Image imageHorzRuler;
		private Image imagePageBackground;
		private Image imagePageContents;
		private Image imageVertRuler;
		private Element lastBuiltElement;
		private Keys lastPressedKey;
		private PageView lastUsedPageView;
		public static FillProperties MergeHintFillProperties;
		public static OutlineProperties MergeHintOutlineProperties;
		private Element mouseOverElement;
		private ElementPoint mouseOverElementPoint;
		private bool needNormalizePadArea;
		private bool needUpdateVisibleElements;
		private DesktopHost owner;
		private Page page;
		private bool redrawPageBackground;
		private PageViewer.VirtualGluePoint startVirtualGluePoint;
		private PlugPoint startVirtualMergePoint;
		private bool updatingVirtualMousePoint;
		public static FillProperties VirtualMouseHintFillProperties;
		public static OutlineProperties VirtualMouseHintOutlineProperties;

		/// <summary>
		/// Starts empty, unlike the flags below, which get explicit non-default starting values.
		/// </summary>
		private Rectangle contentsClipBounds = Rectangle.Empty;
		private MeasurementUnit elementPadWidth = MeasurementUnit.Empty;
		/// <summary>
		/// Size of a hint marker: 6 pixels on each side, stored as Point-typed measurement units.
		/// </summary>
		private Size2D hintAreaSize = new Size2D(UnitPixel.FromPixel(6d, MeasurementUnitType.Point), UnitPixel.FromPixel(6d, MeasurementUnitType.Point));
		private RulerHint horzVirtualMouseRulerHint = new RulerHint(MeasurementUnit.Empty);
		/// <summary>
		/// Starts true, while the other need flags default to false.
		/// </summary>
		private bool needAdjustZoomLevel = true;
		private ArrayList rulerHintInvalidatedAreas = new ArrayList();
		/// <summary>
		/// Holds SuspectGluePoint entries that the AddSuspectGluePoint overloads add, with
		/// duplicates rejected through GetSuspectGluePoint.
		/// </summary>
		private ArrayList suspectGluePoints = new ArrayList();
		private ToolTip tooltip = new ToolTip();
		private RulerHint vertVirtualMouseRulerHint = new RulerHint(MeasurementUnit.Empty);
		/// <summary>
		/// Starts at int.MinValue on both axes instead of at the origin.
		/// </summary>
		private Point virtualMousePosition = new Point(int.MinValue, int.MinValue);
		private SimpleElementCollection visibleElements = new SimpleElementCollection();

		/// <summary>
		/// Builds the shared hint styles once per type. Alpha 192 of 255 makes the blue and red
		/// hint fills about 75% opaque; glue and merge outlines use solid red.
		/// </summary>
		static PageViewer()
		{
			GlueHintOutlineProperties = new OutlineProperties();
			GlueHintOutlineProperties.Localize(false);
			GlueHintOutlineProperties.Color = Color.Red;
			GlueHintOutlineProperties.EnableAntialiasing = true;
			VirtualMouseHintOutlineProperties = new OutlineProperties();
			VirtualMouseHintOutlineProperties.Localize(false);
			VirtualMouseHintOutlineProperties.Color = Color.FromArgb(192, Color.Blue);
			VirtualMouseHintOutlineProperties.EnableAntialiasing = true;
			VirtualMouseHintFillProperties = new FillProperties();
			VirtualMouseHintFillProperties.Localize(false);
			VirtualMouseHintFillProperties.Color = Color.FromArgb(192, Color.Blue);
			MergeHintFillProperties = new FillProperties();
			MergeHintFillProperties.Localize(false);
			MergeHintFillProperties.Color = Color.FromArgb(192, Color.Red);
			MergeHintOutlineProperties = new OutlineProperties();
			MergeHintOutlineProperties.Localize(false);
			MergeHintOutlineProperties.Color = Color.Red;
			MergeHintOutlineProperties.EnableAntialiasing = true;
		}

		public PageViewer()
		{
			this.SetupControlStyle();
		}

		/// <summary>
		/// Records a candidate glue point that has no connection point. The plug point's owner is
		/// taken as the interactive element, and element is the other side. A pair already recorded
		/// is ignored, so nothing is redrawn twice.
		/// </summary>
		public void AddSuspectGluePoint(ElementPoint plugPoint, Element element, Size2D interactiveOffset)
		{
			if (plugPoint == null)
			{
				throw new ArgumentNullException("plugPoint");
			}
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			if (this.GetSuspectGluePoint(plugPoint, element) == null)
			{
				PageViewer.SuspectGluePoint gluePoint = new PageViewer.SuspectGluePoint(plugPoint, null, plugPoint.Owner, interactiveOffset, element);
				this.suspectGluePoints.Add(gluePoint);
				this.RedrawGlueHintArea(gluePoint, false);
			}
		}

		/// <summary>
		/// Exactly one of the two points must belong to interactiveElement, and the other point's
		/// owner becomes the other element. For example, if the plug belongs to A (interactive) and
		/// the connection point to B, B is the other element; if both or neither belong to A, an
		/// ArgumentException is thrown.
		/// </summary>
		public void AddSuspectGluePoint(ElementPoint plugPoint, ElementPoint connectionPoint, Element interactiveElement, Size2D interactiveOffset)
		{
			if (plugPoint == null)
			{
				throw new ArgumentNullException("plugPoint");
			}
			if (connectionPoint == null)
			{
				throw new ArgumentNullException("connectionPoint");
			}
			if (interactiveElement == null)
			{
				throw new ArgumentNullException("interactiveElement");
			}
			if ((plugPoint.Owner != interactiveElement) && (connectionPoint.Owner != interactiveElement))
			{
				throw new ArgumentException("Interactive element must own either connection or plug point", "interactiveElement");
			}
			if ((plugPoint.Owner == interactiveElement) && (connectionPoint.Owner == interactiveElement))
			{
				throw new ArgumentException("Interactive element cannot own both connection or plug point", "interactiveElement");
			}
			if (this.GetSuspectGluePoint(plugPoint, connectionPoint) == null)
			{
				Element otherElement;
				if (plugPoint.Owner == interactiveElement)
				{
					otherElement = connectionPoint.Owner;
				}
				else
				{
					otherElement = plugPoint.Owner;
				}
				PageViewer.SuspectGluePoint gluePoint = new PageViewer.SuspectGluePoint(plugPoint, connectionPoint, interactiveElement, interactiveOffset, otherElement);
				this.suspectGluePoints.Add(gluePoint);
				this.RedrawGlueHintArea(gluePoint, false);
			}
		}

		/// <summary>
		/// Picks the control point that an end point of the current tool should land on. The checks
		/// run in order: first a committable virtual glue point, then a virtual merge point, then
		/// normal snapping. Without a page, or when no virtual mouse position is in use, the input
		/// point comes back unchanged.
		/// </summary>
		public Point AdjustEndPoint(Point point)
		{
			if (this.Page != null)
			{
				SnappingOptions snapOptions;
				SnappingOptions horzSnap;
				SnappingOptions vertSnap;
				Element closestElement;
				if (this.currentTool != null && this.Owner.CurrentToolInfo.UsesVirtualGluePoints && this.currentTool.ChangingEndPointOnMouseMove && this.EndVirtualGluePoint != null)
				{
					// A glue point with neither a connection point nor a dynamic attachment cannot
					// supply the location, so control falls through to the merge and snap checks.
					if (this.EndVirtualGluePoint.ConnectionPoint != null || this.EndVirtualGluePoint.IsDynamic)
					{
						if (this.EndVirtualGluePoint.CanCommit())
						{
							Point2D location = this.EndVirtualGluePoint.Location;
							// Converts page coordinates to control coordinates at the viewer's
							// DPI, then rounds to whole pixels.
							point = Point.Round(this.PageToControl(location).ToPointF(this.DpiX, this.DpiY));
							return point;
						}
					}
				}
				if (this.currentTool != null && this.Owner.CurrentToolInfo.UsesVirtualMergePoints && this.currentTool.ChangingEndPointOnMouseMove && this.EndVirtualMergePoint != null)
				{
					// A merge point's location is relative to its owning container, so it is first
					// converted to page coordinates.
					Point2D location = CoordinateConverter.ContainerToPage(this.EndVirtualMergePoint.Owner, this.EndVirtualMergePoint.Location);
					point = Point.Round(this.PageToControl(location).ToPointF(this.DpiX, this.DpiY));
					return point;
				}
				if (!this.UsingVirtualMousePosition())
				{
					return point;
				}
				snapOptions = SnappingOptions.All;
				if (this.currentTool != null && this.Owner.CurrentToolInfo.UsesVirtualGluePoints && this.currentTool.ChangingEndPointOnMouseMove)
				{
					// XOR flips the connection-point bit in the full option set, so normal
					// snapping does not compete with the virtual glue point handled above.
					snapOptions = (snapOptions ^ SnappingOptions.SnapToConnectionPoint);
				}
				if (this.currentTool != null && this.Owner.CurrentToolInfo.UsesVirtualMergePoints)
				{
					snapOptions = (snapOptions ^ SnappingOptions.SnapToMerge);
				}
				closestElement = null;
				// The closest element is searched only when both the remaining options and the
				// page's own SnapTo allow element snapping.
				if ((snapOptions & this.Page.SnapTo & SnappingOptions.SnapToElements) != SnappingOptions.None)
				{
					// The largest snapping strength among the active options is a pixel count. It
					// is turned into a measurement and then scaled by ControlToPage, so the search
					// radius stays the same on screen at any zoom.
					MeasurementUnit snapDistance = UnitPixel.FromPixel(this.Page.SnappingStrength.GetMaxStrength(snapOptions & this.Page.SnapTo), MeasurementUnitType.Point);
					snapDistance = this.ControlToPage(snapDistance);
					closestElement = this.GetClosestElement(point, snapDistance);
				}
				point = this.AdjustPointForSnapping(point, null, closestElement, snapOptions, out horzSnap, out vertSnap);
			}
			return point;
		}

		/// <summary>
		/// Same snapping as AdjustEndPoint, but with every option enabled and no virtual glue or
		/// merge shortcut.
		/// </summary>
		public Point AdjustMiddlePoint(Point point)
		{
			if (this.Page != null)
			{
				SnappingOptions snapOptions;
				SnappingOptions horzSnap;
				SnappingOptions vertSnap;
				Element closestElement;
				if (!this.UsingVirtualMousePosition())
				{
					return point;
				}
				snapOptions = SnappingOptions.All;
				closestElement = null;
				if ((snapOptions & this.Page.SnapTo & SnappingOptions.SnapToElements) != SnappingOptions.None)
				{
					MeasurementUnit snapDistance = UnitPixel.FromPixel(this.Page.SnappingStrength.GetMaxStrength(snapOptions & this.Page.SnapTo), MeasurementUnitType.Point);
					snapDistance = this.ControlToPage(snapDistance);
					closestElement = this.GetClosestElement(point, snapDistance);
				}
				point = this.AdjustPointForSnapping(point, null, closestElement, snapOptions, out horzSnap, out vertSnap);
			}
			return point;
		}

		/// <summary>
		/// Events this viewer raises for interactive editing, property changes and recording
		/// control.
		/// </summary>
		public event EventHandler EndInteractiveEdit;

		[Description("The PropertyChanged event, raised after any object property value has been changed.")]
		public event PropertyChangedEventHandler PropertyChanged;

		public event EventHandler RestartRecording;

		public event EventHandler StartInteractiveEdit;

		public event EventHandler StopRecording;
	}
}
