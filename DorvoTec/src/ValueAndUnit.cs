/*
 * Holds a measured variable name, its value and its unit as three strings, shown in the property
 * grid through ValueAndUnitConverter. Changing Variable picks a default unit for known variables,
 * while Unit and Value store whatever they are given. Variable and Unit raise change notifications
 * except while FromConvert is set, which lets the converter build an instance without firing
 * events. Serialize and Deserialize write and read the three strings in a fixed order under one
 * version number.
 */
using System;
using System.ComponentModel;

#region CYCAD references
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
#endregion

namespace DorvoTec
{
	/// <summary>
	/// Summary description for ValueAndUnit.
	/// </summary>
	/// 
	[TypeConverter(typeof(ValueAndUnitConverter))]
	public class ValueAndUnit: BaseValue, ICloneable, IInlineSerialization
	{
		#region Event Notification Methods
		/// <summary>
		/// Skips the base notification when the change comes from the type converter building the
		/// object.
		/// </summary>
		private void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
			{
				RaisePropertyChangingEvent(name);
			}
		}

		private void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
			{
				RaisePropertyChangedEvent(name);
			}
		}

		private System.Guid objectId;

		private bool deserializing = false;

		private string variable = "Temperature";
		private string val = "0.0";
		private string unit = "Celcius";

		private object owner;

		
		#endregion

		public ValueAndUnit()
		{
			objectId = System.Guid.NewGuid();
			// Owner defaults to the object itself. ValueUnitConverter checks whether Owner is a
			// UnitDesigner to choose its unit list.
			owner = this;
		}

		/// <summary>
		/// This constructor is used through processing of IInlineSerialization when the Canvas
		/// is de-serialized.
		/// </summary>
		/// <param name="archive"></param>
		protected ValueAndUnit(StructuredDeserializationArchive archive)
		{
		}
		/// <summary>
		/// The Serialize method is part of the IInlineSerialization implementation used to define
		/// how this class is serialized by the SerializationArchive class.
		/// </summary>
		/// <see cref="IInlineSerialization"/>
		/// <see cref="IxdaLio.Serialization.StructuredSerializationArchive"/>
		public void Serialize(StructuredSerializationArchive archive)
		{
			// The version and the order variable, value, unit must match Deserialize exactly.
			archive.WriteVersion(2,0,0,0);
			archive.Write(variable);
			archive.Write(val);
			archive.Write(unit);
		}

		/// <summary>
		/// The Deserialize method is part of the IInlineSerialization implementation used to define
		/// how this class is rebuilt during deserialization through the constructor registered
		/// with the DeserializationArchive.
		/// </summary>
		/// <see cref="IInlineSerialization"/>
		/// <see cref="IxdaLio.Serialization.StructuredDeserializationArchive"/>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(2, 0, 0, 0);
			// Variable goes through its setter, which may replace the unit with a default. Reading
			// unit after it makes the stored unit win.
			this.Variable = archive.ReadString();
			val = archive.ReadString();
			unit = archive.ReadString();
		}

		[Browsable(false)]
		public bool Deserializing
		{
			get
			{
				return deserializing;
			}
			set
			{
				deserializing = value;
			}
		}
		#region ICloneable Members

		public object Clone()
		{
			// This is a shallow copy: the clone keeps the same ObjectId and, if Owner was left at
			// its default, an Owner that refers to the original.
			return this.MemberwiseClone();
		}

		#endregion

		[Browsable(false)]
		public System.Guid ObjectId
		{
			get { return objectId; }
		}

		public object Owner
		{
			get
			{
				return owner;
			}
			set
			{
				if (owner != value)
				{
					owner= value;
				}
			}
		}

		[Description("Name of variable of the data that is collected")]
		[TypeConverter(typeof(MeasureConverter))]
		public string Variable
		{
			get { return variable; }
			set
			{
				if (value != variable)
				{
					RaisePropertyChangingEvent("Variable", FromConvert);
					variable = value;
					// A Flow variable keeps an existing mass-flow unit: from "kg/s" it stays
					// "kg/s", but from "Celcius" it becomes "t/hr". Variables not named in this
					// chain, such as "Density", keep the previous unit.
					if (value == "Flow" && !(unit == "t/hr" || unit == "kg/s" || unit == "kg/hr" || unit == "kg/d"))
					{
						unit = "t/hr";
					}
					else if (value == "Temperature" )
					{
						unit = "Celcius";
					}
					else if (value == "Pressure" )
					{
						unit = "kPa G";
					}
					else if (value == "Composition" )
					{
						unit = "g/L";
					}
					else if (value == "Utilization" )
					{
						unit = "%";
					}
					else if (value == "Conversion" )
					{
						unit = "%";
					}
					else if (value == "% Passing" )
					{
						unit = "%";
					}
					else if (value == "Reaction" )
					{
						unit = "-";
					}
					else if (value == "Separation" )
					{
						unit = "-";
					}
					else if (value == "Phase Separation" )
					{
						unit = "-";
					}
					else if (value == "VolumeLiquid" )
					{
						unit = "m3";
					}
					else if (value == "VolumeGas" )
					{
						unit = "m3";
					}
					else if (value == "Split Fraction")
					{
						unit = "-";

					}
					RaisePropertyChangedEvent("Variable", FromConvert);
				}
			}
		}

		[CycadDesign()]
		[Description("Value of variable of the data that is collected")]
		public string Value
		{
			get
			{
				return val;
			}
			set
			{
				// Stored as given, with no check and no change notification.
				val = value;
			}
		}

		[CycadDesign()]
		[Description("Unit of measure of variable of the data that is collected")]
		[TypeConverter(typeof(ValueUnitConverter))]
		public string Unit
		{
			get
			{
				return unit;
			}
			set
			{
				if (value != unit)
				{
					RaisePropertyChangingEvent("Variable", FromConvert);
					unit = value;
					RaisePropertyChangedEvent("Variable", FromConvert);
				}
			}
		}
	}
}
