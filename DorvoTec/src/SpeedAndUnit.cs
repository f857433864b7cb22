using IxdaLio.Serialization;
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace DorvoTec
{
	internal class SpeedUnitConverter : TypeConverter {
		/// <summary>
		/// One static collection, so every call returns the same object.
		/// </summary>
		private static TypeConverter.StandardValuesCollection defaultUnit = new TypeConverter.StandardValuesCollection(new string[] {
			"m/s",
			"km/h",
			"m/min"});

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



	[Serializable]
	[TypeConverter(typeof(SpeedAndUnitConverter))]
	public class SpeedAndUnit : BaseValue, System.ICloneable, IInlineSerialization {

		private string speed = "0.0";
		private string unit = "m/s";

		private Guid objectId;
		/// <summary>
		/// Each new instance gets a fresh Guid as its identity.
		/// </summary>
		public SpeedAndUnit() {
			objectId = Guid.NewGuid();
		}


		[Browsable(false)]
		public Guid ObjectId {
			get { return objectId; }
		}


		protected SpeedAndUnit(StructuredDeserializationArchive archive) {
		}

		public void Serialize(StructuredSerializationArchive archive) {
			archive.WriteVersion(2, 0, 0, 0);

			archive.Write(speed);
			archive.Write(unit);

		}

		public void Deserialize(StructuredDeserializationArchive archive) {
			archive.ReadVersion(2, 0, 0, 0);
			speed = archive.ReadString();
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
		/// Shallow copy: ObjectId is copied too, so the original and the clone report the same
		/// identity.
		/// </summary>
		public object Clone() {
			return MemberwiseClone();
		}
		#endregion

		private void RaisePropertyChangingEvent(string name, bool fromConvert) {
			if (!fromConvert)
				RaisePropertyChangingEvent(name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert) {
			if (!fromConvert)
				RaisePropertyChangedEvent(name);
		}


		[TypeConverter(typeof(SpeedConverter))]
		public string Speed {
			get {
				return speed;
			}
			set {
				// Events fire only for a changed value, and only when FromConvert is false.
				// Changing fires before the field is written and Changed after it.
				if (value != speed) {
					this.RaisePropertyChangingEvent("Speed", this.FromConvert);
					speed = value;
					this.RaisePropertyChangedEvent("Speed", this.FromConvert);
				}
			}
		}
		[TypeConverter(typeof(SpeedUnitConverter))]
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
}
