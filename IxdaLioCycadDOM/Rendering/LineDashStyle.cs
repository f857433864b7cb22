namespace IxdaLio.CycadDOM
{
	/// <summary>
	/// The dash pattern of an outline. The GDI+ outline adapter turns each pattern into dash and
	/// gap lengths in pen widths. <see cref="Dash"/>, <see cref="LargeDash"/> and
	/// <see cref="LINEDASHSTYLE_DOT"/> are other names of <see cref="Dashed"/>,
	/// <see cref="LongDashed"/> and <see cref="Dotted"/>.
	/// </summary>
	public enum LineDashStyle
	{
		/// <summary>A continuous line.</summary>
		Solid = 0,
		/// <summary>Dashes.</summary>
		Dashed,
		/// <summary>Dots.</summary>
		Dotted,
		/// <summary>Dash, dot.</summary>
		DashDot,
		/// <summary>Dash, dot, dot.</summary>
		DashDotDot,
		/// <summary>Dash, dash, dot.</summary>
		DashDotDash,
		/// <summary>Long dashes.</summary>
		LongDashed,
		/// <summary>Long dash, dot.</summary>
		LongDashDot,
		/// <summary>Long dash, dot, dot.</summary>
		LongDashDotDot,
		/// <summary>Long dash, long dash, dot.</summary>
		LongDashDotDash,
		/// <summary>Longer dashes.</summary>
		LongDashShortDash,
		/// <summary>Longer dash, short dash.</summary>
		LongDashShortDashDot,
		/// <summary>Longer dash, short dash, short dash.</summary>
		LongDashShortDashDotDot,
		/// <summary>Longer dash, longer dash, short dash.</summary>
		LongDashShortDashDotDash,
		/// <summary>Short dashes.</summary>
		ShortDashed,
		/// <summary>Short dash, dot.</summary>
		ShortDashDot,
		/// <summary>Short dash, dot, dot.</summary>
		ShortDashDotDot,
		/// <summary>Short dash, short dash, dot.</summary>
		ShortDashDotDash,

		/// <summary>Same as <see cref="Dashed"/>.</summary>
		Dash = Dashed,
		/// <summary>Same as <see cref="LongDashed"/>.</summary>
		LargeDash = LongDashed,
		/// <summary>Same as <see cref="Dotted"/>.</summary>
		LINEDASHSTYLE_DOT = Dotted,
	}
}
