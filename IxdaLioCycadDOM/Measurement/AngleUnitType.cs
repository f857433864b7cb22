namespace IxdaLio.CycadDOM.Measurement
{
	/// <summary>
	/// The unit of an Angle.
	/// </summary>
	public enum AngleUnitType
	{
		/// <summary>Degree (1/360 turn).</summary>
		Degree = 0,
		/// <summary>Radian.</summary>
		Radian = 1,
		/// <summary>Degree.</summary>
		Degrees = 2,
		/// <summary>Radian.</summary>
		Radians = 3,
		/// <summary>Degree.</summary>
		DEGREE = 4,
		/// <summary>Degree.</summary>
		MeasurementUnit_Degree = 5,
		/// <summary>Decimal degree.</summary>
		DecimalDegrees = 6,
		/// <summary>Grad, the metric angle unit (400 to the turn).</summary>
		Metric1 = 7,
	}
}
