/*
 * Defines a centrifuge element for a process-flow drawing that carries the unit's process
 * parameters, draws itself as a stylised symbol or as a labelled block, and reports its data to
 * XML and to spreadsheet sheets. The parameters live in private fields exposed as property-grid
 * properties; most setters raise property-changing and property-changed events, and some also
 * invalidate the drawing. SerializeObjectInfo and DeserializeObjectInfo write and read those
 * fields in one fixed order, and version checks gate the reads of newer fields. When added to a
 * diagram with no connection points, the element creates four stream points plus a design point
 * and positions them. It places an equipment tag stored as an offset from the bounding-box centre,
 * and the size-change handler and the control-point callbacks keep the tag at that offset.
 * Equipment-list and design-criteria rows are filled from the same fields and from flow totals
 * computed by MassAndEnergyFlowsProcessUnit.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using System.Runtime.InteropServices;

using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;


namespace DorvoTec
{
    /// <summary>
    /// Centrifuge Single Stage
    /// </summary>
    [CustomElementTypeAttribute("Centrifuge Single Stage", "Alex", "Old Library")]
    [Description("CentrifugeSingleStage")]
    [CycadElement("Centrifuge Single Stage")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class CentrifugeSingleStage : Custom2DElement, IProcessUnit, IProcessUnitResults
    {
        #region Protected Member Variables

        /// <summary>
        /// Reactions attached to the unit. This is the last value serialized, and it is read back
        /// only from archives stamped above 1.0.0.11. Both the XML export and the design-criteria
        /// sheet write their reaction entries from this list.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Selects the branch taken by DrawShape: true draws a filled rectangle with Text centred
        /// in it, and false draws the centrifuge symbol.
        /// </summary>
        private bool drawAsBlock = false;
        /// <summary>
        /// Whether the unit is to be calculated. Archives read it only when stamped above 1.0.0.10.
        /// Changing it raises events but does not redraw.
        /// </summary>
        private bool active = true;        
        /// <summary>
        /// Fixed label returned by the read-only Reactions property. Nothing in this class assigns
        /// it.
        /// </summary>
        private string reactions = "Reactions";
        /// <summary>
        /// Cake moisture. Its Percentage and Unit are written to XML as "Solids Moisture" and to
        /// the design-criteria sheet as "Cake Moisture".
        /// </summary>
        private ValueAndPercentage solidsMoisture = new ValueAndPercentage();
        private ValueAndPercentage washingEfficiency = new ValueAndPercentage();
        /// <summary>
        /// Stays -1 until it is assigned through ProcessUnitID, which raises no events.
        /// </summary>
        private int processUnitID = -1;
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        /// <summary>
        /// Ratio of wash water to feed solids. A value of exactly zero leaves the "Wash Water
        /// Ratio" row out of the design-criteria sheet.
        /// </summary>
        private double washWaterRatio = 0.0;
        /// <summary>
        /// Kept only in memory: this class neither serializes nor exports it.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        /// <summary>
        /// Cache filled each time the ProcessType getter runs. EquipmentList and
        /// ProcessDesignCriteria copy this field, not the property, into an empty equipment type,
        /// so the copied value is whatever the getter last stored; it is empty if the getter has
        /// not run yet.
        /// </summary>
        private string processType = "";
        /// <summary>
        /// Calculation mode. It is exported to XML as its enum name through ToString.
        /// </summary>
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Holds designpt. Each constructor builds this collection, and SerializeObjectInfo does
        /// not write it.
        /// </summary>
        private ConnectionPointCollection designPoints;

        #endregion Protected Member Variables

        #region Private Member Variables

        private int streamOut;                                           // Stream ID of outlet stream, used to correctly move ControlPoint
        /// <summary>
        /// Centre of the equipment tag in world coordinates. The 0.5 by 0.5 inch default is
        /// replaced in OnAddToDiagram by the bounding-box centre plus pTagControlPointOffset, and
        /// it is recomputed the same way in OnSizePositionChanged.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inches);
        /// <summary>
        /// Created by BuildControlPoints the first time it runs and reused on every later rebuild.
        /// Because the same instance is kept, the reference comparisons in the element-point
        /// callbacks keep matching it.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Tag position relative to the bounding-box centre. OnAddToDiagram treats a value equal to
        /// new Point2D() as a tag that has not been placed and gives it the default drop below the
        /// centre. Dragging the tag updates this offset.
        /// </summary>
        private Point2D pTagControlPointOffset = new Point2D();
        #endregion Private Member Variables

        #region Energy Balance
        /// <summary>
        /// Operating temperature. It is shown in the equipment list, in the design-criteria sheet
        /// and in the XML parameters.
        /// </summary>
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        /// <summary>
        /// Operating pressure, written to the same three outputs as the temperature.
        /// </summary>
        private PressureAndUnit pressure = new PressureAndUnit();
         /// <summary>
         /// Energy balance mode, Isothermal by default. It is exported to the XML energy balance
         /// list by enum name.
         /// </summary>
         private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        /// <summary>
        /// Heat duty. It is written to the XML energy balance list and to the last column of the
        /// equipment-list row.
        /// </summary>
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        /// <summary>
        /// Filled only when reading an archive stamped exactly 1.0.0.4. The heatloss field below is
        /// the one that is written to archives, exported and exposed as HeatLoss.
        /// </summary>
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        /// <summary>
        /// Heat loss written to archives and exposed as HeatLoss. EnergyLoss.XmlHeatLoss expands it
        /// into the XML energy balance list.
        /// </summary>
        private EnergyLoss heatloss= new EnergyLoss();
        /// <summary>
        /// Suspended solids in the filtrate. The design-criteria sheet labels this value in ppm.
        /// </summary>
        private double suspendedSolids = 0.0;
        /// <summary>
        /// Number of equipment pieces the symbol stands for, 1 by default. It appears in the
        /// design-criteria sheet as "Number of units".
        /// </summary>
        private int numberOf = 1;
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        
        #endregion Energy Balance

        #region Connection Points
        /// <summary>
        /// Stream connection points. OnAddToDiagram adds these four, plus designpt, only when the
        /// element has no connection points yet. PositionConnectionPoints then sets their offsets
        /// from the bounding-rectangle size.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left,"Feed");
        private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.North, "Wash Water");
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Bottom, "Centrate");
        private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Bottom, "Cake");
        /// <summary>
        /// The same instance is added to designPoints in the constructors and to ConnectionPoints
        /// in OnAddToDiagram, so both collections hold one shared object.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Design Point");
        
        #endregion Connection Points

        #region Constructor, Dispose, Serialize, Deserialize, Clone

        /// <summary>
        /// Constructor.
        /// </summary>
        public CentrifugeSingleStage() : base()
        {
            // Set initial width of outline
            MeasurementUnit unit = new MeasurementUnit(0.5, MeasurementUnitType.Points);
            // Outline weight is set to 0.5 pt. The symbol parts drawn with their own Style in
            // DrawShape use the same weight.
            Style.OutlineProperties.Weight = new LineWeight(unit);

            // The collection is owned by this element. Adding designpt here makes DesignPoints
            // non-empty before the element ever reaches a diagram.
            designPoints = new ConnectionPointCollection(this);
            if (DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        protected CentrifugeSingleStage(StructuredDeserializationArchive archive) : base(archive) 
        {
            // Field initializers run before base(archive), so designpt is already a fresh instance
            // when this line adds it to the new collection.
            designPoints = new ConnectionPointCollection(this);
            if (DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
        }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base data is written first. DeserializeObjectInfo reads the base block before
            // its own, and the two sides must stay in step.
            base.SerializeObjectInfo(archive);

            // This version stamp is what DeserializeObjectInfo's gates compare against. A newly
            // appended field needs a higher stamp here and a matching gate there.
            archive.WriteVersion(2, 0, 0, 11);

            // The order of the writes below is the contract with DeserializeObjectInfo, which
            // reads the same values in the same order. New fields may therefore only be appended
            // after reactionExtList.
            archive.Write(processUnitID);
            archive.WriteObject(solidsMoisture);
            archive.Write(streamOut);
            archive.Write(washWaterRatio);
            // Only the tag location is saved. DeserializeObjectInfo rebuilds the offset from this
            // location and the bounding-box centre.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.Write(suspendedSolids);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.Write((int)energyBalance);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(washingEfficiency);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.WriteObject(heatloss);
            archive.Write((int)designMode);
            archive.Write(numberOf);
            archive.Write((int)materialsOfConstruction);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);
            archive.Write(active);
            archive.WriteObject(reactionExtList);
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);

            int version = archive.ReadVersion(2, 0, 0, 11);

            processUnitID=archive.ReadInt32();
            // The "as" casts yield null when the stored object is of another type, so these fields
            // can come back null.
            solidsMoisture = (archive.ReadObject() as ValueAndPercentage);
            streamOut = archive.ReadInt32();
            washWaterRatio = archive.ReadDouble();
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            // Suspended solids first appear in archives stamped above 1.0.0.0.
            if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                suspendedSolids = archive.ReadDouble();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                temperature = (archive.ReadObject() as TemperatureAndUnit);
                pressure = (archive.ReadObject() as PressureAndUnit);
                energyBalance = (eEnergyBalance)archive.ReadInt32();
                heatTransferDuty = (archive.ReadObject() as EnergyRateAndUnit);
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                washingEfficiency = (archive.ReadObject() as ValueAndPercentage);
                equipmentTag = archive.ReadString();
                equipmentDescription = archive.ReadString();
            }

            if (version == DottedVersion.BuildVersion(1, 0, 0,4))
            {
                heatLoss = (archive.ReadObject() as EnergyRateAndUnit);
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                heatloss = (archive.ReadObject() as EnergyLoss);
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                designMode = (eDesignMode)archive.ReadInt32();
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                numberOf = archive.ReadInt32();
               
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 7))
            {
                materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 8))
            {
                drawAsBlock=archive.ReadBoolean();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 9))
            {
                equipmentType = archive.ReadString();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 10))
            {
               active= archive.ReadBoolean();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 11))
            {
               reactionExtList  = (archive.ReadObject() as ReactionExtList);
            }
        }

        #endregion Constructor, Dispose, Serialize, Deserialize, Clone

        #region Element Properties

        /// <summary>
        /// Text description that is drawn when the unit is drawn as a block.
        /// </summary>
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Assigning the current value returns without raising events or redrawing.
                // Otherwise the change is bracketed by the changing and changed events, and
                // Invalidate repaints the block text.
                if (base.Text != value)
                {
                    RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        /// <summary>
        /// Draw the unit as a block. Used when the drawing type is a Block Flow Diagram
        /// </summary>
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement]
        public bool DrawAsBlock
        {
            get
            {
                return drawAsBlock;
            }
            set
            {
                // Invalidate is needed because DrawShape draws a different shape for each value of
                // this flag.
                if (drawAsBlock != value)
                {
                    RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        #region Element Properties - Editable
        /// <summary>
        /// Visibility
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // The element is invalidated after the change so that the visibility change is
                // repainted.
                if (base.Visible != value)
                {
                    RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        /// <summary>
        /// Style
        /// </summary>
        [Category("Appearance")]
        [Description("Style")]
        [CycadElement]
        public new Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                // The comparison goes through the property getter, which returns base.Style. The
                // events raised here pass true as their second argument, unlike Text and Size.
                if (this.Style != value)
                {
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// Set the layer to which this drawing element belongs.
        /// </summary>
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]

        public new IxdaLio.CycadDOM.ElementLayerCollection Layers
        {
            // Read-only pass-through to the base layers, exposed with this class's attributes.
            get
            {
                return base.Layers;
            }
        }

        /// <summary>
        /// Size
        /// </summary>
        [Category("Appearance")]
        [Description("Size")]
        [CycadElement]
        public new Size2D Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // Size changes made here raise events. The pixel-to-inch replacement in
                // OnSizePositionChanged writes base.Size directly and bypasses them.
                if (this.Size != value)
                {
                    RaisePropertyChangingEvent("Size", false);
                    base.Size = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Size", false);
                }
            }
        }

        /// <summary>
        /// Opacity
        /// </summary>
        [Category("Appearance")]
        [Description("Opacity")]
        [CycadElement]
        public new float Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                if (base.Opacity != value)
                {
                    RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

        /// <summary>
        /// Pinpoint
        /// </summary>
        [Category("Appearance")]
        [Description("Pinpoint")]
        [CycadElement]
        public new ElementPinPoint PinPoint
        {
            get
            {
                return base.PinPoint;
            }
            set
            {
                // The event name used here is "Pinpoint", not the property's exact name
                // "PinPoint".
                if (this.PinPoint != value)
                {
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }
 
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            set
            {
                // Only the field is replaced. No events are raised, and the instance already held
                // by DesignPoints and ConnectionPoints is not swapped.
                if (this.designpt != value)
                {
                    designpt = value;
                }
            }
            get
            {
                return designpt;
            }
        }

        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get
            {
                return designPoints;
            }
            set
            {
                // Replacing the collection raises no events, and the new collection is not
                // serialized by this class.
                if (this.designPoints != value)
                {
                    designPoints = value;
                }
            }
        } 
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            set
            {
               // Stores the reference as given. No events are raised.
               componentsList=value;
            }
            get
            {
                return componentsList;
            }
        } 

       #endregion Element Properties - Editable

        [Browsable(false)]
        public override string FriendlyTypeName
        {
             // Fixed name returned regardless of Text or EquipmentType.
             get { return "Centrifuge Single Stage"; }
        } 
        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "Centrifuge Single Stage";
            }
        }

        [Description("Set whether the unit is to be calculated.")]
        [CycadElement]
        [Category("Calculation")]
        public bool Active
        {
            set
            {
                // Raises events but does not invalidate, because nothing this class draws depends
                // on this flag.
                if (active != value)
                {
                    RaisePropertyChangingEvent("Active");
                    active = value;
                    RaisePropertyChangedEvent("Active");
                }
            }
            get
            {
                return active;
            }
        }

        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
        {
            get
            {
                // Always returns the fixed label. The UIReactionEventEditor attribute gives the
                // property grid an editor for this entry, while the reactions themselves live in
                // reactionExtList.
                return reactions;
            }
        }

        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            set
            {
                // Replacing the list raises events with true as the second argument. The new list
                // is what gets serialized and exported.
                if (reactionExtList != value)
                {
                    RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
            get
            {
                // Returns the field exactly as it is, null included.
                if (reactionExtList != null)
                {
                    return reactionExtList;
                }

                return null;
                }
            }
  

        /// <summary>
        /// ID the the currect unit.
        /// </summary>
        [Description("ID the the currect unit.")]
        [ReadOnly(true)]
        [CycadElement]
        [Category("Process Unit")]
        public int ProcessUnitID
        {
            get{return processUnitID;}
            // Plain assignment with no events or redraw.
            set{if (processUnitID!=value) processUnitID=value;}
        }

        /// <summary>
        /// Gets or sets the Process Type.
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            // Derives the process type from the runtime type name. For
            // "DorvoTec.CentrifugeSingleStage" this gives "CentrifugeSingleStage". If
            // the string has no '.', s[1] throws IndexOutOfRangeException. Any value assigned
            // through the setter is overwritten on the next get.
            get
            {
                string t;
                t = this.ToString();
                string[] s = new string[2] { "", "" };
                s = t.Split('.');

                // Overwrites the cache that EquipmentList and ProcessDesignCriteria read.
                processType = s[1];

                return processType;
            }
            set
            {
                if (processType != value)
                {
                    processType = value;
                }
            }
        } 
        [CycadElement]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get{
                return numberOf;
            }
            set{
                // Events are raised on every assignment, even when the value does not change.
                RaisePropertyChangingEvent("NumberOf", false);            
                numberOf=value;
                RaisePropertyChangedEvent("NumberOf", false);
                }
        }

        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            set
            {
                // Plain assignment with no events.
                if (designMode != value)
                    designMode = value;
            }
            get
            {
                return designMode;
            }
        }      

        [CycadElement]
        [Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                // Pass-through to the base collection, which OnAddToDiagram fills.
                return base.ConnectionPoints;
            }
        } 
        [Category("EnergyBalance")]
        [CycadElement]
        public EnergyLoss HeatLoss
        {
            get
            {
                return heatloss;
            }
            set
            {
                // The comparison is by reference or by the type's own equality; when it differs,
                // the new EnergyLoss is the one serialized and exported.
                if (heatloss != value)
                {
                    RaisePropertyChangingEvent("HeatLoss");
                    heatloss = value;
                    RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        /// <summary>
        /// The moisture in the solids leaving the centrifuge.
        /// </summary>
        [Description("The moisture in the solids leaving the centrifuge.")]
        [CycadElement]
        [Category("Calculation")]
        public ValueAndPercentage SolidsMoisture
        {
            set
            {
                if (solidsMoisture != value)
                {
                    // Listeners receive the name "Solids", not "SolidsMoisture".
                    RaisePropertyChangingEvent("Solids");
                    solidsMoisture = value;
                    RaisePropertyChangedEvent("Solids");
                }
            }
            get
            {
                return solidsMoisture;
            }
        }

        /// <summary>
        /// The ratio of wash water to the feed solids.
        /// </summary>
        [Description("The ratio of wash water to the feed solids.")]
        [CycadElement]
        [Category("Calculation")]
        public double WashWaterRatio
        {
            set
            {
                if (washWaterRatio != value)
                {
                    // Listeners receive the name "Wash" for this property.
                    RaisePropertyChangingEvent("Wash");
                    washWaterRatio = value;
                    RaisePropertyChangedEvent("Wash");
                }
            }
            get
            {
                return washWaterRatio;
            }
        }

        /// <summary>
        /// The efficiency of the washing.
        /// </summary>
        [Description("The efficiency of the washing.")]
        [CycadElement]
        [Category("Calculation")]
        public ValueAndPercentage WashingEfficiency
        {
            set
            {
                if (washingEfficiency != value)
                {
                    // Listeners receive the name "Washing Efficiency", with a space.
                    RaisePropertyChangingEvent("Washing Efficiency");
                    washingEfficiency = value;
                    RaisePropertyChangedEvent("Washing Efficiency");
                }
            }
            get
            {
                return washingEfficiency;
            }
        }
        [Category("Process Unit")]
        [Description("Gets or sets the ProcessUnitID value.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            set
            {
                // The tag text drawn by DrawText changes, so the element is invalidated. No
                // property events are raised.
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }
            }
            get
            {
                return equipmentTag;
            }
        }
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
       {
            set
            {
                // Invalidates on change like EquipmentTag and raises no property events. No
                // drawing code in this class reads the description.
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    Invalidate();
                }
            }
            get
            {
                return equipmentDescription;
            }
        }
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            set
            {
                // Invalidates on change and raises no events. EquipmentList and
                // ProcessDesignCriteria fill this field from processType when it is empty.
                if (equipmentType != value)
                {
                    equipmentType = value;
                    Invalidate();
                }
            }
            get
            {
                return equipmentType;
            }
        }

        
        /// <summary>
        /// Vessel materials of construction
        /// </summary>
        [Category("Vessel")]
        [Description("Vessel materials of construction")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get
            {
                return materialsOfConstruction;
            }
            set
            {
                // The value is shown by enum name in the equipment-list row.
                if (materialsOfConstruction != value)
                {
                    RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }

        [Category("Operating Conditions")]
        [Description("S/L Temperature")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [CycadElement]
        public TemperatureAndUnit Temperature
        {
            set
            {
                // The new object is written to the temperature column of the equipment list and to
                // the design-criteria sheet.
                if (temperature != value)
                {
                    RaisePropertyChangingEvent("Temperature", true);
                    temperature = value;
                    RaisePropertyChangedEvent("Temperature", true);
                }
            }
            get
            {
                return temperature;
            }
        } 

        [Category("Operating Conditions")]
        [Description("S/L Pressure")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [CycadElement]
        public PressureAndUnit Pressure
        {
            set
            {
                // The new object is written to the pressure column of the equipment list and to
                // the design-criteria sheet.
                if (pressure != value)
                {
                    RaisePropertyChangingEvent("Pressure", true);
                    pressure = value;
                    RaisePropertyChangedEvent("Pressure", true);
                }
            }
            get
            {
                return pressure;
            }
        }   
        [Category("EnergyBalance")]
        [CycadElement]
        public eEnergyBalance EnergyBalance
        {
            get
            {
                return energyBalance;
            }
            set
            {
                // Raises events when the mode changes. The mode is exported by name in
                // XmlProcessUnit.
                if (energyBalance != value)
                {
                    RaisePropertyChangingEvent("EnergyBalance");
                    energyBalance = value;
                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }
        [Category("EnergyBalance")]
        [CycadElement]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get
            {
                return heatTransferDuty;
            }
            set
            {
                // Raises events when the duty object changes.
                if (heatTransferDuty != value)
                {
                    RaisePropertyChangingEvent("HeatTransferDuty");
                    heatTransferDuty = value;
                    RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }
        /// <summary>
        /// The suspended solids in the filtrate in parts per million.
        /// </summary>
        [Description("The suspended solids in the filtrate in parts per million.")]
        [CycadElement]
        [Category("Calculation")]
        public double SuspendedSolids
        {
            set
            {
                // Listeners receive the name "Suspended Solids", with a space.
                if (suspendedSolids != value)
                {
                    RaisePropertyChangingEvent("Suspended Solids");
                    suspendedSolids = value;
                    RaisePropertyChangedEvent("Suspended Solids");
                }
            }
            get
            {
                return suspendedSolids;
            }
        }

        /// <summary>
        /// Position of the TagControlPoint
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        [InvalidateOnChanged(true)]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return pTagControlPointLocation;
            }
            set
            {
                Point2D pNew = value;

                // Assigning an equal point does nothing. Otherwise the size-position events
                // bracket the change so that the tag's new place is handled as a geometry change,
                // with the property events outside them.
                if (pTagControlPointLocation != pNew)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = pNew;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }


        #endregion Element Properties

        #region Control Points
        /// <summary>
        /// Builds the control points.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            // The base control points come first, and the tag point is appended after them.
            ControlPointCollection controlPoints = base.BuildControlPoints();

            if (this.pTagControlPoint == null)
            {
                // The location passed here is not where the point is shown.
                // GetElementPointLocationCallback returns pTagControlPointLocation for this point.
                this.pTagControlPoint = new ControlPoint(ElementPointPositionType.Other, Point2DExtended.Empty);
                // Yellow fill distinguishes the tag handle from the base control points.
                this.pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(this.pTagControlPoint);

            return controlPoints;
        }

        public override bool GetElementPointCallbackSupported(IxdaLio.CycadDOM.ElementPoint elementPoint)
        {
            // Claims the tag point so that the location and move callbacks below are consulted for
            // it. Other points are passed to the base.
            if (elementPoint == this.pTagControlPoint)
                return true;
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        public override Point2D GetElementPointLocationCallback(IxdaLio.CycadDOM.ElementPoint elementPoint)
        {
                // The tag handle is reported at the tag's stored centre.
                if (elementPoint == this.pTagControlPoint)
                {
                    return pTagControlPointLocation;
                }


            return base.GetElementPointLocationCallback(elementPoint);

        }

        public override bool CanMoveElementPointCallback(IxdaLio.CycadDOM.ElementPoint elementPoint, ref IxdaLio.CycadDOM.Geometry2D.Size2D offset, bool allowAdjustingOffset)
        {
            // Allows every point to move and leaves the offset unadjusted.
            return true;
        }

        public override void MoveElementPointCallback(IxdaLio.CycadDOM.ElementPoint elementPoint, Size2D offset)
        {
            // Only the tag point is handled here. For example, with the tag at (3, 2.75) and the
            // centre at (3, 2), a drag of (0.5, 0.25) gives a location of (3.5, 3.0) and an offset
            // of (0.5, 1.0).
            if (elementPoint == this.pTagControlPoint)
            {
                // Get new label position and save as offset from center
                Point2D pLoc = this.EquipmentTagControlPoint;
                pLoc.Offset((Point2D)offset);


                // The offset is updated before the location is assigned. Anything that rebuilds
                // the location from the centre plus the offset during the assignment therefore
                // lands on the same point.
                pTagControlPointOffset.X = pLoc.X - this.BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = pLoc.Y - this.BoundingRectangle.Center.Y;
                // Move the label to new location
                this.EquipmentTagControlPoint = pLoc;
            }
        }
        #endregion Control Points

        #region Events - Raise, Handle


        /// <summary>
        /// Called when added to the diagram.
        /// </summary>
        /// <param name="document">The containing document.</param>
        protected override void OnAddToDiagram(Document document)
        {
            // The base runs first so that the element is attached before its points are added and
            // positioned.
            base.OnAddToDiagram(document);



            // Add Connection points if none	

            if (ConnectionPoints.Count == 0)
            {
                // Runs only when the collection is empty, so points already present, for instance
                // from a loaded drawing, are not added a second time.
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(input2);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(output2);
                ConnectionPoints.Add(designpt);
            }
            //Position the pTagControlPoint relative to rectangle

            Point2D c = this.BoundingRectangle.Center;
            // A tag not yet placed goes 0.75 of the bounding height below the centre: 0.75 in for
            // a 1 inch high unit. A placed tag keeps its offset when re-added to a diagram.
            if (this.pTagControlPointOffset == new Point2D())
                this.pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2.0*1.5;

            // The tag centre is the bounding-box centre shifted by the stored offset.
            c.Offset(this.pTagControlPointOffset);
            this.pTagControlPointLocation = c;
            

            // position the ConnectionPoints
            PositionConnectionPoints();

 


        }



        /// <summary>
        /// Raises the SizePositionChanged event after the size/position of this element has changed.
        /// </summary>
        /// <param name="e">EventArg passed to OnSizePositionChanged on classes with extra information.</param>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The base handler runs before the tag is repositioned, so BoundingRectangle already
            // reflects the new size and position.
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced with a fixed 2 by 1 inch. The assignment goes
            // through base.Size, which bypasses the property-changing events raised by the Size
            // setter.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = new Size2D(new MeasurementUnit(2, MeasurementUnitType.Inches), new MeasurementUnit(1, MeasurementUnitType.Inches));
            //Set up offsets and move ControlPoint relative to rectangle based on adjusted position
            Point2D position = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
   
            // Keeps the tag at its offset while the element moves. For example, a centre of (4, 3)
            // and an offset of (0, 0.75) put the tag at (4, 3.75).
            position.X = position.X + this.pTagControlPointOffset.X;
            position.Y = position.Y + this.pTagControlPointOffset.Y;

            this.pTagControlPointLocation = position;

        }

        #endregion Events - Raise, Handle


        #region Drawing - Shape, Fill, Outline, Text
        /// <summary>
        /// Position the unit's connection points.
        /// </summary>
        private void PositionConnectionPoints()
        {
            #region calculation
            // Offsets scale with the current size. In this class the method is called only from
            // OnAddToDiagram, so the offsets reflect the size at that time. For a 2 by 1 inch
            // element the results are: input1 (0, 0), input2 (-0.4, 0.05), output1 (-0.4, -0.05)
            // and output2 (-0.6, -0.05), all in inches.
            MeasurementUnit height = this.BoundingRectangle.Height;
            MeasurementUnit width = this.BoundingRectangle.Width;

            Point2D unitStart = new Point2D();
            // Position the connectin points on the outline
            if (input1 != null)
            {
                // unitStart is reset to zero in each block, so each offset depends only on its own
                // fractions.
                unitStart.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
                unitStart.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
                input1.Offset = new Point2DExtended(unitStart);
            }
            if (input2 != null)
            {
                unitStart.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
                unitStart.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
                unitStart.Y = unitStart.Y + height * 0.05;
                // The wash-water inlet is shifted 0.2 of the width toward negative X and 0.05 of
                // the height toward positive Y.
                unitStart.X = unitStart.X - width * 0.2;
                input2.Offset = new Point2DExtended(unitStart);
            }
            if (output1 != null)
            {
                unitStart.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
                unitStart.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
                unitStart.Y = unitStart.Y - height * 0.05;            
                unitStart.X = unitStart.X - width * 0.2;                
                output1.Offset = new Point2DExtended(unitStart);
            }
            if (output2 != null)
            {
                unitStart.X = new MeasurementUnit(0, MeasurementUnitType.Inches);
                unitStart.Y = new MeasurementUnit(0, MeasurementUnitType.Inches);
                unitStart.Y = unitStart.Y - height * 0.05;            
                unitStart.X = unitStart.X - width * 0.3;                
                // The cake outlet shares the centrate's Y shift but goes 0.3 of the width toward
                // negative X, so the two outlets are kept apart.
                output2.Offset = new Point2DExtended(unitStart);
            }
            #endregion calculation

        }

        #region XML
        /// <summary>
        /// Creates an XmlNode with the Parameters for the unit
        /// </summary>
        /// <param name="node">The XmlNode</param>
        /// <param name="doc">The XumlDocument to fill.</param>
        public void XmlProcessUnit(System.Xml.XmlNode node, XmlDocument doc)
        {
            // The element is created from node's owner document so that it can be appended to
            // node. In .NET an XmlDocument's own OwnerDocument is null, so node must be a node
            // inside a document.
            XmlElement unitNode = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml cxml = new CycadXml();




            // Add Parameters Here

            cxml.AppendXmlParameterNode(unitNode, "Solids Moisture", solidsMoisture.Percentage, solidsMoisture.Unit);   // Parameter Name, Value, Unit
            // Plain doubles are written with ToString and an empty unit.
            cxml.AppendXmlParameterNode(unitNode, "Wash Water Ratio", washWaterRatio.ToString(), "");
            cxml.AppendXmlParameterNode(unitNode, "Suspended Solids", suspendedSolids.ToString(), "");
            cxml.AppendXmlParameterNode(unitNode, "Washing Efficiency",washingEfficiency.Percentage.ToString(), "");
            cxml.AppendXmlParameterNode(unitNode, "Design Mode", designMode.ToString(), "");
            cxml.AppendXmlParameterNode(unitNode, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            cxml.AppendXmlParameterNode(unitNode, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
            // Energy-balance entries go into their own nested element inside ParameterList.
            XmlElement cxmlelement = unitNode.OwnerDocument.CreateElement("EnergyBalanceList");

            cxml.AppendXmlParameterNode(cxmlelement, "Energy Balance", energyBalance.ToString(), "");
            cxml.AppendXmlParameterNode(cxmlelement, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
            EnergyLoss eloss = new EnergyLoss();
            // XmlHeatLoss is called on a fresh EnergyLoss instance, with this unit's heatloss
            // passed in as the data to write.
            eloss.XmlHeatLoss(this.heatloss, cxmlelement);                                                                                        
            unitNode.AppendChild(cxmlelement);
   
            // Reactions follow the energy balance list inside ParameterList.
            reactionExtList.XmlWriteReactions(unitNode);

            // ParameterList is attached to node only after it has been filled.
            node.AppendChild(unitNode);

        }
        #endregion XML

        /// <summary>
        /// Writes the unit's entries of the equipment list to the given row
        /// and returns that row.
        /// </summary>	
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // Fills one equipment-list row without moving to another row. The columns are, counted
            // from col: +1 type, +3 temperature, +4 pressure, +5 volume, +6 design volume, +7
            // material, +8 and +9 the two mass totals, +10 their difference, and +11 heat duty.
            // Column +2 is left untouched.
            int c = col;
            int r = row;

            c++;
            // An empty type is filled from the processType cache. The copy stays in equipmentType
            // and is saved with the element afterwards.
            if (this.equipmentType == "")
            {
                this.equipmentType = this.processType;
            }

            shv.Cells[r, c].Text = this.equipmentType;

            // Two increments skip column col+2.
            c++;
            c++;
            shv.Cells[r, c].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;  //temperature

            c++;
            shv.Cells[r, c].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit; //pressure

            c++;
            shv.Cells[r, c].Text = VolumeToUnit();// volume
            c++;
            shv.Cells[r, c].Text = VolumeDesignToUnit();
            c++;
            shv.Cells[r, c].Text = this.MaterialsOfConstruction.ToString();

            double number = 0;
            double number1 = 0;


            // This single four-decimal number cell type is shared by the three mass cells.
            FarPoint.Win.Spread.CellType.NumberCellType numberCell5 = new FarPoint.Win.Spread.CellType.NumberCellType();
            numberCell5.DecimalPlaces = 4;

            c++;
            number=MassToUnit();
            shv.Cells[r, c].Value = MassToUnit();
            shv.Cells[r, c].CellType = numberCell5;

            c++;
            number1 = MassFromUnit();
            shv.Cells[r, c].Value = number1;
            shv.Cells[r, c].CellType = numberCell5;

            c++;
            // The difference is the second mass column minus the first. For example, 9.5 minus
            // 10.0 gives -0.5.
            shv.Cells[r, c].Value = (number1 - number);
            shv.Cells[r, c].CellType = numberCell5;

            //Heat Duty
            c++;
            shv.Cells[r, c].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

            // The row is returned unchanged, so the caller decides where the next unit's row goes.
            return r;
        }
       
        /// <summary>
        /// Calculates the total mass flow out of the symbol
        /// </summary>
        private double MassToUnit()
        {
            // A new MassAndEnergyFlowsProcessUnit is created for each call, and the total comes
            // from it.
            MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();
            return mef.MassToUnit((Custom2DElement)this);
        }

        /// <summary>
        /// Calculates the total mass flow into the symbol
        /// </summary>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();
            // Delegates to a fresh MassAndEnergyFlowsProcessUnit in the same way.
            return mef.MassFromUnit(this);
        }

        /// <summary>
        /// Calculates the total actual volume flow out of the symbol
        /// </summary>
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();
            int decimalPlaces = 2;
            // Builds the format string "{0:f2}". For example, 3.5 becomes "3.50", followed by ", "
            // and the stream volume units. The decimal separator follows the current culture.
            string format = "{0:" + "f" + decimalPlaces.ToString() + "}";
            double dvalue = mef.VolumeToUnit(this);
            string volume = mef.ProcessStreamVolumeUnits();
            return string.Format(format, dvalue) + ", " + volume;
        }

        /// <summary>
        /// Calculates the total actual volume flow out of the symbol
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();
            int decimalPlaces = 2;
            string format = "{0:" + "f" + decimalPlaces.ToString() + "}";
            // Same formatting as VolumeToUnit, applied to the design volume value.
            double dvalue = mef.VolumeDesignToUnit(this);
            string volume = mef.ProcessStreamVolumeUnits();
            return string.Format(format, dvalue) + ", " + volume;
        }
        /// <summary>
        /// Prints the process design criteria to the given SheetView object.
        /// </summary>
        /// <param name="row">Row</param>
        /// <param name="pdc">SheetView</param>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            // Writing starts two rows below row. For row 10 the rows are: Equipment header 12,
            // Type 13, Number of units 14, Operating Conditions header 16, Temperature 17,
            // Pressure 18, Mass Balance header 20, Suspended Solids 21, Cake Moisture 22, Washing
            // Efficiency 23, and Wash Water Ratio 24 when the ratio is not zero.
            int r = 0;
            r = row;
            r++;
            r++;

            // PDC Stream 1 Component 1
            pdc.Cells[r, 1].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
            pdc.Cells[r, 1].Text = "Equipment";

            r++;
            pdc.Cells[r, 1].Text = "Type";
            // Same fallback as in EquipmentList: an empty type is filled, and kept, from the
            // processType cache.
            if (this.equipmentType == "")
            {
                this.equipmentType = this.processType;
            }

            pdc.Cells[r, 3].Text = this.equipmentType;

            r++;
            pdc.Cells[r, 1].Text = "Number of units";
            pdc.Cells[r, 3].Text = this.NumberOf.ToString();
            r++;
            r++;

            pdc.Cells[r, 1].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
            pdc.Cells[r, 1].Text = "Operating Conditions";
            r++;

            pdc.Cells[r, 1].Text = "Temperature";
            pdc.Cells[r, 3].Text = this.Temperature.Temperature;
            pdc.Cells[r, 4].Text = this.Temperature.Unit;

            r++;
            pdc.Cells[r, 1].Text = "Pressure";
            pdc.Cells[r, 3].Text = this.Pressure.Pressure;
            pdc.Cells[r, 4].Text = this.Pressure.Unit;

            r++;
            r++;
            pdc.Cells[r, 1].Font = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Underline);
            pdc.Cells[r, 1].Text = "Mass Balance";
            r++;

            pdc.Cells[r, 1].Text = "Suspended Solids in Filtrate";
            pdc.Cells[r, 3].Text = this.suspendedSolids.ToString();
            pdc.Cells[r, 4].Text = "ppm";

            r++;
            pdc.Cells[r, 1].Text = "Cake Moisture";
            pdc.Cells[r, 3].Text = this.solidsMoisture.Percentage;
            pdc.Cells[r, 4].Text = this.solidsMoisture.Unit;

            r++;
            pdc.Cells[r, 1].Text = "Washing Efficiency";
            pdc.Cells[r, 3].Text = this.washingEfficiency.Percentage;
            pdc.Cells[r, 4].Text = this.washingEfficiency.Unit;

            // A ratio of exactly zero omits this row, so the rows that follow shift up by one.
            if (this.washWaterRatio != 0)
            {
                r++;
                pdc.Cells[r, 1].Text = "Wash Water Ratio";
                pdc.Cells[r, 3].Text = this.washWaterRatio.ToString();
                pdc.Cells[r, 4].Text = "fraction";
            }

            // Right-aligns value and unit columns 3 and 4 for every row written so far, including
            // the blank rows from row onward.
            for (int i = row; i <= r; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
            }
            
            // Reactions start one row after the last criterion. The returned value is the row
            // after the one WriteReactionsPDC returns.
            r++;
            ArrayList reactionList = new ArrayList();
            foreach (Reaction rxn in this.reactionExtList.ReactionList)
            {
                reactionList.Add(rxn);
            }
            r = reactionExtList.WriteReactionsPDC(r, pdc, reactionExtList.ReactionList);
            r++;


            return r;

        }


        /// <summary>
        /// Draws the shape of the element.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            // In block mode the bounding rectangle is filled and outlined, and Text is centred
            // inside it.
            if (drawAsBlock)
            {
                Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);

                IRenderGraphics graphics = engine.Graphics;

                Angle pagerot = new Angle(0, AngleUnitType.Radians);
                // The graphics state is saved so that the transform set below does not affect
                // anything drawn after this block.
                IRenderGraphicsState gs = graphics.SaveState();
                TransformOperationQueue txQueue = new TransformOperationQueue();
                Point2D pCentre = new Point2D();

                ParagraphText pt = new ParagraphText(this.Text, Rectangle2D.Empty);

                if (pt != null)
                {
                    Size2D size = Rendering.MeasureString(engine, pt.Text);
                    Rectangle2D borect = new Rectangle2D(this.BoundingRectangle.Center.X - (size.Width / 2.0),this.BoundingRectangle.Center.Y - (size.Height / 2), size.Width, size.Height);
                    pt.BoundingRectangle = this.BoundingRectangle;
                    pCentre = pt.BoundingRectangle.Center;
                    // The rotation angle is zero, so the transform is a rotation about the text
                    // centre by nothing.
                    txQueue.Enqueue(new TransformRotate(pagerot, pCentre));
                    graphics.Transform = txQueue.GetCompositeMatrix(graphics.UnitType);

                    Point2D center = new Point2D();
                    center.X = pt.BoundingRectangle.Center.X;
                    center.Y = pt.BoundingRectangle.Center.Y;

                    // The text box is recentred on the transformed centre and given the element's
                    // full width and height.
                    center = GetTransformedPoint(center);
                    borect = new Rectangle2D(center.X - (BoundingRectangle.Width / 2.0), center.Y - (BoundingRectangle.Height / 2.0), BoundingRectangle.Width, BoundingRectangle.Height);
                    pt.BoundingRectangle = borect;
                                       
                    // Text is filled after being converted to page coordinates.
                    CoordinateConverter.WorldToPage(this, pt).RenderFill(graphics);                    
                }

                graphics.RestoreState(gs);
            }
            else
            {
                // Symbol mode draws every part from fractions of the bounding rectangle, so the
                // symbol scales with the element.
                Point2D topleft = new Point2D();
                Point2D topright = new Point2D();
                Point2D bottomright = new Point2D();
                Point2D bottomleft = new Point2D();

                topleft.Y = this.BoundingRectangle.Top;
                topleft.X = this.BoundingRectangle.Left;

                topright.Y = this.BoundingRectangle.Top;
                topright.X = this.BoundingRectangle.Right;

                bottomright.Y = this.BoundingRectangle.Bottom;
                bottomright.X = this.BoundingRectangle.Right;

                bottomleft.Y = this.BoundingRectangle.Bottom;
                bottomleft.X = this.BoundingRectangle.Left;

                MeasurementUnit width = this.BoundingRectangle.Width;
                MeasurementUnit height = this.BoundingRectangle.Height;

                Point2D start = new Point2D();
                Point2D end = new Point2D();

                // The left parts are a vertical line on the left edge from 0.8 to 0.2 of the
                // height and three sides of a 0.1-width box between 0.3 and 0.7 of the height, all
                // filled and drawn as one polyspline.
                start.X = topleft.X;
                start.Y = topleft.Y + height / 2 + height * 0.3;

                end.X = topleft.X;
                end.Y = topleft.Y + height / 2 - height * 0.3;

                Line seg1 = new Line(start, end);

                start.X = topleft.X;
                start.Y = topleft.Y + height / 2 - height * 0.2;

                end.X = topleft.X + width * 0.1;
                end.Y = topleft.Y + height / 2 - height * 0.2;

                Line seg2 = new Line(start, end);

                start.X = topleft.X + width * 0.1;
                start.Y = topleft.Y + height / 2 - height * 0.2;

                end.X = topleft.X + width * 0.1;
                end.Y = topleft.Y + height / 2 + height * 0.2;

                Line seg3 = new Line(start, end);

                start.X = topleft.X + width * 0.1;
                start.Y = topleft.Y + height / 2 + height * 0.2;

                end.X = topleft.X;
                end.Y = topleft.Y + height / 2 + height * 0.2;

                Line seg4 = new Line(start, end);
                Polyspline logo = new Polyspline();
                logo.AddToTail(seg1);
                logo.AddToTail(seg2);
                logo.AddToTail(seg3);
                logo.AddToTail(seg4);
                Rendering.FillGeometryPrimitive(engine, logo);
                Rendering.DrawGeometryPrimitive(engine, logo);

                // Main body, spanning 0.1 to 0.75 of the width and 0.05 to 0.95 of the height.
                Rectangle2D rect1 = new Rectangle2D(topleft.X + width * 0.1, topleft.Y + 0.05 * height, 0.65 * width, height * 0.9);
                Rendering.FillGeometryPrimitive(engine, rect1);
                Rendering.DrawGeometryPrimitive(engine, rect1);

                // A narrow band from 0.75 to 0.8 of the width, covering the full height.
                Rectangle2D rect = new Rectangle2D(topleft.X + width * 0.75, topleft.Y, 0.05 * width, height);
                Rendering.FillGeometryPrimitive(engine, rect);
                Rendering.DrawGeometryPrimitive(engine, rect);

                // The inner outlines are drawn with a 0.5 pt style applied to the graphics.
                using (Style box = new Style())
                {
                    MeasurementUnit unit = new MeasurementUnit(0.5, MeasurementUnitType.Points);
                    box.OutlineProperties.Weight = new LineWeight(unit);
                    engine.Graphics.SetStyle(box);

                    // The inner outline runs from (0.1w, 0.2h) right to 0.4w, slopes to (0.75w,
                    // 0.45h), steps out to 0.85w and down to 0.55h, comes back to 0.75w, slopes to
                    // (0.4w, 0.8h), and continues along 0.8h. It ends with a vertical edge at
                    // 0.1w.
                    start.X = topleft.X + width * 0.1;
                    start.Y = topleft.Y + height * 0.2;
                    end.X = topleft.X + width * 0.4;
                    end.Y = topleft.Y + height * 0.2;

                    Line segment1 = new Line(start, end);

                    start.X = topleft.X + width * 0.4;
                    start.Y = topleft.Y + height * 0.2;
                    end.X = topleft.X + width * 0.75;
                    end.Y = topleft.Y + height / 2 - height * 0.05;

                    Line segment2 = new Line(start, end);

                    start.X = topleft.X + width * 0.75;
                    start.Y = topleft.Y + height / 2 - height * 0.05;
                    end.X = topleft.X + width * 0.85;
                    end.Y = topleft.Y + height / 2 - height * 0.05;

                    Line segment3 = new Line(start, end);

                    start.X = topleft.X + width * 0.85;
                    start.Y = topleft.Y + height / 2 - height * 0.05;
                    end.X = topleft.X + width * 0.85;
                    end.Y = topleft.Y + height / 2 + height * 0.05;

                    Line segment4 = new Line(start, end);

                    start.X = topleft.X + width * 0.85;
                    start.Y = topleft.Y + height / 2 + height * 0.05;
                    end.X = topleft.X + width * 0.75;
                    end.Y = topleft.Y + height / 2 + height * 0.05;
                    Line segment15 = new Line(start, end);

                    start.X = topleft.X + width * 0.75;
                    start.Y = topleft.Y + height / 2 + height * 0.05;
                    end.X = bottomleft.X + width * 0.4;
                    end.Y = bottomright.Y - height * 0.2;
                    Line segment21 = new Line(start, end);

                    start.X = topleft.X + width * 0.4;
                    start.Y = bottomright.Y - height * 0.2;
                    end.X = topleft.X + width * 0.2;
                    end.Y = bottomright.Y - height * 0.2;
                    Line segment22 = new Line(start, end);

                    start.X = topleft.X + width * 0.1;
                    start.Y = bottomright.Y - height * 0.2;
                    end.X = topleft.X + width * 0.1;
                    end.Y = topleft.Y + height * 0.2;
                    Line segment23 = new Line(start, end);

                    Polyspline pump = new Polyspline();
                    pump.AddToTail(segment1);
                    pump.AddToTail(segment2);
                    pump.AddToTail(segment3);
                    pump.AddToTail(segment4);
                    pump.AddToTail(segment15);
                    pump.AddToTail(segment21);
                    pump.AddToTail(segment22);
                    pump.AddToTail(segment23);
                    // CloseFigure joins the last segment back to the first before the shape is
                    // filled and drawn.
                    pump.CloseFigure(engine);
                    Rendering.FillGeometryPrimitive(engine, pump);
                    Rendering.DrawGeometryPrimitive(engine, pump);

                    // The outlet part is sized from len, which is one thirtieth of the height and
                    // sits at the right edge between 0.35 and 0.65 of the height. For a 1 inch
                    // high element, len is about 0.033 inches, so 7*len is about 0.233 inches and
                    // 9*len is 0.3 inches in from the right edge.
                    MeasurementUnit len = this.BoundingRectangle.Height / 30;
                    MeasurementUnit x = topright.X;
                    MeasurementUnit y = topleft.Y + height / 2 - height * 0.15;
                    MeasurementUnit y1 = topleft.Y + height / 2 + height * 0.15;

                    start.X = x;
                    start.Y = y;
                    end.X = x;
                    end.Y = y1;
                    Line runner1 = new Line(start, end);
                    start.X = x;
                    start.Y = y1;
                    end.X = x - 7 * len;
                    end.Y = y1;
                    Line runner2 = new Line(start, end);
                    start.X = x - 7 * len;
                    start.Y = y1;
                    end.X = x - (7 + 2) * len;
                    end.Y = y1 - 2 * len;
                    Line runner3 = new Line(start, end);
                    start.X = x - (7 + 2) * len;
                    start.Y = y1 - 2 * len;
                    end.X = x - (7 + 2) * len;
                    end.Y = y + 2 * len;
                    Line runner4 = new Line(start, end);
                    start.X = x - (7 + 2) * len;
                    start.Y = y + 2 * len;
                    end.X = x - 7 * len;
                    end.Y = y;
                    Line runner5 = new Line(start, end);
                    start.X = x - 7 * len;
                    start.Y = y;
                    end.X = x;
                    end.Y = y;
                    Line runner6 = new Line(start, end);

                    Polyspline pipe = new Polyspline();
                    pipe.AddToTail(runner1);
                    pipe.AddToTail(runner2);
                    pipe.AddToTail(runner3);
                    pipe.AddToTail(runner4);
                    pipe.AddToTail(runner5);
                    pipe.AddToTail(runner6);
                    pipe.CloseFigure(engine);
                    Rendering.FillGeometryPrimitive(engine, pipe);
                    Rendering.DrawGeometryPrimitive(engine, pipe);

                    // Two vertical lines are drawn across the outlet part, 1.5*len and 7*len in
                    // from the right edge.
                    start.X = x - len * 1.5;
                    start.Y = y;
                    end.X = x - len * 1.5;
                    end.Y = y1;
                    Rendering.DrawLine(engine, start, end);

                    start.X = x - 7 * len;
                    start.Y = y;
                    end.X = x - 7 * len;
                    end.Y = y1;
                    Rendering.DrawLine(engine, start, end);
                }
                // A strip from 0.1 to 0.15 of the width over the full height is drawn last, on top
                // of the earlier parts.
                using (Style box = new Style())
                {
                    MeasurementUnit unit = new MeasurementUnit(0.5, MeasurementUnitType.Points);
                    box.OutlineProperties.Weight = new LineWeight(unit);
                    engine.Graphics.SetStyle(box);

                    Rectangle2D rect15 = new Rectangle2D(topleft.X + width * 0.1, topleft.Y, 0.05 * width, height);
                    Rendering.FillGeometryPrimitive(engine, rect15);
                    Rendering.DrawGeometryPrimitive(engine, rect15);
                }
            }

        }
        /// <summary>
        /// Draws the text of the element. 
        /// Text is drawn after all other parts based on engine work flow
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            // The tag is drawn only when it is neither empty nor a single space.
            if ((EquipmentTag != "") && (EquipmentTag != " "))
                RotateTag(engine);
            
        }

 
        /// <summary>
        /// Draws a rotated tag.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            // The text is aligned near both axes and given a thin outline, so the box built below
            // controls where the text sits.
            using (Style style = new Style())
            {
                style.TextProperties.VerticalAlignment = VerticalAlignment.Near;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                style.OutlineProperties.Weight = LineWeight.Thin;

                // The font is built from the element style's name, size and style, so disposing it
                // at the end of this block leaves the element's font untouched.
                using(Font fnt=new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = fnt;
                    engine.Graphics.SetStyle(style);

                    IRenderGraphics graphics = engine.Graphics;

                    ParagraphText pt = new ParagraphText("", Rectangle2D.Empty);
                    pt.Text = EquipmentTag;
                    Size2D size = Rendering.MeasureString(engine, EquipmentTag);
                    // The box is centred on the tag point. For example, a 0.6 by 0.2 text at (3,
                    // 3.75) gives a box at (2.7, 3.65) that is 0.6 wide and 0.2 high.
                    pt.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - (size.Width / 2.0), this.EquipmentTagControlPoint.Y - (size.Height / 2.0), size.Width, size.Height);

                    Angle pagerot = new Angle(0, AngleUnitType.Radians);
                    IRenderGraphicsState gs = graphics.SaveState();
                    TransformOperationQueue txQueue = new TransformOperationQueue();
                    Point2D pCentre = new Point2D();

                    if (pt != null)
                        pCentre = CoordinateConverter.WorldToPage(this, pt.BoundingRectangle.Center);

                    if (pt == null)
                        return;

                    // A zero-angle rotation is set about the box centre, converted to page
                    // coordinates.
                    txQueue.Enqueue(new TransformRotate(pagerot, pCentre));
                    graphics.Transform = txQueue.GetCompositeMatrix(graphics.UnitType);

                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Points));
                    // The tag text is filled, and a 0.5 pt outline is then drawn around its box.
                    CoordinateConverter.WorldToPage(this, pt).RenderFill(graphics);
                    CoordinateConverter.WorldToPage(this, pt.BoundingRectangle).RenderOutline(graphics);

                    // The saved state is restored so that the tag's transform does not carry over
                    // to later drawing.
                    graphics.RestoreState(gs);
                }
            }
        }
        #endregion Drawing - Shape, Fill, Outline, Text



        #region Callbacks - Element Location

        /// <summary>
        /// Hooks the connection points events.
        /// </summary>
        protected override void HookConnectionPointsEvents()
        {
            // Defers entirely to the base.
            base.HookConnectionPointsEvents();
        }


        /// <summary>
        /// Called when this connection point is connected to a plug point.
        /// </summary>
        /// <param name="connectionPoint">The connection point.</param>
        /// <param name="plugPoint">The plug point.</param>
        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

            // Acts only for an output point named "Solids Out" that is plugged into a
            // ProcessStream.
            if (plugPoint != null &&
                connectionPoint.Type == ConnectionPointType.Output &&
                connectionPoint.Name == "Solids Out" &&
                plugPoint.Owner is ProcessStream)
            {
                // Stores the stream's ID in streamOut, which SerializeObjectInfo then saves.
                this.streamOut = ((ProcessStream)plugPoint.Owner).ProcessStreamID;
            }
        }

        /// <summary>
        /// Called when this connection point is disconnected from a plug point.
        /// </summary>
        /// <param name="connectionPoint">The connection point.</param>
        /// <param name="plugPoint">The plug point.</param>
        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);

            if (plugPoint != null &&
                connectionPoint.Type == ConnectionPointType.Output &&
                connectionPoint.Name == "Solids")
            {
                // Any plug on an output named "Solids" resets the ID to -1, whatever owns the
                // plug.
                this.streamOut = -1;
            }
        }
        #endregion Callbacks - Element Location

        #region Clone

        /// <summary>
        /// Clones the internals.
        /// </summary>
        /// <param name="shallowCopy">The shallow copy.</param>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base runs first. The early return then leaves copies of any other type with the
            // base's result only.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            if (!(shallowCopy is CentrifugeSingleStage))
                return;

            // Tags control point positioning
           (shallowCopy as CentrifugeSingleStage).pTagControlPointLocation = this.pTagControlPointLocation;
           (shallowCopy as CentrifugeSingleStage).pTagControlPointOffset = this.pTagControlPointOffset;
        }

        #endregion Clone

        /// <summary>
        /// Reports that the element's text cannot be edited. Text can still be set through its
        /// property.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }




    }


}
