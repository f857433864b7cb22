/*
 * Holds four side margins and turns them into absolute Margins2D against a rectangle through
 * GetAbsoluteMargins. Equality compares the four margins side by side, and the hash mixes them
 * with different multipliers. Serialize and Deserialize write and read a version header and then
 * the four margins in the order left, top, right, bottom, so the two methods must keep that order.
 * The private archive constructor starts from empty margins, which Deserialize then overwrites.
 */
namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// Four margins, one for each side of a rectangle, each an absolute length or a percentage of
	/// the rectangle's width (left, right) or height (top, bottom).
	/// </summary>
	[Serializable]
	public struct Margins2DExtended : IInlineSerialization, IEquatable<Margins2DExtended>
	{
		/// <summary>
		/// No margin on any side.
		/// </summary>
		public static readonly Margins2DExtended Empty = new Margins2DExtended(MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty);

		/// <summary>
		/// The fields keep the order left, top, right, bottom, which the first constructor,
		/// Serialize and Deserialize all follow.
		/// </summary>
		private MeasurementUnitExtended left;
		private MeasurementUnitExtended top;
		private MeasurementUnitExtended right;
		private MeasurementUnitExtended bottom;

		/// <summary>
		/// Creates margins of four lengths or percentages.
		/// </summary>
		public Margins2DExtended(MeasurementUnitExtended left, MeasurementUnitExtended top, MeasurementUnitExtended right, MeasurementUnitExtended bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		/// <summary>
		/// Creates margins of four percentages.
		/// </summary>
		public Margins2DExtended(UnitPercentage left, UnitPercentage top, UnitPercentage right, UnitPercentage bottom)
			: this(new MeasurementUnitExtended(left), new MeasurementUnitExtended(top), new MeasurementUnitExtended(right), new MeasurementUnitExtended(bottom))
		{
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the margins.
		/// </summary>
		private Margins2DExtended(StructuredDeserializationArchive archive)
			: this(MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty, MeasurementUnit.Empty)
		{
		}

		[Description("The margin on the left side.")]
		public MeasurementUnitExtended Left
		{
			get { return this.left; }
			set { this.left = value; }
		}

		[Description("The margin on the top side.")]
		public MeasurementUnitExtended Top
		{
			get { return this.top; }
			set { this.top = value; }
		}

		[Description("The margin on the right side.")]
		public MeasurementUnitExtended Right
		{
			get { return this.right; }
			set { this.right = value; }
		}

		[Description("The margin on the bottom side.")]
		public MeasurementUnitExtended Bottom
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
			// This always reads false and ignores writes, so the struct keeps no flag while an
			// archive fills it.
			get { return false; }
			set { }
		}

		/// <summary>
		/// The absolute margins these stand for around the given rectangle.
		/// </summary>
		public Margins2D GetAbsoluteMargins(Rectangle2D rect)
		{
			// Left and right resolve against the width, and top and bottom against the height. For
			// example, with a rectangle 8 wide and 5 high, left and right each get
			// GetAbsoluteValue(8), and top and bottom each get GetAbsoluteValue(5).
			return new Margins2D(this.left.GetAbsoluteValue(rect.Width), this.top.GetAbsoluteValue(rect.Height), this.right.GetAbsoluteValue(rect.Width), this.bottom.GetAbsoluteValue(rect.Height));
		}

		public static bool operator ==(Margins2DExtended a, Margins2DExtended b)
		{
			// Both operators call Equals(Margins2DExtended), so == and Equals always agree.
			return a.Equals(b);
		}

		public static bool operator !=(Margins2DExtended a, Margins2DExtended b)
		{
			return !a.Equals(b);
		}

		public bool Equals(Margins2DExtended other)
		{
			// Each side is compared with the == of MeasurementUnitExtended, so two margins are
			// equal only when all four sides match.
			return (this.left == other.left) && (this.top == other.top) && (this.right == other.right) && (this.bottom == other.bottom);
		}

		public override bool Equals(object obj)
		{
			// Null or a boxed value of another type gives false, because the is test fails before
			// the cast is reached.
			return (obj is Margins2DExtended) && this.Equals((Margins2DExtended)obj);
		}

		public override int GetHashCode()
		{
			// The multipliers 397, 31 and 7 weight the sides differently, so margins with two
			// sides swapped usually get different hashes.
			return this.left.GetHashCode() ^ (this.top.GetHashCode() * 397) ^ (this.right.GetHashCode() * 31) ^ (this.bottom.GetHashCode() * 7);
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			// This version header must match the ReadVersion(1, 0, 0, 0) call in Deserialize, so
			// change both together.
			archive.WriteVersion(1, 0, 0, 0);
			archive.WriteObject(this.left);
			archive.WriteObject(this.top);
			archive.WriteObject(this.right);
			archive.WriteObject(this.bottom);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			// The margins are read in the same order Serialize wrote them. A cast fails if the
			// object read is not a MeasurementUnitExtended.
			this.left = (MeasurementUnitExtended)archive.ReadObject();
			this.top = (MeasurementUnitExtended)archive.ReadObject();
			this.right = (MeasurementUnitExtended)archive.ReadObject();
			this.bottom = (MeasurementUnitExtended)archive.ReadObject();
		}
	}
}
