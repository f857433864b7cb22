namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A chain of lines and arcs drawn as one path. Segments follow each other in the order they
	/// are added; a gap between the end of one and the start of the next is bridged by a straight
	/// line. CloseFigure closes the chain back to its first point, which makes it a figure that
	/// can be filled; segments added after that start a new figure.
	/// </summary>
	[Serializable]
	public class Polyspline : GeometryPrimitive, IDisposable
	{
		#region Fields

		private List<List<IGeometry1DPrimitive>> figures = new List<List<IGeometry1DPrimitive>>();
		private List<bool> closed = new List<bool>();

		#endregion

		#region Properties

		protected override MeasurementUnitType UnitType
		{
			get { return (this.figures.Count == 0) ? MeasurementUnitType.Inch : this.figures[0][0].StartPoint.GetUnitType(); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The segments of every figure, in order.
		/// </summary>
		private List<IGeometry1DPrimitive> AllSegments()
		{
			List<IGeometry1DPrimitive> segments = new List<IGeometry1DPrimitive>();
			foreach (List<IGeometry1DPrimitive> figure in this.figures)
			{
				segments.AddRange(figure);
			}
			return segments;
		}

		/// <summary>
		/// Appends a segment to the end of the chain (starting a new figure after a closed one).
		/// </summary>
		public void AddToTail(IGeometry1DPrimitive segment)
		{
			if (segment == null)
			{
				throw new ArgumentNullException("segment");
			}
			if ((this.figures.Count == 0) || this.closed[this.closed.Count - 1])
			{
				this.figures.Add(new List<IGeometry1DPrimitive>());
				this.closed.Add(false);
			}
			this.figures[this.figures.Count - 1].Add(segment);
		}

		/// <summary>
		/// Puts a segment before the first one of the chain.
		/// </summary>
		public void AddToHead(IGeometry1DPrimitive segment)
		{
			if (segment == null)
			{
				throw new ArgumentNullException("segment");
			}
			if (this.figures.Count == 0)
			{
				this.AddToTail(segment);
				return;
			}
			this.figures[0].Insert(0, segment);
		}

		/// <summary>
		/// Closes the current figure back to its first point.
		/// </summary>
		public void CloseFigure()
		{
			if (this.figures.Count > 0)
			{
				this.closed[this.closed.Count - 1] = true;
			}
		}

		/// <summary>
		/// Closes the current figure; the engine plays no part in it.
		/// </summary>
		public void CloseFigure(IRenderEngine engine)
		{
			this.CloseFigure();
		}

		/// <summary>
		/// Appends the last segment and closes the figure.
		/// </summary>
		public void CloseFigure(IGeometry1DPrimitive lastSegment)
		{
			this.AddToTail(lastSegment);
			this.CloseFigure();
		}

		/// <summary>
		/// Removes every segment.
		/// </summary>
		public void RemoveAll()
		{
			this.figures.Clear();
			this.closed.Clear();
		}

		/// <summary>
		/// Lets the polyspline go (it holds no unmanaged resources: its segments are dropped).
		/// </summary>
		public void Dispose()
		{
			this.RemoveAll();
		}

		protected override void BuildPath(GraphicsPath path, MeasurementUnitType unitType)
		{
			for (int i = 0; i < this.figures.Count; i++)
			{
				path.StartFigure();
				foreach (IGeometry1DPrimitive segment in this.figures[i])
				{
					segment.AddToPath(path, unitType);
				}
				if (this.closed[i])
				{
					path.CloseFigure();
				}
			}
		}

		public override void Scale(float scaleX, float scaleY, Point2D center)
		{
			foreach (IGeometry1DPrimitive segment in this.AllSegments())
			{
				segment.Scale(scaleX, scaleY, center);
			}
		}

		public override void Offset(Size2D offset)
		{
			foreach (IGeometry1DPrimitive segment in this.AllSegments())
			{
				segment.Offset(offset);
			}
		}

		/// <summary>
		/// A copy with copies of every segment.
		/// </summary>
		public override object Clone()
		{
			Polyspline clone = (Polyspline)base.Clone();
			clone.figures = new List<List<IGeometry1DPrimitive>>();
			foreach (List<IGeometry1DPrimitive> figure in this.figures)
			{
				List<IGeometry1DPrimitive> copy = new List<IGeometry1DPrimitive>();
				foreach (IGeometry1DPrimitive segment in figure)
				{
					copy.Add((IGeometry1DPrimitive)segment.Clone());
				}
				clone.figures.Add(copy);
			}
			clone.closed = new List<bool>(this.closed);
			return clone;
		}

		#endregion
	}
}
