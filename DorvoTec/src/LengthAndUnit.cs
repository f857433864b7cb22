using IxdaLio.Serialization;
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace DorvoTec
{
	/// <summary>
	/// Suggests m, cm, mm and micron for a length's Unit. The list is not exclusive, so the grid
	/// still accepts any other typed text.
	/// </summary>
	internal class LengthUnitConverter : TypeConverter {
		private static TypeConverter.StandardValuesCollection defaultUnit=new TypeConverter.StandardValuesCollection(new string[] {
			"m",
			"cm",
			"mm",
			"micron"});

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return defaultUnit;
		}
	}

	/// <summary>
	/// Holds a length as text, with a length unit whose default is "m".
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(LengthAndUnitConverter))]
	public class LengthAndUnit : TextValueAndUnit {

		public LengthAndUnit() : base("Length", "m") {
		}

		/// <summary>
		/// Both arguments go through the properties, so they end up in ValueText and base.Unit.
		/// </summary>
		public LengthAndUnit(string _Length, string _unit) : base("Length", "m") {
			Length = _Length;
			Unit = _unit;
		}

		protected LengthAndUnit(StructuredDeserializationArchive archive) : base("Length", "m", archive) {
		}

		public string Length {
			get { return ValueText; }
			set { ValueText = value; }
		}

		/// <summary>
		/// Overridden only to attach LengthUnitConverter. Reads and writes go straight to the base
		/// property.
		/// </summary>
		[TypeConverter(typeof(LengthUnitConverter))]
		public override string Unit {
			get { return base.Unit; }
			set { base.Unit = value; }
		}
	}

	[Serializable]
	[TypeConverter(typeof(LengthReciprocalAndUnitConverter))]
	public class LengthReciprocalAndUnit : BaseValue, System.ICloneable, IInlineSerialization {

		private string lengthReciprocal = "0.0";
		private string unit = "m";

		private Guid objectId;
		public LengthReciprocalAndUnit() {

			objectId = Guid.NewGuid();
		}
		// Constructor with parameter
		public LengthReciprocalAndUnit(Double reciprocalLength) {
			objectId = Guid.NewGuid();
			// Double.ToString formats with the current culture, so the stored text follows that
			// culture's decimal separator. The unit stays "m".
			this.lengthReciprocal = reciprocalLength.ToString();
		}

		public LengthReciprocalAndUnit(string _LengthReciprocal, string _unit) {
			objectId = Guid.NewGuid();
			LengthReciprocal = _LengthReciprocal;
			Unit = _unit;
		}

		[Browsable(false)]
		public Guid ObjectId {
			get { return objectId; }
		}


		protected LengthReciprocalAndUnit(StructuredDeserializationArchive archive) {
		}

		/// <summary>
		/// Writes the value and then the unit. Deserialize must read them in this same order.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive) {
			archive.WriteVersion(2, 0, 0, 0);

			archive.Write(this.LengthReciprocal);
			archive.Write(unit);

		}

		public void Deserialize(StructuredDeserializationArchive archive) {
			archive.ReadVersion(2, 0, 0, 0);

			// The value goes through its setter, so change events may fire. The unit is written
			// straight to the field and raises none.
			this.LengthReciprocal = archive.ReadString();
			unit = archive.ReadString();
		}

		private bool deserializing;
		[Browsable(false)]
		public bool Deserializing {
			get {
				return deserializing;
			}
			set {
				deserializing = value;
			}
		}

		#region interface ICloneable
		/// <summary>
		/// Shallow copy: the clone keeps the same ObjectId as the original.
		/// </summary>
		public object Clone() {
			return MemberwiseClone();
		}
		#endregion

		/// <summary>
		/// Skips the event when the change comes from a conversion. Otherwise it calls the
		/// one-argument overload.
		/// </summary>
		private void RaisePropertyChangingEvent(string name, bool fromConvert) {
			if (!fromConvert)
				RaisePropertyChangingEvent(name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert) {
			if (!fromConvert)
				RaisePropertyChangedEvent(name);
		}
		[TypeConverter(typeof(LengthReciprocalConverter))]
		public string LengthReciprocal {
			get {
				return lengthReciprocal;
			}
			set {
				// Assigning the current text does nothing and raises no events.
				if (value != lengthReciprocal) {
					this.RaisePropertyChangingEvent("LengthReciprocal", this.FromConvert);
					lengthReciprocal = value;
					this.RaisePropertyChangedEvent("LengthReciprocal", this.FromConvert);
				}
			}
		}
		[TypeConverter(typeof(LengthReciprocalUnitConverter))]
		public string Unit {
			get {
				return unit;
			}
			set {
				if (value != unit) {
					this.RaisePropertyChangingEvent("Unit", this.FromConvert);
					unit = value;
					this.RaisePropertyChangedEvent("Unit", this.FromConvert);
				}
			}
		}

	}


	/// <summary>
	/// Same unit list as LengthUnitConverter, used by the reciprocal's Unit property.
	/// </summary>
	internal class LengthReciprocalUnitConverter : TypeConverter {
		private static TypeConverter.StandardValuesCollection defaultUnit = new TypeConverter.StandardValuesCollection(new string[] {
			"m",
			"cm",
			"mm",
			"micron"});

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return false;
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			return defaultUnit;
		}
	}
}
