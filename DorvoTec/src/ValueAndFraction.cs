using IxdaLio.Serialization;
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace DorvoTec
{
	[TypeConverter(typeof(ValueAndFractionConverter))]
	public class ValueAndFraction : BaseValue, System.ICloneable, IInlineSerialization {

		private string fraction="0.0";
		private string unit="fraction";

		private Guid objectId;
		public ValueAndFraction() {

			objectId = Guid.NewGuid();
		}

		//Constructor 
		public ValueAndFraction( string fraction) {

			objectId = Guid.NewGuid();
			// The text is stored as given, without parsing, and the unit stays "fraction".
			this.fraction = fraction;

		}

		[Browsable(false)]
		public Guid ObjectId {
			get { return objectId; }
		}


		protected ValueAndFraction(StructuredDeserializationArchive archive) {
		}

		/// <summary>
		/// The fraction is written, then the unit (from 2.0.0.1); files before 2.0.0.1 hold no
		/// unit, so a loaded object keeps its default unit, "fraction".
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive) {
			archive.WriteVersion(2, 0, 0, 1);

			archive.Write(fraction);
			archive.Write(unit);


		}

		public void Deserialize(StructuredDeserializationArchive archive) {
			// The returned version decides below whether a unit string follows the fraction.
			int version = archive.ReadVersion(2, 0, 0, 1);

			fraction = archive.ReadString();
			if (version > DottedVersion.BuildVersion(2, 0, 0, 0))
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

		private void RaisePropertyChangingEvent(string name, bool fromConvert) {
			if (!fromConvert)
				RaisePropertyChangingEvent(name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert) {
			if (!fromConvert)
				RaisePropertyChangedEvent(name);
		}

		public string Fraction {
			get {
				return fraction;
			}
			set {
				if (value != fraction) {
					this.RaisePropertyChangingEvent("Fraction", this.FromConvert);
					fraction = value;
					this.RaisePropertyChangedEvent("Fraction", this.FromConvert);
				}
			}
		}

		[TypeConverter(typeof(FractionUnitConverter))]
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
		public object Clone() {
			return MemberwiseClone();
		}
	}
}
