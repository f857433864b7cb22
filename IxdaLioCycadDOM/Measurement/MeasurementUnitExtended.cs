namespace IxdaLio.CycadDOM.Measurement
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A length given either absolutely (a MeasurementUnit) or as a percentage of some whole
	/// that is known only where it is used (for example a corner rounding as a share of the width).
	/// </summary>
	[Serializable]
	public struct MeasurementUnitExtended : IInlineSerialization, IEquatable<MeasurementUnitExtended>
	{
		#region Fields

		private MeasurementUnit absoluteValue;
		private UnitPercentage relativeValue;
		private bool isAbsoluteValue;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an absolute length.
		/// </summary>
		public MeasurementUnitExtended(MeasurementUnit absoluteValue)
		{
			this.absoluteValue = absoluteValue;
			this.relativeValue = new UnitPercentage(0);
			this.isAbsoluteValue = true;
		}

		/// <summary>
		/// Creates a length that is a percentage of the whole it is applied to.
		/// </summary>
		public MeasurementUnitExtended(UnitPercentage relativeValue)
		{
			this.absoluteValue = MeasurementUnit.Empty;
			this.relativeValue = relativeValue;
			this.isAbsoluteValue = false;
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the value.
		/// </summary>
		private MeasurementUnitExtended(StructuredDeserializationArchive archive)
		{
			this.absoluteValue = MeasurementUnit.Empty;
			this.relativeValue = new UnitPercentage(0);
			this.isAbsoluteValue = true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// True when the length is absolute (AbsoluteValue), false when it is a percentage
		/// (RelativeValue).
		/// </summary>
		[Description("True when the length is absolute, false when it is a percentage.")]
		public bool IsAbsoluteValue
		{
			get { return this.isAbsoluteValue; }
		}

		/// <summary>
		/// The absolute length (zero for a percentage).
		/// </summary>
		[Description("The absolute length.")]
		public MeasurementUnit AbsoluteValue
		{
			get { return this.absoluteValue; }
		}

		/// <summary>
		/// The percentage (zero for an absolute length).
		/// </summary>
		[Description("The percentage of the whole.")]
		public UnitPercentage RelativeValue
		{
			get { return this.relativeValue; }
		}

		/// <summary>
		/// True for a zero length or a zero percentage.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get { return this.isAbsoluteValue ? this.absoluteValue.IsEmpty : (this.relativeValue.Value == 0.0); }
		}

		bool IInlineSerialization.Deserializing
		{
			get { return false; }
			set { }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The length this value stands for when applied to the given whole: the absolute length,
		/// or the percentage of the whole (in the whole's unit).
		/// </summary>
		public MeasurementUnit GetAbsoluteValue(MeasurementUnit whole)
		{
			return this.isAbsoluteValue ? this.absoluteValue : whole * (this.relativeValue.Value / 100.0);
		}

		public static implicit operator MeasurementUnitExtended(MeasurementUnit absoluteValue)
		{
			return new MeasurementUnitExtended(absoluteValue);
		}

		public static implicit operator MeasurementUnitExtended(UnitPercentage relativeValue)
		{
			return new MeasurementUnitExtended(relativeValue);
		}

		public static bool operator ==(MeasurementUnitExtended left, MeasurementUnitExtended right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(MeasurementUnitExtended left, MeasurementUnitExtended right)
		{
			return !left.Equals(right);
		}

		public bool Equals(MeasurementUnitExtended other)
		{
			return (this.isAbsoluteValue == other.isAbsoluteValue)
				&& (this.isAbsoluteValue ? (this.absoluteValue == other.absoluteValue) : (this.relativeValue == other.relativeValue));
		}

		public override bool Equals(object obj)
		{
			return (obj is MeasurementUnitExtended) && this.Equals((MeasurementUnitExtended)obj);
		}

		public override int GetHashCode()
		{
			return this.isAbsoluteValue ? this.absoluteValue.GetHashCode() : this.relativeValue.GetHashCode() ^ 0x5a5a;
		}

		public override string ToString()
		{
			return this.isAbsoluteValue ? this.absoluteValue.ToString() : this.relativeValue.ToString();
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.isAbsoluteValue);
			archive.WriteObject(this.absoluteValue);
			archive.WriteObject(this.relativeValue);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.isAbsoluteValue = archive.ReadBoolean();
			this.absoluteValue = (MeasurementUnit)archive.ReadObject();
			this.relativeValue = (UnitPercentage)archive.ReadObject();
		}

		#endregion
	}
}
