using IxdaLio.CycadDOM;

using IxdaLio.CycadDOM.Geometry2D;
using System.ComponentModel;

namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Desktop tool for creating polylines (line to line) on a desktop host: each click adds a
    /// corner, Return or a right-click finishes, Control+Return closes the polyline back to its
    /// first point, Escape cancels.
    /// </summary>
    [Description("Line To Line Tool class")]
	public class LineToLineTool : CloudTool
	{
		/// <summary>
		/// Creates the polyline through the points, closed back to the first point when
		/// closeAsPolygon is set.
		/// </summary>
        [Description("Creates the polyline through the points.")]
        protected override Element CreateElement(Lines lines, bool closeAsPolygon)
		{
			if (closeAsPolygon && lines.Count > 2)
				lines.Add(new Point2D(lines[0].X, lines[0].Y));
			return new ElementPolyspline(lines);
		}
	}
}
