namespace IxdaLio.CycadDOM
{
	/// <summary>
	/// The zoom levels offered in lists, in ascending order; ZoomXn is n percent. The values run
	/// from 1 without gaps, so a list of them skipping None is indexed by value - 1.
	/// </summary>
	public enum PredefinedZoomValue
	{
		/// <summary>A zoom level that is not one of the predefined ones.</summary>
		None = 0,
		/// <summary>10 %.</summary>
		ZoomX10 = 1,
		/// <summary>25 %.</summary>
		ZoomX25 = 2,
		/// <summary>50 %.</summary>
		ZoomX50 = 3,
		/// <summary>75 %.</summary>
		ZoomX75 = 4,
		/// <summary>100 %, the original size.</summary>
		ZoomX100 = 5,
		/// <summary>150 %.</summary>
		ZoomX150 = 6,
		/// <summary>200 %.</summary>
		ZoomX200 = 7,
		/// <summary>300 %.</summary>
		ZoomX300 = 8,
		/// <summary>400 %.</summary>
		ZoomX400 = 9,
		/// <summary>800 %.</summary>
		ZoomX800 = 10,
	}
}
