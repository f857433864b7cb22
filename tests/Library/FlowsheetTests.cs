/*
 * Tests that drive either the whole main window (MainForm, with its DesktopHost, library toolbox,
 * property grid and command manager) or a bare Canvas through the Flowsheet helpers. Units,
 * streams and connectors are dropped from the library, their plug points are dragged onto
 * connection points, and properties are typed through their converters and editors; the results
 * are then checked on the live page and again after the document is saved and reopened. Tests that
 * use MainForm call Show and pump messages before searching its control tree with All. Modal
 * dialogs raised by commands are answered by a Dialogs instance or by FireOnFile's timer, because
 * each command blocks until its dialog closes. Flowsheet.Library is a static shared by every test,
 * and the "DesktopHost" collection makes xUnit run these tests one at a time.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CycadProcessJALTELINDesignTool;
using CycadProcessPFDLibrary;
using DorvoTec;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost;
using IxdaLio.ToolBox.PageControl;
using CycadProcess.Tests.DesktopHostTests;
using Xunit;

namespace CycadProcess.Tests.Library
{
	using Document = IxdaLio.CycadDOM.Document;

	/// <summary>
	/// A flowsheet built from the main window's library: units placed, joined by streams and
	/// connectors, edited through their converters, saved and reopened.
	/// </summary>
	[Collection("DesktopHost")]
	public class FlowsheetTests
	{
		/// <summary>Every control inside the control.</summary>
		private static System.Collections.Generic.IEnumerable<Control> All(Control control)
		{
			// Walks the tree depth-first and lazily: each child comes before its own descendants,
			// and the tree is read only as the caller enumerates, so controls added later are
			// found by a fresh call.
			foreach (Control child in control.Controls)
			{
				yield return child;
				foreach (Control inner in All(child))
					yield return inner;
			}
		}

		/// <summary>
		/// The toolbox's top-level nodes are the library's family names, sorted. A dropped unit is
		/// centred on the drop point, selected, shown in the grid, and removed by a single undo.
		/// </summary>
		[Fact]
		public void ToolboxListsTheLibraryByFamilyAndTheDroppedUnitIsShownInTheGrid()
		{
			using (MainForm form = new MainForm())
			{
				// Show creates the window's handles and DoEvents runs the pending messages; only
				// then are the toolbox, host and grid searched for.
				form.Show();
				Application.DoEvents();
				// Single throws unless exactly one control of that type exists anywhere in the
				// window, so the lookup itself also checks the layout.
				LibraryToolbox toolbox = All(form).OfType<LibraryToolbox>().Single();
				DesktopHost host = All(form).OfType<DesktopHost>().Single();
				// The grid is taken from the editor components by its key; the cast fails if that
				// entry is not a PropertyGrid.
				PropertyGrid grid = (PropertyGrid)form.EditorComponents["PropertyBrowser"];

				// Every family, the deprecated, internal and development ones too, with its types; a
				// type of several families under each of them.
				Assert.Equal(Flowsheet.Library.Families.OrderBy(f => f), toolbox.Nodes.Cast<TreeNode>().Select(n => n.Text));
				// Returns the child nodes of the one top-level node with the family's text. Single
				// throws if the family is missing or listed twice.
				Func<string, TreeNode[]> listed = family => toolbox.Nodes.Cast<TreeNode>().Single(n => n.Text == family).Nodes.Cast<TreeNode>().ToArray();
				// The names are sorted before the comparison, so only the set of exactly these
				// five names is checked, not their order in the tree.
				Assert.Equal(new[] { "BallMill", "HighPressureGrindingRoll", "JawCrusher", "RodMill", "SAGMill" },
					listed("Cycad Mineral Processing Library").Select(n => n.Text).OrderBy(n => n));
				// A type that belongs to two families appears under both of them but not under a
				// third family it is not part of.
				Assert.Contains(listed("Steady State"), n => n.Text == "Stream Join");
				Assert.Contains(listed("Dynamic"), n => n.Text == "Stream Join");
				Assert.DoesNotContain(listed("Common"), n => n.Text == "Stream Join");
				// Only the count is compared, so each type of this family has its own node.
				Assert.Equal(Flowsheet.Library.GetElementTypes("Old Library").Length, listed("Old Library").Length);
				// The node's Tag holds the TemplateInstanceType, which is what Flowsheet.Drop
				// passes as the drag data.
				TemplateInstanceType tankType = (TemplateInstanceType)listed("Old Library").Single(n => n.Text == "OverflowTank").Tag;

				// The unit takes its own size and is centred where it is dropped.
				Element tank = Flowsheet.Drop(host.PageViewer, tankType, new Point(300, 250));
				// Dropping creates the concrete unit class, not a generic element, on the page
				// that is active in the host.
				Assert.IsType<OverflowTank>(tank);
				Assert.Same(host.Document.ActivePage, tank.Page);
				// The unit keeps its own size in a physical unit rather than taking a pixel size
				// from the viewer.
				Assert.NotEqual(IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Pixel, ((OverflowTank)tank).Size.GetUnitType());
				// The centre of the bounds is converted back to control pixels using the viewer's
				// DPI and rounded; it must land on the drop point (300, 250) exactly.
				Assert.Equal(new Point(300, 250), Point.Round(host.PageViewer.WorldToControl(tank.Bounds.Center).ToPointF(host.PageViewer.DpiX, host.PageViewer.DpiY)));
				// The new element is selected, and the grid shows only it.
				Assert.True(tank.Selected);
				Assert.Equal(new object[] { tank }, grid.SelectedObjects);

				// The drop is one step of the history; undone, the grid shows nothing.
				host.Document.ActionJournal.Undo();
				// One Undo empties the page, so the whole drop is a single journal entry. The
				// selection in the grid goes with it.
				Assert.Empty(host.Document.ActivePage.Elements);
				Assert.Empty(grid.SelectedObjects);
			}
		}

		/// <summary>
		/// Typing a tag in the grid row makes the document dirty, so the New command asks whether
		/// to save. Closing that box without a choice keeps the drawing.
		/// </summary>
		[Fact]
		public void TagEditedInThePropertyGridIsAChangeThatNewAsksToSave()
		{
			using (MainForm form = new MainForm())
			using (Dialogs dialogs = new Dialogs())
			{
				form.Show();
				Application.DoEvents();
				DesktopHost host = All(form).OfType<DesktopHost>().Single();
				PropertyGrid grid = (PropertyGrid)form.EditorComponents["PropertyBrowser"];
				Flowsheet.Drop(host.PageViewer, Flowsheet.Library.FindElementType(typeof(PumpSlurry)), new Point(300, 250));
				// The reference is kept so that the check at the end can tell whether New replaced
				// the document.
				Document saved = host.Document;
				// The dirty flag is cleared after the drop, so only the tag edit can make New ask.
				saved.IsDirty = false;

				// The row's text box hands the typed text to its entry, as Mono's grid does.
				GridItem root = grid.SelectedGridItem;
				// Climbs from the selected row to the root grid item.
				while (root.Parent != null)
					root = root.Parent;
				// The root's children are the categories and their children are the property rows.
				// The row is found two levels down by its label, and Single requires exactly one
				// such row.
				GridItem tag = root.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()).Single(i => i.Label == "EquipmentTag");
				// Calls the row's SetValue(object, out string) by reflection. The out argument's
				// slot is null on the way in.
				tag.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() }).Invoke(tag, new object[] { "P-101", null });
				// Stays null if no Form is shown, so the assertion below also checks that a box
				// appeared.
				string buttons = null;
				dialogs.Answer<Form>(box =>
				{
					// Records the texts of every control in the box, in tree order and joined by
					// spaces. The handler then closes the box without clicking any of its buttons.
					buttons = string.Join(" ", All(box).Select(c => c.Text));
					box.Close();
				});
				((IxdaLio.EditorBase.CommandManager.CommandManager)form.EditorComponents["CommandManager"]).FireCommand("New", form);

				// "Save the changes to Drawing1?", cancelled: the drawing stays.
				Assert.Equal("Yes No Cancel", buttons);
				// The same instance is still hosted, so New did not replace the drawing.
				Assert.Same(saved, host.Document);
			}
		}

		/// <summary>
		/// Every dropped unit and stream gets a positive ID, and two streams get different IDs.
		/// </summary>
		[Fact]
		public void UnitsAndStreamsPlacedInTheMainWindowGetNumbersOfTheirOwn()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				Application.DoEvents();
				DesktopHost host = All(form).OfType<DesktopHost>().Single();
				SplitTank tank = (SplitTank)Flowsheet.Drop(host.PageViewer, Flowsheet.Library.FindElementType(typeof(SplitTank)), new Point(300, 250));
				ProcessStream first = (ProcessStream)Flowsheet.Drop(host.PageViewer, Flowsheet.Library.FindElementType(typeof(ProcessStream)), new Point(200, 100));
				ProcessStream second = (ProcessStream)Flowsheet.Drop(host.PageViewer, Flowsheet.Library.FindElementType(typeof(ProcessStream)), new Point(400, 100));

				// The split dialog tells the outgoing streams apart by their numbers.
				Assert.True(tank.ProcessUnitID > 0);
				// Both IDs are positive and distinct, so a default zero on either would fail the
				// test.
				Assert.True(first.ProcessStreamID > 0);
				Assert.NotEqual(first.ProcessStreamID, second.ProcessStreamID);
			}
		}

		/// <summary>
		/// A temperature is set as "value, unit" text and its unit is then changed through the
		/// value's own converter. A tag adds ink to the drawing. Both survive a reopen, and an
		/// empty tag or a non-numeric temperature is handled.
		/// </summary>
		[Fact]
		public void TankTemperatureAndTagAreSetThroughTheirConvertersAndKept()
		{
			using (Canvas canvas = new Canvas())
			{
				OverflowTank tank = Flowsheet.Drop<OverflowTank>(canvas, new Point(300, 250));
				// Goes through the converter of the tank's Temperature row, which parses the text
				// into the number and the unit.
				Flowsheet.Set(tank, "Temperature", "80, Kelvin");
				// Sets only the unit row of the temperature value itself. The expected text below,
				// "80.0000, Celcius", shows that the number stays 80 and is not converted.
				Flowsheet.Set(tank.Temperature, "Unit", "Celcius");
				// Ink counts the dark pixels of the page drawn off-screen at 800 × 600. The count
				// before the tag is the baseline for the checks below.
				int untagged = Flowsheet.Ink(canvas.Page);
				Flowsheet.Set(tank, "EquipmentTag", "T-101");
				Assert.Equal("80.0000, Celcius", Flowsheet.Shown(tank, "Temperature"));
				// Drawing the tag adds dark pixels.
				Assert.True(Flowsheet.Ink(canvas.Page) > untagged);

				// The save-and-open round trip goes through a temporary file.
				Document reopened = Flowsheet.Reopen(canvas.Document);
				OverflowTank again = reopened.Pages[0].Elements.OfType<OverflowTank>().Single();
				Assert.Equal("80.0000, Celcius", Flowsheet.Shown(again, "Temperature"));
				Assert.Equal("T-101", again.EquipmentTag);

				// An empty tag is drawn as none; a temperature that is no number is kept as 0, in
				// the default unit.
				Flowsheet.Set(tank, "EquipmentTag", "");
				// Back at the untagged count exactly, so an empty tag leaves nothing drawn.
				Assert.Equal(untagged, Flowsheet.Ink(canvas.Page));
				Flowsheet.Set(tank, "Temperature", "hot");
				Assert.Equal("0.0000, Celcius", Flowsheet.Shown(tank, "Temperature"));
			}
		}

		/// <summary>
		/// The "tag, position" row sets both the tag text and where the tag box sits relative to
		/// the pump.
		/// </summary>
		[Fact]
		public void PumpTagSetInItsGridRowGoesWhereItsPositionSays()
		{
			// (The tag texts themselves are tests/PFD's: TagTextGivesTagAndPositionAndRejectsTextWithoutComma.)
			using (Canvas canvas = new Canvas())
			{
				PumpCentrifugal pump = Flowsheet.Drop<PumpCentrifugal>(canvas, new Point(300, 250));
				Flowsheet.Set(pump, "EquipmentTagAndPosition", "P-101, TopCenter");
				// Redraws the viewer before the tag rectangle's text and bounds are read.
				canvas.Viewer.Refresh();
				Assert.Equal("P-101", pump.TagRectangle.Text);
				// TopCenter puts the tag box above the pump. Y grows downwards, so its bottom must
				// not pass the pump's top.
				Assert.True(pump.TagRectangle.BoundingRectangle.Bottom <= pump.BoundingRectangle.Top);
			}
		}

		/// <summary>
		/// A stream's two ends, dragged onto a tank outlet and a pump inlet, stay glued to the same
		/// owners and points after a reopen.
		/// </summary>
		[Fact]
		public void StreamJoinsTankOutletToPumpInletAndStaysJoined()
		{
			using (Canvas canvas = new Canvas())
			{
				OverflowTank tank = Flowsheet.Drop<OverflowTank>(canvas, new Point(150, 250));
				PumpCentrifugal pump = Flowsheet.Drop<PumpCentrifugal>(canvas, new Point(450, 250));
				Flowsheet.Drop<BallMill>(canvas, new Point(300, 500));
				ProcessStream stream = Flowsheet.Drop<ProcessStream>(canvas, new Point(300, 400));
				// Output points are looked up by name in the element's connection point
				// collection.
				ConnectionPoint outlet = tank.ConnectionPoints["Output10"];
				ConnectionPoint inlet = pump.ConnectionPoints["Inlet"];
				// Plug point 0 is the stream's start and plug point 1 its end.
				Flowsheet.DragOnto(canvas, stream.PlugPoints[0], outlet);
				Flowsheet.DragOnto(canvas, stream.PlugPoints[1], inlet);
				// (The tank's outlets lie close together down its left edge: the start takes one of them.)
				Assert.Equal(new object[] { tank, ConnectionPointType.Output, pump, "Inlet" }, new object[] { stream.PlugPoints[0].ConnectedTo.Owner,
					stream.PlugPoints[0].ConnectedTo.Type, stream.PlugPoints[1].ConnectedTo.Owner, stream.PlugPoints[1].ConnectedTo.Name });

				// Owner identity is checked against the tank in the reopened document, so the
				// connection was rebuilt from the file.
				Document reopened = Flowsheet.Reopen(canvas.Document);
				ProcessStream again = reopened.Pages[0].Elements.OfType<ProcessStream>().Single();
				Assert.Same(reopened.Pages[0].Elements.OfType<OverflowTank>().Single(), again.PlugPoints[0].ConnectedTo.Owner);
				// Whichever outlet the start took, its name is kept by the reopen.
				Assert.Equal(stream.PlugPoints[0].ConnectedTo.Name, again.PlugPoints[0].ConnectedTo.Name);
				Assert.Equal("Inlet", again.PlugPoints[1].ConnectedTo.Name);
			}
		}

		/// <summary>
		/// The editor of the DataAndDesignPoints row toggles the stream's data and design points
		/// between shown and hidden. Once a connector is glued to one of them, a second toggle
		/// leaves them shown.
		/// </summary>
		[Fact]
		public void StreamPointsShowAndHideThroughTheirEditorButStayWhileConnected()
		{
			using (Canvas canvas = new Canvas())
			{
				ProcessStream stream = Flowsheet.Drop<ProcessStream>(canvas, new Point(300, 250));
				// A newly dropped stream starts with its points hidden, which is what the first
				// toggle below reverses.
				Assert.False(stream.Datapoint.Visible);
				UIAddDataAndDesignPointsEventEditor editor = new UIAddDataAndDesignPointsEventEditor();
				// The context carries the stream and its row's descriptor, as the grid passes them
				// to editors.
				Flowsheet.GridContext row = new Flowsheet.GridContext(stream, Flowsheet.Property(stream, "DataAndDesignPoints"));
				// The service provider is null, so the editor works without any grid service.
				editor.EditValue(row, null, stream.DataAndDesignPoints);
				Assert.True(stream.Datapoint.Visible && stream.DesignPoint.Visible);

				Watch watch = Flowsheet.Drop<Watch>(canvas, new Point(300, 450));
				DesignConnector connector = Flowsheet.Drop<DesignConnector>(canvas, new Point(500, 350));
				// Glues the connector's start onto the stream's data point.
				Flowsheet.DragOnto(canvas, connector.PlugPoints[0], stream.Datapoint);
				Assert.Same(stream.Datapoint, connector.PlugPoints[0].ConnectedTo);
				// A second run of the editor would hide the points again, but with a connector
				// glued they stay shown.
				editor.EditValue(row, null, stream.DataAndDesignPoints);
				Assert.True(stream.Datapoint.Visible && stream.DesignPoint.Visible);
			}
		}

		/// <summary>Distance in millimetres from the point to the nearest segment of the stream's route.</summary>
		private static double OffRoute(ProcessStream stream, ElementPoint point)
		{
			// The route is the start point, then the stream's routing points, then the end point,
			// all in millimetres. It therefore always has at least two points.
			PointF[] route = new[] { stream.StartPoint }.Concat(stream.GetRoutingPoints()).Concat(new[] { stream.EndPoint })
				.Select(r => r.ToPointF(IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Millimeter)).ToArray();
			PointF p = point.Location.ToPointF(IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Millimeter);
			// At least one segment exists, so MaxValue is never returned.
			double best = double.MaxValue;
			for (int i = 1; i < route.Length; i++)
			{
				PointF a = route[i - 1], b = route[i];
				double dx = b.X - a.X, dy = b.Y - a.Y, length = dx * dx + dy * dy;
				// t is the projection of p onto the segment ab, clamped to [0, 1]; a zero-length
				// segment uses a. For example, a = (0, 0), b = (10, 0), p = (4, 3) gives length
				// 100 and t = 0.4, so the distance is 3. With p = (15, 3), t clamps to 1 and the
				// distance is √34 ≈ 5.83.
				double t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length));
				best = Math.Min(best, Math.Sqrt(Math.Pow(p.X - a.X - t * dx, 2) + Math.Pow(p.Y - a.Y - t * dy, 2)));
			}
			return best;
		}

		/// <summary>
		/// Once the stream is routed between the tank and the pump, its shown data and design
		/// points lie on the route, and they are drawn while the stream is not selected.
		/// </summary>
		[Fact]
		public void PointsOfARoutedStreamSitOnItsRouteAndShowWhileItIsNotSelected()
		{
			using (Canvas canvas = new Canvas())
			{
				OverflowTank tank = Flowsheet.Drop<OverflowTank>(canvas, new Point(150, 250));
				PumpCentrifugal pump = Flowsheet.Drop<PumpCentrifugal>(canvas, new Point(450, 150));
				ProcessStream stream = Flowsheet.Drop<ProcessStream>(canvas, new Point(300, 400));
				Flowsheet.DragOnto(canvas, stream.PlugPoints[0], tank.ConnectionPoints["Output10"]);
				Flowsheet.DragOnto(canvas, stream.PlugPoints[1], pump.ConnectionPoints["Inlet"]);
				// The click lands on an empty part of the page and clears the selection, so the
				// stream is drawn unselected.
				canvas.Click(new Point(600, 500));
				// The pixel positions are taken before the points are shown; the same squares are
				// then sampled before and after the toggle.
				Point data = Flowsheet.Pixels(canvas, stream.Datapoint), design = Flowsheet.Pixels(canvas, stream.DesignPoint);
				// (The markers, white and orange, cover part of the line where they are drawn.)
				Func<int> ink = () => canvas.Ink(new Rectangle(data.X - 3, data.Y - 3, 7, 7)) + canvas.Ink(new Rectangle(design.X - 3, design.Y - 3, 7, 7));
				int hidden = ink();

				new UIAddDataAndDesignPointsEventEditor().EditValue(new Flowsheet.GridContext(stream, Flowsheet.Property(stream, "DataAndDesignPoints")), null, stream.DataAndDesignPoints);
				canvas.Viewer.Refresh();
				// A positive routing point count means the route has bends, so the points lie on a
				// bent path rather than a straight one.
				Assert.True(stream.GetRoutingPoints().Length > 0);
				// Both points are within 0.1 mm of some segment of the route.
				Assert.True(OffRoute(stream, stream.Datapoint) < 0.1 && OffRoute(stream, stream.DesignPoint) < 0.1);
				// Only a change in ink is required, since the markers may cover dark line pixels
				// with lighter ones.
				Assert.NotEqual(hidden, ink());
			}
		}

		/// <summary>
		/// The stream's table is shown through its grid style's Visible row, and it stays visible
		/// after a reopen.
		/// </summary>
		[Fact]
		public void StreamTableShownThroughItsStyleInTheGridStaysShownWhenReopened()
		{
			using (Canvas canvas = new Canvas())
			{
				ProcessStream stream = Flowsheet.Drop<ProcessStream>(canvas, new Point(300, 250));
				// Goes through the style's own descriptor, the row the grid expands under the
				// stream.
				Flowsheet.Property(stream.ProcessStreamGridStyle, "Visible").SetValue(stream.ProcessStreamGridStyle, true);
				Assert.True(stream.StreamGrid.Visible);
				Assert.True(Flowsheet.Reopen(canvas.Document).Pages[0].Elements.OfType<ProcessStream>().Single().StreamGrid.Visible);
			}
		}

		/// <summary>
		/// Connectors from a design block to a stream's design point, and from the stream's data
		/// point to a watch, pass the stream's tag and type to those controllers. The watch's text
		/// is then checked for one measurement, a ratio of two, and an emptied first value.
		/// </summary>
		[Fact]
		public void WatchAndDesignBlockTakeTheStreamTheirConnectorsComeFromOrGoTo()
		{
			using (Canvas canvas = new Canvas())
			{
				ProcessStream stream = Flowsheet.Drop<ProcessStream>(canvas, new Point(300, 150));
				// A single toggle shows the data and design points of a newly dropped stream, so
				// connectors can be glued to them.
				stream.ToggleDataPointCollection();
				Watch watch = Flowsheet.Drop<Watch>(canvas, new Point(150, 450));
				DesignBlock block = Flowsheet.Drop<DesignBlock>(canvas, new Point(450, 450));

				DesignConnector design = Flowsheet.Drop<DesignConnector>(canvas, new Point(450, 300));
				Flowsheet.DragOnto(canvas, design.PlugPoints[0], block.ConnectionPoints["Design"]);
				Flowsheet.DragOnto(canvas, design.PlugPoints[1], stream.DesignPoint);
				// The block takes the stream's tag, and both its DesignPoint and DesignPointType
				// become "ProcessStream".
				Assert.Equal(new[] { stream.ProcessStreamTag, "ProcessStream", "ProcessStream" }, new[] { block.DesignPointTag, block.DesignPoint, block.DesignPointType });

				DesignConnector measured = Flowsheet.Drop<DesignConnector>(canvas, new Point(150, 300));
				Flowsheet.DragOnto(canvas, measured.PlugPoints[0], stream.Datapoint);
				Flowsheet.DragOnto(canvas, measured.PlugPoints[1], watch.ConnectionPoints["Measurement"]);
				Assert.Equal("ProcessStream", watch.MeasurementPointType);
				// The watch shows the stream at once, and the ratio once a second is joined, also
				// with the first required value left empty.
				Func<string> shown = () => ((ParagraphText)typeof(Watch).GetField("pText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(watch)).Text;
				string tag = stream.ProcessStreamTag;
				// Starts with a space-prefixed "Stream" line, then a temperature line of 0.000
				// after a tab.
				Assert.StartsWith(" Stream " + tag + "\n Temperature: \t 0.000", shown());
				DesignConnector second = Flowsheet.Drop<DesignConnector>(canvas, new Point(300, 350));
				Flowsheet.DragOnto(canvas, second.PlugPoints[0], stream.Datapoint);
				Flowsheet.DragOnto(canvas, second.PlugPoints[1], watch.ConnectionPoints["Measurement2"]);
				// With a second measurement joined, the text becomes "first/second"; here both
				// sides are the same stream's temperature.
				Assert.StartsWith("Stream " + tag + " Temperature/Stream " + tag + " Temperature", shown());
				watch.Measurement2Variable.Value = "2";
				// The first value is emptied after the second is set to 2. The empty string is
				// kept rather than replaced by a default.
				watch.MeasurementVariable.Value = "";
				Assert.Equal("", watch.MeasurementVariable.Value);
				// With the empty value, the ratio line still ends with "= 0.000".
				Assert.EndsWith("Celcius/2 Celcius = 0.000\n", shown());

				Page page = Flowsheet.Reopen(canvas.Document).Pages[0];
				Assert.Equal("ProcessStream", page.Elements.OfType<Watch>().Single().MeasurementPointType);
				Assert.Equal(stream.ProcessStreamTag, page.Elements.OfType<DesignBlock>().Single().DesignPointTag);
				// Every connector has both ends connected after the reopen.
				Assert.All(page.Elements.OfType<DesignConnector>(), c => Assert.True(c.PlugPoints[0].IsConnected && c.PlugPoints[1].IsConnected));
			}
		}

		/// <summary>
		/// Which end of a connector is glued first does not matter: the controller hears the
		/// element at the other end once that end is glued.
		/// </summary>
		[Fact]
		public void ControllersGluedFirstHearTheUnitOrStreamTheirConnectorIsGluedToLast()
		{
			using (Canvas canvas = new Canvas())
			{
				UnitDesigner designer = Flowsheet.Drop<UnitDesigner>(canvas, new Point(150, 150));
				Tank tank = Flowsheet.Drop<Tank>(canvas, new Point(450, 150));
				Watch watch = Flowsheet.Drop<Watch>(canvas, new Point(150, 450));
				ProcessStream stream = Flowsheet.Drop<ProcessStream>(canvas, new Point(450, 450));
				stream.ToggleDataPointCollection();
				// Counts the designer's Connected events.
				int heard = 0;
				designer.Connected += (s, e) => heard++;

				DesignConnector design = Flowsheet.Drop<DesignConnector>(canvas, new Point(300, 300));
				Flowsheet.DragOnto(canvas, design.PlugPoints[0], designer.ConnectionPoints["Design"]);
				// The designer's end is glued first and the tank second; the event fires when the
				// tank end is glued.
				Flowsheet.DragOnto(canvas, design.PlugPoints[1], tank.DesignPoint);
				// Exactly one event was raised, and the designer took the tank's type and
				// "Reaction" as its design variable.
				Assert.Equal(new object[] { 1, "Tank", "Reaction" }, new object[] { heard, designer.DesignPointType, designer.DesignVariable.Variable });
				// The same ReactionList instance, not a copy, is handed to the designer.
				Assert.Same(tank.ReactionList, designer.DesignVariable.ReactionList);

				DesignConnector measured = Flowsheet.Drop<DesignConnector>(canvas, new Point(300, 550));
				// The reverse order: the watch end (plug 1) is glued before the stream end (plug
				// 0).
				Flowsheet.DragOnto(canvas, measured.PlugPoints[1], watch.ConnectionPoints["Measurement"]);
				Flowsheet.DragOnto(canvas, measured.PlugPoints[0], stream.Datapoint);
				Assert.Equal("ProcessStream", watch.MeasurementPointType);
			}
		}

		/// <summary>
		/// Timer and ramp controllers glued to a tank's design point, from either end first, take
		/// the tank's ID and the tank's own design object. A later connector to a non-unit leaves
		/// them as they are.
		/// </summary>
		[Fact]
		public void TimerAndRampControllersJoinedEitherWayTakeTheUnitAndItsDesignValue()
		{
			using (Canvas canvas = new Canvas())
			{
				TimerController timer = Flowsheet.Drop<TimerController>(canvas, new Point(150, 150));
				RampController ramp = Flowsheet.Drop<RampController>(canvas, new Point(150, 450));
				Tank tank = Flowsheet.Drop<Tank>(canvas, new Point(450, 300));
				// A distinctive ID, so the controllers' copies can be told apart from a default.
				tank.ProcessUnitID = 7;

				DesignConnector first = Flowsheet.Drop<DesignConnector>(canvas, new Point(300, 150));
				// The first connector is glued controller-first.
				Flowsheet.DragOnto(canvas, first.PlugPoints[0], timer.ConnectionPoints["Control"]);
				Flowsheet.DragOnto(canvas, first.PlugPoints[1], tank.DesignPoint);
				DesignConnector second = Flowsheet.Drop<DesignConnector>(canvas, new Point(300, 450));
				// The second connector is glued tank-first, then controller.
				Flowsheet.DragOnto(canvas, second.PlugPoints[1], tank.DesignPoint);
				Flowsheet.DragOnto(canvas, second.PlugPoints[0], ramp.ConnectionPoints["Control"]);

				Assert.Equal(new object[] { 7, 7 }, new object[] { timer.ControlPointID, ramp.ControlPointID });
				// Assert.Same checks for the tank's own design object, not for an equal copy.
				Assert.Same(tank.DesignPoint.Design, timer.ControlVariable);
				Assert.Same(tank.DesignPoint.Design, ramp.ControlVariable);

				// Joined to a point of an element that is no process unit (a designer's), they keep the tank.
				UnitDesigner designer = Flowsheet.Drop<UnitDesigner>(canvas, new Point(600, 150));
				// Each controller gets one more connector, from its Control point to the
				// designer's Design point.
				foreach (Element controller in new Element[] { timer, ramp })
				{
					DesignConnector other = Flowsheet.Drop<DesignConnector>(canvas, new Point(450, 500));
					Flowsheet.DragOnto(canvas, other.PlugPoints[0], controller.ConnectionPoints["Control"]);
					Flowsheet.DragOnto(canvas, other.PlugPoints[1], designer.ConnectionPoints["Design"]);
				}
				// The IDs are still 7, so gluing to the designer's point left the controllers'
				// tank unchanged.
				Assert.Equal(new object[] { 7, 7 }, new object[] { timer.ControlPointID, ramp.ControlPointID });
			}
		}

		/// <summary>
		/// A designer and a block, each already joined to the tank, get a second connector to the
		/// stream's data point. Each hears the stream once that connector's far end is glued.
		/// </summary>
		[Fact]
		public void ASecondConnectorOnAJoinedDesignerIsHeardOnceItsFarEndIsGlued()
		{
			using (Canvas canvas = new Canvas())
			{
				UnitDesigner designer = Flowsheet.Drop<UnitDesigner>(canvas, new Point(150, 150));
				DesignBlock block = Flowsheet.Drop<DesignBlock>(canvas, new Point(150, 450));
				Tank tank = Flowsheet.Drop<Tank>(canvas, new Point(450, 300));
				ProcessStream stream = Flowsheet.Drop<ProcessStream>(canvas, new Point(450, 550));
				stream.ToggleDataPointCollection();
				// The same steps are run for the designer and then for the block.
				foreach (Element controller in new Element[] { designer, block })
				{
					DesignConnector design = Flowsheet.Drop<DesignConnector>(canvas, new Point(300, 300));
					Flowsheet.DragOnto(canvas, design.PlugPoints[0], controller.ConnectionPoints["Design"]);
					Flowsheet.DragOnto(canvas, design.PlugPoints[1], tank.DesignPoint);

					// The designer reads the stream at the connector's end, the block at its start.
					int atStream = controller is UnitDesigner ? 1 : 0;
					DesignConnector measured = Flowsheet.Drop<DesignConnector>(canvas, new Point(300, 400));
					// For the designer (atStream = 1), plug 0 goes to its Measurement point and
					// plug 1 to the stream. For the block (atStream = 0), the plugs are swapped.
					// The controller end is always glued first.
					Flowsheet.DragOnto(canvas, measured.PlugPoints[1 - atStream], controller.ConnectionPoints["Measurement"]);
					Flowsheet.DragOnto(canvas, measured.PlugPoints[atStream], stream.Datapoint);
				}

				// The designer reports the measurement as an enum value, while the block reports
				// the string "ProcessStream".
				Assert.Equal(new object[] { eUnitDesignerConnection.ProcessStream, "Tank" }, new object[] { designer.MeasurementPointType, designer.DesignPointType });
				Assert.Equal(new object[] { "ProcessStream", "Tank" }, new object[] { block.MeasurementPointType, block.DesignPointType });
			}
		}

		/// <summary>
		/// The NewPage command adds a page and makes it both the document's active page and the
		/// viewer's page.
		/// </summary>
		[Fact]
		public void NewPageOfTheFileMenuAddsAPageAndShowsIt()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				Application.DoEvents();
				DesktopHost host = All(form).OfType<DesktopHost>().Single();

				((IxdaLio.EditorBase.CommandManager.CommandManager)form.EditorComponents["CommandManager"]).FireCommand("NewPage", form);

				// A count of 2 means the new window's document starts with one page.
				Assert.Equal(2, host.Document.Pages.Count);
				Assert.Same(host.Document.Pages[1], host.Document.ActivePage);
				Assert.Same(host.Document.Pages[1], host.PageViewer.Page);
			}
		}

		/// <summary>Fires the main window's command and, once its file dialog shows, takes the file in it.</summary>
		private static void FireOnFile(MainForm form, string command, string file)
		{
			// A Windows Forms timer ticks on the UI thread, so it still runs while FireCommand
			// blocks in the modal file dialog's message loop.
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				// The dialog is found as the first visible modal form among the open forms.
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal);
				if (dialog != null)
				{
					// Stopped before the dialog is filled in, so a later tick cannot act on
					// another modal form.
					timer.Stop();
					// The file name goes into the dialog's first editable combo box, and the Open
					// or Save button is then clicked.
					All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
					All(dialog).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
				}
			};
			timer.Start();
			((IxdaLio.EditorBase.CommandManager.CommandManager)form.EditorComponents["CommandManager"]).FireCommand(command, form);
			// Reached only after the command returns. If no dialog ever showed, the timer ticks
			// until it is disposed here.
			timer.Dispose();
		}

		/// <summary>
		/// Components imported from a file go to the units already on the page, to units placed
		/// later, and to the solver file, and they survive Save As and Open.
		/// </summary>
		[Fact]
		public void ComponentsImportedFromTheFileMenuGoToUnitsOnThePagesAndStayWithTheDrawing()
		{
			// A new GUID names the temporary drawing, so runs do not share a file.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cyc");
			using (MainForm form = new MainForm())
			{
				form.Show();
				Application.DoEvents();
				DesktopHost host = All(form).OfType<DesktopHost>().Single();
				SpiralConcentrator spiral = (SpiralConcentrator)Flowsheet.Drop(host.PageViewer, Flowsheet.Library.FindElementType(typeof(SpiralConcentrator)), new Point(200, 250));

				// components.xml is read from the test's base directory.
				FireOnFile(form, "ImportComponents", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "components.xml"));
				string[] names = { "Cu (aq)", "CuSO4 (aq)", "H2O (l)", "Fe2O3 (s)", "SiO2 (s)", "O2 (g)" };
				// Each component is shown as formula and state, in file order; there are six of
				// them.
				Assert.Equal(names, spiral.ComponentsList.Cast<ProcessComponent>().Select(c => c.ChemicalFormulaName + " " + c.State));
				Assert.Equal(6, spiral.SeparationsList.Count);
				// A unit placed after the import gets them too, and the solver file lists them.
				BallMill mill = (BallMill)Flowsheet.Drop(host.PageViewer, Flowsheet.Library.FindElementType(typeof(BallMill)), new Point(450, 250));
				// A unit dropped after the import has the same component list, compared item by
				// item.
				Assert.Equal(spiral.ComponentsList.Cast<object>(), mill.ComponentsList.Cast<object>());
				// The solver file lists one Parameter node under Project/ComponentList per
				// component, so six here.
				Assert.Equal(6, SolverFile.Write(host.Document).SelectNodes("Project/ComponentList/Parameter").Count);

				try
				{
					FireOnFile(form, "SaveAs", file);
					FireOnFile(form, "Open", file);
					// After Open, the document's component count and every unit's list length both
					// match the six imported names.
					Assert.Equal(names.Length, host.Document.Components.Count);
					Assert.All(host.Document.ActivePage.Elements.OfType<IProcessUnit>(), u => Assert.Equal(names.Length, u.ComponentsList.Count));
				}
				finally
				{
					File.Delete(file);
				}
			}
		}

		/// <summary>
		/// Component values written under one culture's decimal separator are read back unchanged
		/// under the other. A file written with commas is read correctly on a decimal-point
		/// machine.
		/// </summary>
		[Fact]
		public void ComponentsFileKeepsItsValuesBetweenMachinesOfEitherDecimalSeparator()
		{
			Document document = new Document();
			// 1.5 and 0.25 are exact in binary, so the comparisons below need no tolerance.
			document.Components = new System.Collections.ArrayList { new ProcessComponent { ChemicalFormulaName = "H2O", Density = 1.5, HeatCapacityA = 0.25 } };
			Func<double[]> values = () => document.Components.Cast<ProcessComponent>().Select(c => new[] { c.Density, c.HeatCapacityA }).Single();
			// The thread culture is changed below and restored in the finally block, so later
			// tests run under the original culture.
			System.Globalization.CultureInfo before = System.Threading.Thread.CurrentThread.CurrentCulture;
			try
			{
				// Written on a decimal-comma machine, read on a decimal-point one, and back.
				foreach (string[] machines in new[] { new[] { "de-DE", "en-US" }, new[] { "en-US", "de-DE" } })
				{
					// The file is written under the first culture and read under the second, first
					// de-DE to en-US, then the reverse.
					System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(machines[0]);
					System.Xml.XmlDocument file = ComponentsFile.Write(document);
					System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(machines[1]);
					ComponentsFile.Read(document, file);
					Assert.Equal(new[] { 1.5, 0.25 }, values());
				}
				// A file that a decimal-comma machine wrote with its own format, read on a decimal-point one.
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
				System.Xml.XmlDocument written = new System.Xml.XmlDocument();
				// A hand-written file uses comma decimals; note that its heat capacity element is
				// spelled heatCapacityA.
				written.LoadXml("<ComponentList><Component><ChemicalFormulaName>H2O</ChemicalFormulaName><Density>1,5</Density><heatCapacityA>0,25</heatCapacityA></Component></ComponentList>");
				ComponentsFile.Read(document, written);
				Assert.Equal(new[] { 1.5, 0.25 }, values());
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = before;
			}
		}

		/// <summary>
		/// Designer and block controllers joined to a tank list its reactions after Save As, New
		/// and Open, and keep the reaction picked in the Component row's editor. A designer joined
		/// to a dryer does not stop the file from opening.
		/// </summary>
		[Fact]
		public void DesignersOpenedFromTheFileMenuListTheReactionsOfTheirTankAndKeepTheOnePicked()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cyc");
			using (MainForm form = new MainForm())
			using (Dialogs dialogs = new Dialogs())
			{
				form.Show();
				Application.DoEvents();
				DesktopHost host = All(form).OfType<DesktopHost>().Single();
				// Drops a library type onto the host's viewer at the given pixel point.
				Func<Type, Point, Element> drop = (type, at) => Flowsheet.Drop(host.PageViewer, Flowsheet.Library.FindElementType(type), at);
				Tank tank = (Tank)drop(typeof(Tank), new Point(400, 250));
				foreach (string text in new[] { "A + B -> C", "C -> D + E" })
					tank.ReactionList.ReactionList.Add(new Reaction { ReactionText = text });
				// A designer joined to a dryer (no IDesignPointContainer) does not stop the file opening.
				Element dryer = drop(typeof(Dryer), new Point(400, 500));
				// Three pairs: designer with tank, block with tank, and designer with dryer.
				foreach (Element[] join in new[] { new[] { drop(typeof(UnitDesigner), new Point(150, 150)), tank }, new[] { drop(typeof(DesignBlock), new Point(150, 400)), tank }, new[] { drop(typeof(UnitDesigner), new Point(150, 550)), dryer } })
				{
					DesignConnector connector = (DesignConnector)drop(typeof(DesignConnector), new Point(250, 300));
					// Glue is called directly instead of dragging with the mouse: the connector's
					// start goes to the controller's "Design" point and its end to the unit's
					// "Design Point".
					join[0].Glue(connector.PlugPoints[0], join[0].ConnectionPoints["Design"]);
					join[1].Glue(connector.PlugPoints[1], join[1].ConnectionPoints["Design Point"]);
				}
				IxdaLio.EditorBase.CommandManager.CommandManager commands = (IxdaLio.EditorBase.CommandManager.CommandManager)form.EditorComponents["CommandManager"];
				try
				{
					// Each PickFile sets the file that Dialogs hands to the next file dialog, so
					// it comes before each file command.
					dialogs.PickFile(file);
					commands.FireCommand("SaveAs", form);
					commands.FireCommand("New", form);
					dialogs.PickFile(file);
					commands.FireCommand("Open", form);
				}
				finally
				{
					File.Delete(file);
				}
				Page page = host.Document.ActivePage;
				// The designer is chosen by DesignPointType "Tank", which leaves out the one
				// joined to the dryer.
				foreach (DesignValueAndUnit variable in new[] { page.Elements.OfType<UnitDesigner>().Single(d => d.DesignPointType == "Tank").DesignVariable, page.Elements.OfType<DesignBlock>().Single().DesignVariable })
				{
					// Component "..." in the property grid: the last reaction listed is picked.
					string[] listed = null;
					dialogs.Answer<ReactionSelectionForm>(picker =>
					{
						ListBox reactions = All(picker).OfType<ListBox>().Single();
						listed = reactions.Items.Cast<string>().ToArray();
						// Selects the last item; when the list is empty the index is -1 and the
						// cancel button is pressed instead.
						reactions.SelectedIndex = listed.Length - 1;
						((Button)(listed.Length > 0 ? picker.AcceptButton : picker.CancelButton)).PerformClick();
					});
					System.ComponentModel.PropertyDescriptor component = Flowsheet.Property(variable, "Component");
					((System.Drawing.Design.UITypeEditor)component.GetEditor(typeof(System.Drawing.Design.UITypeEditor))).EditValue(new Flowsheet.GridContext(variable, component), null, variable.Component);
					Assert.Equal(new[] { "A + B -> C", "C -> D + E" }, listed);
					Assert.Equal("C -> D + E", variable.Component);
				}
				// Dialogs counts any dialog it had no answer for; none may appear.
				Assert.Equal(0, dialogs.Unexpected);
			}
		}

		/// <summary>
		/// On a rounded rectangle, dragging the yellow point changes the corner rounding but not
		/// the bounds. On the two-text element, the point starts at mid-height and moves the
		/// divider with the mouse.
		/// </summary>
		[Fact]
		public void YellowPointsOfTheDevelopmentShapesRoundTheCornersAndMoveTheDivider()
		{
			using (Canvas canvas = new Canvas())
			{
				// At no rounding the point lies on the bottom-left handle, yet it rounds and does not resize.
				RoundedRectangle box = Flowsheet.Drop<RoundedRectangle>(canvas, new Point(200, 200));
				Rectangle2D bounds = box.Bounds;
				// The control point sits on the bottom-left handle when there is no rounding, as
				// the comment above notes.
				Point corner = Flowsheet.Pixels(canvas, box.ControlPoints[0]);
				canvas.Drag(corner, new Point(corner.X + 20, corner.Y));
				Assert.Equal(bounds, box.Bounds);
				// A 20-pixel drag becomes the rounding, compared in millimetres to one decimal
				// place.
				Assert.Equal(canvas.PixelsToMillimetres(20, 0).Width, box.Style.OutlineProperties.Rounding.AbsoluteValue.Millimeter, 1);

				// The divider starts at mid-height, on the left middle handle, and follows the mouse.
				TwoTextAreasElement areas = Flowsheet.Drop<TwoTextAreasElement>(canvas, new Point(500, 300));
				Point divider = Flowsheet.Pixels(canvas, areas.ControlPoints[0]);
				// The divider's point is at the height of the element's centre.
				Assert.Equal(canvas.ToPixels(areas.Bounds.Center).Y, divider.Y);
				canvas.Drag(divider, new Point(divider.X, divider.Y - 30));
				// After a 30-pixel upward drag, the point is exactly 30 pixels higher.
				Assert.Equal(divider.Y - 30, Flowsheet.Pixels(canvas, areas.ControlPoints[0]).Y);
			}
		}

		/// <summary>
		/// Dragged tags of a tank and a stream stay in place after a reopen. A moved reopened tank
		/// carries all its tags along, and the reopened stream's end can still be glued to the
		/// tank.
		/// </summary>
		[Fact]
		public void ReopenedFlowsheetKeepsItsDraggedTagsAndItsStreamEndGluesAsANewOne()
		{
			using (Canvas canvas = new Canvas())
			{
				Tank tank = Flowsheet.Drop<Tank>(canvas, new Point(150, 250));
				Point tag = Flowsheet.Pixels(canvas, tank.ControlPoints[0]);
				// The tank's tag is dragged 60 px right and 30 px down.
				canvas.Drag(tag, new Point(tag.X + 60, tag.Y + 30));
				// The tank's tag is dropped under the mouse (it jumped half the tank's size further).
				Assert.Equal(new Point(tag.X + 60, tag.Y + 30), Flowsheet.Pixels(canvas, tank.ControlPoints[0]));
				// The stream's end lies 4 px lower: its route steps down midway. The tag slid along
				// its first run, with the mouse nearer the second's line, is shown under the mouse
				// while dragged and drawn there (not at the old place) once dropped.
				ProcessStream stream = Flowsheet.Drop<ProcessStream>(canvas, new Point(400, 450));
				// The stream's end goes 4 pixels lower than the drop height of 450, which makes
				// its route step down.
				canvas.Drag(Flowsheet.Pixels(canvas, stream.PlugPoints[1]), new Point(700, 454));
				// The tag is dragged by hand: move, press, move with the left button held, then
				// wait 50 ms for the viewer to draw.
				tag = Flowsheet.Pixels(canvas, stream.ControlPoints[0]);
				canvas.Move(tag);
				canvas.Down(tag);
				canvas.Move(new Point(tag.X + 80, tag.Y + 3), MouseButtons.Left);
				canvas.Wait(50);
				using (Bitmap shown = new Bitmap(1, 1))
				using (Graphics screen = Graphics.FromImage(shown))
				{
					// A single screen pixel is read at the drag's X but at the tag's original Y,
					// not the mouse's Y + 3. It must be yellow, the colour of the control point.
					screen.CopyFromScreen(canvas.Viewer.PointToScreen(new Point(tag.X + 80, tag.Y)), Point.Empty, shown.Size);
					Assert.Equal(Color.Yellow.ToArgb(), shown.GetPixel(0, 0).ToArgb());
				}
				canvas.Up(new Point(tag.X + 80, tag.Y + 3));
				// After release, the point is 80 px along at its old Y, so it stayed on the first
				// run of the route.
				Assert.Equal(new Point(tag.X + 80, tag.Y), Flowsheet.Pixels(canvas, stream.ControlPoints[0]));
				// The strip 9 to 5 pixels above the old place has no ink, while the same strip
				// above the new place has some, so the tag is drawn where it was dropped.
				Assert.Equal(0, canvas.Ink(new Rectangle(tag.X - 5, tag.Y - 9, 10, 5)));
				Assert.NotEqual(0, canvas.Ink(new Rectangle(tag.X + 75, tag.Y - 9, 10, 5)));
				// Both tag positions are recorded in world units for comparison after the reopen.
				Point2D tankTag = tank.EquipmentTagControlPoint, streamTag = stream.ControlPoints[0].Location;

				// (The reopened page is drawn before anything else asks where the tags are.)
				Document reopened = Flowsheet.Reopen(canvas.Document);
				// Snapping is turned off on the reopened page, so the drags below move by exact
				// pixel amounts.
				reopened.Pages[0].SnapTo = SnappingOptions.None;
				canvas.Host.Document = reopened;
				canvas.Viewer.Refresh();
				tank = reopened.Pages[0].Elements.OfType<Tank>().Single();
				stream = reopened.Pages[0].Elements.OfType<ProcessStream>().Single();
				Assert.Equal(tankTag, tank.EquipmentTagControlPoint);
				// The stream tag is compared as millimetre points rather than as Point2D values.
				Assert.Equal(streamTag.ToPointF(MeasurementUnitType.Millimeter), stream.ControlPoints[0].Location.ToPointF(MeasurementUnitType.Millimeter));
				// Moved, the reopened tank takes its tags (equipment, agitator) along.
				Point[] tags = tank.ControlPoints.Cast<ElementPoint>().Select(p => Flowsheet.Pixels(canvas, p)).ToArray();
				Point body = canvas.ToPixels(tank.Bounds.Center);
				// The body is grabbed below and left of its centre and moved 40 px right. Every
				// control point of the tank must shift by exactly 40 px.
				canvas.Drag(new Point(body.X - 30, body.Y + 20), new Point(body.X + 10, body.Y + 20));
				Assert.Equal(tags.Select(p => new Point(p.X + 40, p.Y)), tank.ControlPoints.Cast<ElementPoint>().Select(p => Flowsheet.Pixels(canvas, p)));

				Point start = Flowsheet.Pixels(canvas, stream.PlugPoints[0]);
				// DragOnto drags a point of a selected element, so the stream is clicked first, 20
				// px right of its start.
				canvas.Click(new Point(start.X + 20, start.Y));
				Flowsheet.DragOnto(canvas, stream.PlugPoints[1], tank.ConnectionPoints["Gas In"]);
				Assert.Same(tank, stream.PlugPoints[1].ConnectedTo.Owner);
			}
		}

		/// <summary>
		/// For each mill type, a dragged tag stays in place after the mill is deleted and the
		/// deletion is undone.
		/// </summary>
		[Theory]
		[InlineData(typeof(JawCrusher))]
		[InlineData(typeof(RodMill))]
		[InlineData(typeof(SAGMill))]
		[InlineData(typeof(BallMill))]
		[InlineData(typeof(BallMillTrommel))]
		[InlineData(typeof(HighPressureGrindingRoll))]
		public void MillDeletedAndBroughtBackKeepsItsDraggedTag(Type type)
		{
			using (Canvas canvas = new Canvas())
			{
				Element mill = Flowsheet.Drop(canvas.Viewer, Flowsheet.Library.FindElementType(type), new Point(250, 250));
				Point tag = Flowsheet.Pixels(canvas, mill.ControlPoints[0]);
				canvas.Drag(tag, new Point(tag.X + 60, tag.Y + 30));
				tag = new Point(tag.X + 60, tag.Y + 30);
				Assert.Equal(tag, Flowsheet.Pixels(canvas, mill.ControlPoints[0]));
				// Deletes through the page functionality, which records the deletion in the
				// journal, so one Undo restores it.
				PageFunctionality.DeleteElements(new SimpleElementCollection(mill));
				canvas.Document.ActionJournal.Undo();
				// The same instance returns at index 0, not a rebuilt copy.
				Assert.Same(mill, canvas.Page.Elements[0]);
				Assert.Equal(tag, Flowsheet.Pixels(canvas, mill.ControlPoints[0]));
			}
		}

		/// <summary>
		/// A mill pinned at its top-left corner keeps its dragged tag under the mouse and carries
		/// the tag when moved, both live and after a reopen.
		/// </summary>
		[Theory]
		[InlineData(typeof(BallMill))]
		[InlineData(typeof(BallMillTrommel))]
		[InlineData(typeof(HighPressureGrindingRoll))]
		public void MillWithItsPinPointMovedTakesItsDraggedTagAlong(Type type)
		{
			using (Canvas canvas = new Canvas())
			{
				Element mill = Flowsheet.Drop(canvas.Viewer, Flowsheet.Library.FindElementType(type), new Point(250, 250));
				// The mill turns about its top-left corner (its Location), not its centre.
				mill.PinPoint = new ElementPinPoint(ElementPointPositionType.TopLeft);
				Point tag = Flowsheet.Pixels(canvas, mill.ControlPoints[0]);
				canvas.Drag(tag, new Point(tag.X + 60, tag.Y + 30));
				tag = new Point(tag.X + 60, tag.Y + 30);
				// The tag is dropped under the mouse, and moved 40 px right, the mill takes it along (it
				// jumped up and left by half the mill's size).
				Assert.Equal(tag, Flowsheet.Pixels(canvas, mill.ControlPoints[0]));
				// The body is grabbed 30 px left of and 20 px below its centre, then dragged 40 px
				// right.
				Point body = canvas.ToPixels(mill.Bounds.Center);
				canvas.Drag(new Point(body.X - 30, body.Y + 20), new Point(body.X + 10, body.Y + 20));
				Assert.Equal(new Point(tag.X + 40, tag.Y), Flowsheet.Pixels(canvas, mill.ControlPoints[0]));
				// Reopened (the pin stays where it was saved) and moved, it takes its tag along as well.
				Size offset = (Size)Flowsheet.Pixels(canvas, mill.ControlPoints[0]) - (Size)canvas.ToPixels(mill.Bounds.Center);
				Document reopened = Flowsheet.Reopen(canvas.Document);
				canvas.Host.Document = reopened;
				mill = reopened.Pages[0].Elements[0];
				// Moves the reopened mill by half an inch across and a quarter of an inch down;
				// the tag's offset from the centre must not change.
				mill.Move(new MeasurementUnit(0.5, MeasurementUnitType.Inch), new MeasurementUnit(0.25, MeasurementUnitType.Inch));
				Assert.Equal(offset, (Size)Flowsheet.Pixels(canvas, mill.ControlPoints[0]) - (Size)canvas.ToPixels(mill.Bounds.Center));
			}
		}

		/// <summary>
		/// For many unit types, each dragged tag stays at the same offset from its unit's centre
		/// after a reopen and a move. All other control points keep their offsets too, and a
		/// reopened product flag turned round moves its connection point.
		/// </summary>
		[Fact]
		public void DraggedTagsStayWithReopenedMovedUnits()
		{
			using (Canvas canvas = new Canvas())
			{
				Type[] types = {
					typeof(Thickener), typeof(ThickenerHighRate), typeof(StreamFlagProduct),
					typeof(AbsorptionColumn), typeof(AfterSettler), typeof(Ausmelt), typeof(Autoclave),
					typeof(AutoclaveFirst), typeof(AutoclaveMiddle), typeof(AutogeneousMill), typeof(BallMill),
					typeof(BallMillTrommel), typeof(BatchReactor), typeof(CentrifugeSingleStage),
					typeof(CentrifugeTricanter), typeof(ClarifierPinnedBed), typeof(CondensatePot), typeof(Condenser),
					typeof(Condensor), typeof(CondensorBarometric), typeof(CondensorSurface), typeof(Conveyor),
					typeof(CoolingTower), typeof(CoolingTowerSlurry), typeof(CrystallizerFC),
					typeof(DistillationColumn), typeof(DosingPump), typeof(DrierRotary), typeof(Dryer),
					typeof(Evaporator), typeof(EvaporatorCalandria), typeof(EvaporatorFallingFilm), typeof(FilterBelt),
					typeof(FilterCrossFlow), typeof(FilterDrum),
					typeof(FilterPan), typeof(FilterPolishing), typeof(FilterSchriebler), typeof(FilterVC), typeof(FilterVariableChamber), typeof(FlashDrum), typeof(HighPressureGrindingRoll), typeof(JawCrusher),
					typeof(MixerSettler), typeof(OverflowTank), typeof(PipeReactor), typeof(Pond), typeof(Pump), typeof(PumpDrum), typeof(PumpSlurry), typeof(PumpSlurrySet), typeof(PumpStandby), typeof(PumpSump), typeof(PythonScriptUnit),
					typeof(RodMill), typeof(SAGMill), typeof(SpiralConcentrator), typeof(SplitCompartmentTank), typeof(SplitTank), typeof(SplitterBox), typeof(StreamFlagNextPage), typeof(StreamFlagPrevPage), typeof(StreamSplit), typeof(TankMixer), typeof(Thermocompressor), typeof(Valve)
				};
				// Pixel offset of the first control point (the tag) from the unit's centre.
				Func<Element, Size> tagOffset = e => (Size)Flowsheet.Pixels(canvas, e.ControlPoints[0]) - (Size)canvas.ToPixels(e.Bounds.Center);
				Element[] units = new Element[types.Length];
				Size[] dragged = new Size[types.Length];
				for (int i = 0; i < types.Length; i++)
				{
					// Five a row, the rows close (the units overlap; each tag is dragged while its unit is
					// selected), so that every tag and where it is dragged to lie inside the viewer.
					Point at = new Point(100 + 170 * (i % 5), 150 + 20 * (i / 5));
					units[i] = Flowsheet.Drop(canvas.Viewer, Flowsheet.Library.FindElementType(types[i]), at);
					Point tag = Flowsheet.Pixels(canvas, units[i].ControlPoints[0]);
					Size start = tagOffset(units[i]);
					canvas.Drag(tag, new Point(tag.X + 60, tag.Y + 30));
					dragged[i] = tagOffset(units[i]);
					// The tag's offset from the centre grew by exactly 60 px in X. The type name
					// is the failure message.
					Assert.True(start.Width + 60 == dragged[i].Width, types[i].Name);
				}
				// (Their other tags, the standby pump's and the split tank's, go along as well.)
				Func<Element, Size[]> tags = e => e.ControlPoints.Cast<ElementPoint>().Select(p => (Size)Flowsheet.Pixels(canvas, p) - (Size)canvas.ToPixels(e.Bounds.Center)).ToArray();
				Size[][] before = units.Select(tags).ToArray();
				// Reopened and moved, each unit takes its tag along (it jumped to the unit's centre).
				Document reopened = Flowsheet.Reopen(canvas.Document);
				canvas.Host.Document = reopened;
				for (int i = 0; i < types.Length; i++)
				{
					// Elements are looked up by index, since the reopened page keeps the drop
					// order of the types array.
					Element unit = reopened.Pages[0].Elements[i];
					unit.Move(new MeasurementUnit(0.5, MeasurementUnitType.Inch), new MeasurementUnit(0.25, MeasurementUnitType.Inch));
					Assert.Equal(dragged[i], tagOffset(unit));
				}
				Assert.Equal(before, reopened.Pages[0].Elements.Cast<Element>().Select(tags));
				// The reopened flag turned round moves the point a stream glues to (another point moved).
				StreamFlagProduct flag = (StreamFlagProduct)reopened.Pages[0].Elements[2];
				flag.Direction = eFlipped.RightToLeft;
				// Turned right-to-left, its first connection point moves to the right-centre
				// position.
				Assert.Equal(ElementPointPositionType.RightCenter, flag.ConnectionPoints[0].PositionType);
			}
		}

		/// <summary>
		/// For each type, a dragged tag stays at the same pixels when its unit is grouped with a
		/// second unit and then ungrouped.
		/// </summary>
		[Theory]
		[InlineData(typeof(CoolingTower))]
		[InlineData(typeof(CoolingTowerSlurry))]
		[InlineData(typeof(CrystallizerFC))]
		[InlineData(typeof(DosingPump))]
		[InlineData(typeof(DrierRotary))]
		[InlineData(typeof(Dryer))]
		[InlineData(typeof(EvaporatorCalandria))]
		[InlineData(typeof(EvaporatorFallingFilm))]
		[InlineData(typeof(CentrifugeTricanter))]
		[InlineData(typeof(CondensatePot))]
		public void DraggedTagStaysWhereItIsWhenItsUnitIsGroupedAndUngrouped(Type type)
		{
			using (Canvas canvas = new Canvas())
			{
				Element unit = Flowsheet.Drop(canvas.Viewer, Flowsheet.Library.FindElementType(type), new Point(200, 250));
				// The tag's position is read by reflection from the type's
				// EquipmentTagControlPoint property, then converted to pixels.
				Func<Point> tag = () => canvas.ToPixels((Point2D)type.GetProperty("EquipmentTagControlPoint").GetValue(unit, null));
				Point dropped = tag();
				canvas.Drag(dropped, new Point(dropped.X + 40, dropped.Y + 20));
				Assert.Equal(new Point(dropped.X + 40, dropped.Y + 20), tag());
				Element other = Flowsheet.Drop(canvas.Viewer, Flowsheet.Library.FindElementType(type), new Point(500, 250));

				// Grouping with a second unit of the same type must not move the first unit's tag.
				ElementFunctionality.GroupElements(new SimpleElementCollection(new[] { unit, other }));
				Assert.Equal(new Point(dropped.X + 40, dropped.Y + 20), tag());
				// Exactly one group is on the page, and it is ungrouped.
				ElementFunctionality.UngroupElement(canvas.Page.Elements.OfType<Group>().Single());
				Assert.Equal(new Point(dropped.X + 40, dropped.Y + 20), tag());
			}
		}

		/// <summary>
		/// A reopened document of several pages shows its active page's tab in front. Clicking that
		/// tab leaves the active page unchanged.
		/// </summary>
		[Fact]
		public void OpenedDrawingShowsTheTabOfItsActivePage()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				Application.DoEvents();
				DesktopHost host = All(form).OfType<DesktopHost>().Single();
				Document drawing = new Document();
				drawing.AddPage();
				drawing.AddPage();
				// The last AddPage result is made active. After the reopen, the test expects that
				// page at Pages[2].
				drawing.ActivePage = drawing.AddPage();
				Document reopened = Flowsheet.Reopen(drawing);
				host.Document = reopened;

				// The tab at the right end of the narrow strip is the active page's, drawn in front: clicking it changes nothing.
				PageControl tabs = All(host).OfType<PageControl>().Single();
				// The mouse-down is raised 10 px in from the strip's right edge, at half its
				// height.
				Flowsheet.Raise(tabs, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, tabs.ClientSize.Width - 10, tabs.ClientSize.Height / 2, 0));
				Assert.Same(reopened.Pages[2], reopened.ActivePage);
			}
		}

		/// <summary>
		/// Double-clicking a next-page flag goes to the page of the previous-page flag it is linked
		/// to and selects only that flag. Double-clicking that flag leads back.
		/// </summary>
		[Fact]
		public void NextPageFlagBringsUpItsLinkedPreviousPageFlag()
		{
			using (Canvas canvas = new Canvas())
			{
				StreamFlagNextPage next = Flowsheet.Drop<StreamFlagNextPage>(canvas, new Point(300, 250));
				// The second page is made active before the two previous-page flags are dropped
				// onto it.
				canvas.Document.ActivePage = canvas.Document.AddPage();
				StreamFlagPrevPage other = Flowsheet.Drop<StreamFlagPrevPage>(canvas, new Point(150, 250));
				StreamFlagPrevPage partner = Flowsheet.Drop<StreamFlagPrevPage>(canvas, new Point(450, 250));
				// The flowsheet links the flags by their IDs.
				other.StreamFlagPrevID = 1;
				partner.StreamFlagPrevID = 2;
				next.StreamFlagNextID = 3;
				// next links to the flag with ID 2, and that flag links back to ID 3, the next
				// flag's ID. The flag with ID 1 is not linked.
				next.LinkedFlagID = 2;
				partner.LinkedFlagID = 3;

				Document document = Flowsheet.Reopen(canvas.Document);
				canvas.Host.Document = document;
				// Page 0 is made active after the reopen, so the double-click lands on the
				// next-page flag.
				document.ActivePage = document.Pages[0];
				Flowsheet.DoubleClick(canvas, canvas.ToPixels(document.Pages[0].Elements[0].Bounds.Center));
				Assert.Same(document.Pages[1], document.ActivePage);
				// Only one element is selected on the second page, the flag with ID 2.
				Element shown = Assert.Single(document.Pages[1].SelectedElements.Cast<Element>());
				Assert.Equal(2, ((StreamFlagPrevPage)shown).StreamFlagPrevID);

				Flowsheet.DoubleClick(canvas, canvas.ToPixels(shown.Bounds.Center));
				Assert.Same(document.Pages[0], document.ActivePage);
				// Going back selects the next-page flag on the first page.
				Assert.True(document.Pages[0].Elements[0].Selected);
			}
		}
	}
}
