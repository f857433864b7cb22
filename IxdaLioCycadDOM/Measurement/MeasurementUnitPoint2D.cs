namespace IxdaLio.CycadDOM.Measurement
{
	#region Using Directives

	using System;
	using IxdaLio.CycadDOM.Geometry2D;

	#endregion

	/// <summary>
	/// A pair of lengths to be filled one by one; it converts implicitly to a Point2D.
	/// </summary>
	[Serializable]
	public class MeasurementUnitPoint2D
	{
		private MeasurementUnit x;
		private MeasurementUnit y;

		/// <summary>
		/// The horizontal coordinate.
		/// </summary>
		public MeasurementUnit X
		{
			get { return this.x; }
			set { this.x = value; }
		}

		/// <summary>
		/// The vertical coordinate.
		/// </summary>
		public MeasurementUnit Y
		{
			get { return this.y; }
			set { this.y = value; }
		}

		public static implicit operator Point2D(MeasurementUnitPoint2D point)
		{
			return (point == null) ? Point2D.Empty : new Point2D(point.x, point.y);
		}
	}
}
