namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System.ComponentModel;
	using System.Windows.Forms;
	using IxdaLio.CycadDOM.Geometry2D;

	#endregion

	/// <summary>
	/// Handles a mouse event of a page or an element.
	/// </summary>
	public delegate void DiagramMouseEventHandler(object sender, DiagramMouseEventArgs e);

	/// <summary>
	/// Handles a drag-and-drop event of a page or an element.
	/// </summary>
	public delegate void DiagramDragEventHandler(object sender, DiagramDragEventArgs e);

	/// <summary>
	/// A mouse event on a page: the control's mouse data and the point in page units.
	/// </summary>
	[Description("A mouse event on a page.")]
	public class DiagramMouseEventArgs : MouseEventArgs
	{
		private Point2D diagramPoint;

		/// <summary>
		/// Creates the event data from the control's mouse data and the page point.
		/// </summary>
		public DiagramMouseEventArgs(MouseEventArgs e, Point2D diagramPoint)
			: base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
		{
			this.diagramPoint = diagramPoint;
		}

		/// <summary>
		/// Gets the mouse position in page units.
		/// </summary>
		[Description("The mouse position in page units.")]
		public Point2D DiagramPoint
		{
			get { return this.diagramPoint; }
		}
	}

	/// <summary>
	/// A drag-and-drop event on a page: the control's drag data and the point in page units.
	/// Handlers set <see cref="DragEventArgs.Effect"/>.
	/// </summary>
	[Description("A drag-and-drop event on a page.")]
	public class DiagramDragEventArgs : DragEventArgs
	{
		private Point2D diagramPoint;

		/// <summary>
		/// Creates the event data from the control's drag data and the page point.
		/// </summary>
		public DiagramDragEventArgs(DragEventArgs e, Point2D diagramPoint)
			: base(e.Data, e.KeyState, e.X, e.Y, e.AllowedEffect, e.Effect)
		{
			this.diagramPoint = diagramPoint;
		}

		/// <summary>
		/// Gets the drag position in page units.
		/// </summary>
		[Description("The drag position in page units.")]
		public Point2D DiagramPoint
		{
			get { return this.diagramPoint; }
		}
	}
}
