/*
 * Holds editable measurement descriptors (a variable name, a value, a unit and a component, all
 * kept as strings) that a property grid shows and edits. VariableValueAndUnit and
 * CompositionValueAndUnit keep the unit and component consistent with the chosen variable inside
 * their setters. Setting Variable assigns a default unit and sometimes a component placeholder,
 * and setting Unit keeps only units listed for the current variable. Both raise change
 * notifications around each real change unless the FromConvert flag is set, which
 * CompositionValueAndUnitConverter sets while it rebuilds an object from a "component, value,
 * unit" string. Archive serialization writes and reads the four strings directly, bypassing the
 * setters, and UICompositionEventEditor opens a modal dialog picked by the edited object's type
 * and writes the choice back to it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.SymbolStore;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// Measurement descriptor for a wide set of process variables. Set Variable before Unit or
	/// Component, because both of those setters branch on the variable that is current at the time.
	/// </summary>
	[TypeConverter(typeof(VariableValueAndUnitConverter))]
	public class VariableValueAndUnit : BaseValue, ICloneable, IInlineSerialization
	{
		#region Members
		// Members
		Guid objectId;
		/// <summary>
		/// The defaults form a matching pair: "Celcius" is the unit the Variable setter assigns to
		/// Temperature. Every unit check compares these exact strings, so spelling must match
		/// character for character.
		/// </summary>
		string variable = "Temperature";
		string val = "0.0";
		string unit = "Celcius";
		/// <summary>
		/// Placeholder component until one is chosen; the Component setter replaces any text with
		/// an empty string while the variable is Temperature or another variable in its first list.
		/// </summary>
		string component = "Enter component";
		
		/// <summary>
		/// Exposed through ComponentList. Clone copies only the reference, so a clone and its
		/// source share this same ArrayList.
		/// </summary>
		ArrayList componentsList = new ArrayList();
		#endregion
		#region Property change events
		/// <summary>
		/// Skips the changing notification while FromConvert is true, so a converter filling in a
		/// fresh object does not fire an event for each property it sets.
		/// </summary>
		void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
			{
				RaisePropertyChangingEvent(name);
			}
		}
		/// <summary>
		/// Counterpart for the changed notification. Every setter wraps its edit in the
		/// changing/changed pair with the same flag, so listeners see both events or neither.
		/// </summary>
		void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
			{
				RaisePropertyChangedEvent(name);
			}
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Each new instance gets a fresh identifier; the archive constructor below does not assign
		/// objectId.
		/// </summary>
		public VariableValueAndUnit()
		{
			objectId = Guid.NewGuid();
		}
		#endregion
		#region Id
		/// <summary>
		/// Read-only identity hidden from the property grid; because Clone uses MemberwiseClone, a
		/// clone carries the same ObjectId as its source.
		/// </summary>
		[Browsable(false)]
		public Guid ObjectId
		{
			get { return objectId; }
		}
		#endregion

		#region Equation archiving 8888888888888888888888888888888888888888888888888888888888888888888888888888888
		// Constructor for deserialisation
		protected VariableValueAndUnit(StructuredDeserializationArchive archive)
		{
		}
		// Serialisation
		public void Serialize(StructuredSerializationArchive archive)
		{
			// Version stamp followed by exactly four strings: variable, value, unit, component.
			// Deserialize must read them back in this same order, so a new field has to be
			// appended on both sides and the version kept in step.
			archive.WriteVersion(2,0,0,0);
			archive.Write(variable);
			archive.Write(val);
			archive.Write(unit);
			archive.Write(component);
		}
		// Deserialisation
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			// Reads straight into the fields rather than through the property setters. No change
			// events fire and the unit/component rules are not re-applied, so an archived pair is
			// restored exactly as written.
			archive.ReadVersion(2,0,0,0);
			variable = archive.ReadString();
			val = archive.ReadString();
			unit = archive.ReadString();
			component = archive.ReadString();
		}

		#region DeserializedObject member
		/// <summary>
		/// Plain flag with a get and set for callers to mark archive loading; none of the setters
		/// in this class consult it.
		/// </summary>
		bool deserializing;
		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}
		#endregion
		#endregion
		#region IClonable
		public object Clone()
		{
			VariableValueAndUnit ct;
			// MemberwiseClone makes a shallow copy. The strings and ObjectId are copied, but
			// componentsList is the same ArrayList object, so adding to the clone's ComponentList
			// also changes this instance's list.
			ct = (VariableValueAndUnit)this.MemberwiseClone();
			return ct;
		}
		#endregion

		#region Limit
        /// <summary>
        /// Value is stored as free text with no parsing or validation. Unlike Variable, Unit and
        /// Component, it raises no change events.
        /// </summary>
        [CycadDesign]
		[Description("Value of variable of the data that is collected")]
		public string Value
		{
			get {return val;}
			set {val = value;}
		}
		#endregion
		#region Component
		[XmlIgnore]
		[Category("Measurement")]
		[Description("Component for data point measurement")]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
        [CycadDesign]
		[Editor(typeof(UICompositionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Component
		{
			get {return component;}
			set 
			{
				// Compares with the current text, so assigning the same component again raises no
				// events. A different text still fires both events even when the stored result
				// ends up empty.
				if (value != Component)
				{
					RaisePropertyChangingEvent("Component", this.FromConvert);				
					// Any variable in this list discards the incoming text and stores an empty
					// component. Example: with Variable = "Flow", setting Component = "NaCl"
					// leaves component "".
					if (variable == "Temperature" || variable == "Pressure" || variable == "Flow" || variable == "Solids" || variable == "Flow Solid" || variable == "Flow Liquid" || variable == "Flow Gas" ||variable == "Density" || variable == "Density Solid" 
						|| variable == "Density Liquid" || variable == "Density Gas" || variable == "Volume Flow" || variable == "Volume Flow Solid" || variable == "Volume Flow Liquid"
						|| variable == "Volume Flow Gas" || variable == "Moisture" || variable == "Humidity" || variable == "Level" || variable == "Enthalphy") 
					{
						component = "";
					}
					else if (variable == "Expression")
					{
						// Expression, element and all other variables keep the given text verbatim
						// and differ only in the placeholder used when the text is empty; for
						// example, Variable = "Element Composition" with Component = "" yields
						// "Enter Element".
						component = value;
						if (value == "")
						{
							component = "Enter Expression";
						}
					}
					else if (variable == "Element Composition")
					{
						component = value;
						if (value == "")
						{
							component = "Enter Element";
						}
					}
					else if (variable == "Element Ratio" || variable == "Flow Element")
					{
						component = value;
						if (value == "")
						{
							component = "Enter Element";
						}
					}
					else
					{
						component = value;
						if (value == "")
						{
							component = "Enter Component";
						}
					}
					RaisePropertyChangedEvent("Component", this.FromConvert);	
				}
			}
		}
		#endregion
		#region Variable
        [CycadDesign]
		[Description("Name of variable of the data that is collected")]
		[TypeConverter(typeof(MeasureConverter))]
		public string Variable
		{
			get {return variable;}
			set 
			{
				// Nothing happens and no events fire when the same variable is assigned again, so
				// unit and component are reset only by an actual change of variable.
				if (value != variable)
				{
					RaisePropertyChangingEvent("Variable", this.FromConvert);
					// The variable is stored first, then each following if is tested
					// independently; no name appears in more than one test, so at most one branch
					// runs. A name not listed keeps the previous unit and component. Example:
					// "Pressure" sets unit "kPa G", and "Molar Flow Element" sets "kmol/hr" plus
					// component "Enter element".
					variable = value;
					if (value == "Flow" || value == "Flow Solid" || value == "Flow Liquid" || value == "Flow Gas") 
					{
						unit = "t/hr"; 
					}
					if (value == "Flow Component") 
					{
						unit = "t/hr"; 
					}
					if (value == "Flow Element") 
					{
						unit = "t/hr"; 
					}
					if (value == "Temperature")
					{
						unit = "Celcius";
					}
					if (value == "Pressure")
					{
						unit = "kPa G"; 
					}
					if (value == "Solids") 
					{
						unit = "%";
					}
					if (value == "Density" || value == "Density Solid" || value == "Density Liquid" || value == "Density Gas") 
					{
						unit = "t/m3";
					}
					if (value == "Volume Flow" || value == "Volume Flow Solid" || value == "Volume Flow Liquid" || value == "Volume Flow Gas") 
					{
						unit = "m3/hr";
					}
					if (value == "Level") 
					{
						unit = "%";
					}
					if (value == "Moisture") 
					{
						unit = "%";
					}
					if (value == "pH") 
					{
						unit = "-";
					}
					if (value == "Humidity") 
					{
						unit = "kg/kg da";
					}
					if (value == "Net Energy Duty") 
					{
						unit = "MW";
					}
					if (value == "Redox") 
					{
						unit = "mV";
					}
					if (value == "Molar Flow" || value == "Molar Flow Solid" || value == "Molar Flow Liquid" || value == "Molar Flow Gas") 
					{
						unit = "kmol/hr"; 
					}
					// From here on, each matching variable also overwrites the component with a
					// placeholder, discarding any earlier choice. The earlier physical variables
					// change only the unit and leave the component as it was.
					if (value == "Composition") 
					{
						unit = "g/L"; component = "Enter component";
					}
					if (value == "Utilization") 
					{
						unit = "%"; component = "Enter component";
					}
					if (value == "Conversion")
					{
						unit = "%"; component = "Enter component";
					}
					if (value == "Split Fraction") 
					{
						unit = "-"; component = "Enter component";
					}
					if (value == "Flash Fraction") 
					{
						unit = "-"; component = "Enter component";
					}
					if (value == "Expression") 
					{
						unit = "-"; component = "Enter expression";
					}
					if (value == "Element Composition") 
					{
						unit = "g/L"; component = "Enter element";
					}
					if (value == "Element Mole Ratio") 
					{
						unit = "-"; component = "Enter element";
					}
					if (value == "Component Mole Ratio") 
					{
						unit = "-"; component = "Enter component";
					}
					if (value == "Molar Flow Component") 
					{
						unit = "kmol/hr"; component = "Enter component";
					}
					if (value == "Molar Flow Element") 
					{
						unit = "kmol/hr"; component = "Enter element";
					}
					RaisePropertyChangedEvent("Variable", this.FromConvert);	
				}
			}
		}
		#endregion
		#region Unit
        [CycadDesign]
		[Description("Unit of measure of variable of the data that is collected")]
		[TypeConverter(typeof(ValueUnitConverter))]
		public string Unit
		{
			get {return unit;}
			set 
			{
				// A unit that is not accepted for the current variable leaves unit and component
				// unchanged. The changing and changed events still fire because they sit outside
				// the acceptance checks; for example, Variable = "Temperature" with Unit = "kg/s"
				// stores nothing but raises both events.
				if (value != unit)
				{
					RaisePropertyChangingEvent("Unit", this.FromConvert);	
					// The first four checks are separate ifs, and the else-if chain starts only at
					// Level. Flow, Density and Volume Flow variables therefore also pass through
					// that chain, where none of its conditions name them.
					if (variable == "Flow" || variable == "Flow Solid" || variable == "Flow Liquid" || variable == "Flow Gas" || variable == "Flow Element") 
					{
						if (value == "t/hr" || value == "kg/s" || value == "kg/hr" || value == "kg/d") 
						{
							unit = value;
							component = "";
						}
					}
					// Flow Component accepts the same mass-flow units as Flow but keeps its
					// component. The Flow group above, which includes Flow Element, clears the
					// component on an accepted unit.
					if (variable == "Flow Component")  
					{
						if (value == "t/hr" || value == "kg/s" || value == "kg/hr" || value == "kg/d") 
						{
							unit = value;
						}
					}
					if (variable == "Density" || variable == "Density Solid" || variable == "Density Liquid" || variable == "Density Gas") 
					{
						if (value == "t/m3" || value == "kg/m3") 
						{
							unit = value;
							component = "";
						}
					}
					if (variable == "Volume Flow" || variable == "Volume Flow Solid" || variable == "Volume Flow Liquid" || variable == "Volume Flow Gas") 
					{
						if (value == "m3/hr") 
						{
							unit = value; 
							component = "";
						}
					}
					// Level accepts only "%". For Level with any other unit the chain goes on, but
					// no later branch names Level, so nothing is stored.
					if (variable == "Level" && value == "%") 
					{
						unit = value; 
						component = "";
					}
					else if (variable == "Temperature") 
					{
						// Only these exact spellings are accepted. The stored string is just a
						// label: Value is not converted when the unit changes.
						if (value == "Celcius" || value == "Farhenheit") 
						{
							unit = value;
							component = "";
						}
					}
					else if (variable == "Pressure") 
					{
						if (value == "kPa A" || value == "kPa G" || value == "atm" || value == "bar") 
						{
							unit = value;
							component = "";
						}
					}
					else if (variable == "Solids" && value == "Mass %") 
					{
						unit = value; 
						component = "";
					}
					else if (variable == "Composition" && (value == "g/L" || value == "Mass %" || value == "%" || value == "mg/L")) 
					{
						unit = value; 
						if (component == "")
						{
							component = "Enter component";
						}
					}
					else if (variable == "Utilization" || variable == "Conversion") 
					{
						if (value == "%") 
						{
							unit = value; 
							component = "Enter component";
						}
					}
					else if (variable == "Split Fraction" && value == "%") 
					{
						unit = value; 
						component = "Enter component";
					}
					else if (variable == "Flash Fraction" && value == "%") 
					{
						unit = value; 
						component = "Enter component";
					}
					else if (variable == "Washing Efficiency" && value == "%") 
					{
						unit = value; 
						component = "Enter component";
					}
					else if (variable == "Cake Moisture" && value == "%") 
					{
						unit = value; 
						component = "Enter component";
					}
					else if (variable == "SetFlow" && value == "m3/hr") 
					{
						unit = value; 
						component = "Enter component";
					}
					else if (variable == "Expression") 
					{
						// Expression, Ratio and pH accept only an empty or single-space unit.
						// Ratio also resets the component to "Enter Expression", and pH clears it.
						if (value == "" || value == " ")  
						{
							unit = value;
						}
					}
					else if (variable == "Element Composition") 
					{
						// Element Composition accepts the concentration units listed here and
						// never touches the component.
						if (value == "g/L" || value == "%" || value == "Mass %" || value == "%" || value == "mg/L") 
						{
							unit = value;
						}
					}
					else if (variable == "Ratio") 
					{
						if (value == "" || value == " ")  
						{
							unit = value;
							component = "Enter Expression";
						}
					}
					else if (variable == "Moisture" && value == "%")
					{
						unit = value;
						component = "";
					}
					else if (variable == "Humidity" && value == "kg/kg da")
					{
						unit = value;
						component = "";
					}
					else if (variable == "pH") 
					{
						if (value == "" || value == " ") 
						{
							unit = value;
							component = "";
						}
					}
					else if (variable == "Redox" && value == "mV")
					{
						unit = value;
						component = "";
					}
					else if (variable == "Net Energy Duty" && value == "MW")
					{
						unit = value;
						component = "";
					}
					RaisePropertyChangedEvent("Unit", this.FromConvert);	
				}
			}
		}
		#endregion
		#region ComponentList
		/// <summary>
		/// The public setter lets callers replace the list object itself, not only its contents.
		/// </summary>
		public ArrayList ComponentList
		{
			get {return componentsList;}
			set {componentsList = value;}
		}
		#endregion
	}
	/// <summary>
	/// Narrower descriptor whose setters react only to the Composition and Scrubbing Efficiency
	/// variables. It uses the same archive layout and event gating as VariableValueAndUnit, and
	/// CompositionValueAndUnitConverter gives it its text form.
	/// </summary>
	[TypeConverter(typeof(CompositionValueAndUnitConverter))]
	public class CompositionValueAndUnit : BaseValue, ICloneable, IInlineSerialization
	{
		#region Members
		// Members
		Guid objectId;
		string variable = "Composition"; // Formal variable name
		string val = "0.01"; // Default value
		string unit = "g/L"; // Default unit
		string component = "Enter component"; // Default component
		
		// Lists
		ArrayList componentsList = new ArrayList();
		#endregion
		#region Property change events
		/// <summary>
		/// Same gating as VariableValueAndUnit: notifications are skipped while FromConvert is
		/// true.
		/// </summary>
		void RaisePropertyChangingEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
			{
				RaisePropertyChangingEvent(name);
			}
		}
		void RaisePropertyChangedEvent(string name, bool fromConvert)
		{
			if (!fromConvert)
			{
				RaisePropertyChangedEvent(name);
			}
		}
		#endregion
		#region Constructor
		/// <summary>
		/// As in the other class, only this public constructor assigns objectId.
		/// </summary>
		public CompositionValueAndUnit()
		{
			objectId = Guid.NewGuid();
		}
		#endregion
		#region Id
		[Browsable(false)]
		public Guid ObjectId
		{
			get { return objectId; }
		}
		#endregion
		#region Equation archiving 8888888888888888888888888888888888888888888888888888888888888888888888888888888
		// Constructor for deserialisation
		protected CompositionValueAndUnit(StructuredDeserializationArchive archive)
		{
		}
		// Serialisation
		public void Serialize(StructuredSerializationArchive archive)
		{
			// Same version and four-string order as VariableValueAndUnit; Deserialize must mirror
			// this order exactly.
			archive.WriteVersion(2,0,0,0);
			archive.Write(variable);
			archive.Write(val);
			archive.Write(unit);
			archive.Write(component);
		}
		// Deserialisation
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			// Fields are assigned directly, bypassing the unit and component rules and the change
			// events.
			archive.ReadVersion(2,0,0,0);
			variable = archive.ReadString();
			val = archive.ReadString();
			unit = archive.ReadString();
			component = archive.ReadString();
		}
		#region DeserializedObject member
		bool deserializing;
		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}
		#endregion
		#endregion
		#region IClonable
		public object Clone()
		{
			CompositionValueAndUnit ct;
			// Shallow copy: the clone shares the componentsList ArrayList with its source.
			ct = (CompositionValueAndUnit)this.MemberwiseClone();
			return ct;
		}
		#endregion

		#region Limit
        [CycadDesign]
		[Description("Value of variable of the data that is collected")]
		public string Value
		{
			// Free text with no validation and no change events.
			get {return val;}
			set {val = value;}
		}
		#endregion
		#region Component
		[XmlIgnore]
        [CycadDesign]
		[Category("Measurement")]
		[Description("Composition")]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[Editor(typeof(UICompositionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Component
		{
			get {return component;}
			set 
			{
				// Unlike VariableValueAndUnit, any variable outside the four listed stores the
				// text as given, even an empty string, with no placeholder. The four listed
				// variables always store an empty component.
				if (value != component)
				{
					RaisePropertyChangingEvent("Component", this.FromConvert);				
					if (variable == "Temperature" || variable == "Pressure" || variable == "Flow" || variable == "Solids") 
					{
						component = "";
					}
					else
					{
						component = value;
					}
					RaisePropertyChangedEvent("Component", this.FromConvert);	
				}
			}
		}
		#endregion
		#region Variable
        [CycadDesign]
		[Description("Name of variable of the data that is collected")]
		[TypeConverter(typeof(CompositionConverter))]
		public string Variable
		{
			get {return variable;}
			set 
			{
				// Only Composition and Scrubbing Efficiency reset unit and component. Any other
				// name is stored with the previous unit and component kept.
				if (value != variable)
				{
					RaisePropertyChangingEvent("Variable", this.FromConvert);
					variable = value;
					if (value == "Composition") 
					{
						unit = "g/L"; component = "Enter component";
					}
					if (value == "Scrubbing Efficiency") 
					{
						unit = "%"; component = "Enter component";
					}
					RaisePropertyChangedEvent("Variable", this.FromConvert);	
				}
			}
		}
		#endregion
		#region Unit
        [CycadDesign]
		[Description("Unit of measure of variable of composition")]
		[TypeConverter(typeof(CompositionUnitConverter))]
		public string Unit
		{
			get {return unit;}
			set 
			{
				if (value != unit)
				{
					RaisePropertyChangingEvent("Unit", this.FromConvert);	
					// Scrubbing Efficiency accepts only %, and Composition accepts only g/L or
					// mg/L. The % offered by CompositionUnitConverter is therefore ignored for
					// Composition. An accepted Scrubbing Efficiency unit also resets the component
					// to a placeholder; Composition restores it only if the component is empty.
					if (variable == "Scrubbing Efficiency" && value == "%") 
					{
						unit = value; 
						component = "Enter Composition";
					}
					// Components
					if (variable == "Composition") 
					{
						if (value == "g/L" || value == "mg/L") 
						{
							unit = value;
							if (component == "")
							{
								component = "Enter component";
							}
						}
					}
					// Raised even when the unit was rejected, for example Variable "Composition"
					// with Unit "%".
					RaisePropertyChangedEvent("Unit", this.FromConvert);	
				}
			}
		}
		#endregion
		#region ComponentList
		/// <summary>
		/// The public setter replaces the list object itself.
		/// </summary>
		public ArrayList ComponentList
		{
			get {return componentsList;}
			set {componentsList = value;}
		}
		#endregion
	}

    // UI Type converter for ValueUnit
    class CompositionValueAndUnitConverter : System.ComponentModel.ExpandableObjectConverter
    {
        #region GetProperties()
        /// <summary>
        /// Builds the expanded sub-property list for the grid. Only properties marked with
        /// CycadDesign are kept; Sort then puts the named properties first in the given order and
        /// the rest alphabetically after them.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            Attribute[] myAttributes = new Attribute[] { new CycadDesignAttribute() };
            PropertyDescriptorCollection propCollection = System.ComponentModel.TypeDescriptor.GetProperties(value, myAttributes);

            if (propCollection != null)
            {
                // 'Sort' the properties into the desired order	
                propCollection = propCollection.Sort(new string[] { "Composition", "Unit", "Value" });

            }

            return propCollection;
        }
        #endregion
        #region CanConvertFrom
        // Overrides the CanConvertFrom method
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Strings are accepted so the collapsed text line in the grid can be typed in
            // directly.
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        #endregion
        #region ConvertFrom
        // Overrides the ConvertFrom method
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {

                try
                {
                    string[] v = { "", "" };
                    // The text is split on every comma and the parts are mapped by position: first
                    // to Component, second to Value, third to Unit. Parts beyond the third are
                    // ignored, and missing parts leave the defaults. Example: "H2O, 0.5, mg/L"
                    // gives Component "H2O", Value "0.5" and Unit "mg/L".
                    v = ((string)value).Split(',');
                    // A new object is always built, so the grid replaces the old instance.
                    // Variable is not part of the text, so the Component and Unit rules run
                    // against the default Composition variable; "H2O, 0.5, %" therefore keeps unit
                    // "g/L".
                    CompositionValueAndUnit valueUnit = new CompositionValueAndUnit();
                    // Set before any property is filled so the setters raise no change events on
                    // the half-built object; it is cleared again before the object is returned.
                    valueUnit.FromConvert = true;
                    // context is dereferenced here, so a null context throws inside the try and
                    // ends up as the ArgumentException below.
                    if (context.Instance is Custom2DElement)
                    {
                        // The parent link is set only when the grid is editing a Custom2DElement.
                        valueUnit.Parent = (Element)context.Instance;
                    }
                    int i = 0;
                    // The counter only selects which part is being read. Each part is trimmed and
                    // then goes through its property setter, so the setter rules still apply even
                    // with events off.
                    foreach (string x in v)
                    {
                        if (i == 0)
                        {
                            valueUnit.Component = v[0].Trim();
                        }
                        if (i == 1)
                        {
                            valueUnit.Value = v[1].Trim();
                        }
                        if (i == 2)
                        {
                            valueUnit.Unit = v[2].Trim();
                        }
                        i++;
                    }
                    valueUnit.FromConvert = false;
                    return (object)valueUnit;
                }
                catch
                {
                }
                // Any failure in the try, whatever its type, is swallowed and reported as this
                // single ArgumentException.
                throw new ArgumentException("Cannot convert '" + (string)value + "' to type ValueUnit");
            }
            return base.ConvertFrom(context, culture, value);
        }
        #endregion
        #region ConvertTo
        // Overrides the ConvertTo method
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CompositionValueAndUnit)
            {
                CompositionValueAndUnit valueUnit = (CompositionValueAndUnit)value;
                // Produces "Component, Value, Unit" with comma-space separators, the same order
                // ConvertFrom reads. The text round-trips when no part contains a comma.
                return valueUnit.Component + ", " + valueUnit.Value.ToString() + ", " + valueUnit.Unit;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion
    }

    //Specialised converter for composition units
    class CompositionUnitConverter : TypeConverter
    {
        /// <summary>
        /// Static collection created once and returned on every call.
        /// </summary>
        static TypeConverter.StandardValuesCollection defaultUnit = new TypeConverter.StandardValuesCollection(new String[] { "g/L", "%", "mg/L" });

        #region GetStandardValuesSupported
        // Define whether you want interface choices for combo box
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Non-exclusive, so the combo box also takes typed text; the Unit setter then decides
            // whether that text is kept.
            return false;
        }
        #endregion
        #region GetStandardValues
        // Get the values to display in choice list
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return defaultUnit;
        }
        #endregion
    }
    /// <summary>
    /// Modal editor attached to component-like properties. It picks a selection dialog from the
    /// runtime type of the edited object and, for some types, from its Variable text, then writes
    /// the result back.
    /// </summary>
    public class UICompositionEventEditor : UITypeEditor
    {
        public UICompositionEventEditor()
        {
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // The modal button is offered only when the grid supplies a context with an instance,
            // because EditValue reads context.Instance without checking it.
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return UITypeEditorEditStyle.None;
        }

        #region EditValue
        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // value is returned unchanged when a dialog is cancelled or nothing is selected.
            // Branches that set the target property directly return the value now on it, since
            // the property grid writes the returned value back (Mono's always does).
            object UIObject = context.Instance;
            EventArgs e = new EventArgs();


            // Types are tested in this order, and an object takes only the first branch that
            // matches.
            if (UIObject is VariableValueAndUnit)
            {
                if (((VariableValueAndUnit)UIObject).Variable == "Expression")
                {
                    // Expression variables get a text expression editor seeded with the current
                    // component.
                    MeasurementExpressionForm lineForm = new MeasurementExpressionForm();

                    if (((VariableValueAndUnit)UIObject).Component != null)
                    {
                        if (((VariableValueAndUnit)UIObject).Component == "Enter measurement")
                        {
                            lineForm.Expression = "measurement = ";
                        }
                        lineForm.Expression = ((VariableValueAndUnit)UIObject).Component;
                    }
                    // On OK the expression is written to the object and also returned. The
                    // Component setter keeps it verbatim and substitutes a placeholder only for
                    // empty text.
                    if (lineForm.ShowDialog() == DialogResult.OK)
                    {
                        ((VariableValueAndUnit)UIObject).Component = lineForm.Expression;
                        value = lineForm.Expression;
                    }
                }
                else if (((VariableValueAndUnit)UIObject).Variable == "Conversion")
                {
                    // Conversion uses the element picker; its ElementState string passes through
                    // the Component setter, and the stored result is what is returned.
                    ElementFormNew lineForm = new ElementFormNew();
                    if (lineForm.ShowDialog() == DialogResult.OK)
                    {
                        ((VariableValueAndUnit)UIObject).Component = lineForm.ElementState;
                        value = ((VariableValueAndUnit)UIObject).Component;
                    }
                }
                else if (((VariableValueAndUnit)UIObject).Variable == "Element Composition" || ((VariableValueAndUnit)UIObject).Variable == "Flow Element")
                {
                    // Element Composition and Flow Element use the same element picker as
                    // Conversion.
                    ElementFormNew lineForm = new ElementFormNew();
                    if (lineForm.ShowDialog() == DialogResult.OK)
                    {
                        ((VariableValueAndUnit)UIObject).Component = lineForm.ElementState;
                        value = ((VariableValueAndUnit)UIObject).Component;
                    }
                }
                else
                {
                    // Every other variable uses the component picker. It is shown regardless of
                    // how it closes, and the first selected item, if any, is used.
                    ComponentForm lineForm = new ComponentForm(UIObject);
                    lineForm.ShowDialog();
                    
                    // The component text is the chemical formula name followed directly by the
                    // state, with no separator.
                    if (lineForm.SelectedList.Count > 0)
                    {
                        if (UIObject is DataPoint)
                        {
                            ((DataPoint)UIObject).SelectedComponent = (ProcessComponent)lineForm.SelectedList[0];
                            value = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                        }
                        else if (UIObject is VariableValueAndUnit)
                        {
                            ((VariableValueAndUnit)UIObject).Component = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                            value = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                        }
                        else if (UIObject is DesignValueAndUnit)
                        {
                            if (((DesignValueAndUnit)UIObject).Variable == "Reaction")
                            {
                                ((DesignValueAndUnit)UIObject).Component = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                                value = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                            }
                            else
                            {
                                ((DesignValueAndUnit)UIObject).Component = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                                value = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                            }
                        }
                        else if (UIObject is CompositionValueAndUnit)
                        {
                            ((CompositionValueAndUnit)UIObject).Component = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                            value = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                        }
                        else if (UIObject is CompositionSelection)
                        {
                            ((CompositionSelection)UIObject).Component = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                            value = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                        }
                    }
                }
            }
            else if (UIObject is IHeatTransferFluid)
            {
                // Heat transfer fluids use the same component picker and the same
                // formula-plus-state text.
                ComponentForm lineForm = new ComponentForm(UIObject);
                lineForm.ShowDialog();
                if (lineForm.SelectedList.Count > 0)
                {
                    ((IHeatTransferFluid)UIObject).HeatTransferFluid = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                    value = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                }
            }
            else if (UIObject is HeatTransfer)
            {
                ComponentForm lineForm = new ComponentForm(UIObject);
                lineForm.ShowDialog();
                if (lineForm.SelectedList.Count > 0)
                {
                    ((HeatTransfer)UIObject).Fluid = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                    value = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                }
            }
            else if (UIObject is DesignValueAndUnit)
            {
                if (((DesignValueAndUnit)UIObject).Variable == "Reaction")
                {
                    // Design values are tested with separate ifs on Variable. Reaction opens the
                    // reaction picker over the object's ReactionList and stores the chosen
                    // reaction's text.
                    ReactionSelectionForm lineForm = new ReactionSelectionForm(((DesignValueAndUnit)UIObject).ReactionList);
                    lineForm.ShowDialog();
                    // Checks the form's own DialogResult after ShowDialog returns.
                    if (lineForm.DialogResult == DialogResult.OK)
                    {
                        ((DesignValueAndUnit)UIObject).Component = lineForm.SelectedReaction.ReactionText;
                        value = ((DesignValueAndUnit)UIObject).Component;
                    }
                }
                if (((DesignValueAndUnit)UIObject).Variable == "Separation")
                {
                    ComponentForm lineForm = new ComponentForm(UIObject);
                    lineForm.ShowDialog();
                    if (lineForm.SelectedList.Count > 0)
                    {
                        ((DesignValueAndUnit)UIObject).Component = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                        value = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                    }
                }
                if (((DesignValueAndUnit)UIObject).Variable == "Phase Separation")
                {
                    PhaseSelectionForm lineForm = new PhaseSelectionForm(UIObject);
                    lineForm.ShowDialog();
                    // Phase Separation writes nothing here itself; when a phase above zero is
                    // selected, it returns whatever Component the object now holds.
                    if (lineForm.SelectedPhase > 0)
                    {
                        value = ((DesignValueAndUnit)UIObject).Component;
                    }
                }
            }
            else if (UIObject is ElectrolysisCurrent)
            {
                ComponentForm lineForm = new ComponentForm(UIObject);
                lineForm.ShowDialog();
                if (lineForm.SelectedList.Count > 0)
                {
                    ((ElectrolysisCurrent)UIObject).Component = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                    value = ((ProcessComponent)lineForm.SelectedList[0]).ChemicalFormulaName + ((ProcessComponent)lineForm.SelectedList[0]).State;
                }
            }
            else if (UIObject is ProcessStream)
            {
                IElementContainer head = ((ProcessStream)UIObject).Container;
                // Stream objects open the user-variables collection editor on their UserList
                // property. They return the fixed text "UserVariables" whatever was edited.
                UserVariablesCollectionEditor.EditValue(null, (ProcessStream)UIObject, "UserList");
                value = "UserVariables";
            }
            else if (UIObject is ProcessStreamLarge)
            {
                IElementContainer head = ((ProcessStreamLarge)UIObject).Container;
                UserVariablesCollectionEditor.EditValue(null, (ProcessStreamLarge)UIObject, "UserList");
                value = "UserVariables";
            }
            else if (UIObject is UserVariable)
            {
                // A UserVariable edits its Expression with the same expression form, seeded with
                // the current text.
                MeasurementExpressionForm lineForm = new MeasurementExpressionForm();
                lineForm.Expression = ((UserVariable)UIObject).Expression;
                if (lineForm.ShowDialog() == DialogResult.OK)
                {
                    ((UserVariable)UIObject).Expression = lineForm.Expression;
                    value = lineForm.Expression;
                }
            }
            // Returns the incoming value when no branch matched or the dialog gave no selection.
            return value;
        }
        #endregion

        /// <summary>
        /// Asks the grid to draw a small picture beside the value.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Loads an image embedded as a manifest resource, looked up relative to this type's
            // namespace, on every paint call, and disposes it when the using block ends.
            using (Image valueImage = new Bitmap(typeof(UICompositionEventEditor), "Resources.Images.Components.bmp"))
            {
            Rectangle myRect = new Rectangle();
            myRect.Height = e.Bounds.Height;
            myRect.Width = e.Bounds.Height;
            // The image is stretched to fill the bounds the grid supplies.
            e.Graphics.DrawImage(valueImage, e.Bounds);
            }

        }

    }
}
