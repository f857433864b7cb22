namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;

	#endregion

	/// <summary>
	/// How text is drawn: font, colours, alignment, margins and smoothing.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class TextProperties : StylePropertyBag<TextProperties>
	{
		#region Fields

		private static readonly string[] valueNames = new string[]
		{
			"Font", "Color", "BackgroundColor", "ShadowColor", "HorizontalAlignment", "VerticalAlignment",
			"Margins", "EnableAntialiasing"
		};

		private static Font defaultFont;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates text properties with the defaults: black 8 point sans serif, centred.
		/// </summary>
		public TextProperties()
			: this(null)
		{
		}

		/// <summary>
		/// Creates the text properties of a style.
		/// </summary>
		public TextProperties(BaseStyleProperty parent)
			: base("TextProperties", parent)
		{
			this.InitializationCompleted = true;
		}

		#endregion

		#region Properties

		/// <summary>Gets the font text is drawn in unless set otherwise.</summary>
		public static Font DefaultFont
		{
			get
			{
				if (defaultFont == null)
					defaultFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular, GraphicsUnit.Point);
				return defaultFont;
			}
		}

		/// <summary>Gets or sets the font.</summary>
		[Description("The font.")]
		public Font Font
		{
			get { return (Font)this.GetValue("Font"); }
			set { this.SetValue("Font", value ?? DefaultFont); }
		}

		/// <summary>Gets or sets the text colour.</summary>
		[Description("The text colour.")]
		public Color Color
		{
			get { return (Color)this.GetValue("Color"); }
			set { this.SetValue("Color", value); }
		}

		/// <summary>Gets or sets the colour behind the text (Empty for none).</summary>
		[Description("The colour behind the text.")]
		public Color BackgroundColor
		{
			get { return (Color)this.GetValue("BackgroundColor"); }
			set { this.SetValue("BackgroundColor", value); }
		}

		/// <summary>Gets or sets the shadow colour (Empty for no shadow).</summary>
		[Description("The shadow colour.")]
		public Color ShadowColor
		{
			get { return (Color)this.GetValue("ShadowColor"); }
			set { this.SetValue("ShadowColor", value); }
		}

		/// <summary>Gets or sets the horizontal alignment.</summary>
		[Description("The horizontal alignment.")]
		public StringAlignment HorizontalAlignment
		{
			get { return (StringAlignment)this.GetValue("HorizontalAlignment"); }
			set { this.SetValue("HorizontalAlignment", value); }
		}

		/// <summary>Gets or sets the vertical alignment.</summary>
		[Description("The vertical alignment.")]
		public VerticalAlignment VerticalAlignment
		{
			get { return (VerticalAlignment)this.GetValue("VerticalAlignment"); }
			set { this.SetValue("VerticalAlignment", value); }
		}

		/// <summary>Gets or sets the margins between the text and its rectangle.</summary>
		[Description("The margins between the text and its rectangle.")]
		public Margins2DExtended Margins
		{
			get { return (Margins2DExtended)this.GetValue("Margins"); }
			set { this.SetValue("Margins", value); }
		}

		/// <summary>Gets or sets whether text is smoothed.</summary>
		[Description("Whether text is smoothed.")]
		public bool EnableAntialiasing
		{
			get { return (bool)this.GetValue("EnableAntialiasing"); }
			set { this.SetValue("EnableAntialiasing", value); }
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
				case "Font": return DefaultFont;
				case "Color": return Color.Black;
				case "BackgroundColor": return Color.Empty;
				case "ShadowColor": return Color.Empty;
				case "HorizontalAlignment": return StringAlignment.Center;
				case "VerticalAlignment": return VerticalAlignment.Middle;
				case "Margins": return Margins2DExtended.Empty;
				case "EnableAntialiasing": return true;
				default: throw new ArgumentException("Unknown text value " + valueName, "valueName");
			}
		}

		/// <summary>
		/// Gets a string format with the alignment of these properties.
		/// </summary>
		public StringFormat GetStringFormat()
		{
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.FormatFlags &= ~StringFormatFlags.LineLimit;
			format.Trimming = StringTrimming.None;
			format.Alignment = this.HorizontalAlignment;
			switch (this.VerticalAlignment)
			{
				case VerticalAlignment.Top:
					format.LineAlignment = StringAlignment.Near;
					break;
				case VerticalAlignment.Bottom:
					format.LineAlignment = StringAlignment.Far;
					break;
				default:
					format.LineAlignment = StringAlignment.Center;
					break;
			}
			return format;
		}

		#endregion
	}
}
