/*
 * Models a diagram element that ties one measured variable to one design variable for a process
 * flowsheet. Connection events fill its stored fields from the attached elements. The measured
 * side is either a stream's data point or a unit's "Data Point", and the design side is a unit's
 * "Design Point". Callers that remove streams or units renumber the stored IDs through the two
 * removal methods. The two archive methods write and read the same fields in the same order, and
 * later field groups are read only when the stored version is high enough. At export time,
 * ProcessDesignCriteria writes a readable sentence row into a spreadsheet. XmlUnitDesigner writes
 * measurement and design parameter lists, resolving stream IDs against a list of serialized
 * streams and a list of linked streams.
 */
using System;
using System.Drawing.Design;	// for editors
using System.Drawing.Drawing2D;
using System.ComponentModel;	// for enums
using System.Collections;		// for arraylist
using System.Drawing;		// for draw functions

using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using Measurement = IxdaLio.CycadDOM.Measurement;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Xml;		// for xml parsing 
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using Geometry2D = IxdaLio.CycadDOM.Geometry2D;

namespace DorvoTec {
    /// <summary>
    /// Drawn as a box with a "U", with one input connection point named "Measurement" on the left
    /// and one output named "Design" on the right; OnAddToDiagram adds them in that order, so index
    /// 0 is the measured side and index 1 the design side.
    /// </summary>
    [CustomElementType("UnitDesigner", "Alex", "Old Library", "Steady State", "Common")]
    [Description("UnitDesigner")]
    [CycadElement("UnitDesigner")]
    [System.ComponentModel.TypeConverter(typeof(CycadElementTypeConverter))]

    public class UnitDesigner : Custom2DElement, IUnitDesigner {

    #region Stored Variables
        private int unitDesignerID;
        /// <summary>
        /// Set from the design-side unit in OnConnected and reset to 0 by OnDisconnecting;
        /// XmlUnitDesigner refuses to export while it is below 1.
        /// </summary>
        private int processUnitID;
        private double derConstant;
        /// <summary>
        /// The owner element of this design instrumentation.
        /// </summary>
        Element owner;
        /// <summary>
        /// A connection point for measurement variables.
        /// </summary>
        ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Measurement");
		/// <summary>
		/// A connection point for design variables.
		/// </summary>
		ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Design");
		/// <summary>
		/// If the UnitDesigner is active or not.
		/// </summary>
		bool unitDesignerOn = true;

        /// <summary>
        /// Calculation order, -1 until set; it is exported as "Order" and read only from archives
        /// newer than 1.0.0.2.
        /// </summary>
        private int unitDesignerOrder=-1;

		/// <summary>
		/// Holds the Description text of the measured element, not an ID; OnConnected and
		/// OnConnectedToPlugPoint overwrite it.
		/// </summary>
		private string measurementPoint="ProcessStream";
        /// <summary>
        /// Decimal text of a stream ID or unit ID, chosen by measurementPointType; an empty string
        /// means not connected, and XmlUnitDesigner stops with a warning on it.
        /// </summary>
        private string measurementPointID="";
        /// <summary>
        /// Decides whether measurementPointID is resolved through the stream lists (ProcessStream)
        /// or used directly as a unit number (ProcessUnit).
        /// </summary>
        private eUnitDesignerConnection measurementPointType= eUnitDesignerConnection.ProcessStream;
        /// <summary>
        /// Refreshed from the stream list by ProcessDesignCriteria and set from the connected
        /// element on connection.
        /// </summary>
        private string measurementPointTag="";
        /// <summary>
        /// The variable that the object measures.
        /// </summary>
        VariableValueAndUnit measurementVariable = new VariableValueAndUnit();

		/// <summary>
		/// Upper bound on solver iterations, exported as "MaximumIterations"; the default is 40.
		/// </summary>
		int maximumiterations = 40;

		/// <summary>
		/// Display text only; it is neither archived nor copied by CloneInternals.
		/// </summary>
		private string measurementValue="";

        /// <summary>
        /// Design bounds; the DesignMax and DesignMin getters force their Variable to match
        /// designVariable each time they are read.
        /// </summary>
        private ValueAndUnit dmax = new ValueAndUnit();
        private ValueAndUnit dmin = new ValueAndUnit();

		/// <summary>
		/// OnConnected and GetConnectedDesignPoints set this to "ProcessUnit"; XmlUnitDesigner
		/// compares it with "ProcessStream" to choose how designPointID is resolved.
		/// </summary>
		private string designPoint = "";
        private string designPointID = "";
        /// <summary>
        /// Holds the part of the design element's ToString() text after its first dot;
        /// ProcessDesignCriteria and ProcessStreamRemoved test it against "ProcessStream".
        /// </summary>
        private string designPointType = "";
        private string designPointTag = "";
        private DesignValueAndUnit designVariable = new DesignValueAndUnit();
        /// <summary>
        /// Display text of the design value, exported as "DesignPointVariableValue".
        /// </summary>
        private string designValue = "";
        private string designMax = "1.0";
        private string designMin = "0.001";
        /// <summary>
        /// Maximum step as a fraction of (max - min); with bounds 0.001 and 1.0 and a step of 0.5,
        /// a step of at most about 0.4995 is intended.
        /// </summary>
        private double designStep = 1.0;
        /// <summary>
        /// Kept as text and exported unchanged as "DesignPointVariableTolerance".
        /// </summary>
        private string designTolerance = "0.000000001";

        /// <summary>
        /// Only archived and copied by CloneInternals; nothing else in this class reads it.
        /// </summary>
        private string compProperty = "";
        private string unitDesignerDescription = "";
		/// <summary>
		/// Value reported for the design variable on failure, exported with its unit as
		/// "DesignPointFailValue".
		/// </summary>
		private ValueAndUnit designFailValue = new ValueAndUnit();
		/// <summary>
		/// Filled in OnAddToDiagram with one Separation entry per component, each starting at
		/// "0.0".
		/// </summary>
		private ArrayList selectedList = new ArrayList();
        /// <summary>
        /// The ComponentsList setter shares this same list instance with both the measured and
        /// design variables.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        /// <summary>
        /// Archived as its Int16 value widened to Int32 and read back through the same cast; it is
        /// read only from archives newer than 1.0.0.1.
        /// </summary>
        private eConvergenceMethodsRoots convergenceMethod = eConvergenceMethodsRoots.Brent;
        /// <summary>
        /// Default PID constants: gain 0.01 and integral time 1.0; derConstant starts at 0.
        /// </summary>
        double propConstant = 0.01;
        double intConstant = 1.0;
        /// <summary>
        /// Text shown in the grid next to the PID parameter editor; it is not archived or exported.
        /// </summary>
        string parameters = "PID parameters";
        /// <summary>
        /// The bounds and fail value start as Flow in t/hr; the design variable is named Flow and
        /// owned by this element, but its unit is not set here. The archive constructor does not
        /// run this body, so loaded objects take these values from the archive instead.
        /// </summary>
        public UnitDesigner() {
            // The outline width is given in points, as the other units give theirs.
            Measurement.MeasurementUnit t = new Measurement.MeasurementUnit(0.75, Measurement.MeasurementUnitType.Point);
            Style.OutlineProperties.Weight = new LineWeight(t);
            Style.OutlineProperties.Color = Color.BlueViolet;
            // The design variable, its bounds and the fail value share the same variable name
            // here, so the bound getters that copy designVariable.Variable leave them unchanged at
            // first.
            designVariable.Variable = "Flow";
            designVariable.Owner = this;
            dmax.Variable = "Flow";
            dmin.Variable = "Flow";
            dmax.Unit = "t/hr";
            dmin.Unit = "t/hr";
            designFailValue.Variable = "Flow";
            designFailValue.Unit = "t/hr";

        }

	
    #endregion

    #region Construction, serialization, deserialization and dispose

		#region Construction
		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
        protected UnitDesigner(StructuredDeserializationArchive archive)
            : base(archive) {
        }
		#endregion
		#region Serialization, deserialization

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive) {
            // The base part is written first, so DeserializeObjectInfo must call its base first to
            // stay aligned.
            base.SerializeObjectInfo(archive);
			// The version written here is what DeserializeObjectInfo compares against to decide
			// which trailing groups exist.
			archive.WriteVersion(2, 0, 0, 7); // Bump up version number when changes are made to DeserializeObjectInfo and SerializeObjectInfo.

			// Every field from here on must be read back in exactly this order; inserting one
			// without a matching read shifts every later read.
			archive.Write(measurementPoint);
            archive.Write(measurementPointID);
            // Written as the enum name; on read, "ProcessStream" maps back to ProcessStream and
            // any other name becomes ProcessUnit.
            archive.Write(measurementPointType.ToString());
            archive.WriteObject(measurementVariable);
            archive.Write(designPoint);
            archive.Write(designPointID);
            archive.Write(designPointType);
            archive.WriteObject(designVariable);
			archive.Write(designValue);

            // The legacy text bounds are still written although dmax and dmin are written later,
            // which keeps the reader's fixed order intact.
            archive.Write(designMax);
            archive.Write(designMin);

            archive.Write(designTolerance);
            archive.Write(compProperty);
            archive.Write(unitDesignerOn);
			archive.Write(maximumiterations);

			archive.Write(unitDesignerDescription);
			archive.Write(processUnitID);
			archive.Write(unitDesignerID);
			// Narrowed to Int16 and then widened, so the enum value survives as long as it fits in
			// 16 bits; the read side applies the same cast.
			archive.Write((Int32)(Int16)convergenceMethod);
            // Fields from here on are written in the groups that DeserializeObjectInfo reads under
            // its version checks.
            archive.Write(measurementPointTag);
            archive.Write(designPointTag);
            archive.Write(designStep);
            archive.Write(unitDesignerOrder);
            archive.WriteObject(dmax);
            archive.WriteObject(dmin);
            archive.WriteObject(designFailValue);
            archive.Write(propConstant);
            archive.Write(intConstant);
            archive.Write(derConstant);
            // The owner is written last and read only from archives newer than 2.0.0.6.
            archive.WriteObject(owner);

        }

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive) {
            // Reads the base part first to mirror SerializeObjectInfo.
            base.DeserializeObjectInfo(archive);
			DottedVersion ver = archive.ReadVersion(2, 0, 0, 7); // Bump up version number when changes are made to DeserializeObjectInfo and SerializeObjectInfo.

			measurementPoint = archive.ReadString();
            measurementPointID = archive.ReadString();
            // The connection type comes back as a name; anything other than "ProcessStream" is
            // treated as ProcessUnit.
            string n = archive.ReadString();
            if (n == "ProcessStream") measurementPointType = eUnitDesignerConnection.ProcessStream;
			else measurementPointType = eUnitDesignerConnection.ProcessUnit;
			// The 'as' casts give null if the archive holds an object of another type.
			measurementVariable = archive.ReadObject() as VariableValueAndUnit;
            designPoint = archive.ReadString();
            designPointID = archive.ReadString();
            designPointType = archive.ReadString();
            designVariable = archive.ReadObject() as DesignValueAndUnit;
			designValue = archive.ReadString();

            designMax = archive.ReadString();
            designMin = archive.ReadString();

            designTolerance = archive.ReadString();
            compProperty = archive.ReadString();
            unitDesignerOn = archive.ReadBoolean();
			maximumiterations = archive.ReadInt32();

			unitDesignerDescription = archive.ReadString();
			processUnitID = archive.ReadInt32();
			// Older archives stop before this field, so it keeps its default of 0.
			if (ver > DottedVersion.BuildVersion(1, 0, 0, 0)) {unitDesignerID = archive.ReadInt32(); }
			if (ver > DottedVersion.BuildVersion(1, 0, 0, 1)) { convergenceMethod = (eConvergenceMethodsRoots)(Int16)archive.ReadInt32(); }
			
			if(ver > DottedVersion.BuildVersion(1, 0, 0, 2)) {
				measurementPointTag = archive.ReadString();
				designPointTag = archive.ReadString();
				designStep = archive.ReadDouble();
				unitDesignerOrder = archive.ReadInt32();
			}
            // Newer archives carry the bounds as objects; older ones take their values from the
            // legacy text and their units from the design variable name.
            if (ver > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                dmax = archive.ReadObject() as ValueAndUnit;
                dmin = archive.ReadObject() as ValueAndUnit;
            }
            else {
                // For example, an old archive with designMax "1.0" and variable "VolumeGas" ends
                // with dmax = 1.0 m3, dmin = 0.001 m3, and the design variable's unit set to m3.
                dmax.Value = designMax;
                dmin.Value = designMin;
                // A variable name that matches none of these branches leaves the units of the
                // bounds and the design variable as they are.
                if (designVariable.Variable == "Reaction") {
                    dmax.Unit = "-";
                    dmin.Unit = "-";
                    designVariable.Unit = "-";
                } else if (designVariable.Variable == "Flow") {
                    dmax.Unit = "t/hr";
                    dmin.Unit = "t/hr";
                    designVariable.Unit = "t/hr";
                } else if (designVariable.Variable == "Separation") {
                    dmax.Unit = "-";
                    dmin.Unit = "-";
                    designVariable.Unit = "-";
                } else if (designVariable.Variable == "VolumeLiquid") {
                    dmax.Unit = "m3";
                    dmin.Unit = "m3";
                    designVariable.Unit = "m3";
                } else if (designVariable.Variable == "VolumeGas") {
                    dmax.Unit = "m3";
                    dmin.Unit = "m3";
                    designVariable.Unit = "m3";
                } else if (designVariable.Variable == "Evaporation Rate") {
                    dmax.Unit = "t/hr";
                    dmin.Unit = "t/hr";
                    designVariable.Unit = "t/hr";
                }

            }
            if (ver > DottedVersion.BuildVersion(2, 0, 0, 4)) {
                designFailValue = archive.ReadObject() as ValueAndUnit;
            } 

            // The three PID constants are read as one group, in the same order they are written.
            if(ver > DottedVersion.BuildVersion(2, 0, 0, 5)) {
                propConstant = archive.ReadDouble();
                intConstant = archive.ReadDouble();
                derConstant = archive.ReadDouble();
            }

            // The owner is the last field in the archive.
            if(ver > DottedVersion.BuildVersion(2, 0, 0, 6)) {
				owner = archive.ReadObject() as Element;
			}
        }
		#endregion

		#endregion

		#region CycadElement overrides

		#region Appearance

		#region Visible

		/// <summary>
		/// Visibility
		/// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement()]
		public new bool Visible {
			// Reads come straight from the base; the setter adds change events and a repaint.
			get { return base.Visible; }
			set {
				// Events fire and a repaint happens only on a real change, so setting the same
				// value does nothing.
				if(base.Visible != value) {
					RaisePropertyChangingEvent(@"Visible", false);
					base.Visible = value;
					Invalidate();
					RaisePropertyChangedEvent(@"Visible", false);
				}
			}
		}
		#endregion
		#region Style
		/// <summary>
		/// Style
		/// </summary>
		[Category("Appearance")]
		[Description("Style")]
        [CycadElement()]
        public new Style Style {
			get { return base.Style; }
			set {
				// Compares against its own getter, which returns base.Style, so this is the same
				// test the other setters do against the base.
				if(Style != value) {
					RaisePropertyChangingEvent(@"Style", true);
					base.Style = value;
					Invalidate();
					RaisePropertyChangedEvent(@"Style", true);
				}
			}
		}
		#endregion
		#region Layers
		/// <summary>
		/// Layers
		/// </summary>
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement()]
		new public ElementLayerCollection Layers {
			// Redeclared only to attach the grid attributes; it adds no setter.
			get { return base.Layers; }
		}
		#endregion
		#region Size
		/// <summary>
		/// Size
		/// </summary>
		[Category("Appearance")]
		[Description("Size")]
		[CycadElement()]
		public new Geometry2D.Size2D Size {
			get { return base.Size; }
			set {
				// Resizing raises the events around the base assignment and repaints in between.
				if(base.Size != value) {
					RaisePropertyChangingEvent(@"Size", false);
					base.Size = value;
					Invalidate();
					RaisePropertyChangedEvent(@"Size", false);
				}
			}
		}
		#endregion
		#region Opacity
		/// <summary>
		/// Opacity
		/// </summary>
		[Category("Appearance")]
		[Description("Opacity")]
		[CycadElement()]
		public new float Opacity {
			get { return base.Opacity; }
			set {
				// The same pattern as Size: the changing event, then assignment and repaint, then
				// the changed event.
				if(base.Opacity != value) {
					RaisePropertyChangingEvent(@"Opacity", false);
					base.Opacity = value;
					Invalidate();
					RaisePropertyChangedEvent(@"Opacity", false);
				}
			}
		}
		#endregion
		#region PinPoint
		/// <summary>
		/// Pinpoint
		/// </summary>
		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement()]
		public new ElementPinPoint PinPoint {
			get { return base.PinPoint; }
			set {
				// The event name is passed as written here, and listeners get that text.
				if(base.PinPoint != value) {
					RaisePropertyChangingEvent(@"Pinpoint", false);
					base.PinPoint = value;
					Invalidate();
					RaisePropertyChangedEvent(@"Pinpoint", false);
				}
			}
		}
		#endregion
		#endregion

		#endregion

		#region Public binding properties
		#region Appearance
        /// <summary>
        /// Hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public ArrayList ComponentsList {
            get { return componentsList; }
            set { 
                // No change event is raised; the same list is pushed into whichever of the two
                // variables are not null.
                componentsList = value;
                if (measurementVariable != null) {
                    measurementVariable.ComponentList = value;
                }
                if (designVariable != null) {
                    designVariable.ComponentList = value;
                }
            }
        }
        [Browsable(false)]
        public ArrayList SelectedList {
            get {
                // Returns the field itself, or null when the field is null.
                if (selectedList != null) return selectedList;
                return null;
            }
            set {
                // A reference comparison, so assigning the same list instance raises no events.
                if (selectedList != value) {
                    RaisePropertyChangingEvent(@"Selected", true);
                    selectedList = value;
                    RaisePropertyChangedEvent(@"Selected", true);
                }
            }
        }

		#endregion
		#region UnitDesigner

		/// <summary>
		/// Switch the UnitDesigner on or off
		/// </summary>
		[Description("Switch the UnitDesigner on or off")]
		[Category("UnitDesigner"),CycadElement()]
		public bool UnitDesignerActive {
			// Switching needs no repaint or event; the flag is exported as "SwitchOnOff".
			get { return unitDesignerOn; }
			set {
				if(unitDesignerOn != value) {
					unitDesignerOn = value;
				}
			}
		}

		/// <summary>
		/// Choose the solution method for the Designer
		/// </summary>
		[Description("Choose the solution method for the Designer")]
		[Category("UnitDesigner"), CycadElement()]
        public eConvergenceMethodsRoots ConvergenceMethod {
            // Chooses the root-finding method written as "Convergence Method".
            get {return convergenceMethod;}
            set {
                if (convergenceMethod != value ) {
                    convergenceMethod = value;
                }
            }
		}
        /// <summary>
        /// The editor opens from this property; the PID values themselves are in the three constant
        /// properties below, and this text is not exported.
        /// </summary>
        [Category("UnitDesigner")]
        [Description("Select parameters for the PID method")]
		[Hookable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement()]
        [Editor(typeof(UIPIDParameterEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Parameters {
            get { return parameters; }
            set { parameters = value;}
        }
        /// <summary>
        /// The ID of the UnitDesigner.
        /// </summary>
        [Description("The ID of the UnitDesigner.")]
		[Category("UnitDesigner"), CycadElement()]
		public int UnitDesignerID {
			// A plain setter with no events or repaint.
			get { return unitDesignerID; }
			set {
				if(unitDesignerID != value) {
					unitDesignerID = value;
				}
			}
		}
        /// <summary>
        /// The proportional gain, exported as "Proportional Constant".
        /// </summary>
        [Description("Gain constant for PID-mode")]
        [Category("UnitDesigner")]
        public double PIDControllerGainConstant {
            get { return propConstant; }
            set {
                if(propConstant != value) {
                    propConstant = value;
                }
            }
        }
        /// <summary>
        /// Exported as "Integral Time Constant".
        /// </summary>
        [Description("Integral time constant for PID-mode")]
        [Category("UnitDesigner")]
        public double PIDIntegralTimeConstant {
            get { return intConstant; }
            set {
                if(intConstant !=value) {
                    intConstant = value;
                }
            }
        }
        /// <summary>
        /// Exported as "Derivative Time Constant".
        /// </summary>
        [Description("Derivative time constant for PID-mode")]
        [Category("UnitDesigner")]
        public double PIDDerivativeTimeConstant {
            get { return derConstant; }
            set {
                if(derConstant != value) {
                    derConstant = value;
                }
            }
        }
        /// <summary>
        /// The calculation order of the UnitDesigner.
        /// </summary>
        [Description("The calculation order of the UnitDesigner.")]
		[Category("UnitDesigner")]
		[CycadElement()]
        public int Order {
			// The same value is exported as "Order" by XmlUnitDesigner.
			get { return unitDesignerOrder; }
			set {
				if(unitDesignerOrder != value) {
					unitDesignerOrder = value;
				}
			}
		}
        /// <summary>
        /// Description of the design action.
        /// </summary>
        [Description("Description of the design action")]
		[Category("UnitDesigner"),CycadElement()]
		[Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string UnitDesignerDescription {
			// The setter repaints even when the value is unchanged, so the tag that DrawText draws
			// under the box follows the text; empty text or a single space hides the tag.
			get { return unitDesignerDescription; }
			set { if(unitDesignerDescription != value) {unitDesignerDescription = value; }
				this.Invalidate();
			}
		}
		#endregion
		#region Measurement

        /// <summary>
        /// Stream or unit where the measurement is taken.
        /// </summary>
        [Description("Stream or unit where data is collected")]
		[Category("Measurement")]
		public string MeasurementPoint {
			// Descriptive text only; the ID below is what export and renumbering use.
			get { return measurementPoint; }
			set { if(measurementPoint != value) { measurementPoint = value; } }
		}
        /// <summary>
        /// The ID of the Stream or unit were the measurement is taken.
        /// </summary>
        [Description("Unique identifier for stream or unit where data is collected")]
		[Category("Measurement"),CycadElement()]
		public string MeasurementPointID {
			// Must be numeric text for the removal methods and XmlUnitDesigner to resolve it.
			get { return measurementPointID; }
			set { if(measurementPointID != value) { measurementPointID = value; } }
		}
        /// <summary>
        /// The type of stream of the UnitDesigner.
        /// </summary>
        [Description("Type of stream or unit where data is collected")]
        [Category("Measurement"), CycadElement()]
        public eUnitDesignerConnection MeasurementPointType {
			// Setting this by hand changes how XmlUnitDesigner reads MeasurementPointID: as a
			// stream ID to resolve, or as a unit number used directly.
			get { return measurementPointType; }
			set { if(measurementPointType != value) { measurementPointType = value; } }
		}
        [Description("Tag of stream or unit where data is collected")]
        [Category("Measurement"), CycadElement()]
        [ReadOnly(true)]
        public string MeasurementPointTag {
            // Read-only in the grid but written by the connection handlers and by
            // ProcessDesignCriteria.
            get { return measurementPointTag; }
            set {
                if (measurementPointTag != value) { measurementPointTag = value; }
            }
        }

        /// <summary>
        /// The measurement variable.
        /// </summary>
        [Description("Information on measurement that is collected")]
        [Category("Measurement"),CycadElement()]
		public VariableValueAndUnit MeasurementVariable {
			// A reference comparison; the new object is used as is, without copying.
			get { return measurementVariable; }
			set { if(measurementVariable != value) { measurementVariable = value; } }
		}

        [Description("Value of the measurement variable")]
        [Category("Measurement"), CycadElement()]
        [ReadOnly(true)]
        public string MeasurementValue {
            // Read-only in the grid; nothing in this class sets it besides this setter.
            get { return measurementValue; }
            set {
                if(measurementValue != value) {
                    measurementValue = value;
                }
            }
        }
		#endregion
        #region Design 
		/// <summary>
		/// The design variable.
		/// </summary>
		[Category("Design"), CycadElement()]
        [Description("Sets the variable for design action.")]
        public DesignValueAndUnit DesignVariable {
			// The getter reassigns Owner on every read, so a variable replaced by the setter or by
			// deserialization still points back to this element.
			get { designVariable.Owner = this; return designVariable; }
			set {
				if(designVariable != value) {
					designVariable = value;
				}
			}

		}
        /// <summary>
        /// The maximum value for the design variable.
        /// </summary>
        [Category("Design"), CycadElement()]
        [Description("Sets the maximum value of the design variable.")]
        public ValueAndUnit DesignMax {
            // Reading relabels the bound with the current design variable name, for example
            // "Separation", but leaves its unit and value as they are.
            get {
                dmax.Owner = this;
                dmax.Variable = designVariable.Variable;
                return dmax;
            }
            set {
                if(dmax != value) {
                    dmax = value;
                }
                // Owner and Variable are reapplied even when the same object is assigned.
                dmax.Owner = this;
                dmax.Variable = designVariable.Variable;
            }
        }
        /// <summary>
        ///  The minimum value of the design variable.
        /// </summary>
        [Category("Design"), CycadElement()]
        [Description("Sets the minimum value of the design variable.")]
        public ValueAndUnit DesignMin {
            // Same rules as DesignMax: the getter and setter both resync Owner and Variable.
            get {
                dmin.Owner = this;
                dmin.Variable = designVariable.Variable;
                return dmin; 
            }
            set {
                if(dmin != value) {
                    dmin = value;
                }
                dmin.Owner = this;
                dmin.Variable = designVariable.Variable;
            }
        }

        [Description("Fail value of the design variable")]
        [Category("Design"), CycadElement()]
        public ValueAndUnit DesignFail {
            // Same resync as the bounds, so the fail value always carries the design variable's
            // name when read.
            get {
                designFailValue.Owner = this;
                designFailValue.Variable = designVariable.Variable;
                return designFailValue;
            }
            set {
                if (designFailValue != value) {
                    designFailValue = value;
                }
                designFailValue.Owner = this;
                designFailValue.Variable = designVariable.Variable;
            }
        }
        [Category("Design"), CycadElement()]
        [Description("Sets the maximum number of iterations for the designer.")]
        public int MaximumIterations {
			// Exported as "MaximumIterations" in the measurement parameter list.
			get { return maximumiterations; }
			set {
				if(maximumiterations != value) {
					maximumiterations = value;
				}
			}
		}
        /// <summary>
        /// The internal number of the design poin.
        /// </summary>
        [Category("Design"), CycadElement()]
        [Description("Sets the internal point where design action is taken.")]
        public string DesignPoint {
			// XmlUnitDesigner resolves designPointID through the stream lists only when this is
			// "ProcessStream"; any other value makes the ID a plain unit number.
			get { return designPoint; }
			set {
				if(designPoint != value) {
					designPoint = value;
				}
			}
		}
        /// <summary>
        /// The internal ID of the design point.
        /// </summary> 
        [Category("Design"), CycadElement()]
        [Description("Sets the internal ID where design action is taken.")]
        public string DesignPointID {
			// Numeric text; the removal methods and XmlUnitDesigner parse it.
			get { return designPointID; }
			set {
				if(designPointID != value) {
					designPointID = value;
				}
			}
		}
        [Category("Design"), CycadElement()]
        [Description("Sets the ID for the ProcessUnit to which the design action is attached.")]
		public int ProcessUnitID {
			// Set from the design unit on connection; a value below 1 blocks export.
			get { return processUnitID; }
			set {
				if(processUnitID != value) {
					processUnitID = value;
				}
			}
		}
        /// <summary>
        /// The type of unit where the unit designer has a design point.
        /// </summary>
        [Category("Design"), CycadElement()]
        [Description("Sets the type of operation where design action is taken.")]
        public string DesignPointType {
			// Holds text such as the part of the type name after the first dot, taken from the
			// connected element.
			get { return designPointType; }
			set {
				if(designPointType != value) {
					designPointType = value;
				}
			}
		}

        [Description("Tag of stream or unit where design action is implemented.")]
        [Category("Design"), CycadElement()]
        [ReadOnly(true)]
        public string DesignPointTag {
            // Refreshed by ProcessDesignCriteria for stream design points and set on connection to
            // units.
            get { return designPointTag; }
            set {
                if (designPointTag != value) { designPointTag = value; }
            }
        }

        /// <summary>
        /// The design value.
        /// </summary>
        [Category("Design"), CycadElement()]
        [Description("Displays the value of the design variable.")]
        [ReadOnly(true)]
        public string DesignValue {
            // Exported as is as "DesignPointVariableValue".
            get { return designValue; }
            set {
                if(designValue != value) {
                    designValue = value;
                }
            }
        }
		/// <summary>
		/// The design step.
		/// </summary>
		/// 
        [Category("Design")]
        [Description("Sets the maximum value of the step that the designer can take in the design variable. Expressed as a fraction of the difference between the design maximum and minimum values.")]
		[CycadElement()]
		public double DesignStep
        {
			// Exported as "DesignPointVariableStep".
			get { return designStep; }
			set {
				if(designStep != value) {
					designStep = value;
				}
			}
		}
        [Category("Design"), CycadElement()]
        [Description("The tolerance sets the minimum difference between the desired value and the calculated value.")]
        public string DesignTolerance {
			// Text, exported without parsing.
			get {return designTolerance;}
			set {
				if(designTolerance != value) {
					designTolerance = value;
				}
			}
		}
		#endregion
		#region Other
        [System.ComponentModel.Browsable(false)]
        public override string FriendlyTypeName {
            // A constant name shown for the element type.
            get { return @"UnitDesigner"; }
        }
        [System.ComponentModel.Browsable(false)]
        public override string Description {
            // Always "UnitDesigner"; CanGlue and OnConnectedToPlugPoint compare other elements'
            // Description with "ProcessStream" the same way.
            get { return "UnitDesigner";}
        }
        public Element Owner {
            // The setter goes through SetOwner so the change events fire.
            get { return owner; }
            set { SetOwner(value); }
        }

		#endregion
		#endregion

		#region Public methods. 
		/// <summary>
		/// Sets the owner element of this unit designer.
		/// </summary>
		public void SetOwner(Element owner) {
			// A reference comparison; the events fire only when the owner actually changes.
			if(this.owner != owner) {
				RaisePropertyChangingEvent(@"Owner");
				this.owner = owner;
				RaisePropertyChangedEvent(@"Owner");
			}
		}
        public void ProcessStreamRemoved(int removed) {
            // Stream IDs above a removed stream move down by one, so a stored ID equal to or above
            // the removed one is decremented; for an ID of 7 and a removed 5 the result is 6.
            // A designer not joined yet (stream type by default, empty ID) is left as it is.
            if(measurementPointType == eUnitDesignerConnection.ProcessStream && measurementPointID != "" && int.Parse(measurementPointID) >= removed) {
                int newmeasurementID = int.Parse(measurementPointID);
                newmeasurementID--;
                measurementPointID = newmeasurementID.ToString();
            }

            // The design side is keyed on designPointType, and the same arithmetic applies: an ID
            // of 4 with stream 3 removed becomes 3.
            if(designPointType == "ProcessStream" && int.Parse(designPointID) >= removed) {
                int newdesignID = int.Parse(designPointID);
                newdesignID--;
                designPointID = newdesignID.ToString();
            }
        }
        public void ProcessUnitRemoved(int removed) {
            // Same arithmetic as ProcessStreamRemoved, for unit-type points.
            if(measurementPointType == eUnitDesignerConnection.ProcessUnit && int.Parse(measurementPointID) >= removed) {
                int newmeasurementID = int.Parse(measurementPointID);
                newmeasurementID--;
                measurementPointID = newmeasurementID.ToString();
            }

            // The design side here checks designPoint, which the connection handlers set to
            // "ProcessUnit".
            if(designPoint == "ProcessUnit" && int.Parse(designPointID) >= removed) {
                int newdesignID = int.Parse(designPointID);
                newdesignID--;
                designPointID = newdesignID.ToString();
            }
        }

        public void UpdateUnitDesigner() {
            
            SimpleElementCollection measurement = new SimpleElementCollection();
            SimpleElementCollection design = new SimpleElementCollection();

            measurement = GetConnectedElements(ConnectionFlow.Input, true);
            design = GetConnectedElements(ConnectionFlow.Output, true);
            
        }
		
        /// <summary>
        /// Lists the design criteria for this element.to be used in the summary table.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc, ArrayList psList, ArrayList psListLinked, string unit) {
            // Writes on the row after the given one and returns that row, so the caller can pass
            // it back in for the next entry.
            int r = 0;//row
            r = row;
            r++;
            pdc.Cells[r, 1].Font = new System.Drawing.Font(@"Segoe UI", 6f, FontStyle.Regular);
            string dString = "";
            string mString = "";
            string desStream = "";
            string mStream = "";
            // Merges column 1 across ColumnCount - 2 columns; with 10 columns that spans columns 1
            // to 8.
            pdc.Models.Span.Add(r, 1, 1, pdc.ColumnCount - 2);

            // Only stream measurements build the condition text; a unit measurement leaves it
            // empty, so the row ends with "is adjusted so that ".
            if (measurementPointType == eUnitDesignerConnection.ProcessStream) {
                // The stream tag is looked up only in psList, and the stored tag is refreshed as a
                // side effect; a missing stream gives an empty tag.
                mStream = matchIDwithTag(int.Parse(measurementPointID), psList, psListLinked);
                measurementPointTag = mStream;
                // Composition and Element Composition share one wording with the component name;
                // Utilization drops the stream, and any other variable prints its own name.
                if (measurementVariable.Variable == "Composition") {
                    dString = "Concentration of " + measurementVariable.Component +" in Stream " + mStream + " has a value of " + measurementVariable.Value + " " + measurementVariable.Unit;
                } else if(measurementVariable.Variable == "Element Composition") {
                    dString = "Concentration of " + measurementVariable.Component +" in Stream " + mStream + " has a value of " + measurementVariable.Value + " " + measurementVariable.Unit;
                } else if (measurementVariable.Variable == "Utilization" ) {
                    dString = "Utilization of " + measurementVariable.Component + " has a value of "+ measurementVariable.Value + " " + measurementVariable.Unit;
                } else {
                    dString = measurementVariable.Variable + " in Stream " + mStream + " has a value of " + measurementVariable.Value + " " + measurementVariable.Unit;
                }
            }
            // For stream design points the tag comes from the same lookup; otherwise the unit text
            // passed in by the caller is used.
            if (designPointType == "ProcessStream") {
                desStream = matchIDwithTag(int.Parse(designPointID), psList, psListLinked);
                mString = designVariable.Variable + " in Stream " + desStream;
                designPointTag = desStream;
            } else {
                // A Reaction design variable is phrased as the conversion of the chosen reaction
                // component.
                if (designVariable.Variable == "Reaction") {
                    mString = "The conversion of reaction " + designVariable.Component + " at Unit " + unit;
                } else {
                    mString = designVariable.Variable + " at Unit " + unit;
                }
            }

            // For example: "Flow in Stream S1 is adjusted so that Temperature in Stream S2 has a
            // value of 80 C".
            pdc.Cells[r, 1].Text = mString + " is adjusted so that " + dString;
            TextCellType tct = new TextCellType();
            tct.WordWrap = true;
            tct.Multiline = true;
            pdc.Cells[r, 1].CellType = tct;
            // Rows start 20 high and double to 40 when the sentence is over 150 characters, since
            // the wrapped text then needs a second line.
            float b = 20f; //UNITDESIGNER special specify start height size
            pdc.GetPreferredRowHeight(r);
            if (pdc.Cells[r, 1].Text.Length > 150) b *= 2f;
            pdc.Rows[r].Height = b;
            pdc.Cells[r, 1].HorizontalAlignment = CellHorizontalAlignment.Left;
            return r;
        }
        /// <summary>
        /// Builds both parameter lists first and appends them to the node only at the end, so any
        /// early return of false leaves the node unchanged.
        /// </summary>
        public bool XmlUnitDesigner(XmlNode node, XmlDocument doc, ArrayList psList, ArrayList psListLinked) {
            bool isValid = true;
            int mPoint = -1;
            int dPoint = -1;
            int mPointID = -1;
            int dPointID = -1;
            string mPointTag = "";
            // Both lists are created from the node's owner document so they can be appended to the
            // node.
            XmlElement mElement = node.OwnerDocument.CreateElement("MeasurementParameterList");
            XmlElement dElement = node.OwnerDocument.CreateElement("DesignParameterList");
            CycadXml c = new CycadXml();//holds functions 

            //create Xml parameters for design instrumentation
            c.AppendXmlParameterNode(mElement, "SwitchOnOff", unitDesignerOn.ToString(), "");
            // Settings shared by the whole designer are written into the measurement list.
            c.AppendXmlParameterNode(mElement, "Convergence Method", convergenceMethod.ToString(), "");
            c.AppendXmlParameterNode(mElement, "Order", unitDesignerOrder.ToString(), "");
            c.AppendXmlParameterNode(mElement, "Description", unitDesignerDescription.ToString(), "");
            c.AppendXmlParameterNode(mElement, "Proportional Constant", propConstant.ToString(), "");
            c.AppendXmlParameterNode(mElement, "Integral Time Constant", intConstant.ToString(), "");
            c.AppendXmlParameterNode(mElement, "Derivative Time Constant", derConstant.ToString(), "");

            //if point of measurement is a stream add number to it.
            c.AppendXmlParameterNode(mElement, "MeasurementPoint", measurementPointType.ToString(), "");
            // For a stream, the ID is mapped to the stream's number, to its effective ID
            // (following links across pages), and to its tag; each is -1 or empty when no stream
            // matches.
            if (measurementPointType == eUnitDesignerConnection.ProcessStream) {
                if (measurementPointID == "") {
                    isValid = false;
                    // An empty stream ID stops export with a warning that names this designer's
                    // ID.
                    System.Windows.Forms.MessageBox.Show("MeasurementPointID in UnitDesigner is empty.\nUnitDesignerID: \t" + unitDesignerID.ToString(), "Invalid Entry", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return isValid;
                }
                mPoint = matchIDwithNumber(int.Parse(measurementPointID), psList, psListLinked); 
                mPointID = matchIDwithID(int.Parse(measurementPointID), psList, psListLinked);
                mPointTag = matchIDwithTag(int.Parse(measurementPointID), psList, psListLinked);
            }
            else { //if the measurement is not on a stream it is other element
                // An empty unit ID gets a warning; the page is activated and this element selected
                // so the user can find it.
                if (measurementPointID == "") {
                    isValid = false;
                   System.Windows.Forms.MessageBox.Show("The UnitDesigner is not properly connected\nMeasurement Point ID is empty\nUnitDesignerID: \t" + unitDesignerID.ToString(), "Invalid Entry", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    Page.Document.ActivePage = Page;
                    Page.SelectedElements.Clear();
                    Selected = true;
                    return isValid;
                }
               // A unit ID serves as both number and ID, and the tag is its text; for "12", the
               // number and ID are 12 and the tag is "12".
               int pointValue = 0;
                if(int.TryParse(measurementPointID, out pointValue)) {
                    mPoint = pointValue;
                    mPointID = pointValue;
                } else {
                    // Non-numeric text fails without a message.
                    isValid = false;
                    return isValid;
                }
                mPointTag = measurementPointID;

            }
            // Values are written in this fixed order after the type is resolved.
            c.AppendXmlParameterNode(mElement, "MeasurementPointNum", mPoint.ToString(), "");
            c.AppendXmlParameterNode(mElement, "MeasurementPointID", mPointID.ToString(), "");
            c.AppendXmlParameterNode(mElement, "MeasurementPointTag", mPointTag);
            c.AppendXmlParameterNode(mElement, "MeasurementPointType", measurementPointType.ToString());


            c.AppendXmlParameterNode(mElement, "MeasurementVariable", measurementVariable.Variable);
            c.AppendXmlParameterNode(mElement, "MeasurementVariableUnit", measurementVariable.Unit);
            c.AppendXmlParameterNode(mElement, "MeasurementVariableValue", measurementVariable.Value);
            c.AppendXmlParameterNode(mElement, "MaximumIterations", maximumiterations.ToString());
            
            // A component node is added only for variables that depend on a component or an
            // expression.
            if(measurementVariable.Variable == "Composition" || 
                measurementVariable.Variable == "Utilization" || 
                measurementVariable.Variable == "Expression"|| 
                measurementVariable.Variable == "Element Composition" || 
                measurementVariable.Variable == "Molar Flow Component" || 
                measurementVariable.Variable == "Molar Flow Element" || 
                measurementVariable.Variable == "Flow Component" || 
                measurementVariable.Variable == "Flow Element") {
                // Stream IDs inside an expression are remapped to their linked IDs before being
                // written.
                if (measurementVariable.Variable == "Expression") {
                    string measurementComponent = CheckForLinkedStreamsInExpression(measurementVariable.Component, psList, psListLinked);
                    c.AppendXmlParameterNode(mElement, "MeasurementComponent", measurementComponent);
                } else {
                    c.AppendXmlParameterNode(mElement, "MeasurementComponent", measurementVariable.Component);
                }
            }

            // The design side starts with the raw designPoint text.
            c.AppendXmlParameterNode(dElement, "DesignPoint", designPoint);

            // Only "ProcessStream" needs a lookup of the design ID; any other point uses the
            // number directly.
            if (designPoint == "ProcessStream") {
                if(designPointID == "") {
                    // An empty design ID stops export, with the same page activation and selection
                    // as the measured side.
                    isValid = false;
                    System.Windows.Forms.MessageBox.Show("MeasurementPointID in Unit Designer not a valid number.");
                    Page.Document.ActivePage = Page;
                    Page.SelectedElements.Clear();
                    Selected = true;
                    return isValid;
                }
                // The same number and ID mapping as on the measured side, using both stream lists.
                dPoint = matchIDwithNumber(int.Parse(designPointID), psList, psListLinked);
                dPointID = matchIDwithID(int.Parse(designPointID), psList, psListLinked);
            } else {
                // Non-numeric text fails without a message, as on the measured side.
                int dValue = 0;
                if(int.TryParse(designPointID, out dValue)) {
                    dPoint = dValue;
                    dPointID = dValue;
                } else {
                    isValid = false;
                    return isValid;
                }
            }
            c.AppendXmlParameterNode(dElement, "DesignPointNum", dPoint.ToString());
            c.AppendXmlParameterNode(dElement, "DesignPointID", dPointID.ToString());
            c.AppendXmlParameterNode(dElement, "DesignPointType", designPointType);
            c.AppendXmlParameterNode(dElement, "DesignPointVariable", designVariable.Variable);
            c.AppendXmlParameterNode(dElement, "DesignPointVariableUnit", designVariable.Unit);
            c.AppendXmlParameterNode(dElement, "DesignPointVariableValue", DesignValue);

            // The bounds and fail value carry their units as an extra argument, unlike the plain
            // entries.
            c.AppendXmlParameterNode(dElement, "DesignPointVariableMax", dmax.Value, dmax.Unit);
            c.AppendXmlParameterNode(dElement, "DesignPointVariableMin", dmin.Value, dmin.Unit);

            c.AppendXmlParameterNode(dElement, "DesignPointVariableTolerance", designTolerance);
            c.AppendXmlParameterNode(dElement, "DesignPointVariableStep", designStep.ToString(), "");
            c.AppendXmlParameterNode(dElement, "DesignPointFailValue", designFailValue.Value, designFailValue.Unit);

            // This check comes after both lists are built, so a missing unit link still returns
            // false with nothing appended.
            if(processUnitID < 1) {
                System.Windows.Forms.MessageBox.Show("Unit Designer " + mPointTag + " is not linked to a Process Unit!");
                Page.Document.ActivePage = Page;
                Page.SelectedElements.Clear();
                Selected = true;
                return false;
            }
            
            c.AppendXmlParameterNode(dElement, "DesignPointProcessUnitID", processUnitID.ToString());


            //Reaction/conversion for design variable conversion
            if(designVariable.Variable == "Reaction"  || measurementVariable.Variable == "Extent" || measurementVariable.Variable == "Extent") {
                // The reaction is written when the design variable is Reaction or the measured
                // variable is Extent.
                c.AppendXmlParameterNode(dElement, "Reaction", designVariable.Component, "");
            }
            //Component for a filter
            if (designVariable.Variable == "Separation") {
                // Separation and Phase Separation both write the chosen component under the same
                // name.
                c.AppendXmlParameterNode(dElement, "Component", designVariable.Component, "");
            }
            if(designVariable.Variable == "Phase Separation") {
                c.AppendXmlParameterNode(dElement, "Component", designVariable.Component, "");
            }
            //Now append parameters to the Xml
            node.AppendChild(mElement);
            // Appended only after every check has passed.
            node.AppendChild(dElement);
            return isValid;
        }
        /// <summary>
        /// Searches psList first and then psLinked, and returns the ProcessStreamNumber of the
        /// first stream whose ID matches, or -1 if none do.
        /// </summary>
        private int matchIDwithNumber(int id, ArrayList psList, ArrayList psLinked) {
            bool isFound = false;
            foreach(ProcessStream ps in psList) {
                if(id == ps.ProcessStreamID) {
                    isFound = true;
                    return ps.ProcessStreamNumber;
                }
            }
            if(!isFound) {
                foreach(ProcessStream ps in psLinked) {
                    if(id == ps.ProcessStreamID) {
                        isFound = true;
                        return ps.ProcessStreamNumber;
                    }
                }
            }
            return -1;


        }
        /// <summary>
        /// An ID found in psList comes back unchanged. An ID found only in psLinked is replaced by
        /// the ID of the stream that a page's IStreamFlagPrevPage element links to it; for example,
        /// a flag connected to 12 and linked to 4 turns 12 into 4. An ID found in neither list
        /// gives -1.
        /// </summary>
        private int matchIDwithID(int id, ArrayList psList, ArrayList psLinked) {
            bool isSerialized = false;

            foreach(ProcessStream ps in psList) {
                if(id == ps.ProcessStreamID) {
                    isSerialized = true;
                    return ps.ProcessStreamID;
                }
            }
            //see if the id matches in psLinked
            if(!isSerialized) {
                foreach(ProcessStream ps in psLinked) {
                    if(id == ps.ProcessStreamID) {
                        isSerialized = true;

                        break;
                    }
                }

            }
            //convert the ID of the ProcessStream if the PS is linked
            if(isSerialized) {
                // Only elements on this designer's page are scanned, and the first flag whose
                // connected stream has the ID decides.
                foreach(Element e in Page.Elements) {
                    if(e is IStreamFlagPrevPage) {
                        if(((IStreamFlagPrevPage)e).ConnectedProcessStream != null) {
                            if(((IStreamFlagPrevPage)e).ConnectedProcessStream.ProcessStreamID == id) {
                                return ((IStreamFlagPrevPage)e).LinkedProcessStream.ProcessStreamID;
                            }
                        }
                    }
                }
            }

            //if the PS is not linked and not serialized (which in this case should never happen).
            //A linked processstream with no value in its linkedprocessstream property will have ToManyLinksError status (within resourcegroup, docpage, element. (linked PS s always had their status checked within resourcegroup).
            return -1;


        }
        /// <summary>
        /// Expression references have the form "{id,…". Each segment after a '{' is parsed up to
        /// its first comma, and that ID is rewritten to the mapped ID when the mapping succeeds.
        /// </summary>
        private string CheckForLinkedStreamsInExpression(string expression, ArrayList psList, ArrayList psListLinked) {
            //if there are brackets in the expression check if the numbers in it have streams that are linked.
            int i = 0;
            // For example, "{3,x}+{5,y}" splits into "", "3,x}+" and "5,y}"; the loop starts at 1
            // to skip the text before the first brace.
            string[] bIn = expression.Split('{');
            i = 1;
            while(i < bIn.Length) {
                string[] numIn = bIn[i].Split(',');
                int num = -1;
                // A segment whose text before the comma is not a number, or is negative, is left
                // as it is.
                if(int.TryParse(numIn[0], out num)) {
                    if(num > -1) {
                        int newNum = matchIDwithID(num, psList, psListLinked);
                        // If 5 maps to 9, the segment "5,y}" becomes "9,y}", and the result is
                        // "{3,x}+{9,y}".
                        if(newNum > -1) {
                            // Only the ID is replaced; the rest of the segment is kept.
                            bIn[i] = newNum.ToString() + bIn[i].Substring(numIn[0].Length);
                        }
                    }
                }
                i++;
            }
            string fin = "";
            // With no brace, the expression is returned unchanged.
            if(bIn.Length == 1) {
                fin = bIn[0];
            } else {
                i = 0;
                while(i < bIn.Length) {
                    // Every segment after the first gets back the '{' that Split removed.
                    fin += (i > 0 ? "{" : "") + bIn[i];
                    i++;
                }
            }
            return fin;

        }
        /// <summary>
        /// Searches only psList; a stream found only among linked streams gives an empty tag.
        /// </summary>
        private string matchIDwithTag(int id, ArrayList psList, ArrayList psLinked) {
            foreach(ProcessStream ps in psList) {
                if(id == ps.ProcessStreamID) {
                    return ps.ProcessStreamTagAndPosition.ProcessStreamTag;
                }
            }          
            return "";        
        }
        private string matchIDwithUnitTag(int id, SimpleElementCollection elements) {
            foreach (Element e in elements) {
                if(id == ((IProcessUnit)e).ProcessUnitID) {
                    return ((IProcessUnit)e).EquipmentTag;
                }
            }
            return "";
        }
        
		/// <summary>
		/// Draws the box, adds an X while either side is unconnected, and prints "U", in green once
		/// both sides are connected.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine) 
		{
            PlugPoint plugPointInput = null;
            PlugPoint plugPointOutput = null;

            // Needs both connection points, which OnAddToDiagram adds; before that the element
            // counts as unconnected and draws the X.
            if(ConnectionPoints.Count > 1) {
                if(ConnectionPoints[0].Connections != null) {
                    if(ConnectionPoints[0].Connections.Count > 0) {
                        plugPointInput = ConnectionPoints[0].Connections[0];
                    }
                }

                if(ConnectionPoints[1].Connections != null) {
                    if(ConnectionPoints[1].Connections.Count > 0) {
                        plugPointOutput = ConnectionPoints[1].Connections[0];
                    }
                }
            }

            Point2D p1 = new Point2D();
            p1.Y = BoundingRectangle.Top;
            p1.X = BoundingRectangle.Left;
            Point2D p2 = new Point2D();
            p2.Y = BoundingRectangle.Top;
            p2.X = BoundingRectangle.Right;
            Point2D p3 = new Point2D();
            p3.Y = BoundingRectangle.Bottom;
            p3.X = BoundingRectangle.Left;
            Point2D p4 = new Point2D();
            p4.Y = BoundingRectangle.Bottom;
            p4.X = BoundingRectangle.Right;

            // The box spans the bounding rectangle from its top-left corner to its right and
            // bottom edges.
            Rectangle2D box = new Rectangle2D(p1.X, p1.Y, p2.X - p1.X, p3.Y - p1.Y);
            Rendering.DrawRectangle(engine, box);

            //1. If the UnitDesigner has no linkage with processstreams the x is enabled
            if (plugPointInput == null || plugPointOutput == null) {
                Rendering.DrawLine(engine, p1, p4);
                Rendering.DrawLine(engine, p2, p3);

            }
            // The copied style is disposed at the end of the block; the green colour is applied
            // only when both sides are connected.
            using(Style sty = new Style()) {
                Style.CopyValue(sty);
                if(plugPointInput != null && plugPointOutput != null) {
                    sty.TextProperties.Color = System.Drawing.Color.Green;
                    engine.Graphics.SetStyle(sty);
                } 

                // The "U" is laid out in the full bounding rectangle.
                IxdaLio.CycadDOM.Geometry2D.ParagraphText text2 = new IxdaLio.CycadDOM.Geometry2D.ParagraphText("U", BoundingRectangle);
                text2.RenderFill(engine.Graphics);

            }
        }

		protected override void DrawText(IRenderEngine engine) 
		{
			// The base text is drawn first, and the description tag after it.
			base.DrawText(engine);
            // Empty text or a single space counts as no description.
            if(unitDesignerDescription != "" && unitDesignerDescription != " ") { 
			    DrawTag(engine);
            }

		}

        
        /// <summary>
        /// Draws the description in a size-6 copy of the element's font inside a thin outlined box
        /// centred under the element. For example, with text 2 wide and 1 high and a centre at X 5,
        /// the box spans X 4 to 6 and starts half a line below the bottom edge.
        /// </summary>
        private void DrawTag(IRenderEngine engine) {
            using(Style style3 = new Style()) {
                using(System.Drawing.Font font = new Font(Style.TextProperties.Font.Name, 6, Style.TextProperties.Font.Style)) {
                    style3.TextProperties.Font = font;
                    // The tag outline is 0.4 points, thinner than the 0.75-point box.
                    Measurement.MeasurementUnit u = new Measurement.MeasurementUnit(0.4, Measurement.MeasurementUnitType.Point);
                    style3.OutlineProperties.Color = Style.OutlineProperties.Color;
                    style3.OutlineProperties.Weight=new LineWeight(u);                    
                    engine.Graphics.SetStyle(style3);
                    ParagraphText text3 = new ParagraphText("", Geometry2D.Rectangle2D.Empty);
                    text3.Text = unitDesignerDescription;
                    Size2D size = Rendering.MeasureString(engine, unitDesignerDescription);
                    text3.BoundingRectangle = new Rectangle2D((this.BoundingRectangle.Center.X) - (size.Width / 2), this.BoundingRectangle.Bottom + (size.Height / 2), size.Width, size.Height);
                    Rendering.DrawRectangle(engine, text3.BoundingRectangle);  //draw white-filled rectangle with outline, only if needed.                
                    Rendering.DrawString(engine, text3.Text, text3.BoundingRectangle);//Draw text, width or height of boundingrectangle is not relevant.
                }
            }
        }

		/// <summary>
		/// After the base runs, scans the input-side elements for a data point and the output-side
		/// elements for a design point, matching each by name against what the affected plug
		/// point's owner is connected to, and copies their settings into this designer. If neither
		/// side has anything, it falls back to a stream directly on the changed connection point.
		/// </summary>
		protected override void OnConnected(ConnectivityEventArgs e) {
			base.OnConnected(e);

            ConnectionPointCollection points;
            DataPoint dpPoint = null;
            DesignPoint designPo = null;

            SimpleElementCollection measurement = new SimpleElementCollection();
            SimpleElementCollection design = new SimpleElementCollection();

            measurement = GetConnectedElements(ConnectionFlow.Input, true);
            design = GetConnectedElements(ConnectionFlow.Output, true);
            bool dFound = false;
            int i = 0;
            int dpLocation = 0;  

            //****Check the measurement side of the unit designer****

            for(i = 0; i < measurement.Count; i++) {
                if(measurement[i] != null) {

                    if(measurement[i] is IDataPointContainer) {
                        points = ((IDataPointContainer)measurement[i]).Datapoints;
                        if(points != null) {

                            dpLocation = 0;
                            dFound = false;

                            foreach(DataPoint dp in points) {
                                foreach(PlugPoint p in e.AffectedPlugPoint.Owner.PlugPoints) {

                                    ConnectionPoint connectpoint = p.ConnectedTo;
                                    if(dp.Name == connectpoint.Name) {
                                        dFound = true;
                                        dpPoint = dp;
                                        break;
                                    }

                                }
                                if(dFound) {
                                    break;
                                }
                                dpLocation++;
                            }

                            if(dFound && dpPoint != null) {
                                // Only a point named "Data Point" copies its settings; the
                                // component is kept from the data point only when one was really
                                // chosen there, not empty or the "Enter component" prompt.
                                if(dpPoint.Name == "Data Point") {

                                    VariableValueAndUnit dataMeasurement = dpPoint.Measurement;

                                    if(dataMeasurement.Component != "" && dataMeasurement.Component != "Enter component") {
                                       
                                            measurementVariable.Component = dataMeasurement.Component;
                                            
                                    }
                                    measurementVariable.Variable = dataMeasurement.Variable;
                                    measurementVariable.Unit = dataMeasurement.Unit;
                                    // A data point on an element always makes the measured side a
                                    // unit, and the element's process unit ID becomes the
                                    // measurement ID.
                                    measurementPointType = eUnitDesignerConnection.ProcessUnit;
                                    measurementPoint = measurement[i].Description;
                                    measurementPointID = ((IProcessUnit)measurement[i]).ProcessUnitID.ToString();
                                    measurementPointTag = ((IProcessUnit)measurement[i]).EquipmentTag;
                                }
                            }
                        }
                    }
                    
                }
            }

            //***Check unit designer output side ***

            for(i = 0; i < design.Count; i++) {
                
                if(design[i] != null) {
                    if(design[i] is IDesignPointContainer) {

                        points = ((IDesignPointContainer)design[i]).DesignPoints; 

                        dpLocation = 0;
                        dFound = false;

                        // A container with neither a list nor a single design point stops the
                        // whole handler with a message, skipping any later elements and the stream
                        // fallback.
                        if(points == null && ((IDesignPointContainer)design[i]).DesignPoint == null) {
                            System.Windows.Forms.MessageBox.Show("No Design Points found in " + design[i].Text + ((BaseObject)design[i]).Name);
                            return;
                        }

                        if(points != null) {

                            foreach(DesignPoint dp in points) {
                                foreach(PlugPoint p in e.AffectedPlugPoint.Owner.PlugPoints) {

                                    ConnectionPoint connectpoint = p.ConnectedTo;
                                    if(dp.Name == connectpoint.Name) {
                                        dFound = true;
                                        designPo = dp;
                                        break;
                                    }

                                }
                                if(dFound) {
                                    break;
                                }
                                dpLocation++;
                            }
                        } else if(((IDesignPointContainer)design[i]).DesignPoint != null) {
                            dFound = true;
                            designPo = ((IDesignPointContainer)design[i]).DesignPoint;
                        }

                        if(dFound && designPo != null) {
                            // Only a point named "Design Point" updates the design side.
                            if(designPo.Name == "Design Point") {

                                DesignValueAndUnit newDesignVariable = new DesignValueAndUnit();
                                // The design variable is replaced with a new one only when no
                                // component or reaction was chosen; otherwise the user's choice
                                // survives reconnecting.
                                if(designVariable.Component == "" || designVariable.Component == "Enter component" || designVariable.Component == "Enter reaction") {
                                    designVariable = newDesignVariable;
                                }
                                designPoint = "ProcessUnit";
                                designPointID = ((IProcessUnit)design[i]).ProcessUnitID.ToString();
                                processUnitID = ((IProcessUnit)design[i]).ProcessUnitID;

                                // A reactor supplies its reactions and a separator its components,
                                // for picking the design component.
                                if(design[i] is IReactor) {
                                    designVariable.ReactionList = ((IReactor)design[i]).ReactionList;
                                }
                                if(design[i] is ISeparator) {
                                    designVariable.ComponentList = ((ISeparator)design[i]).ComponentsList;
                                }
                                if(design[i] is IProcessUnit) {
                                    designPointTag = ((IProcessUnit)design[i]).EquipmentTag;
                                }
                                // Takes the text after the first dot of the element's ToString();
                                // for "Plant.Mixer" that is "Mixer".
                                string[] tempS = new string[] { "", "" };
                                tempS = design[i].ToString().Split('.');
                                designPointType = tempS[1];
                                // Checked in this order, first match wins: a split gives Split
                                // Fraction, a separator gives Separation, and any other process
                                // unit gives Reaction.
                                if(design[i] is IStreamSplit) {
                                    designVariable.Variable = "Split Fraction";
                                } else if(design[i] is ISeparator) {
                                    designVariable.Variable = "Separation";
                                } else if(design[i] is IProcessUnit) {
                                    designVariable.Variable = "Reaction";
                                } else if(design[i] is ProcessStream) {
                                    designVariable.Variable = "Flow";
                                }
                            }
                        }
                    }
                }               
            }

            //if there are no unit designer designpoint objects connected to this unit designer then just connect the measurementpoint to the processstream
            if(design.Count == 0 && measurement.Count == 0 && e.ChangedConnectionPoint.Owner is ProcessStream) {
                 if(e.ChangedPlugPoint.Type == PlugPointType.Input) {
                    return;
                }
                DataPoint ddPoint = ((ProcessStream)e.ChangedConnectionPoint.Owner).Datapoint;
                if(ddPoint != null) {
                    VariableValueAndUnit ddataMeasurement = ddPoint.Measurement;

                    // Here the designer's own measurement is copied into the stream's data point,
                    // the reverse of the unit case, and only when the designer has a real
                    // component.
                    if(measurementVariable.Component != "" && measurementVariable.Component != "Enter component") {
                        
                        ddataMeasurement.Component = measurementVariable.Component;
                        ddataMeasurement.Variable = measurementVariable.Variable;
                        ddataMeasurement.Unit = measurementVariable.Unit;
                        
                    }

                }
                    // The stream becomes the measured point: its ID as text and its tag are
                    // stored.
                    measurementPointType = eUnitDesignerConnection.ProcessStream;
                    measurementPoint = ((Element)e.ChangedConnectionPoint.Owner).Description;
                    measurementPointID = ((ProcessStream)e.ChangedConnectionPoint.Owner).ProcessStreamID.ToString();
                    measurementPointTag = ((ProcessStream)e.ChangedConnectionPoint.Owner).ProcessStreamTag;
            }
        }
        /// <summary>
        /// Re-reads the design side from the current output connections and checks only the first
        /// design point of each container; when several qualify, the last one sets the fields.
        /// Unlike OnConnected, it does not change processUnitID, the tag or the variable name.
        /// </summary>
        public void GetConnectedDesignPoints() {
            ConnectionPointCollection points;
            DesignPoint designPo = null;

            SimpleElementCollection design = new SimpleElementCollection();

            design = GetConnectedElements(ConnectionFlow.Output, true);

            int dpLocation = 0;
            int j = 0;


            for(j = 0; j < design.Count; j++) {


                // Only an element holding design points is read, and only its first design point
                // is checked.
                points = design[j] is IDesignPointContainer ? ((IDesignPointContainer)design[j]).DesignPoints : null;
                // design[j] connected to this unit

                dpLocation = j;
                if(points != null) {
                    // Only the first entry of the list is examined.
                    designPo = (DesignPoint)points[0];
                    if(designPo != null) {
                        if(designPo.Name == "Design Point") {
                            designPoint = "ProcessUnit";
                            designPointID = ((IProcessUnit)design[dpLocation]).ProcessUnitID.ToString();

                            if(design[dpLocation] is IReactor) {
                                designVariable.ReactionList = ((IReactor)design[dpLocation]).ReactionList;
                            } else if(design[dpLocation] is ISeparator) {
                                designVariable.ComponentList = ((ISeparator)design[dpLocation]).ComponentsList;
                            }
                            string[] sPart = new string[] { "", "" };
                            sPart = design[dpLocation].ToString().Split('.');
                            // The same type-name split as in OnConnected.
                            designPointType = sPart[1];
                        }
                    }

                }
            }
        }
		/// <summary>
		/// Refuses plug points owned by a stream, tested both by its Description text and by its
		/// type, so streams cannot be glued straight onto the designer.
		/// </summary>
		public override bool CanGlue (ElementPoint plugPoint, ElementPoint connectionPoint) 
		{
            if(plugPoint.Owner.Description == "ProcessStream") {
                return false;
            }
            if (plugPoint.Owner is ProcessStream) {
                return false;

            }
			// Every other pairing follows the base rules.
			return base.CanGlue (plugPoint, connectionPoint);
		}

		public override bool CanEditText () 
		{
			// The label text cannot be edited in place; the tag under the box comes from
			// UnitDesignerDescription instead.
			return false;
		}

		protected override void OnAddToDiagram (Document document) 
		{
			// The base runs first; the design variable's owner is then set again, since a
			// deserialized variable starts without it.
			base.OnAddToDiagram (document);
            designVariable.Owner= this;

            //initialize default values etc
            if (ConnectionPoints.Count == 0) {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(output1);
			}
                        
            // Adds one Separation per component, using its formula name, state and component, with
            // a value of "0.0".
            for(int i = 0; i < componentsList.Count; i++) {
                selectedList.Add(new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName, ((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component, "0.0", ""));
            }

		}

        protected override void OnSizePositionChanged(EventArgs e) {
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced with 0.5 by 0.5 world units, so the shape scales
            // with the drawing.
            if(Size.GetUnitType() == Measurement.MeasurementUnitType.Pixel) {
                Size = new Size2D(new Measurement.MeasurementUnit(0.5, Measurement.MeasurementUnitType.WorldLength), new Measurement.MeasurementUnit(0.5, Measurement.MeasurementUnitType.WorldLength));
            }
        }

        public ArrayList UpdateComponentsList() {
            // Returns the same list instance, not a copy.
            return componentsList;
        }
        protected override void HookConnectionPointsEvents() {
            // Adds nothing to the base behaviour.
            base.HookConnectionPointsEvents();

        }
        private void ConnectDataPointToUnitDesigner(ConnectionPoint connectionPoint, PlugPoint plugPoint) {
            if(connectionPoint != null && plugPoint != null) {
                if(connectionPoint.Owner == this) {
                    if(plugPoint.Type == PlugPointType.Input) {
                        Element designConnect = (DesignConnector)((ElementPoint)plugPoint).Owner;
                        PlugPointCollection plpoints = designConnect.PlugPoints;
                        PlugPoint pp = null;
                        bool pFound = false;

                        for(int j = 0; j < plpoints.Count; j++) {

                            pp = plpoints[j];
                            if(pp.Type == PlugPointType.Output ) {

                                pFound = true;
                                break;
                            }
                        }

                        if(pFound && pp != null) {
                            DataPoint pConnect = (DataPoint)pp.ConnectedTo;

                        }

                    }


                }

            }
        }
        /// <summary>
        /// When a DesignConnector is plugged into the Measurement input, follows the connector's
        /// first output plug to whatever it is connected to; if that is a stream, the stream
        /// becomes the measured point.
        /// </summary>
        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint) {
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

            if(plugPoint != null) {
                // Only the input point named "Measurement" is handled; the design output is not
                // handled here.
                if(connectionPoint.Type == ConnectionPointType.Input ) {
                    if(connectionPoint.Name == "Measurement") {
                        if(plugPoint.Owner is DesignConnector) {
                            PlugPointCollection plpoints = plugPoint.Owner.PlugPoints;
                            PlugPoint pp = null;
                            bool pFound = false;

                            // Stops at the first output plug of the connector.
                            for(int j = 0; j < plpoints.Count; j++) {

                                pp = plpoints[j];
                                if(pp.Type == PlugPointType.Output) {

                                    pFound = true;
                                    break;
                                }
                            }

                            if(pFound && pp != null) {
                                ConnectionPoint conPoint = pp.ConnectedTo;
                                if(conPoint != null) {
                                    // The stream is recognised by its Description text before the
                                    // cast to ProcessStream.
                                    if(conPoint.Owner.Description == "ProcessStream") {
                                        DataPoint pConnect = ((ProcessStream)conPoint.Owner).Datapoint;
                                        if(pConnect == null) {
                                            // A stream without a data point gets one created, so
                                            // its measurement can be read.
                                            pConnect = ((ProcessStream)conPoint.Owner).DataPointNew();

                                        }
                                        if(pConnect != null) {
                                            VariableValueAndUnit vInp = pConnect.Measurement;
                                            // The variable, unit and component are copied from the
                                            // stream only when it names a real component; the
                                            // point fields below are set either way.
                                            if(vInp.Component != "" && vInp.Component != "Enter component") {
                                                measurementVariable.Component = vInp.Component;
                                                measurementVariable.Variable = vInp.Variable;
                                                measurementVariable.Unit = vInp.Unit;
                                                
                                            }
                                        }
                                        
                                        // The stream's ID and tag are stored whether or not the
                                        // measurement was copied.
                                        measurementPointType = eUnitDesignerConnection.ProcessStream;
                                        measurementPoint = ((ProcessStream)conPoint.Owner).Description;
                                        measurementPointID = ((ProcessStream)conPoint.Owner).ProcessStreamID.ToString();
                                        measurementPointTag= ((ProcessStream)conPoint.Owner).ProcessStreamTag;

                                    }
                                }
                            }
                        }


                    }


                }
            }

		}

        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint) {
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
		}

		/// <summary>
		/// For every output plug of the changed plug's owner that is connected to a designer, that
		/// designer's processUnitID is reset to 0, which makes its XmlUnitDesigner refuse export
		/// until it is reconnected.
		/// </summary>
		protected override void OnDisconnecting (ConnectivityEventArgs e)
		{
			base.OnDisconnecting (e);

            foreach(PlugPoint p in e.ChangedPlugPoint.Owner.PlugPoints) {
                if(p.ConnectedTo != null) {
                    if(p.ConnectedTo.Owner != null) {
                        if(p.ConnectedTo.Owner is UnitDesigner) {
                            if(p.Type == PlugPointType.Output) {
                                ((UnitDesigner)p.ConnectedTo.Owner).ProcessUnitID = 0;
                            }
                        }
                    }
                }
            }
		}

		protected override void CloneInternals (BaseObject shallowCopy, bool resetNontransferableData) 
		{
			// The base copies its own part first.
			base.CloneInternals (shallowCopy, resetNontransferableData);
            
			// Returns after the base copy when the copy is not a UnitDesigner.
			if (!(shallowCopy is UnitDesigner)) return;

            (shallowCopy as UnitDesigner).MeasurementPoint = measurementPoint;
            (shallowCopy as UnitDesigner).MeasurementPointType = measurementPointType;
            (shallowCopy as UnitDesigner).MeasurementVariable = (VariableValueAndUnit)measurementVariable.Clone();
            
            (shallowCopy as UnitDesigner).DesignPoint = designPoint;
            (shallowCopy as UnitDesigner).DesignPointType = designPointType;
            (shallowCopy as UnitDesigner).DesignVariable = (DesignValueAndUnit)designVariable.Clone();
            (shallowCopy as UnitDesigner).DesignValue = designValue;
            (shallowCopy as UnitDesigner).DesignMax = (ValueAndUnit)dmax.Clone();
            (shallowCopy as UnitDesigner).DesignMin = (ValueAndUnit)dmin.Clone();
            (shallowCopy as UnitDesigner).DesignTolerance = designTolerance;
            (shallowCopy as UnitDesigner).compProperty = compProperty;
            (shallowCopy as UnitDesigner).UnitDesignerActive = unitDesignerOn;
            (shallowCopy as UnitDesigner).MaximumIterations = maximumiterations;
            (shallowCopy as UnitDesigner).UnitDesignerDescription = unitDesignerDescription;
            (shallowCopy as UnitDesigner).ConvergenceMethod = convergenceMethod;
            (shallowCopy as UnitDesigner).designFailValue = (ValueAndUnit)designFailValue.Clone();
		}
		#endregion
	}
}
