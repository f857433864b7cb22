using IxdaLio.Serialization;
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace DorvoTec
{
	[Serializable]
	[TypeConverter(typeof(RotationSpeedAndUnitConverter))]
	public class RotationSpeedAndUnit : BaseValue, System.ICloneable, IInlineSerialization {

		private string rotationspeed = "0.0";
		private string unit = "rpm";

		private Guid objectId;
		public RotationSpeedAndUnit() {
			objectId = Guid.NewGuid();
		}


		[Browsable(false)]
		public Guid ObjectId {
			get { return objectId; }
		}


		protected RotationSpeedAndUnit(StructuredDeserializationArchive archive) {
		}

		public void Serialize(StructuredSerializationArchive archive) {
			archive.WriteVersion(2, 0, 0, 0);

			archive.Write(rotationspeed);
			archive.Write(unit);

		}

		public void Deserialize(StructuredDeserializationArchive archive) {
			archive.ReadVersion(2, 0, 0, 0);
			rotationspeed = archive.ReadString();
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
		/// Shallow copy: the clone shares the original's ObjectId.
		/// </summary>
		public object Clone() {
			return MemberwiseClone();
		}
		#endregion

		/// <summary>
		/// When fromConvert is true the change came from a conversion, so no event is raised.
		/// </summary>
		private void RaisePropertyChangingEvent(string name, bool fromConvert) {
			if (!fromConvert)
				RaisePropertyChangingEvent(name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert) {
			if (!fromConvert)
				RaisePropertyChangedEvent(name);
		}


		[TypeConverter(typeof(SpeedConverter))]
		public string RotationSpeed {
			get {
				return rotationspeed;
			}
			set {
				// Only a different value triggers events. Equal text leaves everything untouched.
				if (value != rotationspeed) {
					this.RaisePropertyChangingEvent("RotationSpeed", this.FromConvert);
					rotationspeed = value;
					this.RaisePropertyChangedEvent("RotationSpeed", this.FromConvert);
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
