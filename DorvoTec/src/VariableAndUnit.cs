/*
 * Holds a measured variable, its unit and, for composition-type variables, a component name,
 * edited in the property grid through VariableAndUnitConverter. The Variable setter applies a
 * default unit and resets the component placeholder for some variables. The Unit setter accepts
 * only the units listed for the current variable and resets the component to match. The Component
 * setter blanks the component for variables that have none. Notifications pass through the
 * two-argument helpers, which stay silent while FromConvert is set. Deserialize writes the fields
 * directly, so a loaded object skips all these rules.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

#region CYCAD references
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
#endregion

namespace DorvoTec
{
	/// <summary>
	/// Summary description for VariableAndUnit.
	/// </summary>
	[TypeConverter(typeof(VariableAndUnitConverter))]
	public class VariableAndUnit: BaseValue, ICloneable, IInlineSerialization
	{
		#region Event Notification Methods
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
		private string component ="Enter component";
		private string unit = "Celcius";

		/// <summary>
		/// ComponentList is kept apart from the three strings and is not written by Serialize.
		/// </summary>
		private ArrayList componentsList = new ArrayList();

		#endregion

		public VariableAndUnit()
		{
			objectId = System.Guid.NewGuid();
		}

		[Browsable(false)]
		public System.Guid ObjectId
		{
			get { return objectId; }
		}

		/// <summary>
		/// This constructor is used through processing of IInlineSerialization when the Canvas
		/// is de-serialized.
		/// </summary>
		/// <param name="archive"></param>
		protected VariableAndUnit(StructuredDeserializationArchive archive)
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
			// The order is variable, unit, component, unlike ValueAndUnit, and Deserialize must
			// read in this same order.
			archive.WriteVersion(2,0,0,0);
			archive.Write(variable);
			archive.Write(unit);
			archive.Write(component);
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
			variable = archive.ReadString();
			unit = archive.ReadString();
			component = archive.ReadString();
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
			return this.MemberwiseClone();
		}

		#endregion

		[CycadDesign()]
		[Description("Component for data point measurement")]
		[Editor(typeof(UICompositionEventEditor), typeof(UITypeEditor))]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[System.Xml.Serialization.XmlIgnore]
		[Category("Measurement")]
		public string Component 
		{
			get { return component; }
			set
			{
				if (value != component)
				{
					RaisePropertyChangingEvent("Component", FromConvert);
					// For these four variables any new value is stored as an empty string. For
					// example, with Variable "Flow", setting "Cu" leaves Component empty.
					if ( variable =="Temperature" || variable =="Pressure"  || variable == "Flow" || variable =="Solids")
					{
						component ="";
					}
					else
					{
						component = value;
					}
					RaisePropertyChangedEvent("Component", FromConvert);
				}
			}		
		}

		[CycadDesign]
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
					// The tests are independent ifs that each name one value, so at most one
					// applies. Variables not listed, such as "Density", keep the previous unit.
					// Only Composition, Utilization and Conversion reset the component
					// placeholder; switching to Temperature leaves any component as it was.
					if (value == "Flow" )
					{
						unit = "t/hr";
					}
					if (value == "Temperature" )
					{
						unit = "Celcius";
					}
					if (value == "Pressure" )
					{
						unit = "kPa G";
					}
					if (value == "Solids" )
					{
						unit = "Mass %";
					}
					if (value == "Composition" )
					{
						unit = "g/L";
						component="Enter component";
					}
					if (value == "Utilization" )
					{
						unit = "%";
						component="Enter component";
					}
					if (value == "Conversion" )
					{
						unit = "%";
						component="Enter component";
					}
					RaisePropertyChangedEvent("Variable", FromConvert);
				}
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
					RaisePropertyChangingEvent("Unit", FromConvert);
					// A unit not listed for the current variable is dropped and the old unit
					// stays, yet both notifications still fire. For example, with Variable
					// "Temperature", "kPa A" is ignored, while "Fahrenheit" is stored and the
					// component is cleared.
					if ( (variable == "Flow" || variable == "Flow Solid" || variable == "Flow Liquid" || variable == "Flow Gas") &&
						 ( value == "t/hr" || value == "kg/s" || value == "kg/hr" || value == "kg/d"))
					{
						unit = value;
						component="";
					}
					// Variables such as "Density" match none of these tests, so no unit can be set
					// for them through this setter.
					if (variable =="Temperature")
					{
						if (value == "Celcius" || value =="Fahrenheit")
						{
							unit = value;
							component="";
						}
					}
					if (variable == "Pressure")
					{
						if ( value == "kPa A" || value == "kPa G" || value =="atm" || value =="bar")
						{
							unit = value;
							component="";
						}
					}
					if (  variable == "Solids" && value == "Mass %" )
					{
						unit = value;
						component="";
					}
					// Composition, Utilization and Conversion restore the "Enter component"
					// placeholder whenever their unit is accepted, even over a component already
					// entered.
					if (variable == "Composition")
					{
						if  ( value == "g/L" || value == "Mass %" || value == "%" || value == "mg/L")
						{
							unit = value;
							component="Enter component";
						}
					}
					if (variable =="Utilization" || variable == "Conversion")
					{
						if  ( value == "%" )
						{
							unit = value;
							component="Enter component";
						}
					}
					RaisePropertyChangedEvent("Unit", FromConvert);
				}
			}
		}

		/// <summary>
		/// The setter replaces the list reference with no notification.
		/// </summary>
		public ArrayList ComponentList
		{
			get
			{
				return componentsList;
			}
			set
			{
				componentsList = value;
			}
		}
	}
}
