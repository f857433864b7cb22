namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	#endregion

	/// <summary>
	/// How shapes are filled: a colour, a hatch, a gradient or an image, and a shadow.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class FillProperties : StylePropertyBag<FillProperties>
	{
		#region Fields

		private static readonly string[] valueNames = new string[]
		{
			"Type", "Color", "EndColor", "GradientType", "HatchType", "Image", "ImageWrapMode",
			"ShadowColor", "EnableGammaCorrection"
		};

		#endregion

		#region Constructors

		/// <summary>
		/// Creates fill properties with the defaults: a plain white fill.
		/// </summary>
		public FillProperties()
			: this(null)
		{
		}

		/// <summary>
		/// Creates the fill properties of a style.
		/// </summary>
		public FillProperties(BaseStyleProperty parent)
			: base("FillProperties", parent)
		{
			this.InitializationCompleted = true;
		}

		#endregion

		#region Properties

		/// <summary>Gets or sets the kind of fill.</summary>
		[Description("The kind of fill.")]
		public FillType Type
		{
			get { return (FillType)this.GetValue("Type"); }
			set { this.SetValue("Type", value); }
		}

		/// <summary>Gets or sets the fill colour (the start colour of a gradient, the hatch colour).</summary>
		[Description("The fill colour.")]
		public Color Color
		{
			get { return (Color)this.GetValue("Color"); }
			set { this.SetValue("Color", value); }
		}

		/// <summary>Gets or sets the end colour of a gradient (the background of a hatch).</summary>
		[Description("The end colour of a gradient or the background of a hatch.")]
		public Color EndColor
		{
			get { return (Color)this.GetValue("EndColor"); }
			set { this.SetValue("EndColor", value); }
		}

		/// <summary>Gets or sets the direction of a gradient.</summary>
		[Description("The direction of a gradient.")]
		public GradientType GradientType
		{
			get { return (GradientType)this.GetValue("GradientType"); }
			set { this.SetValue("GradientType", value); }
		}

		/// <summary>Gets or sets the hatch pattern (HatchType.None for none).</summary>
		[Description("The hatch pattern.")]
		public HatchStyle HatchType
		{
			get { return (HatchStyle)this.GetValue("HatchType"); }
			set { this.SetValue("HatchType", value); }
		}

		/// <summary>Gets or sets the image of an image fill.</summary>
		[Description("The image of an image fill.")]
		public ImageDescriptor Image
		{
			get { return (ImageDescriptor)this.GetValue("Image"); }
			set { this.SetValue("Image", value); }
		}

		/// <summary>Gets or sets how the image covers the shape (ImageWrapMode.Stretch to stretch it).</summary>
		[Description("How the image covers the shape.")]
		public WrapMode ImageWrapMode
		{
			get { return (WrapMode)this.GetValue("ImageWrapMode"); }
			set { this.SetValue("ImageWrapMode", value); }
		}

		/// <summary>Gets or sets the shadow colour (Empty for no shadow).</summary>
		[Description("The shadow colour.")]
		public Color ShadowColor
		{
			get { return (Color)this.GetValue("ShadowColor"); }
			set { this.SetValue("ShadowColor", value); }
		}

		/// <summary>Gets or sets whether gradients are gamma corrected.</summary>
		[Description("Whether gradients are gamma corrected.")]
		public bool EnableGammaCorrection
		{
			get { return (bool)this.GetValue("EnableGammaCorrection"); }
			set { this.SetValue("EnableGammaCorrection", value); }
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
				case "Type": return FillType.Color;
				case "Color": return Color.White;
				case "EndColor": return Color.White;
				case "GradientType": return GradientType.None;
				case "HatchType": return CycadDOM.HatchType.None;
				case "Image": return null;
				case "ImageWrapMode": return CycadDOM.ImageWrapMode.Stretch;
				case "ShadowColor": return Color.Empty;
				case "EnableGammaCorrection": return false;
				default: throw new ArgumentException("Unknown fill value " + valueName, "valueName");
			}
		}

		#endregion
	}
}
