namespace IxdaLio.CycadDOM.Measurement
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Globalization;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// An angle in degrees or radians. Positive angles turn clockwise on the page, as in GDI+.
	/// </summary>
	[Serializable]
	public struct Angle : IInlineSerialization, IEquatable<Angle>, ICloneable
	{
		#region Fields

		/// <summary>
		/// Half a turn in degrees.
		/// </summary>
		public const float StraightAngle = 180f;

		/// <summary>
		/// A quarter turn in degrees.
		/// </summary>
		public const float RightAngle = 90f;

		/// <summary>
		/// A quarter turn.
		/// </summary>
		public static readonly Angle Degree90 = new Angle(90.0, AngleUnitType.Degree);

		/// <summary>
		/// Half a turn.
		/// </summary>
		public static readonly Angle Degree180 = new Angle(180.0, AngleUnitType.Degree);

		/// <summary>
		/// Three quarters of a turn.
		/// </summary>
		public static readonly Angle Degree270 = new Angle(270.0, AngleUnitType.Degree);

		private double value;
		private AngleUnitType unitType;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an angle in degrees.
		/// </summary>
		public Angle(double value)
		{
			this.value = value;
			this.unitType = AngleUnitType.Degree;
		}

		/// <summary>
		/// Creates an angle in the given unit.
		/// </summary>
		public Angle(double value, AngleUnitType unitType)
		{
			this.value = value;
			this.unitType = unitType;
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the value.
		/// </summary>
		private Angle(StructuredDeserializationArchive archive)
		{
			this.value = 0.0;
			this.unitType = AngleUnitType.Degree;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The number, in UnitType.
		/// </summary>
		[Description("The number, in UnitType.")]
		public double Value
		{
			get { return this.value; }
		}

		/// <summary>
		/// The unit of Value.
		/// </summary>
		[Description("The unit of Value.")]
		public AngleUnitType UnitType
		{
			get { return this.unitType; }
		}

		/// <summary>
		/// The angle in degrees.
		/// </summary>
		[Browsable(false)]
		public double Degree
		{
			get { return this.value * DegreesPerUnit(this.unitType); }
		}

		/// <summary>
		/// The angle in radians.
		/// </summary>
		[Browsable(false)]
		public double Radian
		{
			get { return IsRadian(this.unitType) ? this.value : this.Degree * Math.PI / 180.0; }
		}

		bool IInlineSerialization.Deserializing
		{
			get { return false; }
			set { }
		}

		#endregion

		#region Methods

		private static bool IsRadian(AngleUnitType unitType)
		{
			return (unitType == AngleUnitType.Radian) || (unitType == AngleUnitType.Radians);
		}

		/// <summary>
		/// Degrees in one unit: 180/pi for radians, 0.9 for the metric grad (400 to the turn).
		/// </summary>
		private static double DegreesPerUnit(AngleUnitType unitType)
		{
			if (IsRadian(unitType))
			{
				return 180.0 / Math.PI;
			}
			return (unitType == AngleUnitType.Metric1) ? 0.9 : 1.0;
		}

		public static Angle operator -(Angle left, Angle right)
		{
			return new Angle(left.Degree - right.Degree, AngleUnitType.Degree);
		}

		public static Angle operator +(Angle left, Angle right)
		{
			return new Angle(left.Degree + right.Degree, AngleUnitType.Degree);
		}

		public static bool operator ==(Angle left, Angle right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Angle left, Angle right)
		{
			return !left.Equals(right);
		}

		/// <summary>
		/// Two angles are equal when they are the same number of degrees.
		/// </summary>
		public bool Equals(Angle other)
		{
			if (this.unitType == other.unitType)
			{
				return this.value == other.value;
			}
			return Math.Abs(this.Degree - other.Degree) <= 1e-12 * Math.Max(Math.Abs(this.Degree), Math.Abs(other.Degree));
		}

		public override bool Equals(object obj)
		{
			return (obj is Angle) && this.Equals((Angle)obj);
		}

		public override int GetHashCode()
		{
			return Math.Round(this.Degree, 9).GetHashCode();
		}

		public object Clone()
		{
			return this;
		}

		public override string ToString()
		{
			return this.Degree.ToString(CultureInfo.CurrentCulture) + "\u00b0";
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.value);
			archive.Write((int)this.unitType);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.value = archive.ReadDouble();
			this.unitType = (AngleUnitType)archive.ReadInt32();
		}

		#endregion
	}
}
