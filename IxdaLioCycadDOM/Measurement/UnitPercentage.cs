/*
 * Holds a percentage as one plain double with no range check, so negative values and values over
 * 100 pass through. It compares by exact double equality, prints in the current culture with a "
 * %" suffix, and serializes as a version header followed by the value. Deserialize must read in
 * the same order that Serialize writes.
 */
namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Globalization;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A percentage of some whole (35 means 35 %).
	/// </summary>
	[Serializable]
	public struct UnitPercentage : IInlineSerialization, IEquatable<UnitPercentage>
	{
		/// <summary>
		/// Not readonly, because Deserialize assigns it after the archive constructor has run.
		/// </summary>
		private double value;

		/// <summary>
		/// Creates a percentage.
		/// </summary>
		public UnitPercentage(double value)
		{
			this.value = value;
		}

		/// <summary>
		/// The inline deserialization constructor; Deserialize fills the value.
		/// </summary>
		private UnitPercentage(StructuredDeserializationArchive archive)
		{
			this.value = 0.0;
		}

		/// <summary>
		/// The percentage (35 means 35 %).
		/// </summary>
		[Description("The percentage (35 means 35 %).")]
		public double Value
		{
			get { return this.value; }
		}

		bool IInlineSerialization.Deserializing
		{
			// Always false and the setter discards its value, so the struct keeps no deserializing
			// flag.
			get { return false; }
			set { }
		}

		public static bool operator ==(UnitPercentage left, UnitPercentage right)
		{
			// Exact comparison: a percentage computed as 0.1 + 0.2 does not equal one built from
			// 0.3.
			return left.value == right.value;
		}

		public static bool operator !=(UnitPercentage left, UnitPercentage right)
		{
			return left.value != right.value;
		}

		public bool Equals(UnitPercentage other)
		{
			return this.value == other.value;
		}

		public override bool Equals(object obj)
		{
			return (obj is UnitPercentage) && this.Equals((UnitPercentage)obj);
		}

		public override int GetHashCode()
		{
			return this.value.GetHashCode();
		}

		public override string ToString()
		{
			// With en-US, 12.5 prints "12.5 %"; with de-DE, it prints "12,5 %".
			return this.value.ToString(CultureInfo.CurrentCulture) + " %";
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.value);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			// This read must follow the version check, matching the order of the writes in
			// Serialize.
			this.value = archive.ReadDouble();
		}
	}
}
