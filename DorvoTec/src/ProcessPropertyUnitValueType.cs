/*
 * Five value types pair a quantity with a unit, so each can be edited through a type converter,
 * cloned and written to a structured archive. Four of them hold the quantity and the unit as
 * strings, and they raise changing and changed notifications around each setter unless the
 * FromConvert flag is set. MotorPowerAndUnit instead holds two nested PowerAndUnit objects. Every
 * Serialize writes a version header and then its members, and the matching Deserialize must read
 * the header and the members back in the same order.
 */
using System;
using System.ComponentModel;
using IxdaLio;
using IxdaLio.Serialization;

namespace DorvoTec
{
	[TypeConverter(typeof(WorkIndexAndUnitConverter))]
	public class WorkIndexAndUnit : BaseValue, ICloneable, IInlineSerialization
	{
		#region 事件处理
		string workIndex = "0.0";
		string unit = "kWh/t";
		/// <summary>
		/// Suppresses the notification while a conversion is assigning values (fromConvert true);
		/// otherwise it forwards to the one-argument overload.
		/// </summary>
		private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
				RaisePropertyChangingEvent(name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
				RaisePropertyChangedEvent(name);
		}

		public string WorkIndex
		{
			get => workIndex;
			set
			{
				// String != compares text, so assigning the same text again raises no events,
				// while a change from "0.0" to null does.
				if (value != workIndex)
				{
					RaisePropertyChangingEvent("WorkIndex", FromConvert);
					workIndex = value;
					RaisePropertyChangedEvent("WorkIndex", FromConvert);
				}
			}
		}

        [TypeConverter(typeof(WorkIndexUnitConverter))]
		public string Unit
		{
			get => unit;
			set
			{
				if (value != unit)
				{
					RaisePropertyChangingEvent("Unit", FromConvert);
					unit = value;
					RaisePropertyChangedEvent("Unit", FromConvert);
				}
			}
		}

		
		#endregion

		#region 构造函数
		/// <summary>
		/// Field initializers keep the defaults "0.0" and "kWh/t"; only a fresh ObjectId is
		/// generated.
		/// </summary>
		public WorkIndexAndUnit()
		{
			objectId = Guid.NewGuid();
		}

		public WorkIndexAndUnit(double workIndex, string unit)
		{
			// ToString uses the current culture, so 1.5 becomes "1,5" under a comma-decimal
			// culture; both fields are set directly, so no notifications fire.
			this.workIndex = workIndex.ToString();
			this.unit = unit;
			objectId = Guid.NewGuid();
		}
		#endregion

		#region IInlineSerialization 成员

		Guid objectId;
		[Browsable(false)]
		public Guid ObjectId
		{
			get
			{
				return objectId;
			}
		}

		/// <summary>
		/// Used when loading from an archive: field initializers still run, no ObjectId is
		/// generated, and Deserialize then overwrites the two strings.
		/// </summary>
		protected WorkIndexAndUnit(StructuredDeserializationArchive archive)
		{
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(2,0,0,0);
			archive.Write(workIndex);
			archive.Write(unit);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(2,0,0,0);
			// Assigns the fields directly, so loading raises no change notifications; the ObjectId
			// is neither written nor read.
			workIndex = archive.ReadString();
			unit = archive.ReadString();
		}

		/// <summary>
		/// Only stored and returned; nothing in this class reads it.
		/// </summary>
		private bool deserializing = false;
		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}
		#endregion

		#region ICloneable 成员

		/// <summary>
		/// MemberwiseClone copies the field references; strings are immutable, so the copy edits
		/// independently, but it keeps the same ObjectId.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}

	[TypeConverter(typeof(AbrasionIndexAndUnitConverter))]
	public class AbrasionIndexAndUnit : BaseValue, ICloneable, IInlineSerialization
	{
		#region 事件处理
		string abrasionIndex = "0.0";
		string unit = "kWh/t";
		private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
				RaisePropertyChangingEvent(name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
				RaisePropertyChangedEvent(name);
		}

		public string AbrasionIndex
		{
			get => abrasionIndex;
			set
			{
				if (value != abrasionIndex)
				{
					RaisePropertyChangingEvent("AbrasionIndex", FromConvert);
					abrasionIndex = value;
					RaisePropertyChangedEvent("AbrasionIndex", FromConvert);
				}
			}
		}

		[TypeConverter(typeof(AbrasionIndexUnitConverter))]
		public string Unit
		{
			get => unit;
			set
			{
				if (value != unit)
				{
					RaisePropertyChangingEvent("Unit", FromConvert);
					unit = value;
					RaisePropertyChangedEvent("Unit", FromConvert);
				}
			}
		}

		
		#endregion

		#region 构造函数
		public AbrasionIndexAndUnit()
		{
			objectId = Guid.NewGuid();
		}

		public AbrasionIndexAndUnit(double abrasionIndex, string unit)
		{
			// The index goes through the property setter, so it can raise notifications (subject
			// to FromConvert), while unit is set directly and raises none.
			AbrasionIndex = abrasionIndex.ToString();
			this.unit = unit;
			objectId = Guid.NewGuid();
		}
		#endregion

		#region IInlineSerialization 成员

		Guid objectId;
		[Browsable(false)]
		public Guid ObjectId
		{
			get
			{
				return objectId;
			}
		}

		protected AbrasionIndexAndUnit(StructuredDeserializationArchive archive)
		{
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(2, 0, 0, 0);
			// The getter returns the field unchanged, so the archive layout matches the other
			// string-pair types: version, index, unit.
			archive.Write(AbrasionIndex);
			archive.Write(unit);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(2, 0, 0, 0);
			// Unlike the other types, loading goes through the property setter, so a value
			// differing from the current one raises change notifications unless FromConvert is
			// set.
			AbrasionIndex = archive.ReadString();
			unit = archive.ReadString();
		}

		private bool deserializing = false;
		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}
		#endregion

		#region ICloneable 成员

		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}

	[TypeConverter(typeof(IrrigationRateAndUnitConverter))]
	public class IrrigationRateAndUnit : BaseValue, ICloneable, IInlineSerialization
	{
		#region 事件处理
		string irrigationRate = "0.0";
		/// <summary>
		/// The default unit here differs from the "kWh/t" default used by the other string-pair
		/// types.
		/// </summary>
		string unit = "kg/m2/hr";
		private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
				RaisePropertyChangingEvent(name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
				RaisePropertyChangedEvent(name);
		}

		public string IrrigationRate
		{
			get => irrigationRate;
			set
			{
				if (value != irrigationRate)
				{
					RaisePropertyChangingEvent("IrrigationRate", FromConvert);
					irrigationRate = value;
					RaisePropertyChangedEvent("IrrigationRate", FromConvert);
				}
			}
		}

		[TypeConverter(typeof(IrrigationRateUnitConverter))]
		public string Unit
		{
			get => unit;
			set
			{
				if (value != unit)
				{
					RaisePropertyChangingEvent("Unit", FromConvert);
					unit = value;
					RaisePropertyChangedEvent("Unit", FromConvert);
				}
			}
		}


		#endregion

		#region 构造函数
		public IrrigationRateAndUnit()
		{
            objectId = Guid.NewGuid();
        }

		public IrrigationRateAndUnit(double IrrigationRate, string unit)
		{
			// The parameter shadows the property name, so this. is needed to reach the property;
			// that path raises notifications, unlike the unit assignment.
			this.IrrigationRate = IrrigationRate.ToString();
			this.unit = unit;
            objectId = Guid.NewGuid();
        }
		#endregion

		#region IInlineSerialization 成员

		Guid objectId;
		[Browsable(false)]
		public Guid ObjectId
		{
			get
			{
				return objectId;
			}
		}

		protected IrrigationRateAndUnit(StructuredDeserializationArchive archive)
		{
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(2, 0, 0, 0);
			archive.Write(irrigationRate);
			archive.Write(unit);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(2, 0, 0, 0);
			irrigationRate = archive.ReadString();
			unit = archive.ReadString();
		}

		private bool deserializing = false;
		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}
		#endregion

		#region ICloneable 成员

		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}

	public class MotorPowerAndUnit : BaseValue, ICloneable, IInlineSerialization
	{
		#region 事件处理
		/// <summary>
		/// Both start as new instances, so the getters return non-null objects after default
		/// construction.
		/// </summary>
		PowerAndUnit powerProcess = new PowerAndUnit();
		PowerAndUnit powerInstalled = new PowerAndUnit();

		#region 事件处理
		private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
				RaisePropertyChangingEvent(name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
				RaisePropertyChangedEvent(name);
		}
		#endregion

		public PowerAndUnit PowerProcess
		{
			get => powerProcess;
			set
			{
				// Casting to object forces a reference comparison: a different instance with equal
				// content still raises events, and reassigning the same instance raises none.
				if ((object)value != (object)powerProcess)
				{
					RaisePropertyChangingEvent("PowerProcess", FromConvert);
					powerProcess = value;
					RaisePropertyChangedEvent("PowerProcess", FromConvert);
				}
			}
		}

		public PowerAndUnit PowerInstalled
		{
			get => powerInstalled;
			set
			{
				if ((object)value != (object)powerInstalled)
				{
					RaisePropertyChangingEvent("PowerInstalled", FromConvert);
					powerInstalled = value;
					RaisePropertyChangedEvent("PowerInstalled", FromConvert);
				}
			}
		}
		#endregion

		#region 构造函数
		/// <summary>
		/// This type has no ObjectId field, so nothing is generated here.
		/// </summary>
		public MotorPowerAndUnit()
		{
		}
		#endregion

		#region IInlineSerialization 成员

		/// <summary>
		/// Field initializers still create two PowerAndUnit instances, which Deserialize then
		/// replaces.
		/// </summary>
		protected MotorPowerAndUnit(StructuredDeserializationArchive archive)
		{
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(2, 0, 0, 0);
			// The nested values are written as whole objects, so each PowerAndUnit serializes
			// itself inside this record.
			archive.WriteObject(powerProcess);
			archive.WriteObject(powerInstalled);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(2, 0, 0, 0);
			// The as cast yields null when the archived object is not a PowerAndUnit, so either
			// property can be null after loading.
			powerProcess = archive.ReadObject() as PowerAndUnit;
			powerInstalled = archive.ReadObject() as PowerAndUnit;
		}

		private bool deserializing = false;
		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}
		#endregion

		#region ICloneable 成员

		/// <summary>
		/// The clone shares the same two PowerAndUnit instances, so editing a nested value through
		/// the clone also changes the original.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}


	/// <summary>
	/// Has the same string-pair layout as WorkIndexAndUnit, with "kWh/t" as the default unit.
	/// </summary>
	[TypeConverter(typeof(SpecificEnergyAndUnitConverter))]
	public class SpecificEnergyAndUnit : BaseValue, ICloneable, IInlineSerialization
	{
		#region 事件处理
		string specificEnergy = "0.0";
		string unit = "kWh/t";
		private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
				RaisePropertyChangingEvent(name);
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
				RaisePropertyChangedEvent(name);
		}

		public string SpecificEnergy
		{
			get => specificEnergy;
			set
			{
				if (value != specificEnergy)
				{
					RaisePropertyChangingEvent("SpecificEnergy", FromConvert);
					specificEnergy = value;
					RaisePropertyChangedEvent("SpecificEnergy", FromConvert);
				}
			}
		}
		[TypeConverter(typeof(SpecificEnergyUnitConverter))]
		public string Unit
		{
			get => unit;
			set
			{
				if (value != unit)
				{
					RaisePropertyChangingEvent("Unit", FromConvert);
					unit = value;
					RaisePropertyChangedEvent("Unit", FromConvert);
				}
			}
		}


		#endregion

		#region 构造函数
		public SpecificEnergyAndUnit()
		{
            objectId = Guid.NewGuid();
        }

		public SpecificEnergyAndUnit(double specificEnergy, string unit)
		{
			// Formats with the current culture and bypasses the setters, so the constructor raises
			// no notifications.
			this.specificEnergy = specificEnergy.ToString();
			this.unit = unit;
            objectId = Guid.NewGuid();
        }
		#endregion

		#region IInlineSerialization 成员

		Guid objectId;
		[Browsable(false)]
		public Guid ObjectId
		{
			get
			{
				return objectId;
			}
		}

		protected SpecificEnergyAndUnit(StructuredDeserializationArchive archive)
		{
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(2, 0, 0, 0);
			// Version, energy and unit are written in the order that Deserialize below reads them.
			archive.Write(specificEnergy);
			archive.Write(unit);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(2, 0, 0, 0);
			// Fields are loaded directly, without notifications, and the constructor's ObjectId
			// stays unchanged.
			specificEnergy = archive.ReadString();
			unit = archive.ReadString();
		}

		private bool deserializing = false;
		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}
		#endregion

		#region ICloneable 成员

		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}
}
