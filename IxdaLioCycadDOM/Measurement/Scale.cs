namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Globalization;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A ratio of two quantities, such as a drawing scale (1 : 100) or the factor between two
	/// lengths. Value is the first divided by the second. A scale does not change once made.
	/// </summary>
	[Serializable]
	public class Scale : IInlineSerialization, IEquatable<Scale>
	{
		private double numerator;
		private double denominator;
		private bool deserializing;

		/// <summary>
		/// Creates the ratio numerator : denominator.
		/// </summary>
		public Scale(double numerator, double denominator)
		{
			this.numerator = numerator;
			this.denominator = denominator;
		}

		/// <summary>
		/// Creates the ratio of two lengths; the second is converted into the unit of the first.
		/// </summary>
		public Scale(MeasurementUnit numerator, MeasurementUnit denominator)
		{
			this.numerator = numerator.Value;
			this.denominator = MeasurementUnit.ConvertValue(denominator, numerator.UnitType);
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the value.
		/// </summary>
		protected Scale(StructuredDeserializationArchive archive)
		{
			this.numerator = 1.0;
			this.denominator = 1.0;
		}

		/// <summary>
		/// The first quantity of the ratio.
		/// </summary>
		[Description("The first quantity of the ratio.")]
		public double Numerator
		{
			get { return this.numerator; }
		}

		/// <summary>
		/// The second quantity of the ratio.
		/// </summary>
		[Description("The second quantity of the ratio.")]
		public double Denominator
		{
			get { return this.denominator; }
		}

		/// <summary>
		/// Numerator divided by denominator (1 for an unset scale).
		/// </summary>
		[Description("Numerator divided by denominator.")]
		public double Value
		{
			get { return ((this.numerator == 0.0) && (this.denominator == 0.0)) ? 1.0 : this.numerator / this.denominator; }
		}

		[Browsable(false)]
		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		public static bool operator ==(Scale left, Scale right)
		{
			if (ReferenceEquals(left, right))
			{
				return true;
			}
			return !ReferenceEquals(left, null) && left.Equals(right);
		}

		public static bool operator !=(Scale left, Scale right)
		{
			return !(left == right);
		}

		public bool Equals(Scale other)
		{
			return !ReferenceEquals(other, null) && (this.numerator == other.numerator) && (this.denominator == other.denominator);
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as Scale);
		}

		public override int GetHashCode()
		{
			return this.numerator.GetHashCode() ^ (this.denominator.GetHashCode() * 31);
		}

		public override string ToString()
		{
			return this.numerator.ToString(CultureInfo.CurrentCulture) + " : " + this.denominator.ToString(CultureInfo.CurrentCulture);
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.numerator);
			archive.Write(this.denominator);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.numerator = archive.ReadDouble();
			this.denominator = archive.ReadDouble();
		}
	}
}
