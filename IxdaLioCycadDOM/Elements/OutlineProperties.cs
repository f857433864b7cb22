namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// How outlines are drawn: colour, weight, ends, dashes, joins, shadow and corner rounding.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class OutlineProperties : StylePropertyBag<OutlineProperties>
	{
		#region Fields

		private static readonly string[] valueNames = new string[]
		{
			"Color", "Weight", "StartCap", "EndCap", "DashStyle", "CompoundStyle", "JoinStyle",
			"ShadowColor", "EnableAntialiasing", "Rounding"
		};

		#endregion

		#region Constructors

		/// <summary>
		/// Creates outline properties with the defaults: a black hairline with flat ends.
		/// </summary>
		public OutlineProperties()
			: this(null)
		{
		}

		/// <summary>
		/// Creates the outline properties of a style.
		/// </summary>
		public OutlineProperties(BaseStyleProperty parent)
			: base("OutlineProperties", parent)
		{
			this.InitializationCompleted = true;
		}

		#endregion

		#region Properties

		/// <summary>Gets or sets the line colour.</summary>
		[Description("The line colour.")]
		public Color Color
		{
			get { return (Color)this.GetValue("Color"); }
			set { this.SetValue("Color", value); }
		}

		/// <summary>Gets or sets the line weight.</summary>
		[Description("The line weight.")]
		public LineWeight Weight
		{
			get { return (LineWeight)this.GetValue("Weight"); }
			set { this.SetValue("Weight", value ?? LineWeight.Empty); }
		}

		/// <summary>Gets or sets the start of the line.</summary>
		[Description("The start of the line.")]
		public LineCap StartCap
		{
			get { return (LineCap)this.GetValue("StartCap"); }
			set { this.SetValue("StartCap", value ?? LineCap.Flat); }
		}

		/// <summary>Gets or sets the end of the line.</summary>
		[Description("The end of the line.")]
		public LineCap EndCap
		{
			get { return (LineCap)this.GetValue("EndCap"); }
			set { this.SetValue("EndCap", value ?? LineCap.Flat); }
		}

		/// <summary>Gets or sets the dash pattern.</summary>
		[Description("The dash pattern.")]
		public LineDashStyle DashStyle
		{
			get { return (LineDashStyle)this.GetValue("DashStyle"); }
			set { this.SetValue("DashStyle", value); }
		}

		/// <summary>Gets or sets the compound (parallel lines) style.</summary>
		[Description("The compound style.")]
		public LineCompoundStyle CompoundStyle
		{
			get { return (LineCompoundStyle)this.GetValue("CompoundStyle"); }
			set { this.SetValue("CompoundStyle", value); }
		}

		/// <summary>Gets or sets how segments are joined.</summary>
		[Description("How segments are joined.")]
		public LineJoin JoinStyle
		{
			get { return (LineJoin)this.GetValue("JoinStyle"); }
			set { this.SetValue("JoinStyle", value); }
		}

		/// <summary>Gets or sets the shadow colour (Empty for no shadow).</summary>
		[Description("The shadow colour.")]
		public Color ShadowColor
		{
			get { return (Color)this.GetValue("ShadowColor"); }
			set { this.SetValue("ShadowColor", value); }
		}

		/// <summary>Gets or sets whether outlines are smoothed.</summary>
		[Description("Whether outlines are smoothed.")]
		public bool EnableAntialiasing
		{
			get { return (bool)this.GetValue("EnableAntialiasing"); }
			set { this.SetValue("EnableAntialiasing", value); }
		}

		/// <summary>Gets or sets the rounding of corners (absolute, or percent of the width).</summary>
		[Description("The rounding of corners.")]
		public MeasurementUnitExtended Rounding
		{
			get { return (MeasurementUnitExtended)this.GetValue("Rounding"); }
			set { this.SetValue("Rounding", value); }
		}

		/// <summary>
		/// Gets the names of the values.
		/// </summary>
		protected override string[] ValueNames
		{
			get { return valueNames; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the default of a value.
		/// </summary>
		protected override object GetDefaultValue(string valueName)
		{
			switch (valueName)
			{
				case "Color": return Color.Black;
				case "Weight": return LineWeight.Empty;
				case "StartCap": return LineCap.Flat;
				case "EndCap": return LineCap.Flat;
				case "DashStyle": return LineDashStyle.Solid;
				case "CompoundStyle": return LineCompoundStyle.Single;
				case "JoinStyle": return LineJoin.Miter;
				case "ShadowColor": return Color.Empty;
				case "EnableAntialiasing": return true;
				case "Rounding": return new MeasurementUnitExtended(new MeasurementUnit(0.0, MeasurementUnitType.Millimeter));
				default: throw new ArgumentException("Unknown outline value " + valueName, "valueName");
			}
		}

		#endregion
	}
}
