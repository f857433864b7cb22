namespace IxdaLio.CycadDOM
{
	/// <summary>
	/// The parallel bands an outline is drawn as (thin and thick strokes across the line width).
	/// </summary>
	public enum LineCompoundStyle
	{
		/// <summary>One band.</summary>
		Single = 0,
		/// <summary>Two equal bands.</summary>
		Double,
		/// <summary>A thin band, then a thick one.</summary>
		ThinThick,
		/// <summary>A thick band, then a thin one.</summary>
		ThickThin,
		/// <summary>Thin, thick, thin.</summary>
		TripleThinThickThin,
		/// <summary>Thick, thin, thick.</summary>
		TripleThickThinThick,
		/// <summary>Thin, thick, thin, thick.</summary>
		QuadThinThickThinThick,
		/// <summary>Thick, thin, thick, thin.</summary>
		QuadThickThinThickThin,
		/// <summary>Thin, thin, thick, thick.</summary>
		QuadThinThinThickThick,
		/// <summary>Thick, thick, thin, thin.</summary>
		QuadThickThickThinThin,
		/// <summary>Thin, thick, thick, thin.</summary>
		QuadThinThickThickThin,
	}
}
