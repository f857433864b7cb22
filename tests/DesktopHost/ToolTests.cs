/*
 * Drives the drawing tools through a Canvas the way a user does. Each test picks a tool by name
 * through Host.CurrentTool, sends mouse drags, clicks and keys at pixel positions, then checks the
 * page's elements, their bounds turned back into pixels or millimetres, the selection, or how many
 * pixels are inked in a part of the view. Every test owns its Canvas in a using block, so nothing
 * carries over from one test to the next. The image test also queues its file choice on a Dialogs
 * watcher before the drag that opens the dialog.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using Xunit;

namespace CycadProcess.Tests.DesktopHostTests
{
	/// <summary>
	/// xUnit runs the tests of one collection one after another and never in parallel, so no two
	/// tests in the "DesktopHost" collection drive the desktop host at the same time.
	/// </summary>
	[Collection("DesktopHost")]
	public class ToolTests
	{
		/// <summary>
		/// Brings any measurement to a plain number of millimetres, so values held in different
		/// units compare with one tolerance.
		/// </summary>
		private static double Mm(MeasurementUnit value)
		{
			return MeasurementUnit.ConvertValue(value, MeasurementUnitType.Millimeter);
		}

		/// <summary>The one element on the page.</summary>
		private static Element Single(Canvas canvas)
		{
			// Assert.Single fails the test unless the page holds exactly one element, and hands
			// that element back.
			return Assert.Single(canvas.Page.Elements.Cast<Element>());
		}

		/// <summary>
		/// Leaves Rectangle as the current tool. The last element of the page is taken as the new
		/// one, so callers rely on a drawn shape being appended at the end of the list.
		/// </summary>
		private static ElementRectangle AddRectangle(Canvas canvas, Point from, Point to)
		{
			canvas.Host.CurrentTool = "Rectangle";
			canvas.Drag(from, to);
			return (ElementRectangle)canvas.Page.Elements[canvas.Page.Elements.Count - 1];
		}

		[Fact]
		public void RectangleDragAddsItsSizeSelectionDragMovesItUndoPutsItBack()
		{
			using (Canvas canvas = new Canvas())
			{
				AddRectangle(canvas, new Point(100, 100), new Point(220, 160));

				ElementRectangle rectangle = Assert.IsType<ElementRectangle>(Single(canvas));
				// The drag from (100, 100) to (220, 160) spans 120 x 60 pixels; both sides are
				// compared in millimetres within 0.05.
				SizeF size = canvas.PixelsToMillimetres(120, 60);
				Assert.Equal(size.Width, Mm(rectangle.BoundingRectangle.Width), 0.05);
				Assert.Equal(size.Height, Mm(rectangle.BoundingRectangle.Height), 0.05);

				canvas.Host.CurrentTool = "Selection";
				double left = Mm(rectangle.BoundingRectangle.Left);
				double top = Mm(rectangle.BoundingRectangle.Top);
				// (160, 130) is the rectangle's centre, so the press lands on the shape and the
				// drag moves it by (100, 50) pixels.
				canvas.Drag(new Point(160, 130), new Point(260, 180));
				SizeF offset = canvas.PixelsToMillimetres(100, 50);
				Assert.Equal(left + offset.Width, Mm(rectangle.BoundingRectangle.Left), 0.05);
				Assert.Equal(top + offset.Height, Mm(rectangle.BoundingRectangle.Top), 0.05);

				// Undo is called only after the host reports it allowed. One undo takes back the
				// move alone: the rectangle stays and returns to the left and top read before the
				// drag.
				Assert.True(canvas.Host.AllowUndoExecution());
				canvas.Document.ActionJournal.Undo();
				Assert.Equal(left, Mm(rectangle.BoundingRectangle.Left), 0.05);
				Assert.Equal(top, Mm(rectangle.BoundingRectangle.Top), 0.05);
			}
		}

		/// <summary>
		/// Each of these tools makes its shape in one drag, and the shape's bounds are the dragged
		/// box, (100, 100) to (260, 180), which is 160 x 80 pixels.
		/// </summary>
		[Theory]
		[InlineData("Ellipse", typeof(ElementEllipse))]
		[InlineData("Line", typeof(ElementLine))]
		[InlineData("FreehandLine", typeof(ElementFreeline))]
		[InlineData("CardinalCurve", typeof(ElementCardinalCurve))]
		public void OneDragToolsAddTheirShape(string tool, Type shape)
		{
			using (Canvas canvas = new Canvas())
			{
				canvas.Host.CurrentTool = tool;
				canvas.Drag(new Point(100, 100), new Point(260, 180));
				Assert.IsType(shape, Single(canvas));
				Assert.Equal(new Rectangle(100, 100, 160, 80), canvas.ToPixels(Single(canvas).Bounds));
			}
		}

		/// <summary>
		/// The line runs from (100, 200) to (300, 200) pixels. The arc passes through its control
		/// point (180, 120) on its circle round (200, 220) of radius 102: its top is at 118. The
		/// curve bulges halfway to its control point; the Bezier's two pull it up and down.
		/// </summary>
		[Theory]
		[InlineData("CircularArc", typeof(ElementCircularArc), 2, 118, 82)]
		[InlineData("Curve", typeof(ElementCurve), 2, 160, 40)]
		[InlineData("Bezier", typeof(ElementBezierCurve), 3, 177, 46)]
		public void CurveToolsTakeTheLineThenEachControlPointByDrag(string tool, Type shape, int drags, int top, int height)
		{
			using (Canvas canvas = new Canvas())
			{
				canvas.Host.CurrentTool = tool;
				// The first drag only sets the line's two ends, so nothing is on the page yet.
				canvas.Drag(new Point(100, 200), new Point(300, 200));
				Assert.Empty(canvas.Page.Elements);
				// The second drag pulls the first control point up from the line to (180, 120);
				// for the arc and the curve this finishes the shape.
				canvas.Drag(new Point(180, 200), new Point(180, 120));
				// The Bezier takes a second control point, dragged below the line to (240, 280).
				// As the line lies at y 200, the arc and the curve end at 200 (118 + 82 and 160 +
				// 40), while the Bezier spans 177 to 223.
				if (drags == 3)
					canvas.Drag(new Point(240, 200), new Point(240, 280));
				Assert.IsType(shape, Single(canvas));
				Assert.Equal(new Rectangle(100, top, 200, height), canvas.ToPixels(Single(canvas).Bounds));
			}
		}

		[Theory]
		[InlineData("LineToLine", typeof(ElementPolyspline))]
		[InlineData("CloudConnector", typeof(ElementClouds))]
		public void PointByPointToolsFinishOnReturnOrCancelOnEscape(string tool, Type shape)
		{
			using (Canvas canvas = new Canvas())
			{
				canvas.Host.CurrentTool = tool;
				// The drag sets the first two points, (100, 100) and (200, 100), and the click
				// adds a third at (202, 200).
				canvas.Drag(new Point(100, 100), new Point(200, 100));
				canvas.Click(new Point(202, 200));
				// Escape drops the unfinished shape, so nothing reaches the page.
				canvas.Key(Keys.Escape);
				Assert.Empty(canvas.Page.Elements);

				// Escape with no drawing under way also gives the default tool back.
				Assert.Equal("Selection", canvas.Host.CurrentTool);
				canvas.Host.CurrentTool = tool;
				canvas.Drag(new Point(100, 100), new Point(200, 100));
				canvas.Click(new Point(202, 200));
				// Return finishes the shape with the three points given: the drag's two ends and
				// the click.
				canvas.Key(Keys.Return);
				Element built = Single(canvas);
				Assert.IsType(shape, built);
				Assert.Equal(3, ((PrimitiveElement)built).Points.Length);
			}
		}

		[Fact]
		public void CardinalCurveDraggedWithOneMoveEndsWhereReleased()
		{
			using (Canvas canvas = new Canvas())
			{
				canvas.Host.CurrentTool = "CardinalCurve";
				// The only move with the button held goes straight from (100, 100) to the release
				// point, yet the curve still spans the 160 x 80 pixels up to where the button came
				// up.
				canvas.Move(new Point(100, 100));
				canvas.Down(new Point(100, 100));
				canvas.Move(new Point(260, 180), MouseButtons.Left);
				canvas.Up(new Point(260, 180));
				Assert.IsType<ElementCardinalCurve>(Single(canvas));
				Assert.Equal(new Rectangle(100, 100, 160, 80), canvas.ToPixels(Single(canvas).Bounds));
			}
		}

		[Fact]
		public void BezierToBezierChainsCurvesUntilReturn()
		{
			using (Canvas canvas = new Canvas())
			{
				canvas.Host.CurrentTool = "BezierToBezier";
				canvas.Drag(new Point(100, 200), new Point(200, 200));
				canvas.Drag(new Point(150, 200), new Point(150, 150));
				canvas.Drag(new Point(300, 200), new Point(300, 250));
				// The next curve, ended by Return before its control point is dragged, is kept.
				canvas.Drag(new Point(360, 200), new Point(400, 200));
				canvas.Key(Keys.Return);
				Assert.IsType<ElementBezierCurves>(Single(canvas));
				// A right edge at 400 shows that the last curve, whose end came from the drag to
				// (400, 200), is part of the element.
				Assert.Equal(400, canvas.ToPixels(Single(canvas).Bounds).Right);
			}
		}

		[Fact]
		public void ConnectorDrawnFromShapeToShapeIsGluedToBoth()
		{
			using (Canvas canvas = new Canvas())
			{
				// Two 100 x 80 rectangles 200 pixels apart. The connector drag runs from the first
				// one's right edge at x 180 to the second one's left edge at x 380, both at y 120.
				ElementRectangle first = AddRectangle(canvas, new Point(80, 80), new Point(180, 160));
				ElementRectangle second = AddRectangle(canvas, new Point(380, 80), new Point(480, 160));
				// The ends glue where they snap onto the outlines.
				canvas.Page.SnapTo = SnappingOptions.Outlines;
				canvas.Host.CurrentTool = "Connector";
				canvas.Drag(new Point(180, 120), new Point(380, 120));

				// Index 2 is the connector because the two rectangles were added first.
				RoutingConnector connector = Assert.IsType<RoutingConnector>(canvas.Page.Elements[2]);
				ConnectionPoint start = connector.PlugPoints[0].ConnectedTo;
				ConnectionPoint end = connector.PlugPoints[1].ConnectedTo;
				Assert.NotNull(start);
				Assert.NotNull(end);
				// Plug point 0 is where the drag started and plug point 1 is where it ended, so
				// the owners must come in that order.
				Assert.Equal(new Element[] { first, second }, new Element[] { start.Owner, end.Owner });
			}
		}

		[Fact]
		public void ClickWhereTwoShapesOverlapSelectsTheUpperOne()
		{
			using (Canvas canvas = new Canvas())
			{
				// The rectangles overlap from (150, 150) to (200, 200), and (175, 175) lies in
				// both.
				AddRectangle(canvas, new Point(100, 100), new Point(200, 200));
				ElementRectangle upper = AddRectangle(canvas, new Point(150, 150), new Point(250, 250));
				canvas.Host.CurrentTool = "Selection";
				// A shape just drawn is selected, so the selection is cleared first and only the
				// click can select.
				canvas.Page.SelectedElements.Clear();

				canvas.Click(new Point(175, 175));

				Assert.Equal(new Element[] { upper }, canvas.Page.SelectedElements.Cast<Element>());
			}
		}

		[Fact]
		public void ClickOnAThinConnectorSelectsIt()
		{
			using (Canvas canvas = new Canvas())
			{
				canvas.Host.CurrentTool = "Connector";
				// A vertical connector at x 200; a click 2 pixels to its side must still hit it.
				canvas.Drag(new Point(200, 100), new Point(200, 300));
				Element connector = Single(canvas);
				canvas.Host.CurrentTool = "Selection";
				canvas.Page.SelectedElements.Clear();

				canvas.Click(new Point(202, 200));

				Assert.True(connector.Selected);
			}
		}

		[Fact]
		public void GroupClickedWithTheSelectionToolShowsItsHandles()
		{
			using (Canvas canvas = new Canvas())
			{
				// Together the rectangles span (100, 100) to (260, 220), so the group's top right
				// corner is at (260, 100), which the 11 x 11 box round it covers.
				ElementRectangle first = AddRectangle(canvas, new Point(100, 100), new Point(160, 140));
				ElementRectangle second = AddRectangle(canvas, new Point(200, 180), new Point(260, 220));
				canvas.Page.SelectedElements.Clear();
				SimpleElementCollection both = new SimpleElementCollection();
				both.Add(first);
				both.Add(second);
				Group group = ElementFunctionality.GroupElements(both);
				canvas.Host.CurrentTool = "Selection";
				// The group's top right corner, where neither rectangle draws.
				Rectangle corner = new Rectangle(255, 95, 11, 11);
				// The waits let the view repaint before its ink is counted.
				canvas.Wait(100);
				int before = canvas.Ink(corner);

				// (130, 120) lies inside the first rectangle; the click must select the group the
				// rectangle belongs to, not the rectangle itself.
				canvas.Click(new Point(130, 120));
				canvas.Wait(100);

				Assert.Equal(new Element[] { group }, canvas.Page.SelectedElements.Cast<Element>());
				Assert.True(canvas.Ink(corner) > before);
			}
		}

		[Theory]
		[InlineData("ArtisticText", typeof(ElementArtisticText))]
		[InlineData("ParagraphText", typeof(ElementParagraphText))]
		public void TextToolsEditTheTextInPlace(string tool, Type shape)
		{
			using (Canvas canvas = new Canvas())
			{
				canvas.Host.CurrentTool = tool;
				canvas.Drag(new Point(100, 100), new Point(300, 160));
				// The drag opens exactly one TextBox on the viewer for typing the text.
				TextBox editor = Assert.Single(canvas.Viewer.Controls.OfType<TextBox>());
				editor.Text = "Tank farm";
				// A press elsewhere with another tool ends the edit and keeps the text.
				canvas.Host.CurrentTool = "Selection";
				canvas.Click(new Point(400, 400));

				Element text = Single(canvas);
				Assert.IsType(shape, text);
				Assert.Equal("Tank farm", text.Text);
				// The editor is removed once the edit has ended.
				Assert.Empty(canvas.Viewer.Controls.OfType<TextBox>());
			}
		}

		[Fact]
		public void ZoomToolDoublesOnClickAndPanToolDragsTheView()
		{
			using (Canvas canvas = new Canvas())
			{
				// The zoom level is read first so that the doubled value can be compared with it,
				// within 0.5.
				double zoom = canvas.Page.ZoomLevel.Value;
				canvas.Host.CurrentTool = "Zoom";
				canvas.Click(new Point(300, 300));
				// A click waits out the double-click time before it zooms.
				canvas.Wait(SystemInformation.DoubleClickTime + 300);
				Assert.Equal(zoom * 2, canvas.Page.ZoomLevel.Value, 0.5);

				canvas.Host.CurrentTool = "Pan";
				double left = Mm(canvas.Page.PageView.ViewRectangle.Left);
				// Dragging 100 pixels to the left moves the view rectangle's left edge to a larger
				// value in millimetres.
				canvas.Drag(new Point(300, 300), new Point(200, 300));
				Assert.True(Mm(canvas.Page.PageView.ViewRectangle.Left) > left);
			}
		}

		[Fact]
		public void ImageToolFillsTheDraggedFrameWithThePictureChosen()
		{
			// An 80 x 50 picture filled with navy, saved as a PNG to a temporary file for the file
			// dialog to pick.
			string file = System.IO.Path.GetTempFileName();
			using (Bitmap picture = new Bitmap(80, 50))
			{
				using (Graphics g = Graphics.FromImage(picture))
					g.Clear(Color.Navy);
				picture.Save(file, System.Drawing.Imaging.ImageFormat.Png);
			}
			using (Canvas canvas = new Canvas())
			using (Dialogs dialogs = new Dialogs())
			{
				canvas.Host.CurrentTool = "Image";
				// The answer is queued before the drag because the file dialog is modal and opens
				// during it; the Dialogs timer types in the path and presses the accept button.
				dialogs.PickFile(file);
				canvas.Drag(new Point(100, 100), new Point(260, 180));
				canvas.Wait(100);
				// The wait lets the picture load and draw before its file is deleted.
				System.IO.File.Delete(file);

				// The 80 x 50 picture is stretched over the frame, and drawn nowhere else.
				Rectangle frame = new Rectangle(100, 100, 160, 80);
				Assert.IsType<ElementPicture>(Single(canvas));
				Assert.Equal(frame, canvas.ToPixels(Single(canvas).Bounds));
				// 156 x 76 is the frame shrunk by 2 pixels on each side, so every one of those
				// pixels is inked.
				Assert.Equal(156 * 76, canvas.Ink(Rectangle.Inflate(frame, -2, -2)));
				// Growing the box by 10 pixels adds no ink, so nothing is drawn outside the frame.
				Assert.Equal(canvas.Ink(frame), canvas.Ink(Rectangle.Inflate(frame, 10, 10)));
				// No other modal dialog showed, so the file dialog was the one answered.
				Assert.Equal(0, dialogs.Unexpected);
			}
		}

		[Fact]
		public void HandlesOfTheSelectedShapeResizeAndRotateIt()
		{
			using (Canvas canvas = new Canvas())
			{
				// The shape just drawn is selected, its handles on its frame.
				ElementRectangle rectangle = AddRectangle(canvas, new Point(100, 100), new Point(220, 160));
				canvas.Host.CurrentTool = "Selection";
				// (220, 160) is the bottom right handle. Dragging it by (60, 40) resizes the shape
				// to 180 x 100 and keeps its top left corner.
				canvas.Drag(new Point(220, 160), new Point(280, 200));
				Assert.Equal(new Rectangle(100, 100, 180, 100), canvas.ToPixels(rectangle.Bounds));

				// The rotation handle, 12 pixels out from the top right corner, turned a quarter
				// round the centre (190, 150).
				canvas.Drag(new Point(292, 88), new Point(252, 252));
				// Turned a quarter round (190, 150), the 180 x 100 frame becomes 100 x 180 about
				// the same centre: left 190 - 50 = 140, top 150 - 90 = 60.
				Assert.Equal(90, rectangle.Angle.Degree, 1);
				Assert.Equal(new Rectangle(140, 60, 100, 180), canvas.ToPixels(rectangle.Bounds));
			}
		}
	}
}
