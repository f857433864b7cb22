namespace IxdaLio.CycadDOM.Measurement
{
	#region Using Directives

	using System.ComponentModel;

	#endregion

	/// <summary>
	/// A number with the unit it is given in.
	/// </summary>
	public interface IMeasurementUnit
	{
		/// <summary>
		/// The number, in UnitType.
		/// </summary>
		[Description("The number, in UnitType.")]
		double Value
		{
			get;
		}

		/// <summary>
		/// The unit of Value.
		/// </summary>
		[Description("The unit of Value.")]
		MeasurementUnitType UnitType
		{
			get;
		}
	}
}
