namespace IxdaLio.CycadDOM.Measurement
{
	/// <summary>
	/// What a unit measures.
	/// </summary>
	public enum MeasurementUnitKind
	{
		/// <summary>A length of fixed size (inch, millimetre, point ...).</summary>
		Length,
		/// <summary>A device pixel; its size depends on the device's dots per inch.</summary>
		Pixel,
		/// <summary>A relative value (fraction, percentage, unspecified); it has no physical size.</summary>
		Relative,
	}
}
