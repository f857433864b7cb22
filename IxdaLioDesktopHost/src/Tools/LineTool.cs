using System.ComponentModel;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;

namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Line Tool class: a straight line dragged from its start to its end point; Shift keeps it
    /// horizontal or vertical, Escape cancels.
    /// </summary>
    [Description("Line Tool class")]
    public class LineTool : ConnectorTool
    {
        /// <summary>
        /// Cursors that will be used by this tool
        /// </summary>
        [Description("Cursors that will be used by this tool.")]
        private static Cursor[] cursors = new Cursor[] {
							new Cursor(typeof(DesktopHost), "Cursors.Line.cur"),
							new Cursor(typeof(DesktopHost), "Cursors.Line_EndPoint.cur"),
						};

        /// <summary>
        /// Build the element for the tool
        /// </summary>
        [Description("Build the element for the tool")]
        protected override Element BuildElement()
        {
            // Points[1] is the possibly Shift-constrained end point.
            return new ElementLine(new Line(GetElementStartPoint(Points[0]), GetElementEndPoint(Points[1])));
        }

        /// <summary>
        /// The collection of cursors for the desktop tool.
        /// </summary>
        [Description("The collection of cursors for the desktop tool.")]
        protected override Cursor[] Cursors
        {
            get
            {
                return cursors;
            }
        }

        /// <summary>
        /// The virtual point flags for the tool.
        /// </summary>
        [Description("The virtual point flags for the tool.")]
        public override DesktopVirtualPointFlags VirtualPointFlags
        {
            get
            {
                // A plain line is not a connector, so its ends snap but are not glued.
                return DesktopVirtualPointFlags.DefaultForAreaTools;
            }
        }
    }
}
