/*
 * Margins2D is a value type holding four lengths, one per side. It offers member-wise equality, a
 * hash and inline serialization. Serialize writes a version and then the left, top, right and
 * bottom values; Deserialize reads them back in that same order. The private constructor that
 * takes an archive starts all four sides at MeasurementUnit.Empty, and Deserialize then fills
 * them.
 */
namespace IxdaLio.CycadDOM.Geometry2D
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// Four lengths, one for each side of a rectangle (space around or inside it).
	/// </summary>
	[Serializable]
	public struct Margins2D : IInlineSerialization, IEquatable<Margins2D>
	{
		/// <summary>
		/// No margin on any side.
		/// </summary>
		public static readonly Margins2D Empty = new Margins2D(MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty);

		/// <summary>
		/// These fields are written and read in this order by Serialize and Deserialize.
		/// </summary>
		private MeasurementUnit left;
		private MeasurementUnit top;
		private MeasurementUnit right;
		private MeasurementUnit bottom;

		/// <summary>
		/// Creates margins of four lengths.
		/// </summary>
		public Margins2D(MeasurementUnit left, MeasurementUnit top, MeasurementUnit right, MeasurementUnit bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		/// <summary>
		/// Creates margins of four numbers of one unit.
		/// </summary>
		public Margins2D(double left, double top, double right, double bottom, MeasurementUnitType unitType)
			: this(new MeasurementUnit(left, unitType), new MeasurementUnit(top, unitType), new MeasurementUnit(right, unitType), new MeasurementUnit(bottom, unitType))
		{
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the margins.
		/// </summary>
		private Margins2D(StructuredDeserializationArchive archive)
			: this(MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty)
		{
		}

		[Description("The margin on the left side.")]
		public MeasurementUnit Left
		{
			get { return this.left; }
			set { this.left = value; }
		}

		[Description("The margin on the top side.")]
		public MeasurementUnit Top
		{
			get { return this.top; }
			set { this.top = value; }
		}

		[Description("The margin on the right side.")]
		public MeasurementUnit Right
		{
			get { return this.right; }
			set { this.right = value; }
		}

		[Description("The margin on the bottom side.")]
		public MeasurementUnit Bottom
		{
			get { return this.bottom; }
			set { this.bottom = value; }
		}

		/// <summary>
		/// True when every margin is zero.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty
		{
			get { return this.left.IsEmpty && this.top.IsEmpty && this.right.IsEmpty && this.bottom.IsEmpty; }
		}

		bool IInlineSerialization.Deserializing
		{
			// The getter always reports false and the setter discards the value, so the struct
			// keeps no deserializing state.
			get { return false; }
			set { }
		}

		public static bool operator ==(Margins2D a, Margins2D b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(Margins2D a, Margins2D b)
		{
			return !a.Equals(b);
		}

		public bool Equals(Margins2D other)
		{
			// Sides are compared one by one with the MeasurementUnit equality operator, so
			// Margins2D equality follows that operator's rules.
			return (this.left == other.left) && (this.top == other.top) && (this.right == other.right) && (this.bottom == other.bottom);
		}

		public override bool Equals(object obj)
		{
			return (obj is Margins2D) && this.Equals((Margins2D)obj);
		}

		public override int GetHashCode()
		{
			// Each side is multiplied by a different factor before the XOR, so swapping the values
			// of two sides usually changes the hash; a plain XOR would give equal hashes for
			// swapped sides.
			return this.left.GetHashCode() ^ (this.top.GetHashCode() * 397) ^ (this.right.GetHashCode() * 31) ^ (this.bottom.GetHashCode() * 7);
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			// The version is written before the values, and Deserialize reads it first with the
			// same four numbers.
			archive.WriteVersion(1, 0, 0, 0);
			archive.WriteObject(this.left);
			archive.WriteObject(this.top);
			archive.WriteObject(this.right);
			archive.WriteObject(this.bottom);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			// Each read is cast to MeasurementUnit, so an archive that yields another type at this
			// position throws InvalidCastException.
			this.left = (MeasurementUnit)archive.ReadObject();
			this.top = (MeasurementUnit)archive.ReadObject();
			this.right = (MeasurementUnit)archive.ReadObject();
			this.bottom = (MeasurementUnit)archive.ReadObject();
		}
	}
}
