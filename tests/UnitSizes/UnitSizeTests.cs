using System;
using System.Linq;
using System.Windows.Forms;
using DorvoTec;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using Xunit;
using M = IxdaLio.CycadDOM.Measurement.MeasurementUnitType;

namespace CycadProcess.Tests.UnitSizes
{
	using Document = IxdaLio.CycadDOM.Document;

	/// <summary>
	/// A new element comes from the framework 96 x 96 pixels; a library unit sees by the pixel
	/// unit that it has not been sized yet, gives itself its own size and places its points on it.
	/// </summary>
	public class UnitSizeTests
	{
		/// <summary>
		/// The library drop (toolbox onto the page viewer): the page makes the element of the
		/// dropped type, centres it on the drop point and adds it.
		/// </summary>
		private static Custom2DElement Drop(Type type)
		{
			Page page = new Document().AddPage();
			TemplateInstanceType item = new LibraryDatabase(type.Assembly).FindElementType(type);
			DragEventArgs drag = new DragEventArgs(new DataObject(item), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
			Point2D at = new Point2D(new MeasurementUnit(80, M.Millimeter), new MeasurementUnit(100, M.Millimeter));
			page.RaiseDragDropEvent(new DiagramDragEventArgs(drag, at));
			return (Custom2DElement)Assert.Single(page.Elements.Cast<Element>(), e => e.GetType() == type);
		}

		/// <summary>
		/// The overflow tank spreads its overflow and 19 outlets evenly down its left edge, from
		/// the top corner to the bottom one (offsets computed from its height in inches).
		/// </summary>
		[Fact]
		public void OverflowTankOutletsRunDownItsLeftEdge()
		{
			Custom2DElement tank = Drop(typeof(OverflowTank));
			Rectangle2D bounds = tank.BoundingRectangle;
			double step = bounds.Height.Millimeter / 19;
			for (int i = 0; i < 20; i++)
			{
				Point2D outlet = tank.ConnectionPoints[i == 0 ? "Overflow" : "Output" + i].Location;
				Assert.Equal(bounds.Left.Millimeter, outlet.X.Millimeter, 3);
				Assert.Equal(bounds.Top.Millimeter + i * step, outlet.Y.Millimeter, 3);
			}
		}
	}
}
