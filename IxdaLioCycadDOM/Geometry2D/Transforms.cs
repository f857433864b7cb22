namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// One step of a transformation of model coordinates (a rotation, a scaling ...).
	/// </summary>
	public interface ITransformOperation
	{
		/// <summary>
		/// True when the step moves nothing (a turn by zero, a scaling by one, a shift by zero).
		/// </summary>
		bool IsEmpty
		{
			get;
		}

		/// <summary>
		/// Appends the step to a GDI+ matrix that works on numbers of the given unit.
		/// </summary>
		void Apply(Matrix matrix, MeasurementUnitType unitType);
	}

	/// <summary>
	/// A rotation about a point; positive angles turn clockwise on the page.
	/// </summary>
	public class TransformRotate : ITransformOperation
	{
		private readonly Angle angle;
		private readonly Point2D center;

		/// <summary>
		/// Creates the rotation by the angle about the center.
		/// </summary>
		public TransformRotate(Angle angle, Point2D center)
		{
			this.angle = angle;
			this.center = center;
		}

		public bool IsEmpty
		{
			get { return (this.angle.Degree % 360.0) == 0.0; }
		}

		public void Apply(Matrix matrix, MeasurementUnitType unitType)
		{
			matrix.RotateAt((float)this.angle.Degree, this.center.ToPointF(unitType), MatrixOrder.Append);
		}
	}

	/// <summary>
	/// A scaling by two factors about a fixed point.
	/// </summary>
	public class TransformScale : ITransformOperation
	{
		private readonly float scaleX;
		private readonly float scaleY;
		private readonly Point2D center;

		/// <summary>
		/// Creates the scaling by the factors about the center.
		/// </summary>
		public TransformScale(float scaleX, float scaleY, Point2D center)
		{
			this.scaleX = scaleX;
			this.scaleY = scaleY;
			this.center = center;
		}

		public bool IsEmpty
		{
			get { return (this.scaleX == 1f) && (this.scaleY == 1f); }
		}

		public void Apply(Matrix matrix, MeasurementUnitType unitType)
		{
			PointF fixedPoint = this.center.ToPointF(unitType);
			matrix.Translate(-fixedPoint.X, -fixedPoint.Y, MatrixOrder.Append);
			matrix.Scale(this.scaleX, this.scaleY, MatrixOrder.Append);
			matrix.Translate(fixedPoint.X, fixedPoint.Y, MatrixOrder.Append);
		}
	}

	/// <summary>
	/// A shift by a size.
	/// </summary>
	public class TransformTranslate : ITransformOperation
	{
		private readonly Size2D offset;

		/// <summary>
		/// Creates the shift by the size.
		/// </summary>
		public TransformTranslate(Size2D offset)
		{
			this.offset = offset;
		}

		public bool IsEmpty
		{
			get { return this.offset.IsEmpty; }
		}

		public void Apply(Matrix matrix, MeasurementUnitType unitType)
		{
			SizeF shift = this.offset.ToSizeF(unitType);
			matrix.Translate(shift.Width, shift.Height, MatrixOrder.Append);
		}
	}

	/// <summary>
	/// Transformation steps applied one after the other, in the order they were enqueued.
	/// </summary>
	public class TransformOperationQueue : IDisposable
	{
		private readonly List<ITransformOperation> operations = new List<ITransformOperation>();
		private readonly MeasurementUnitType unitType;

		/// <summary>
		/// Creates an empty queue that transforms points in inches.
		/// </summary>
		public TransformOperationQueue()
			: this(MeasurementUnitType.Inch)
		{
		}

		/// <summary>
		/// Creates an empty queue that transforms points in the given unit.
		/// </summary>
		public TransformOperationQueue(MeasurementUnitType unitType)
		{
			this.unitType = unitType;
		}

		/// <summary>
		/// Adds a step after the others.
		/// </summary>
		public void Enqueue(ITransformOperation operation)
		{
			if (operation == null)
			{
				throw new ArgumentNullException("operation");
			}
			this.operations.Add(operation);
		}

		/// <summary>
		/// A new GDI+ matrix of all steps for numbers of the given unit; the caller disposes it.
		/// </summary>
		public Matrix GetCompositeMatrix(MeasurementUnitType unitType)
		{
			Matrix matrix = new Matrix();
			foreach (ITransformOperation operation in this.operations)
			{
				operation.Apply(matrix, unitType);
			}
			return matrix;
		}

		/// <summary>
		/// The point moved by all steps, in the unit of the point.
		/// </summary>
		public Point2D TransformPoint(Point2D point)
		{
			PointF[] points = new PointF[] { point.ToPointF(this.unitType) };
			using (Matrix matrix = this.GetCompositeMatrix(this.unitType))
			{
				matrix.TransformPoints(points);
			}
			Point2D result = new Point2D(points[0], this.unitType);
			result.SetUnitType(point.GetUnitType());
			return result;
		}

		/// <summary>
		/// Drops every step.
		/// </summary>
		public void Dispose()
		{
			this.operations.Clear();
		}
	}

	/// <summary>
	/// Conversions of GDI+ geometry between model units and device pixels.
	/// </summary>
	public static class GenericGeometry2D
	{
		/// <summary>
		/// Converts the points of a path in place from numbers of the unit to device pixels of
		/// the given resolution.
		/// </summary>
		public static void GraphicsPathToPixels(GraphicsPath path, MeasurementUnitType unitType, float dpiX, float dpiY)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			using (Matrix matrix = new Matrix())
			{
				matrix.Scale((float)new MeasurementUnit(1.0, unitType).GetPixel(dpiX), (float)new MeasurementUnit(1.0, unitType).GetPixel(dpiY));
				path.Transform(matrix);
			}
		}
	}
}
