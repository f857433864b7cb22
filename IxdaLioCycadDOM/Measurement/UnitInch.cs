namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A length in inches; it converts implicitly to a MeasurementUnit.
	/// </summary>
	public struct UnitInch
	{
		private readonly double value;

		/// <summary>
		/// Creates a length of the given number of inches.
		/// </summary>
		public UnitInch(double value)
		{
			this.value = value;
		}

		/// <summary>
		/// The number of inches.
		/// </summary>
		public double Value
		{
			get { return this.value; }
		}

		public static implicit operator MeasurementUnit(UnitInch value)
		{
			return new MeasurementUnit(value.value, MeasurementUnitType.Inch);
		}
	}
}
