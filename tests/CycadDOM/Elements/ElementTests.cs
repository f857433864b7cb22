/*
 * Unit tests for the diagram element model: cloning, gluing connectors to connection points and to
 * outlines, pasting, hit testing of element points, invalidation order, rotation, connection
 * limits, groups with their undo journal, and styles with their save-and-reopen round trip. Most
 * tests build a Document with one page and add elements through
 * PageFunctionality.AddElementToPage, so the elements are part of a page before they are glued,
 * moved or undone. Results are read in millimetres and rounded by the Mm helper. Small element
 * subclasses declared here add their points, size themselves or override callbacks the way process
 * units do. SaveAndReopen writes an object to an in-memory document storage and loads it back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using IxdaLio.Utility;
using Xunit;

namespace CycadProcess.Tests.CycadDOM.Elements
{
	using Document = IxdaLio.CycadDOM.Document;

	public class ElementTests
	{
		/// <summary>
		/// A unit as the process libraries write them: its points are added when it joins a
		/// document, an inlet on the left and an outlet on the right.
		/// </summary>
		private class Unit : Custom2DElement
		{
			/// <summary>
			/// Each Unit creates its own two points with the instance and exposes them as fields,
			/// so tests can glue to them and read their Location directly.
			/// </summary>
			public ConnectionPoint Inlet = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Inlet");
			public ConnectionPoint Outlet = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Outlet");
			/// <summary>
			/// CloneInternals below copies this field onto a clone, and
			/// ClonedElementIsIndependentOfItsOriginal checks that the copy keeps "T-7".
			/// </summary>
			public string Tag = "T-1";

			public Unit() { }

			/// <summary>
			/// Constructor taking a deserialization archive; it leaves all reading to the base
			/// class.
			/// </summary>
			protected Unit(StructuredDeserializationArchive archive) : base(archive) { }

			protected override void OnAddToDiagram(Document document)
			{
				base.OnAddToDiagram(document);
				// Points are added only while the list is empty, so joining a document again, or a
				// unit whose list was filled beforehand, adds no duplicates.
				if (this.ConnectionPoints.Count == 0)
				{
					this.ConnectionPoints.Add(this.Inlet);
					this.ConnectionPoints.Add(this.Outlet);
				}
			}

			/// <summary>
			/// Adds the Tag field to what the base copies; the base call comes first so the
			/// element's own state is already in place on the copy.
			/// </summary>
			protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
			{
				base.CloneInternals(shallowCopy, resetNontransferableData);
				(shallowCopy as Unit).Tag = this.Tag;
			}
		}

		/// <summary>
		/// Builds a rectangle in millimetres from left, top, width and height, so the asserted
		/// numbers can be worked out straight from the inputs.
		/// </summary>
		private static Rectangle2D Mm(double x, double y, double w, double h)
		{
			return new Rectangle2D(x, y, w, h, MeasurementUnitType.Millimeter);
		}

		/// <summary>
		/// Sets the bounds first and then adds the unit to the page, so the unit belongs to the
		/// page's document before the test glues or moves it.
		/// </summary>
		private static Unit AddUnit(Page page, Rectangle2D bounds)
		{
			Unit unit = new Unit();
			unit.BoundingRectangle = bounds;
			PageFunctionality.AddElementToPage(page, unit);
			return unit;
		}

		/// <summary>
		/// Rounds to six decimals so tiny floating-point residue left by unit conversions still
		/// compares equal to whole numbers in Assert.Equal.
		/// </summary>
		private static double Mm(MeasurementUnit value)
		{
			return Math.Round(value.Millimeter, 6);
		}

		[Fact]
		public void ClonedElementIsIndependentOfItsOriginal()
		{
			// The test changes the copy's position, fill colour and pin point and then checks the
			// original kept its own, which shows the clone shares none of these with it.
			Unit original = new Unit();
			original.BoundingRectangle = Mm(10, 10, 40, 20);
			original.Style.FillProperties.Color = Color.Red;
			original.Tag = "T-7";

			Unit copy = (Unit)original.Clone();
			// Moving the copy 5 mm right takes its left edge from 10 to 15 while the original
			// stays at 10.
			copy.Move(new MeasurementUnit(5, MeasurementUnitType.Millimeter), new MeasurementUnit(0, MeasurementUnitType.Millimeter));
			copy.Style.FillProperties.Color = Color.Blue;
			copy.PinPoint.PositionType = ElementPointPositionType.TopLeft;

			Assert.Equal("T-7", copy.Tag);
			// Each clone gets a new object id.
			Assert.NotEqual(original.ObjectId, copy.ObjectId);
			Assert.Equal(10, Mm(original.BoundingRectangle.Left));
			Assert.Equal(15, Mm(copy.BoundingRectangle.Left));
			Assert.Equal(Color.Red.ToArgb(), original.Style.FillProperties.Color.ToArgb());
			// The pin point defaults to Center, and the original keeps it after the copy's pin
			// point is set to TopLeft.
			Assert.Equal(ElementPointPositionType.Center, original.PinPoint.PositionType);
			// Each pin point is owned by its own element, so the copy's points do not point back
			// at the original.
			Assert.Same(original, original.PinPoint.Owner);
			Assert.Same(copy, copy.PinPoint.Owner);
		}

		[Fact]
		public void ConnectorGluedToTwoUnitsFollowsWhenAUnitMoves()
		{
			Document document = new Document();
			Page page = document.AddPage();
			Unit feed = AddUnit(page, Mm(10, 10, 20, 20));
			Unit pump = AddUnit(page, Mm(100, 10, 20, 20));
			// The connector starts at feed's right-middle outlet (30, 20) and ends at pump's
			// left-middle inlet (100, 20); the two Glue calls tie its plug points to those
			// connection points.
			RoutingConnector stream = new RoutingConnector(feed.Outlet.Location, pump.Inlet.Location);
			PageFunctionality.AddElementToPage(page, stream);
			Assert.True(feed.Glue(stream.PlugPoints[0], feed.Outlet));
			Assert.True(pump.Glue(stream.PlugPoints[1], pump.Inlet));

			// The pump moves 10 mm right and 40 mm down to (110, 50), so its inlet goes to (110,
			// 60); the glued end follows while the start stays at (30, 20).
			pump.Move(new MeasurementUnit(10, MeasurementUnitType.Millimeter), new MeasurementUnit(40, MeasurementUnitType.Millimeter));

			Assert.Equal(110, Mm(stream.EndPoint.X));
			Assert.Equal(60, Mm(stream.EndPoint.Y));
			Assert.Equal(30, Mm(stream.StartPoint.X));
			// Both points lie on sides, so two bends halfway make right angles.
			Point2D[] bends = stream.GetRoutingPoints();
			Assert.Equal(2, bends.Length);
			// Halfway in x between 30 and 110 is 70, so the route runs (30, 20), (70, 20), (70,
			// 60), (110, 60).
			Assert.Equal(70, Mm(bends[0].X));
			Assert.Equal(20, Mm(bends[0].Y));
			Assert.Equal(70, Mm(bends[1].X));
			Assert.Equal(60, Mm(bends[1].Y));
			// The far elements only, never the connector between; asked to exclude connectors,
			// a stream at the far end is left out as well.
			SimpleElementCollection upstream = pump.GetConnectedElements(ConnectionFlow.Input, true);
			Assert.Equal(1, upstream.Count);
			Assert.Same(feed, upstream[0]);
			// A second connector whose end is glued dynamically onto the stream itself, giving the
			// tap a connector and no element at its far end.
			RoutingConnector tap = new RoutingConnector(new Point2D(140, 20, MeasurementUnitType.Millimeter), new Point2D(150, 20, MeasurementUnitType.Millimeter));
			PageFunctionality.AddElementToPage(page, tap);
			Assert.NotNull(stream.GlueDynamically(tap.PlugPoints[1]));
			// Without exclusion the tap's output side reports the stream it is glued to.
			Assert.Same(stream, tap.GetConnectedElements(ConnectionFlow.Output)[0]);
			Assert.Equal(0, tap.GetConnectedElements(ConnectionFlow.Output, true).Count);
			// The tap adds nothing to the pump's lists: its input is still feed and it has no
			// output elements.
			Assert.Same(feed, pump.GetConnectedElements(ConnectionFlow.Input)[0]);
			Assert.Equal(0, pump.GetConnectedElements(ConnectionFlow.Output).Count);
		}

		[Fact]
		public void PastedCopiesAreGluedAmongThemselvesOnly()
		{
			Document document = new Document();
			Page page = document.AddPage();
			Unit feed = AddUnit(page, Mm(10, 10, 20, 20));
			Unit pump = AddUnit(page, Mm(100, 10, 20, 20));
			RoutingConnector stream = new RoutingConnector(feed.Outlet.Location, pump.Inlet.Location);
			PageFunctionality.AddElementToPage(page, stream);
			feed.Glue(stream.PlugPoints[0], feed.Outlet);
			pump.Glue(stream.PlugPoints[1], pump.Inlet);

			// Only feed and stream are copied, leaving pump out, so the copied stream's end has no
			// copied element to glue to.
			ElementClipping clipping = new ElementClipping();
			clipping.CopyElements(new SimpleElementCollection(new System.Collections.ArrayList { feed, stream }));
			// The z order passed by reference starts at the page's element count, three here.
			int zOrder = page.Elements.Count;
			System.Collections.ArrayList pasted = clipping.PasteToPage(page, ref zOrder);

			Unit feedCopy = (Unit)pasted[0];
			RoutingConnector streamCopy = (RoutingConnector)pasted[1];
			// Three originals plus the two pasted copies.
			Assert.Equal(5, page.Elements.Count);
			// The copy's start is glued to the copied feed's outlet rather than the original's,
			// and its end, whose target was not copied, is left unglued.
			Assert.Same(feedCopy.Outlet, streamCopy.PlugPoints[0].ConnectedTo);
			Assert.Null(streamCopy.PlugPoints[1].ConnectedTo);
			// The original pump's inlet still has the original stream as its one connection.
			Assert.Same(stream, pump.Inlet.Connections[0].Owner);
			Assert.Equal(1, pump.Inlet.ConnectionsCount);
		}

		[Fact]
		public void ConnectorGluedOntoARectangleOutlineKeepsItsPlaceWhenResized()
		{
			Document document = new Document();
			Page page = document.AddPage();
			ElementRectangle box = new ElementRectangle(Mm(10, 10, 40, 20));
			PageFunctionality.AddElementToPage(page, box);
			RoutingConnector line = new RoutingConnector(new Point2D(0, 0, MeasurementUnitType.Millimeter), new Point2D(50, 15, MeasurementUnitType.Millimeter));
			PageFunctionality.AddElementToPage(page, line);

			// The line's end (50, 15) lies on the box's right edge 5 of its 20 mm down, and it is
			// glued to the outline rather than to a connection point.
			Assert.NotNull(box.GlueDynamically(line.PlugPoints[1]));
			box.BoundingRectangle = Mm(10, 10, 80, 40);

			// The end sat on the right edge a quarter down; it stays there.
			Assert.Equal(90, Mm(line.EndPoint.X));
			// With the box now 80 by 40 from (10, 10), a quarter down its right edge is (90, 20).
			Assert.Equal(20, Mm(line.EndPoint.Y));
		}

		[Fact]
		public void ConnectorBetweenTwoRectanglesTakesTheFacingEdgeMiddles()
		{
			ElementRectangle feed = new ElementRectangle(Mm(10, 10, 40, 20));
			ElementEllipse pump = new ElementEllipse(Mm(100, 40, 20, 20));
			RoutingConnector line = new RoutingConnector(new Point2D(30, 20, MeasurementUnitType.Millimeter), new Point2D(110, 50, MeasurementUnitType.Millimeter));
			ConnectionPoint start, end;
			// The start comes from feed's connection points and the end from pump's; with the
			// ellipse right of and below the rectangle, the facing points are the rectangle's
			// right middle (50, 20) and the ellipse's left middle (100, 50).
			ElementFunctionality.GetClosestConnectionPoints(feed, pump, line.PlugPoints[0], line.PlugPoints[1], out start, out end);

			Assert.Equal(new Point2D(50, 20, MeasurementUnitType.Millimeter), start.Location);
			Assert.Equal(new Point2D(100, 50, MeasurementUnitType.Millimeter), end.Location);
			// Copies and reopened shapes have the four points once.
			Assert.Equal(4, ((Element)feed.Clone()).ConnectionPoints.Count);
			Assert.Equal(4, ((Element)SaveAndReopen(pump)).ConnectionPoints.Count);
		}

		[Fact]
		public void OnlyThePointsTheElementShowsNowAreHit()
		{
			ElementRectangle box = new ElementRectangle(Mm(10, 10, 40, 20));
			MeasurementUnit pad = new MeasurementUnit(1, MeasurementUnitType.Millimeter);
			Point2D center = new Point2D(30, 20, MeasurementUnitType.Millimeter);
			Point2D rightMiddle = new Point2D(50, 20, MeasurementUnitType.Millimeter);

			// The last argument limits the test to points the element shows now: an unselected box
			// shows no pin point, so the centre hits nothing, while passing false finds the pin
			// point there.
			Assert.Null(box.HitTestElementPoint(typeof(ElementPoint), center, pad, true));
			Assert.Same(box.PinPoint, box.HitTestElementPoint(typeof(ElementPoint), center, pad, false));
			// Selecting the box shows its pin point and its resize handles.
			box.Selected = true;
			Assert.Same(box.PinPoint, box.HitTestElementPoint(typeof(ElementPoint), center, pad, true));
			// The handle on the right edge wins over the connection point under it.
			Assert.IsType<ResizeHandle>(box.HitTestElementPoint(typeof(ElementPoint), rightMiddle, pad, true));

			// Deselecting draws again where the handles were.
			Rectangle2D shown = box.GetRenderArea(typeof(ElementPoint));
			Rectangle2D redrawn = Rectangle2D.Empty;
			// The handler reads the point render area at the moment of each invalidation, so the
			// union covers the selected area only if an invalidation came while the handles were
			// still shown.
			box.Invalidated += (sender, e) => redrawn = Rectangle2D.Union(redrawn, box.GetRenderArea(typeof(ElementPoint)));
			box.Selected = false;
			Assert.True(redrawn.Contains(shown));
		}

		/// <summary>A shape that places its point again whenever it is invalidated (as the PFD symbols do).</summary>
		private class SelfPlacingShape : ElementRectangle
		{
			/// <summary>
			/// Counts calls of OnInvalidated.
			/// </summary>
			public int Invalidations;
			/// <summary>
			/// Starts at -1 degrees so an angle recorded at the first invalidation can be told from
			/// none recorded.
			/// </summary>
			public Angle AngleSeen = new Angle(-1, AngleUnitType.Degree);

			protected override void OnInvalidated(EventArgs e)
			{
				// Only the first invalidation records the angle.
				if (this.Invalidations++ == 0)
					this.AngleSeen = this.Angle;
				// ConnectionPoints[0] must exist; setting its offset and toggling its position
				// type on every call changes the point while the shape is being invalidated.
				ConnectionPoint point = this.ConnectionPoints[0];
				point.Offset = new Point2D(0, 2, MeasurementUnitType.Millimeter);
				point.PositionType = point.PositionType == ElementPointPositionType.TopLeft ? ElementPointPositionType.TopCenter : ElementPointPositionType.TopLeft;
				base.OnInvalidated(e);
			}
		}

		[Fact]
		public void InvalidationComesBeforeAChangeAndNeverNested()
		{
			SelfPlacingShape shape = new SelfPlacingShape();
			// Turning from 0 to 30 degrees invalidates first with the old angle, so AngleSeen ends
			// at 0.
			shape.Angle = new Angle(30, AngleUnitType.Degree);
			int invalidations = shape.Invalidations;

			// First where it was (to erase it); moving its point inside OnInvalidated does not recurse.
			Assert.Equal(0.0, shape.AngleSeen.Degree);
			// Two or three invalidations for one angle change, with none added by the point moves
			// made inside OnInvalidated.
			Assert.InRange(invalidations, 2, 3);
			// The same offset again (made as another type) and a hint proxy's offset are no change.
			shape.ConnectionPoints[0].Offset = new Point2DExtended(new MeasurementUnit(0, MeasurementUnitType.Millimeter), new MeasurementUnit(2, MeasurementUnitType.Millimeter));
			PlugPoint.CreateProxy(shape, PlugPointType.End, ElementPointPositionType.Constant).Offset = new Point2D(5, 5, MeasurementUnitType.Millimeter);
			// The count taken after the angle change is unchanged by either assignment.
			Assert.Equal(invalidations, shape.Invalidations);
		}

		/// <summary>A stream as the process units write it: its callbacks handle its tag point only.</summary>
		private class TaggedStream : RoutingConnector
		{
			/// <summary>
			/// Counts calls of MoveElementPointCallback.
			/// </summary>
			public int TagMoves;

			public TaggedStream() : base(new Point2D(0, 0, MeasurementUnitType.Millimeter), new Point2D(50, 0, MeasurementUnitType.Millimeter)) { }

			/// <summary>
			/// Allows a move only when the caller lets it adjust the offset; with false it refuses.
			/// </summary>
			public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
			{
				return allowAdjustingOffset;
			}

			public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
			{
				this.TagMoves++;
			}
		}

		[Fact]
		public void ConnectorEndsAreDraggedPastASubclassesCallbacks()
		{
			TaggedStream stream = new TaggedStream();
			Size2D offset = new Size2D(new MeasurementUnit(10, MeasurementUnitType.Millimeter), new MeasurementUnit(5, MeasurementUnitType.Millimeter));

			// CanMove is asked with adjusting not allowed, so a call reaching this class's
			// callback would return false; the true result shows the plug point is checked without
			// it.
			Assert.True(stream.PlugPoints[0].CanMove(ref offset, false));
			stream.PlugPoints[0].Move(offset);

			// The start moves from (0, 0) by (10, 5) mm, and TagMoves stays 0 because the move
			// does not go through the subclass's MoveElementPointCallback.
			Assert.Equal(new Point2D(10, 5, MeasurementUnitType.Millimeter), stream.StartPoint);
			Assert.Equal(0, stream.TagMoves);
		}

		/// <summary>A unit that gives itself its size once it sees it has none (as the process units do).</summary>
		private class SelfSizingUnit : Custom2DElement
		{
			protected override void OnSizePositionChanged(EventArgs e)
			{
				base.OnSizePositionChanged(e);
				// A size still in pixels is taken as no size set yet; the inch size changes the
				// unit type, so the next call here does not set it again.
				if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
					this.Size = new Size2D(new MeasurementUnit(1, MeasurementUnitType.Inch), new MeasurementUnit(1, MeasurementUnitType.Inch));
			}
		}

		[Fact]
		public void UnitAddedInCodeTakesItsOwnSizeAsOneStep()
		{
			Document document = new Document();
			Page page = document.AddPage();
			// Clearing after the page is added leaves only the element's addition for the one Undo
			// below.
			document.ActionJournal.Clear();
			SelfSizingUnit unit = new SelfSizingUnit();
			PageFunctionality.AddElementToPage(page, unit);

			// One inch square, no longer in pixels (a pixel does not equal an inch).
			Assert.Equal(MeasurementUnitType.Inch, unit.Size.GetUnitType());
			// A single undo removes the unit, so the size it set while being added was recorded in
			// the same step as the addition.
			document.ActionJournal.Undo();
			Assert.Empty(page.Elements);
		}

		[Fact]
		public void RotatedUnitPlacesItsPointsAndInvertsThem()
		{
			Unit unit = new Unit();
			unit.BoundingRectangle = Mm(0, 0, 40, 20);
			// The unit is not added to a document here, so the outlet is added to its points by
			// hand.
			unit.ConnectionPoints.Add(unit.Outlet);
			unit.Angle = new Angle(90, AngleUnitType.Degree);

			// The right middle (40, 10) turns a quarter clockwise about the centre (20, 10).
			Point2D outlet = unit.Outlet.Location;
			// (40, 10) less the centre (20, 10) is (20, 0); a quarter turn clockwise with y
			// pointing down gives (0, 20), so the outlet is at (20, 30).
			Assert.Equal(20, Mm(outlet.X));
			Assert.Equal(30, Mm(outlet.Y));
			// GetInvertedPoint undoes the rotation and takes the point back to the unrotated (40,
			// 10).
			Point2D back = unit.GetInvertedPoint(outlet);
			Assert.Equal(40, Mm(back.X));
			Assert.Equal(10, Mm(back.Y));
			// The 40 by 20 box turned about (20, 10) covers 20 by 40, from (10, -10) to (30, 30).
			Assert.Equal(10, Mm(unit.Bounds.Left));
			Assert.Equal(-10, Mm(unit.Bounds.Top));

			// A percentage offset is hundredths of the side: a quarter down the left edge.
			unit.Angle = new Angle(0, AngleUnitType.Degree);
			unit.Outlet.PositionType = ElementPointPositionType.TopLeft;
			unit.Outlet.Offset = new Point2D(new MeasurementUnit(0, MeasurementUnitType.Percentage), new MeasurementUnit(25, MeasurementUnitType.Percentage));
			// 25 percent of the 20 mm height, measured from the top at 0, is 5 mm.
			Assert.Equal(5, Mm(unit.Outlet.Location.Y));
		}

		[Fact]
		public void ConnectionPointTakesNoMorePlugsThanItsLimit()
		{
			Document document = new Document();
			Page page = document.AddPage();
			Unit unit = AddUnit(page, Mm(10, 10, 20, 20));
			// MaxLimit.One lets the inlet hold a single plug.
			unit.Inlet.ConnectionsLimit = MaxLimit.One;
			RoutingConnector first = new RoutingConnector(Point2D.Empty, unit.Inlet.Location);
			RoutingConnector second = new RoutingConnector(Point2D.Empty, unit.Inlet.Location);
			PageFunctionality.AddElementToPage(page, first);
			PageFunctionality.AddElementToPage(page, second);

			Assert.True(unit.Glue(first.PlugPoints[1], unit.Inlet));
			Assert.False(unit.Glue(second.PlugPoints[1], unit.Inlet));
			// A plug point as the target is refused as well.
			Assert.False(unit.Glue(first.PlugPoints[0], first.PlugPoints[1]));
			// Setting ConnectedTo to null unglues the first end and frees the inlet for the second
			// connector.
			first.PlugPoints[1].ConnectedTo = null;
			Assert.Equal(0, unit.Inlet.ConnectionsCount);
			Assert.True(unit.Glue(second.PlugPoints[1], unit.Inlet));
		}

		[Fact]
		public void GroupMoveMovesItsElementsOnceThroughUndoAndRedo()
		{
			Document document = new Document();
			Page page = document.AddPage();
			Unit left = AddUnit(page, Mm(10, 10, 20, 20));
			Unit right = AddUnit(page, Mm(50, 10, 20, 20));
			Group group = ElementFunctionality.GroupElements(new SimpleElementCollection(new System.Collections.ArrayList { left, right }));
			// Left spans 10 to 30 and right 50 to 70, so the group is 60 mm wide.
			Assert.Equal(60, Mm(group.BoundingRectangle.Width));

			document.ActionJournal.Clear();
			// Moving the group 5 mm right moves each member once: right goes from 50 to 55, not
			// 60, and undo and redo keep to that.
			group.Move(new MeasurementUnit(5, MeasurementUnitType.Millimeter), new MeasurementUnit(0, MeasurementUnitType.Millimeter));
			Assert.Equal(55, Mm(right.BoundingRectangle.Left));
			document.ActionJournal.Undo();
			Assert.Equal(50, Mm(right.BoundingRectangle.Left));
			document.ActionJournal.Redo();
			Assert.Equal(55, Mm(right.BoundingRectangle.Left));
			// The group's left follows its members from 10 to 15.
			Assert.Equal(15, Mm(group.BoundingRectangle.Left));

			// An element moved on its own widens the group.
			right.Move(new MeasurementUnit(10, MeasurementUnitType.Millimeter), new MeasurementUnit(0, MeasurementUnitType.Millimeter));
			// Right now spans 65 to 85, so the group runs from 15 to 85, 70 mm.
			Assert.Equal(70, Mm(group.BoundingRectangle.Width));
		}

		[Fact]
		public void GroupFlipMirrorsItsElementsAsOneUndoStep()
		{
			Document document = new Document();
			Page page = document.AddPage();
			Unit left = AddUnit(page, Mm(10, 10, 20, 20));
			Unit right = AddUnit(page, Mm(50, 10, 20, 40));
			Group group = ElementFunctionality.GroupElements(new SimpleElementCollection(new System.Collections.ArrayList { left, right }));
			document.ActionJournal.Clear();

			ElementFunctionality.FlipElements(new SimpleElementCollection(new System.Collections.ArrayList { group }), ElementFlip.Horizontal);
			// The group spans 10 to 70, so mirroring about x = 40 sends right (50 to 70) to 10 to
			// 30 and left (10 to 30) to 50 to 70, and sets the member's flip flag.
			Assert.Equal(10, Mm(right.BoundingRectangle.Left));
			Assert.Equal(50, Mm(left.BoundingRectangle.Left));
			Assert.True(right.FlipHorizontal);

			// One undo restores both positions and the flag, so the flip was journaled as a single
			// step.
			document.ActionJournal.Undo();
			Assert.Equal(50, Mm(right.BoundingRectangle.Left));
			Assert.Equal(10, Mm(left.BoundingRectangle.Left));
			Assert.False(right.FlipHorizontal);
		}

		[Fact]
		public void StyleChangeRaisesItsEventAndSurvivesSaveAndReopen()
		{
			Style style = new Style();
			object source = null;
			style.ValueChanged += (sender, e) => source = e.Source;
			style.OutlineProperties.Color = Color.Green;
			// The event's source is the changed property set, not the style.
			Assert.Same(style.OutlineProperties, source);

			style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
			style.OutlineProperties.EndCap = LineCap.ArrowFilled;
			style.FillProperties.Type = FillType.Hatched;
			style.FillProperties.HatchType = HatchType.Vertical;
			style.TextProperties.Font = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold);
			style.TextProperties.VerticalAlignment = VerticalAlignment.Bottom;

			Style loaded = (Style)SaveAndReopen(style);

			// CompareValue compares the loaded values with the original's; the asserts below check
			// single values of each property set.
			Assert.True(loaded.CompareValue(style));
			Assert.Equal(0.5, loaded.OutlineProperties.Weight.Weight.Millimeter, 6);
			Assert.Equal(LineCapStyle.ArrowFilled, loaded.OutlineProperties.EndCap.Style);
			Assert.Equal(HatchStyle(loaded), System.Drawing.Drawing2D.HatchStyle.Vertical);
			Assert.Equal(FontStyle.Bold, loaded.TextProperties.Font.Style);
			// The fill colour was never set, so it is not stored as a local value after loading.
			Assert.False(loaded.FillProperties.IsLocal("Color"));
		}

		/// <summary>
		/// Reads the fill's HatchType as a System.Drawing HatchStyle so it can be compared with
		/// HatchStyle.Vertical.
		/// </summary>
		private static System.Drawing.Drawing2D.HatchStyle HatchStyle(Style style)
		{
			return style.FillProperties.HatchType;
		}

		[Fact]
		public void StyleFollowsItsSourceUntilSetLocally()
		{
			Style source = new Style();
			Style style = new Style();
			style.SetExternalSource(source, false);
			int changes = 0;
			style.ValueChanged += (sender, e) => changes++;

			source.FillProperties.Color = Color.Yellow;
			Assert.Equal(Color.Yellow, style.FillProperties.Color);
			// The source change reaches the style's ValueChanged once.
			Assert.Equal(1, changes);

			// A local value wins over later source changes until ClearLocalValue drops it and the
			// source's value shows again.
			style.FillProperties.Color = Color.Navy;
			source.FillProperties.Color = Color.Orange;
			Assert.Equal(Color.Navy, style.FillProperties.Color);
			style.ClearLocalValue();
			Assert.Equal(Color.Orange, style.FillProperties.Color);

			// A source disposed (a temporary style of a drawing) leaves its values in effect.
			source.Dispose();
			Assert.Equal(Color.Orange, style.FillProperties.Color);
		}

		private static object SaveAndReopen(object saved)
		{
			// Writes into a MemoryStream and reads the same stream back, so nothing touches the
			// disk.
			XmlDocumentHeader header = new XmlDocumentHeader { FileType = "Flowsheet", DataSchema = DocumentDataSchema.BlockAllocation, SchemaVersion = DottedVersion.BuildVersion(1, 0, 0, 0) };
			MemoryStream stream = new MemoryStream();
			DocumentStorage storage = new DocumentStorage(stream, header, true);
			SerializationStorage writer = new SerializationStorage(storage);
			DocumentFile file = writer.RootFolder.CreateFile("Document");
			writer.SaveObject(file.Stream, saved);
			// The file is closed and the storage flushed before a second DocumentStorage is opened
			// on the stream for reading.
			file.Close();
			storage.Flush();

			SerializationStorage reader = new SerializationStorage(new DocumentStorage(stream, new XmlDocumentHeader(), false));
			file = reader.RootFolder.OpenFile("Document");
			// The loaded object is a new instance, so callers compare it with the saved one by
			// value.
			object loaded = reader.LoadObject(file.Stream);
			file.Close();
			return loaded;
		}
	}
}
