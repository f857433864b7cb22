/*
 * Models a design point as four strings (variable, value, unit and component) edited in a property
 * grid, along with a composition-only selection and a concentration variant of the same shape.
 * Setters on the value classes keep unit and component consistent with the chosen variable. They
 * report edits through BaseValue, which forwards change notifications to the parent element unless
 * FromConvert is set. Type converters build a new instance from comma-separated text, setting
 * FromConvert around the property assignments so no events fire, and they supply the drop-down
 * lists of variable names and units. Serialize and Deserialize write and read a version stamp
 * followed by the string fields in one fixed order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// DesignValueAndUnit holds the variable, value, unit and component of a design point.
	/// </summary>
	[TypeConverter(typeof(DesignValueAndUnitConverter))]
    
    public class DesignValueAndUnit : BaseValue, ICloneable, IInlineSerialization
    {
    
        # region Event Raise function

        /// <summary>
        /// While a converter is filling in a new instance (FromConvert true), this raises no
        /// changing notification. Otherwise it passes the name to the single-argument BaseValue
        /// overload, which forwards it to the parent element.
        /// </summary>
        private void RaisePropertyChangingEvent(string name, bool fromConvert)
        {
            if (fromConvert)
            {
                return;
            }
            RaisePropertyChangingEvent(name);
        }

        /// <summary>
        /// Uses the same gate as the changing overload: when fromConvert is true nothing is raised,
        /// otherwise BaseValue forwards the changed notification to the parent.
        /// </summary>
        private void RaisePropertyChangedEvent(string name, bool fromConvert)
        {
            if (fromConvert)
            {
                return;
            }
            RaisePropertyChangedEvent(name);
        }

        #endregion


        #region private variables for .NET property
        /// <summary>
        /// The defaults describe a flow point in t/hr with no component chosen. The Variable setter
        /// replaces unit and component whenever a known variable name is assigned.
        /// </summary>
        private string variable = "Flow";
        /// <summary>
        /// The value is kept as text and never parsed here, so any string, including one that is
        /// not a number, is stored as given.
        /// </summary>
        private string val = "0.0";
        private string unit = "t/hr";
        /// <summary>
        /// "Enter component" and "-" act as placeholder texts. The Variable setter writes one or
        /// the other depending on whether the chosen variable needs a component.
        /// </summary>
        private string component = "Enter component";
        /// <summary>
        /// Serialize does not write this list, so Deserialize does not restore its contents.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        private ArrayList reactionList = new ArrayList();
        
        /// <summary>
        /// Exposed as ReactionList. Like the component list it is not serialized, and Clone shares
        /// the same object with the copy.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();

        #endregion

        /// <summary>
        /// DesignValueAndUnit constructor.
        /// </summary>
        public DesignValueAndUnit()
        {
            // Each instance built through this constructor gets a fresh id. The protected archive
            // constructor leaves objectId and owner unassigned, so after loading they stay at
            // their field defaults.
            objectId = Guid.NewGuid();
            // Owner defaults to the instance itself, so DesignConverter falls back to its default
            // variable list until Owner is set to a UnitDesigner or DesignBlock.
            owner = this;
        }

       

        #region Identifer
        private Guid objectId;

        [Browsable(false)]
        public Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }

        #endregion
        private object owner;

        /// <summary>
        /// DesignConverter.GetStandardValues reads this to decide which variable names to offer.
        /// Any object may be assigned, but only UnitDesigner and DesignBlock owners change the
        /// list.
        /// </summary>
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
                    owner = value;
                }
            }
        }
        #region Serialzation functions

        //Important!!! It must be "protected" not "public"
        protected DesignValueAndUnit(StructuredDeserializationArchive archive)
        {
		
        }

        /// <summary>
        /// This function writes the data of the entity to the persistent stream.
        /// </summary>
        /// <param name="archive">Root object holding the values for all objects in the model</param>
        public void Serialize(StructuredSerializationArchive archive)
        {
            const byte majorVersion = 2;
            const byte minorVersion = 0;
            const byte variantVersion = 0;
            const byte revision = 0;
            archive.WriteVersion(majorVersion, minorVersion, variantVersion, revision);
            // The field order here (variable, value, unit, component) must match the order in
            // which Deserialize reads the strings back.
            archive.Write(variable);
            archive.Write(val);
            archive.Write(unit);
            archive.Write(component);
        }

        /// <summary>
        /// This function reads the data of the entity from the persistent stream.
        /// </summary>
        /// <param name="archive">Root object holding the values for all objects in the model</param>
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            const byte majorVersion = 2;
            const byte minorVersion = 0;
            const byte variantVersion = 0;
            const byte revision = 0;
            archive.ReadVersion(majorVersion, minorVersion, variantVersion, revision);

            // Fields are assigned directly rather than through the properties. Loading therefore
            // raises no change events and skips the unit and component resets that the Variable
            // and Unit setters perform.
            variable = archive.ReadString();
            val = archive.ReadString();
            unit = archive.ReadString();
            component = archive.ReadString();
        }

        /// <summary>
        /// This property is used to ensure that the other referenced
        /// entities are already created during serialization.
        /// </summary>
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
        private bool deserializing = false;

        #endregion

        #region ICloneable members

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The clone shares ComponentList, ReactionList and
        /// Parent with the original and keeps the same ObjectId and Owner, so when Owner was left
        /// at its default, the clone's Owner points at the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion ICloneable members
        #region .NET property members used by PFDDesigner
        [Description("Value of variable of the data that is collected")]
        public string Value
        {
            get
            {
                return val;
            }
            set
            {
                // The equality check skips the assignment and both notifications when the same
                // text is set again.
                if (value != val)
                {
                    RaisePropertyChangingEvent("Value", FromConvert);
                    val = value;
                    RaisePropertyChangedEvent("Value", FromConvert);
                }
            }
        }

        /// <summary>
        /// Edited through UICompositionEventEditor. XmlIgnore keeps the property out of
        /// XmlSerializer output, while Serialize still writes the component field to the archive.
        /// </summary>
        [Category("Measurement")]
        [Description("Component for data point measurement")]
        [IxdaLio.CycadDOM.Hookable(true)]
        [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        [CycadDesign]
        [Editor(typeof(UICompositionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [System.Xml.Serialization.XmlIgnore]
        public string Component
        {
            get
            {
                return component;
            }
            set
            {
                // The comparison is against the stored text, which may have been blanked. For
                // example, with Variable "Flow", setting "Cu" raises events every time, because
                // the stored "" never equals the input.
                if (value != component)
                {
                    RaisePropertyChangingEvent("Component", FromConvert);
                    // For the four variables that take no component (Temperature, Pressure, Flow,
                    // Solids), the requested text is discarded and an empty string stored, while
                    // the change events are still raised. Example: with Variable "Flow", setting
                    // Component to "Cu" leaves Component as "".
                    if ((variable == "Temperature") || (variable == "Pressure") || (variable == "Flow") || (variable == "Solids"))
                    {
                        component = "";
                    }
                    else
                    {
                        component = value;
                    }
                    RaisePropertyChangedEvent("Component", FromConvert);
                }
            }
        }


        /// <summary>
        /// The attached DesignConverter supplies the drop-down of variable names. Its list is not
        /// exclusive, so typed names are accepted too.
        /// </summary>
        [Description("Name of variable of the data that is collected")]
        [CycadDesign]
        [TypeConverter(typeof(DesignConverter))]

        public string Variable
        {
            get
            {
                return variable;
            }
            set
            {
                if (value != variable)
                {
                    // Only the Variable events are raised around this change. Unit and component
                    // are overwritten through their fields below, so no Unit or Component events
                    // accompany them.
                    RaisePropertyChangingEvent("Variable", FromConvert);
                    variable = value;
                    // Each known variable name fixes a default unit and either "-" (no component
                    // needed) or an "Enter ..." placeholder. Example: "Pressure" gives unit "kPa
                    // A" and component "-", while "Composition" gives "g/L" and "Enter component".
                    // A name with no branch, such as "Load" from DesignConverter's default list,
                    // leaves unit and component unchanged.
                    if (value == "Flow")
                    {
                        this.component = "-";
                        this.unit = "t/hr";
                    }
                    else if (value == "Temperature")
                    {
                        this.unit = "Celcius";
                        this.component = "-";
                    }
                    else if (value == "Pressure")
                    {
                        this.unit = "kPa A";
                        this.component = "-";
                    }
                    else if (value == "Solids")
                    {
                        this.unit = "Mass %";
                        this.component = "-";
                    }
                    else if (value == "Ratio")
                    {
                        this.unit = "";
                        this.component = "-";
                    }
                    else if (value == "Composition")
                    {
                        this.unit = "g/L";
                        this.component = "Enter component";
                    }
                    else if (value == "Utilization")
                    {
                        this.unit = "%";
                        this.component = "Enter component";
                    }
                    else if (value == "Conversion")
                    {
                        this.unit = "%";
                        this.component = "Enter component";
                    }
                    else if (value == "Split Fraction")
                    {
                        this.unit = "%";
                        this.component = "-";
                    }
                    else if (value == "Flash Fraction")
                    {
                        this.unit = "%";
                        this.component = "-";
                    }
                    else if (value == "Washing Efficiency")
                    {
                        this.unit = "%";
                        this.component = "-";
                    }
                    else if (value == "Cake Moisture")
                    {
                        this.unit = "%";
                        this.component = "-";
                    }
                    else if (value == "SetFlow")
                    {
                        this.unit = "m3/hr";
                        this.component = "-";
                    }
                    else if (value == "Element Composition")
                    {
                        this.unit = "%";
                        this.component = "Enter element";
                    }
                    else if (value == "Reaction")
                    {
                        this.unit = "-";
                        // Reaction keeps an existing component text, so a chosen reaction survives
                        // the switch. Only an empty component or the "Enter component" placeholder
                        // is replaced by "Enter reaction", and a "-" component is kept as is.
                        if (component == "" || component == "Enter component")
                        {
                            component = "Enter reaction";
                        }
                    }
                    else if (value == "Separation")
                    {
                        this.unit = "%";
                        this.component = "Enter component";
                    }
                    else if (value == "Phase Separation")
                    {
                        this.unit = "%";
                        this.component = "Enter component";
                    }
                    else if (value == "Evaporation Rate")
                    {
                        this.unit = "t/hr";
                        this.component = "-";
                    }
                    else if (value == "VolumeLiquid")
                    {
                        this.unit = "m3";
                        this.component = "-";
                    }
                    else if (value == "VolumeGas")
                    {
                        this.unit = "m3";
                        this.component = "-";
                    }
                    RaisePropertyChangedEvent("Variable", FromConvert);
                }
            }
        }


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
                    // The new unit is stored first. The branches below may then override it or
                    // reset the component, depending on the current variable.
                    unit = value;
                    // For Flow, Temperature, Pressure and Solids, any unit text is accepted and
                    // only the component is reset to "-".
                    if (variable == "Flow")
                    {
                        this.component = "-";
                    }
                    else if (variable == "Temperature")
                    {
                        this.component = "-";
                    }
                    else if (variable == "Pressure")
                    {
                        this.component = "-";
                    }
                    else if (variable == "Solids")
                    {
                        this.component = "-";
                    }
                        // Change for the Component list
                    else if (variable == "Composition" && (value == "g/L" || value == "%" || value == "mg/L"))
                    {
                        // Composition keeps "g/L", "%" or "mg/L" and resets the component to its
                        // placeholder. Any other unit text matches no branch, so it stays stored
                        // from the assignment above and the component is untouched.
                        unit = value;
                        component = "Enter component";
                    }
                    else if (variable == "Utilization" || variable == "Conversion")
                    {
                        // These variables always end with unit "%": whatever text was entered is
                        // overwritten, yet the changed event still reports a Unit change. Example:
                        // with Variable "Conversion", setting Unit to "ppm" leaves Unit "%" and
                        // Component "-".
                        this.unit = "%";
                        this.component = "-";
                    }
                    else if (variable == "Split Fraction")
                    {
                        // Split Fraction, Flash Fraction, Washing Efficiency and Cake Moisture pin
                        // the unit to "%", and SetFlow below pins it to "m3/hr". Editing Unit for
                        // these variables therefore never leaves a different unit stored.
                        this.unit = "%";
                        this.component = "-";
                    }
                    else if (variable == "Flash Fraction")
                    {
                        this.unit = "%";
                        this.component = "-";
                    }
                    else if (variable == "Washing Efficiency")
                    {
                        this.unit = "%";
                        this.component = "-";
                    }
                    else if (variable == "Cake Moisture")
                    {
                        this.unit = "%";
                        this.component = "-";
                    }
                    else if (variable == "SetFlow")
                    {
                        this.unit = "m3/hr";
                        this.component = "-";
                    }
                    else if (variable == "Reaction" && value != unit)
                    {
                        this.unit = "-";
                    }
                    // Variables with no branch above, such as "Ratio", "Separation" or
                    // "Evaporation Rate", keep the newly entered unit and their component.
                    RaisePropertyChangedEvent("Unit", FromConvert);
                }
            }
        }
        /// <summary>
        /// Returns and replaces the list object itself, so callers that add to it change this
        /// instance's list directly. No change event is raised and the list is not serialized.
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

        /// <summary>
        /// The setter swaps the reference without raising any change event.
        /// </summary>
        public ReactionExtList ReactionList
        {
            get
            {
                return reactionExtList;
            }
            set
            {
                reactionExtList = value;
            }
        }

        #endregion

    }

	#region DesignValueAndUnitConverter class

	/// <summary>
	/// Makes DesignValueAndUnit expandable in a property grid and builds instances from
	/// comma-separated text. It is attached through the TypeConverter attribute on that class.
	/// </summary>
	internal class DesignValueAndUnitConverter : ExpandableObjectConverter
		{
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				// Only properties matching CycadDesignAttribute are shown as child rows. The
				// attributes passed in by the caller are not used.
				Attribute[] newAttributes = new Attribute[] { new CycadDesignAttribute() };
				PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, newAttributes);
				if (properties != null)
				{
					// Places the listed names first in this order, with the remaining properties
					// after them.
					properties = properties.Sort(new string[] { "Variable", "Unit", "Value" });
				}
				return properties;
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				// Returns false for string sources, so callers that check CanConvertFrom first
				// will not pass text to ConvertFrom. Other source types are left to the base
				// converter.
				if (sourceType == typeof(string))
				{
 					return false;
				}
				return base.CanConvertFrom (context, sourceType);
			}

			/// <summary>
			/// Parses "variable, value, unit" text into a new DesignValueAndUnit. FromConvert is
			/// set for the duration, so the setters apply their unit and component logic without
			/// raising events on a parent.
			/// </summary>
			public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
			{
				if (value is string)
				{
					try
					{
						string[] vals = new string[] { "", "" };
						// Splitting on commas gives one entry per field. Fewer than three entries
						// leave the missing fields at their defaults, and entries beyond the third
						// are ignored. Example: "Pressure, 250" yields Variable "Pressure", Value
						// "250", and the unit "kPa A" chosen by the Variable setter.
						vals = ((string)value).Split(new char[] { ',' });
						DesignValueAndUnit valUnit = new DesignValueAndUnit();
                        valUnit.FromConvert = true;
                        // Only a Custom2DElement instance becomes the parent; in other contexts
                        // Parent stays null. A null context makes this line throw, and the catch
                        // below turns that into the ArgumentException.
                        if (context.Instance is Custom2DElement)
                        {
                            valUnit.Parent = (Element)context.Instance;
                        }

						int i2 = 0;
						// The counter maps each position to a property. Variable is always
						// assigned before Unit, because the Variable setter overwrites the unit
						// and the later Unit assignment then runs against the new variable.
						// Example: "Composition, 5, mg/L" first sets unit "g/L" through Variable,
						// then keeps "mg/L" because Composition accepts it.
						foreach (string i in vals)
						{
							if (i2 == 0)
							{
								// Trim removes the space left after each comma, such as the one in
								// "Flow, 12".
								valUnit.Variable = (string)vals[0].Trim();
							}
							if (i2 == 1)
							{
								valUnit.Value = (string)vals[1].Trim();
							}
							if (i2 == 2)
							{
								valUnit.Unit = (string)vals[2].Trim();
							}
							i2++;
						}
                        // Not reached if a setter throws; in that case the partly built instance
                        // is dropped.
                        valUnit.FromConvert = false;
						return valUnit;
					}
					catch
					{
					}
					// Every failure inside the try, whatever its type, is swallowed and reported
					// as this single ArgumentException carrying the input text.
					throw new ArgumentException("Cannot convert '" + (string)value + "' to type ValueUnit");
				}
				else
				{
					// Non-string inputs go to ExpandableObjectConverter's default handling.
					return base.ConvertFrom(context, culture, value);
				}
			}

			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				// The collapsed row shows only the variable name. Passing this text alone back to
				// ConvertFrom would set only Variable.
				if ((destinationType == typeof(string)) && value is DesignValueAndUnit)
				{
					return ((DesignValueAndUnit)value).Variable;
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	#endregion

	#region DesignConverter class
	/// <summary>
	/// Supplies the drop-down of variable names for DesignValueAndUnit.Variable, narrowed by the
	/// kind of design point that owns the value.
	/// </summary>
	internal class DesignConverter : TypeConverter
		{
			/// <summary>
			/// A shared fallback list, returned when the owner is neither a UnitDesigner nor a
			/// DesignBlock. This includes the default case where Owner is the value itself.
			/// </summary>
			private static StandardValuesCollection defaultValue=
				new StandardValuesCollection(new string[]
					{
						"Flow",
						"Split Fraction",
						"Flash Fraction",
						"Separation",
						"Reaction",
						"Evaporation Rate",
						"VolumeGas",
						"VolumeLiquid",
						"Load",
						"Washing Efficiency",
						"Cake Moisture",
						"SetFlow"
					});
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}
			/// <summary>
			/// Returning false lets the user type a name that is not in the list. The Variable
			/// setter stores such a name without resetting unit or component.
			/// </summary>
			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
			{
				return false;
			}

			/// <summary>
			/// Requires context.Instance to be a DesignValueAndUnit, because it is cast without a
			/// type check. The owner's DesignPointType is compared against fixed names with
			/// ordinary string equality, the first match returns, and an unmatched type gets the
			/// last list of its branch.
			/// </summary>
			public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				Object valOwner=((DesignValueAndUnit)context.Instance).Owner;
				
				
				if(((DesignValueAndUnit)context.Instance).Owner is UnitDesigner)
				{
					// Process streams offer only the two flow variables.
					if(((UnitDesigner)valOwner).DesignPointType=="ProcessStream")
					{
						return new StandardValuesCollection(new string[]{"Flow","SetFlow"});
					}
					// This branch matches the exact text "StreamSplit", while the DesignBlock
					// branch below matches "Stream Split".
					if(((UnitDesigner)valOwner).DesignPointType=="StreamSplit")
					{
						return new StandardValuesCollection(new string[]{"Split Fraction"});
					}
					// All four autoclave type names share one list.
					if(((UnitDesigner)valOwner).DesignPointType=="Autoclave" 
                        ||((UnitDesigner)valOwner).DesignPointType=="AutoclaveFirst" 
                        ||((UnitDesigner)valOwner).DesignPointType=="AutoclaveMiddle" 
                        ||((UnitDesigner)valOwner).DesignPointType=="AutoclaveLast"
                        )
					{
						return new StandardValuesCollection(new string[]{"Flash Fraction","Reaction","Evaporation Rate","VolumeGas", "VolumeLiquid"});
					}
                    if (((UnitDesigner)valOwner).DesignPointType == "Tank")
                    {
                        return new StandardValuesCollection(new string[]{"Reaction","Evaporation Rate","VolumeGas", "VolumeLiquid"});
                    }
					// Any other UnitDesigner type gets the separation-style list, which here
					// includes "Phase Separation"; the DesignBlock fallback below does not include
					// it.
					return new StandardValuesCollection(new string[]{"Separation","Reaction","Phase Separation","Evaporation Rate","VolumeGas", "VolumeLiquid"});
				}
				else if(((DesignValueAndUnit)context.Instance).Owner is DesignBlock)
				{
					// Applies the same decision order as for UnitDesigner, this time to a
					// DesignBlock owner.
					if(((DesignBlock)valOwner).DesignPointType=="ProcessStream")
					{
						return new StandardValuesCollection(new string[]{"Flow","SetFlow"});
					}
					if(((DesignBlock)valOwner).DesignPointType=="Stream Split")
					{
						return new StandardValuesCollection(new string[]{"Split Fraction"});
					}
					if(((DesignBlock)valOwner).DesignPointType=="Autoclave"
                        ||((DesignBlock)valOwner).DesignPointType=="AutoclaveFirst" 
                        ||((DesignBlock)valOwner).DesignPointType=="AutoclaveMiddle" 
                        ||((DesignBlock)valOwner).DesignPointType=="AutoclaveLast"
                        )
					{
						return new StandardValuesCollection(new string[]{"Flash Fraction","Reaction","Evaporation Rate","VolumeGas", "VolumeLiquid",});
					}
                    if (((DesignBlock)valOwner).DesignPointType == "Tank")
                    {
                        return new StandardValuesCollection(new string[] { "Reaction", "Evaporation Rate", "VolumeGas", "VolumeLiquid", });
                    }
					return new StandardValuesCollection(new string[]{"Separation","Reaction","Evaporation Rate","VolumeGas", "VolumeLiquid"});
				}
				else
				{
					// Also covers a null Owner, such as after the archive constructor, because an
					// is check returns false for null.
					return defaultValue;
				}
			}
		}
	#endregion

    #region Composition Selection Class

    /// <summary>
    /// Holds only a component choice for a composition, edited through UICompositionEventEditor. It
    /// does not derive from BaseValue, so its setter raises no change notifications.
    /// </summary>
    [TypeConverter(typeof(CompositionSelectionConverter))]
    public class CompositionSelection : ICloneable, IInlineSerialization
        {
            #region Identifer
            private Guid objectId;

            [Browsable(false)]
            public Guid ObjectId
            {
                get
                {
                    return objectId;
                }
            }
            #endregion

            #region private variables for .NET property
            /// <summary>
            /// Starts as "Composition" and changes only when Deserialize reads a stored value. That
            /// is the only way the blanking rule in Component can take effect.
            /// </summary>
            private string variable = "Composition";
            private string component = "Enter component";
            private ArrayList componentsList = new ArrayList();
            #endregion

            /// <summary>
            /// CompositionSelection constructor.
            /// </summary>
            public CompositionSelection()
            {
                // The archive constructor leaves objectId unassigned, as in the other classes
                // here.
                objectId = Guid.NewGuid();
            }

            #region Serialzation functions

            //Important!!! It must be "protected" not "public"
            protected CompositionSelection(StructuredDeserializationArchive archive)
            {

            }

            /// <summary>
            /// This function writes the data of the entity to the persistent stream.
            /// </summary>
            /// <param name="archive">Root object holding the values for all objects in the model</param>
            public void Serialize(StructuredSerializationArchive archive)
            {
                const byte majorVersion = 2;
                const byte minorVersion = 0;
                const byte variantVersion = 0;
                const byte revision = 0;
                // Writes the same version stamp as DesignValueAndUnit, followed by only the
                // variable and component strings. ComponentList is not stored.
                archive.WriteVersion(majorVersion, minorVersion, variantVersion, revision);
                archive.Write(variable);
                archive.Write(component);
            }

            /// <summary>
            /// This function reads the data of the entity from the persistent stream.
            /// </summary>
            /// <param name="archive">Root object holding the values for all objects in the model</param>
            public void Deserialize(StructuredDeserializationArchive archive)
            {
                const byte majorVersion = 2;
                const byte minorVersion = 0;
                const byte variantVersion = 0;
                const byte revision = 0;
                archive.ReadVersion(majorVersion, minorVersion, variantVersion, revision);
                // Reads in the same order that Serialize writes.
                variable = archive.ReadString();
                component = archive.ReadString();
            }

            /// <summary>
            /// This property is used to ensure that the other referenced
            /// entities are already created during serialization.
            /// </summary>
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
            private bool deserializing = false;

            #endregion

            #region ICloneable members

            /// <summary>
            /// Makes a shallow copy: the clone shares ComponentList with the original and keeps the
            /// same ObjectId.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }

            #endregion

            #region .NET property members used by PFDDesigner

            [XmlIgnore]
            [Category("Measurement")]
            [Description("Composition")]
            [IxdaLio.CycadDOM.Hookable(true)]
            [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
            [CycadDesign]
            [Editor(typeof(UICompositionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string Component
            {
                get
                {

                    return component;

                }
                set
                {
                    // There is no equality check and no event. The value is stored on every
                    // assignment and is blanked to "" only when variable is one of the four
                    // component-free names.
                    if ((variable == "Temperature") || (variable == "Pressure") || (variable == "Flow") || (variable == "Solids"))
                    {

                        component = "";
                    }
                    else
                    {
                        component = value;
                    }

                }
            }

            /// <summary>
            /// Returns and replaces the list object itself, without notification.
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

            #endregion
        }

        #endregion





    #region ConcentrationValueAndUnitConverter class


        /// <summary>
        /// Concentration counterpart of DesignValueAndUnit, with the variables "Concentration" and
        /// "Scrubbing Efficiency"; its converter parses and prints "component, value, unit" text.
        /// It reaches the parent through the same FromConvert gate and BaseValue dispatch.
        /// </summary>
        [TypeConverter(typeof(ConcentrationValueAndUnitConverter))]
        public class ConcentrationValueAndUnit : BaseValue, ICloneable, IInlineSerialization
        {


            #region Event Raise function

            /// <summary>
            /// Uses the same gate as in DesignValueAndUnit: no changing event while FromConvert is
            /// set.
            /// </summary>
            private void RaisePropertyChangingEvent(string name, bool fromConvert)
            {
                if (fromConvert)
                {
                    return;
                }
                RaisePropertyChangingEvent(name);
            }

            private void RaisePropertyChangedEvent(string name, bool fromConvert)
            {
                if (fromConvert)
                {
                    return;
                }
                RaisePropertyChangedEvent(name);
            }

            #endregion


            #region private variables for .NET property
            /// <summary>
            /// These defaults match the "Concentration" branch of the Variable setter: unit "g/L"
            /// and the component placeholder.
            /// </summary>
            private string variable = "Concentration";
            private string val = "0.01";
            private string unit = "g/L";
            private string component = "Enter component";
            private ArrayList componentsList = new ArrayList();



            #endregion

            /// <summary>
            /// ConcentrationValueAndUnit constructor.
            /// </summary>
            public ConcentrationValueAndUnit()
            {
                // Unlike DesignValueAndUnit, this class has no Owner.
                objectId = Guid.NewGuid();
            }

            #region Identifer
            private Guid objectId;

            [Browsable(false)]
            public Guid ObjectId
            {
                get
                {
                    return objectId;
                }
            }

            #endregion

            #region Serialzation functions

            //Important!!! It must be "protected" not "public"
            protected ConcentrationValueAndUnit(StructuredDeserializationArchive archive)
            {

            }

            /// <summary>
            /// This function writes the data of the entity to the persistent stream.
            /// </summary>
            /// <param name="archive">Root object holding the values for all objects in the model</param>
            public void Serialize(StructuredSerializationArchive archive)
            {
                // Uses the same stamp and field order as DesignValueAndUnit, so Deserialize must
                // read variable, value, unit and component in this order.
                const byte majorVersion = 2;
                const byte minorVersion = 0;
                const byte variantVersion = 0;
                const byte revision = 0;
                archive.WriteVersion(majorVersion, minorVersion, variantVersion, revision);
                archive.Write(variable);
                archive.Write(val);
                archive.Write(unit);
                archive.Write(component);
            }

            /// <summary>
            /// This function reads the data of the entity from the persistent stream.
            /// </summary>
            /// <param name="archive">Root object holding the values for all objects in the model</param>
            public void Deserialize(StructuredDeserializationArchive archive)
            {
                const byte majorVersion = 2;
                const byte minorVersion = 0;
                const byte variantVersion = 0;
                const byte revision = 0;
                archive.ReadVersion(majorVersion, minorVersion, variantVersion, revision);

                // Assigns fields directly, so loading skips the setters' unit rules and raises no
                // events.
                variable = archive.ReadString();
                val = archive.ReadString();
                unit = archive.ReadString();
                component = archive.ReadString();
            }

            /// <summary>
            /// This property is used to ensure that the other referenced
            /// entities are already created during serialization.
            /// </summary>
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
            private bool deserializing = false;

            #endregion

            #region ICloneable members

            /// <summary>
            /// Makes a shallow copy: ComponentList and Parent are shared with the original.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }

            #endregion

            #region .NET property members used by PFDDesigner
            /// <summary>
            /// Stored as text with no parsing. The converter's ConvertTo calls ToString on it when
            /// printing.
            /// </summary>
            [Description("Value of variable of the data that is collected")]
            [CycadDesign]
            public string Value
            {
                get
                {
                    return val;
                }
                set
                {
                    if (value != val)
                    {
                        RaisePropertyChangingEvent("Value", FromConvert);
                        val = value;
                        RaisePropertyChangedEvent("Value", FromConvert);
                    }
                }
            }






            /// <summary>
            /// Edited through UIConcentrationEventEditor and excluded from XmlSerializer output by
            /// XmlIgnore.
            /// </summary>
            [XmlIgnore]
            [Category("Measurement")]
            [Description("Concentration")]
            [IxdaLio.CycadDOM.Hookable(true)]
            [IxdaLio.CycadDOM.InvalidateOnChanged(true)]
            [CycadDesign]
            [Editor(typeof(UIConcentrationEventEditor), typeof(System.Drawing.Design.UITypeEditor))]



            public string Component
            {
                get
                {
                    return component;
                }
                set
                {
                    if (value != component)
                    {
                        RaisePropertyChangingEvent("Component", FromConvert);

                        // Applies the same blanking rule as DesignValueAndUnit.Component. Unless
                        // Variable was set to one of those four names, the entered text is stored.
                        if ((variable == "Temperature") || (variable == "Pressure") || (variable == "Flow") || (variable == "Solids"))
                        {

                            component = "";
                        }
                        else
                        {
                            component = value;
                        }
                        RaisePropertyChangedEvent("Component", FromConvert);
                    }
                }
            }

            [Description("Name of variable of the data that is collected")]
            [CycadDesign]
            [TypeConverter(typeof(ConcentrationConverter))]


            public string Variable
            {
                get
                {
                    return variable;
                }
                set
                {
                    if (value != variable)
                    {
                        RaisePropertyChangingEvent("Variable", FromConvert);
                        variable = value;
                        // Only "Concentration" and "Scrubbing Efficiency" set a unit and a
                        // placeholder component. Any other name is stored without touching unit or
                        // component.
                        if (value == "Concentration")
                        {
                            this.unit = "g/L";
                            this.component = "Enter component";
                        }

                        if (value == "Scrubbing Efficiency")
                        {
                            this.unit = "%";
                            this.component = "Enter component";
                        }



                        RaisePropertyChangedEvent("Component", FromConvert);
                    }
                }
            }


            /// <summary>
            /// The setter below stores a new unit only for specific pairs of variable and unit.
            /// </summary>
            [Description("Unit of measure of variable of Concentration")]
            [CycadDesign]
            [TypeConverter(typeof(ConcentrationUnitConverter))]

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
                        // The changing and changed events are raised even when neither branch
                        // below applies and the unit stays as it was.
                        RaisePropertyChangingEvent("Unit", FromConvert);
                        //Change for the Component list

                        if (variable == "Scrubbing Efficiency" && value == "%")
                        {
                            // Scrubbing Efficiency accepts only "%", and accepting it also sets
                            // the component to the "Enter Concentration" placeholder.
                            unit = value;
                            component = "Enter Concentration";
                        }

                        // Concentration accepts only "g/L" or "mg/L", and accepting one resets the
                        // component to "Enter component". Example: with Unit "g/L", setting "%"
                        // leaves Unit "g/L", while setting "mg/L" stores it.
                        if (variable == "Concentration")
                        {
                            if (value == "g/L" || value == "mg/L")
                            {
                                unit = value;
                                component = "Enter component";
                            }
                        }


                        RaisePropertyChangedEvent("Unit", FromConvert);
                    }
                }
            }
            /// <summary>
            /// Returns and replaces the list object itself; it is not serialized.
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

            #endregion

        }

        #region ConcentrationValueAndUnitConverter class
        /// <summary>
        /// Expandable converter for ConcentrationValueAndUnit. Unlike DesignValueAndUnitConverter,
        /// it reports strings as convertible, so the collapsed row accepts "component, value, unit"
        /// text.
        /// </summary>
        internal class ConcentrationValueAndUnitConverter : ExpandableObjectConverter
        {
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                Attribute[] newAttributes = new Attribute[] { new CycadDesignAttribute() };
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, newAttributes);
                if (properties != null)
                {
                    properties = properties.Sort(new string[] { "Concentration", "Unit", "Value" });
                }
                return properties;
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            /// <summary>
            /// Parses "component, value, unit" with FromConvert set. The first entry goes to
            /// Component, not Variable, so Variable stays "Concentration" and the Unit assignment
            /// takes effect only for "g/L" or "mg/L". Example: "Fe, 0.5, g/L" gives Component "Fe"
            /// and Value "0.5", and Unit stays "g/L" because it already matched.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value is string)
                {
                    try
                    {
                        string[] vals = new string[] { "", "" };
                        vals = ((string)value).Split(new char[] { ',' });
                        ConcentrationValueAndUnit concenUnit = new ConcentrationValueAndUnit();
                        concenUnit.FromConvert = true;
                        // Follows the same parent rule as DesignValueAndUnitConverter: only a
                        // Custom2DElement instance becomes Parent, and a null context ends in the
                        // ArgumentException below.
                        if (context.Instance is Custom2DElement)
                        {
                            concenUnit.Parent = (Element)context.Instance;
                        }

                        int i2 = 0;
                        foreach (string i in vals)
                        {
                            if (i2 == 0)
                            {
                                concenUnit.Component = (string)vals[0].Trim();
                            }
                            if (i2 == 1)
                            {
                                concenUnit.Value = (string)vals[1].Trim();
                            }
                            if (i2 == 2)
                            {
                                concenUnit.Unit = (string)vals[2].Trim();
                            }
                            i2++;
                        }
                        concenUnit.FromConvert = false;
                        return concenUnit;
                    }
                    catch
                    {
                    }
                    // Any exception from splitting or from the setters is replaced by this
                    // exception, which carries the input text.
                    throw new ArgumentException("Cannot convert '" + (string)value + "' to type ValueUnit");
                }
                else
                {
                    return base.ConvertFrom(context, culture, value);
                }
            }



            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if ((destinationType == typeof(string)) && value is ConcentrationValueAndUnit)
                {
                    ConcentrationValueAndUnit concenUnit = (ConcentrationValueAndUnit)value;
                    // Produces the comma-and-space layout that ConvertFrom splits and trims, with
                    // the component first, then value, then unit.
                    return (concenUnit.Component + ", " + concenUnit.Value.ToString() + ", " + concenUnit.Unit);
                }


                return base.ConvertTo(context, culture, value, destinationType);
            }

        }

        #endregion






        #region ConcentrationValueUnitConverter class
        /// <summary>
        /// ConcentrationValueUnitConverter class
        /// </summary>
        internal class ConcentrationValueUnitConverter : TypeConverter
        {
            /// <summary>
            /// Fixed unit choices for a drop-down. GetStandardValuesExclusive returns false, so
            /// other unit text can still be typed.
            /// </summary>
            private static StandardValuesCollection defaultUnit =
                new StandardValuesCollection(new string[] { "g/L", "%", "mg/L" });
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return false;
            }

            /// <summary>
            /// Ignores the context and returns the same shared collection on every call.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {

                return defaultUnit;
            }
        }
        #endregion

        /// <summary>
        /// Base class for value objects that report property changes to their parent element.
        /// </summary>
        public class BaseValue
        {

            /// <summary>
            /// Creates a value with no parent, so change notifications go nowhere until Parent is
            /// set.
            /// </summary>
            public BaseValue()
            {
                guid = Guid.NewGuid();
            }

            /// <summary>
            /// Sets the parent up front, so notifications reach it from the first change.
            /// </summary>
            public BaseValue(Element parent)
            {
                this.parent = parent;
                this.guid = Guid.NewGuid();
            }

            /// <summary>
            /// Forwards to the parent's RaiseXmlPropertyChangingEvent, passing the parent as
            /// sender. IPFDLibBase is checked first, so a ProcessStream that also implements it
            /// takes the first branch. With no parent, or a parent of another type, nothing
            /// happens.
            /// </summary>
            public void RaisePropertyChangingEvent(string name)
            {
                if (parent != null && parent is IPFDLibBase)
                {
                    ((IPFDLibBase)parent).RaiseXmlPropertyChangingEvent((IPFDLibBase)parent, name);
                }
                else if (parent != null && parent is DorvoTec.ProcessStream)
                {
                    ((DorvoTec.ProcessStream)parent).RaiseXmlPropertyChangingEvent((DorvoTec.ProcessStream)parent, name);
                }
            }

            /// <summary>
            /// Changed counterpart of RaisePropertyChangingEvent, with the same dispatch order and
            /// the same silent skip for missing or other parents.
            /// </summary>
            public void RaisePropertyChangedEvent(string name)
            {
                if (parent != null && parent is IPFDLibBase)
                {
                    ((IPFDLibBase)parent).RaiseXmlPropertyChangedEvent((IPFDLibBase)parent, name);
                }
                else if (parent != null && parent is DorvoTec.ProcessStream)
                {
                    ((DorvoTec.ProcessStream)parent).RaiseXmlPropertyChangedEvent((DorvoTec.ProcessStream)parent, name);
                }
            }


            /// <summary>
            /// Both converters set this when editing happens inside a Custom2DElement. Replacing it
            /// redirects all later notifications.
            /// </summary>
            [Browsable(false)]
            public Element Parent
            {
                get
                {
                    return parent;
                }
                set
                {
                    if (parent != value)
                    {
                        parent = value;
                    }
                }
            }

            private Guid guid;

            private Element parent;

            /// <summary>
            /// The converters set this while they fill a freshly created instance. The derived
            /// classes' two-argument raise helpers check it and stay silent while it is true.
            /// </summary>
            private bool fromConvert;

            /// <summary>
            /// Must be cleared after conversion, as both converters do on success, or the instance
            /// never notifies its parent.
            /// </summary>
            [Browsable(false)]
            public bool FromConvert
            {
                get
                {
                    return this.fromConvert;
                }
                set
                {
                    if (this.fromConvert != value)
                    {
                        this.fromConvert = value;
                    }
                }
            }

            [Browsable(false)]
            public Guid InstanceId
            {
                get
                {
                    return new Guid();
                }
            }

        }


    #endregion
}
