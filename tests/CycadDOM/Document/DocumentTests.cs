/*
 * Tests of the document model, each building its own Document, pages and elements through
 * PageFunctionality and then checking one behaviour: a save and reopen round trip, refusal of a
 * file of another type, the action journal under atomic and internal actions, undo of deletes,
 * z-order moves and page deletion, the hit-testing grid and whole-page zoom. The tests share no
 * state. Most of them clear the journal or count steps so that CanUndo and UndoActionName show
 * only what the step under test left behind.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using IxdaLio.Utility;
using Xunit;

namespace CycadProcess.Tests.CycadDOM.Document
{
	using Document = IxdaLio.CycadDOM.Document;

	public class DocumentTests
	{
		/// <summary>
		/// Every rectangle in these tests is in millimetres, so Assert.Equal on rectangles compares
		/// values in the same unit.
		/// </summary>
		private static Rectangle2D Mm(double x, double y, double w, double h)
		{
			return new Rectangle2D(x, y, w, h, MeasurementUnitType.Millimeter);
		}

		/// <summary>
		/// Each port sits at the middle right of its element. Later checks find a port again by its
		/// index in ConnectionPoints, so the order in which ports are added matters.
		/// </summary>
		private static ConnectionPoint AddPort(Element element, ConnectionPointType type, string name)
		{
			ConnectionPoint port = new ConnectionPoint(type, ElementPointPositionType.MiddleRight, name);
			element.ConnectionPoints.Add(port);
			return port;
		}

		[Fact]
		public void SavedDocumentReopensWithItsPagesElementsStylesAndConnections()
		{
			Document document = new Document();
			Page first = document.AddPage();
			Page second = document.AddPage();
			ElementRectangle tank = new ElementRectangle(Mm(10, 10, 40, 30));
			tank.Style.FillProperties.Color = Color.Red;
			ElementEllipse pump = new ElementEllipse(Mm(100, 20, 20, 20));
			PageFunctionality.AddElementToPage(first, tank);
			PageFunctionality.AddElementToPage(first, pump);
			ConnectionPoint outlet = AddPort(tank, ConnectionPointType.Output, "Outlet");
			ConnectionPoint inlet = AddPort(pump, ConnectionPointType.Input, "Inlet");
			// The connector starts and ends at the two ports' locations. Glue then binds plug
			// point 0 to the outlet and plug point 1 to the inlet, and each call must return true.
			RoutingConnector stream = new RoutingConnector(outlet.Location, inlet.Location);
			PageFunctionality.AddElementToPage(first, stream);
			Assert.True(tank.Glue(stream.PlugPoints[0], outlet));
			Assert.True(pump.Glue(stream.PlugPoints[1], inlet));
			PageFunctionality.AddElementToPage(second, new ElementEllipse(Mm(5, 5, 10, 10)));
			// The second page is made active so that the reopened document can be checked to keep
			// the active page by position (Pages[1]).
			document.ActivePage = second;

			// GetTempFileName creates the file; the finally block deletes it even when an
			// assertion fails.
			string file = Path.GetTempFileName();
			try
			{
				document.Save(file);
				Document reopened = Document.Open(file);

				Assert.Equal(2, reopened.PageCount);
				Assert.Same(reopened.Pages[1], reopened.ActivePage);
				// A document that has just been opened counts as unchanged.
				Assert.False(reopened.IsDirty);
				Page page = reopened.Pages[0];
				Assert.Equal(3, page.Elements.Count);
				ElementRectangle tank2 = Assert.IsType<ElementRectangle>(page.Elements[0]);
				ElementEllipse pump2 = Assert.IsType<ElementEllipse>(page.Elements[1]);
				RoutingConnector stream2 = Assert.IsType<RoutingConnector>(page.Elements[2]);
				Assert.Equal(tank.BoundingRectangle, tank2.BoundingRectangle);
				Assert.Equal(Color.Red.ToArgb(), tank2.Style.FillProperties.Color.ToArgb());
				// The port is looked up by its index on the original element, so this passes only
				// if the file keeps ports in their order.
				Assert.Equal("Outlet", tank2.ConnectionPoints[tank.ConnectionPoints.IndexOf(outlet)].Name);
				// Glue must come back as references to the reopened ports themselves, hence
				// Assert.Same rather than Equal.
				Assert.Same(tank2.ConnectionPoints[tank.ConnectionPoints.IndexOf(outlet)], stream2.PlugPoints[0].ConnectedTo);
				Assert.Same(pump2.ConnectionPoints[pump.ConnectionPoints.IndexOf(inlet)], stream2.PlugPoints[1].ConnectedTo);
				Assert.Same(page, tank2.Page);
				Assert.IsType<ElementEllipse>(reopened.Pages[1].Elements[0]);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void OpeningAFileOfAnotherTypeFails()
		{
			// The stream holds only a storage whose header names another file type. Open must
			// throw InvalidDataException with exactly this message, quoting that type.
			MemoryStream file = new MemoryStream();
			new DocumentStorage(file, new XmlDocumentHeader { FileType = "Flowsheet", DataSchema = DocumentDataSchema.BlockAllocation,
				SchemaVersion = DottedVersion.BuildVersion(1, 0, 0, 0) }, true).Flush();

			InvalidDataException error = Assert.Throws<InvalidDataException>(() => Document.Open(file));
			Assert.Equal("The file is not a document file (type \"Flowsheet\").", error.Message);
		}

		[Fact]
		public void CancelledAtomicActionRollsBackItsDocumentOnlyAndLeavesNoUndoStep()
		{
			Document document = new Document();
			Page page = document.AddPage();
			ElementRectangle box = new ElementRectangle(Mm(10, 10, 20, 20));
			PageFunctionality.AddElementToPage(page, box);
			// The journal is cleared so that CanUndo afterwards reflects only what the atomic
			// action leaves.
			document.ActionJournal.Clear();
			// A second document without a host, changed meanwhile, keeps its change as its own step.
			Document other = new Document();
			ElementRectangle otherBox = new ElementRectangle(Mm(10, 10, 20, 20));
			PageFunctionality.AddElementToPage(other.AddPage(), otherBox);
			other.ActionJournal.Clear();

			// The atomic action is keyed by the first document's host instance id, and true at its
			// end cancels it. The insert and the move in that document roll back with no undo
			// step, while otherBox, moved in between but in another document, keeps its move as an
			// undoable step.
			ActionUtility.RaiseStartAtomicActionEvent(document.DiagramHostInstanceId, "Insert", "Insert and move");
			ElementEllipse added = new ElementEllipse(Mm(0, 0, 5, 5));
			PageFunctionality.AddElementToPage(page, added);
			box.BoundingRectangle = Mm(70, 70, 20, 20);
			otherBox.BoundingRectangle = Mm(30, 30, 20, 20);
			ActionUtility.RaiseEndAtomicActionEvent(document.DiagramHostInstanceId, true);

			Assert.False(page.Elements.Contains(added));
			Assert.Equal(Mm(10, 10, 20, 20), box.BoundingRectangle);
			Assert.False(document.ActionJournal.CanUndo);
			Assert.Equal(Mm(30, 30, 20, 20), otherBox.BoundingRectangle);
			Assert.True(other.ActionJournal.CanUndo);
		}

		[Fact]
		public void UndoOfADeleteRestoresTheElementsAtTheirPlaces()
		{
			Document document = new Document();
			Page page = document.AddPage();
			ElementRectangle bottom = new ElementRectangle(Mm(0, 0, 10, 10));
			ElementRectangle middle = new ElementRectangle(Mm(5, 5, 10, 10));
			ElementRectangle top = new ElementRectangle(Mm(9, 9, 10, 10));
			PageFunctionality.AddElementToPage(page, bottom);
			PageFunctionality.AddElementToPage(page, middle);
			PageFunctionality.AddElementToPage(page, top);

			// Bottom and middle are deleted together and top stays. Undo must put them back at
			// indices 0, 1 and 2 under top, not append them after it.
			SimpleElementCollection doomed = new SimpleElementCollection(bottom);
			doomed.Add(middle);
			PageFunctionality.DeleteElements(doomed);
			Assert.Single(page.Elements);
			Assert.Null(middle.Container);

			document.ActionJournal.Undo();
			Assert.Equal(new Element[] { bottom, middle, top }, new Element[] { page.Elements[0], page.Elements[1], page.Elements[2] });
			Assert.Same(page, middle.Container);
		}

		[Fact]
		public void ZOrderMoveKeepsTheElementOnThePageAndUndoes()
		{
			Document document = new Document();
			Page page = document.AddPage();
			ElementRectangle back = new ElementRectangle(Mm(0, 0, 10, 10));
			ElementRectangle front = new ElementRectangle(Mm(5, 5, 10, 10));
			PageFunctionality.AddElementToPage(page, back);
			PageFunctionality.AddElementToPage(page, front);
			back.Selected = true;

			// Moving back to index 1 puts it in front of the other element. It must stay on the
			// page and stay selected, and undo returns it to index 0.
			page.Elements.Move(back, 1);
			Assert.Same(back, page.Elements[1]);
			Assert.Same(page, back.Container);
			Assert.True(back.Selected);

			document.ActionJournal.Undo();
			Assert.Same(back, page.Elements[0]);
		}

		[Fact]
		public void DeletedPageComesBackAtItsPlaceOnUndo()
		{
			Document document = new Document();
			Page first = document.AddPage();
			Page second = document.AddPage();
			Page third = document.AddPage();
			document.ActivePage = second;

			// Deleting the active page through the clipboard path detaches it (Document becomes
			// null) and moves the active page elsewhere. Undo reinserts the same object at index
			// 1.
			ClipboardPageFunctionality.Execute(null, second, ClipboardOperation.Delete);
			Assert.Equal(2, document.PageCount);
			Assert.Null(second.Document);
			Assert.NotSame(second, document.ActivePage);

			document.ActionJournal.Undo();
			Assert.Same(second, document.Pages[1]);
			Assert.Same(document, second.Document);
		}

		private class CellEdit : IInternalAction
		{
			/// <summary>
			/// Counts calls to Undo, so the test can see that the journal undid this action exactly
			/// once.
			/// </summary>
			public int Undone;
			public string ActionName { get { return "Edit text"; } }
			public string ActionDescription { get { return "Edit text in a table cell"; } }
			public void PlaybackAction() { }
			public void Undo() { this.Undone++; }
			public void Redo() { }
			public void LogAction(IxdaLio.CycadDOM.Logging.ILogSystem logSystem) { }
		}

		[Fact]
		public void InternalActionIsOneUndoStepAndACancelledOneNone()
		{
			Document document = new Document();
			Page page = document.AddPage();
			ElementRectangle table = new ElementRectangle(Mm(0, 0, 10, 10));
			PageFunctionality.AddElementToPage(page, table);
			document.ActionJournal.Clear();

			// An internal action ended with true is cancelled and leaves no step, even though the
			// text changed. One ended with false becomes a single step named by the action's
			// ActionName, and undoing it calls its Undo once and leaves nothing more to undo.
			ActionUtility.RaiseStartInternalActionEvent(table.DiagramHostInstanceId);
			table.Text = "changed inside";
			ActionUtility.RaiseEndInternalActionEvent(table.DiagramHostInstanceId, true, new CellEdit());
			Assert.False(document.ActionJournal.CanUndo);

			CellEdit edit = new CellEdit();
			ActionUtility.RaiseStartInternalActionEvent(table.DiagramHostInstanceId);
			table.Text = "edited";
			ActionUtility.RaiseEndInternalActionEvent(table.DiagramHostInstanceId, false, edit);
			Assert.Equal("Edit text", document.ActionJournal.UndoActionName);
			document.ActionJournal.Undo();
			Assert.Equal(1, edit.Undone);
			Assert.False(document.ActionJournal.CanUndo);
		}

		[Fact]
		public void HitTestingGridOffersOnlyElementsNearThePoint()
		{
			Document document = new Document();
			Page page = document.AddPage();
			// Element i spans x from 100i to 100i + 10 mm, so the point at x = 305 mm with a 2 mm
			// tolerance lies in element 3 (300 to 310). The grid must offer that element and fewer
			// than four candidates, not all twenty.
			for (int i = 0; i < 20; i++)
				PageFunctionality.AddElementToPage(page, new ElementRectangle(Mm(i * 100, 0, 10, 10)));

			System.Collections.ICollection near = page.HitTestingGrid.GetElementsForHitTesting(
				new Point2D(new MeasurementUnit(305, MeasurementUnitType.Millimeter), new MeasurementUnit(5, MeasurementUnitType.Millimeter)),
				new MeasurementUnit(2, MeasurementUnitType.Millimeter));

			Assert.Contains(page.Elements[3], near.Cast<Element>());
			Assert.True(near.Count < 4);
		}

		[Fact]
		public void WholePageZoomFitsThePageIntoTheView()
		{
			Page page = new Page();
			// For a 105 by 297 mm view, the whole-page option must give a zoom of 50 to six
			// decimal places and a view rectangle that contains the page's display rectangle.
			Size2D view = new Size2D(new MeasurementUnit(105, MeasurementUnitType.Millimeter), new MeasurementUnit(297, MeasurementUnitType.Millimeter));

			page.PageView.SetRenderSize(view, PageZoomOption.WholePage);

			Assert.Equal(50d, page.PageView.ZoomLevel.Value, 6);
			Assert.True(page.PageView.ViewRectangle.Contains(page.DisplayRectangle));
		}
	}
}
