namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// Named line weights.
	/// </summary>
	public enum LineWeightType
	{
		/// <summary>One device pixel, whatever the zoom.</summary>
		Hairline = 0,
		/// <summary>0.25 mm.</summary>
		Thin = 1,
		/// <summary>0.35 mm.</summary>
		Thin_2 = 2,
		/// <summary>0.5 mm.</summary>
		Medium = 3,
		/// <summary>0.7 mm.</summary>
		Thick = 4,
		/// <summary>1 mm.</summary>
		ExtraThick = 5
	}

	/// <summary>
	/// The weight (width) of a line. An empty weight draws one device pixel wide.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class LineWeight : ICloneable, IInlineSerialization
	{
		#region Fields

		private MeasurementUnit weight;
		private bool deserializing;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an empty weight (one device pixel).
		/// </summary>
		public LineWeight()
		{
			this.weight = MeasurementUnit.Empty;
		}

		/// <summary>
		/// Creates a weight of the given width.
		/// </summary>
		public LineWeight(MeasurementUnit weight)
		{
			this.weight = weight;
		}

		/// <summary>
		/// Creates a weight of the given width.
		/// </summary>
		public LineWeight(IMeasurementUnit weight)
		{
			this.weight = weight == null ? MeasurementUnit.Empty : new MeasurementUnit(weight.Value, weight.UnitType);
		}

		/// <summary>
		/// Creates a named weight.
		/// </summary>
		public LineWeight(LineWeightType type)
		{
			switch (type)
			{
				case LineWeightType.Thin:
					this.weight = new MeasurementUnit(0.25, MeasurementUnitType.Millimeter);
					break;
				case LineWeightType.Thin_2:
					this.weight = new MeasurementUnit(0.35, MeasurementUnitType.Millimeter);
					break;
				case LineWeightType.Medium:
					this.weight = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
					break;
				case LineWeightType.Thick:
					this.weight = new MeasurementUnit(0.7, MeasurementUnitType.Millimeter);
					break;
				case LineWeightType.ExtraThick:
					this.weight = new MeasurementUnit(1.0, MeasurementUnitType.Millimeter);
					break;
				default:
					this.weight = MeasurementUnit.Empty;
					break;
			}
		}

		/// <summary>
		/// Creates a weight that is about to be read from an archive.
		/// </summary>
		protected LineWeight(StructuredDeserializationArchive archive)
			: this()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a thin weight (0.25 mm).
		/// </summary>
		public static LineWeight Thin
		{
			get { return new LineWeight(LineWeightType.Thin); }
		}

		/// <summary>
		/// Gets the normal weight (0.35 mm).
		/// </summary>
		public static LineWeight Normal
		{
			get { return new LineWeight(LineWeightType.Thin_2); }
		}

		/// <summary>
		/// Gets the empty weight (one device pixel).
		/// </summary>
		public static LineWeight Empty
		{
			get { return new LineWeight(); }
		}

		/// <summary>
		/// Gets the width of the line.
		/// </summary>
		public MeasurementUnit Weight
		{
			get { return this.weight; }
		}

		/// <summary>
		/// Gets whether the weight is empty (one device pixel).
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get { return this.weight.IsEmpty; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets or sets whether the weight is being read.
		/// </summary>
		[Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		/// <summary>
		/// Writes the weight.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.IsEmpty);
			if (!this.IsEmpty)
				DomValueSerializer.WriteMeasurementUnit(archive, this.weight);
		}

		/// <summary>
		/// Reads the weight written by <see cref="Serialize"/>.
		/// </summary>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			bool empty = archive.ReadBoolean();
			this.weight = empty ? MeasurementUnit.Empty : DomValueSerializer.ReadMeasurementUnit(archive);
		}

		/// <summary>
		/// Returns a copy of the weight.
		/// </summary>
		public object Clone()
		{
			return new LineWeight(this.weight);
		}

		/// <summary>
		/// Gets whether the other object is a weight of the same width.
		/// </summary>
		public override bool Equals(object obj)
		{
			LineWeight other = obj as LineWeight;
			if (other == null)
				return false;
			if (this.IsEmpty || other.IsEmpty)
				return this.IsEmpty == other.IsEmpty;
			return Math.Abs(MeasurementUnit.ConvertValue(this.weight, MeasurementUnitType.Millimeter) -
				MeasurementUnit.ConvertValue(other.weight, MeasurementUnitType.Millimeter)) < 1e-9;
		}

		/// <summary>
		/// Gets a hash code consistent with <see cref="Equals"/>.
		/// </summary>
		public override int GetHashCode()
		{
			return this.IsEmpty ? 0 : Math.Round(MeasurementUnit.ConvertValue(this.weight, MeasurementUnitType.Millimeter), 6).GetHashCode();
		}

		/// <summary>
		/// Gets the weight as text.
		/// </summary>
		public override string ToString()
		{
			return this.IsEmpty ? "Hairline" : this.weight.ToString();
		}

		#endregion
	}
}
