/*
 * Defines a diagram element for a splitter unit. It draws either a filled box whose lower edge is
 * two V-shaped notches or, when DrawAsBlock is set, a plain labelled rectangle, and it holds the
 * unit's process data: conditions, heat loss, reactions and a list of Split entries, one per
 * outgoing stream. When the element is added to a diagram with no connection points it gets five
 * inlets, two outlets and a design point, and its yellow tag control point is placed at the box
 * centre plus a stored offset. OnSizePositionChanged, MoveElementPointCallback and
 * DeserializeObjectInfo keep that offset and the tag location in step. OutGoingStreamsToUnit scans
 * the page for streams that start at this unit and grows the Split list, which the archive methods
 * and XmlProcessUnit both use. EquipmentList and ProcessDesignCriteria fill spreadsheet rows from
 * the same data.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;
using System.Collections.Generic;

namespace DorvoTec
{
    /// <summary>
    /// This element represents a generic object. It has standardized graphical representation and behavior.
    /// It also acts as a container for the other elements that can be placed onto a page of the diagram.
    /// </summary>
    [CustomElementType("SplitterBox", "Riley", "Old Library")]
    [Description( "SplitterBox" )]
	[CycadElement("SplitterBox")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class SplitterBox : Custom2DElement, IProcessUnit, IDesignPointContainer
    {
        /// <summary>
        /// Field initializers run before the base constructor, so any field the archive does not
        /// supply keeps the default declared further down. This path does not run the parameterless
        /// constructor's body, so designPoints stays null here and the outline weight set there is
        /// not applied.
        /// </summary>
        [Description("Constructor.")]
        protected SplitterBox(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base part goes first, and DeserializeObjectInfo reads it first as well. Every
            // field below must be read back in exactly this order, because the archive carries no
            // field names.
            base.SerializeObjectInfo(archive);
            // This version tag is what DeserializeObjectInfo compares against to decide which of
            // the later fields exist. Any field appended in future needs a higher version here and
            // a matching gated read.
            archive.WriteVersion(2, 0, 0, 3);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            // Only the tag's absolute location is stored. On reading, the offset from the box
            // centre is derived again from this location.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            // The count is written before the items so the reader knows how many objects to read
            // back. An empty list writes 0 and no items.
            archive.Write(splitterBoxList.Count);
            for (int i = 0; i < splitterBoxList.Count; i++)
            {
                archive.WriteObject(splitterBoxList[i]);
            }
            // The unit-carrying values are written as whole objects. The reader restores each one
            // with ReadObject and an as-cast.
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            // Enums are stored as their integer values, so reordering or renumbering eLid,
            // eVesselMaterialsOfConstruction or eEnergyBalance would change what stored files mean
            // when they are read back.
            archive.Write((int)lid);
            archive.Write((int)materialsOfConstruction);
            archive.WriteObject(heatTransferDuty);
            archive.Write((int)energyBalance);
            archive.WriteObject(heatloss);
            archive.WriteObject(designpt);
            // These four trailing fields are the ones DeserializeObjectInfo reads only for newer
            // archives. Their order here must match the order of the gated reads.
            archive.Write(numberOf);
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
            // ReadVersion returns the version stored in the archive. The conditional reads at the
            // end of this method test it.
            int version = archive.ReadVersion(2, 0, 0, 3);
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            // Read items are appended to the existing list. This method therefore expects
            // splitterBoxList to be empty, as it is after field initialization.
            int myIntsize = archive.ReadInt32();
            for (int i = 0; i < myIntsize; i++)
            {
                // The as-cast turns any stored object that is not a Split into a null entry, and
                // later loops cast every entry to Split.
                splitterBoxList.Add(archive.ReadObject() as Split);
            }
            // An as-cast gives null when the stored object has another type. In that case it
            // replaces the default instance created by the field initializer.
            volume = archive.ReadObject() as VolumeAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            // Casting an int to an enum does not check the range, so an out-of-range stored value
            // comes back as an unnamed enum value.
            lid = (eLid)archive.ReadInt32();
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            heatloss = archive.ReadObject() as EnergyLoss;
            designpt = archive.ReadObject() as DesignPoint;
            // Each of these checks admits a field only for archives newer than the given version.
            // An older archive leaves the field at its initializer: numberOf 1, equipmentType
            // empty, active true, and a fresh ReactionExtList.
            if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                numberOf = archive.ReadInt32();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                equipmentType = archive.ReadString();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                active = archive.ReadBoolean();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                // This is the last field in the archive, matching the last WriteObject in
                // SerializeObjectInfo.
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }
        }

        #region Properties

        /// <summary>
        /// Text drawn when the unit is drawn as a block.
        /// </summary>
        [Category( "Appearance" )]
        [Description( "Text description that is drawn when the unit is drawn as a block." )]
        [Hookable( true )]
        [Recordable( true )]
        [InvalidateOnChanged( true )]
        [MergableProperty( false )]
        [CycadElement]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The guard skips the events and the redraw when the value is unchanged. The
                // changing and changed events bracket the assignment. This text is painted only by
                // the block branch of DrawShape.
                if( base.Text != value )
                {
                    this.RaisePropertyChangingEvent( "Text", false );
                    base.Text = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent( "Text", false );
                }
            }
        }

        /// <summary>
        /// Whether the unit is drawn as a block.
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
                // This flag chooses between the two forms in DrawShape: a labelled rectangle, or
                // the notched outline. Invalidate makes the change visible at once.
                if (drawAsBlock != value)
                {
                    RaisePropertyChangingEvent("DrawAsBlock");

                    this.drawAsBlock = value;

                    Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Visibility of the component.
        /// </summary>
        [Category( "Appearance" )]
        [Description( "Visibility" )]
        [Hookable( true )]
        [Recordable( true )]
        [InvalidateOnChanged( true )]
        [MergableProperty( false )]
        [CycadElement]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                if( base.Visible != value )
                {
                    this.RaisePropertyChangingEvent( "Visible", false );
                    base.Visible = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent( "Visible", false );
                }
            }
        }

        /// <summary>
        /// Style for the element.
        /// </summary>
        [Category( "Appearance" )]
        [Description( "Style" )]
        [Hookable( true )]
        [Recordable( true )]
        [InvalidateOnChanged( true )]
        [MergableProperty( false )]
        [CycadElement]
        public override Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                // Unlike most setters here, the Style events pass true as their second argument.
                // Style supplies the font that RotateTag copies for the equipment tag.
                if( base.Style != value )
                {
                    this.RaisePropertyChangingEvent( "Style", true );
                    base.Style = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent( "Style", true );
                }
            }
        }

        /// <summary>
        /// Layers.
        /// </summary>
        [Category( "Appearance" )]
        [Description( "Set the layer to which this drawing element belongs." )]
        [CycadElement]
        public new ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }

        /// <summary>
        /// Size.
        /// </summary>
        [Category( "Appearance" )]
        [Description( "Size" )]
        [Hookable( true )]
        [Recordable( true )]
        [InvalidateOnChanged( true )]
        [MergableProperty( false )]
        [CycadElement]
        public override Size2D Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                if( base.Size != value )
                {
                    this.RaisePropertyChangingEvent( "Size", false );
                    // Changing the size does not move the connection points.
                    // PositionConnectionPoints runs only from OnAddToDiagram.
                    base.Size = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent( "Size", false );
                }
            }
        }

        /// <summary>
        /// Opacity.
        /// </summary>
        [Category("Appearance")]
        [Description("Opacity")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        public override float Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                if (base.Opacity != value)
                {
                    this.RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

        /// <summary>
        /// Pinpoint.
        /// </summary>
        [Category( "Appearance" )]
        [Description( "Pinpoint" )]
        [CycadElement]
        public new ElementPinPoint PinPoint
        {
            get
            {
                return base.PinPoint;
            }
            set
            {
                if( base.PinPoint != value )
                {
                    this.RaisePropertyChangingEvent( "Pinpoint", false );
                    base.PinPoint = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent( "Pinpoint", false );
                }
            }
        }

        /// <summary>
        /// HeatLoss
        /// </summary>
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
                // The heat loss object feeds the three heat loss parameters written by
                // XmlProcessUnit. No redraw is requested, because nothing drawn depends on it.
                if(heatloss != value)
                {
                    RaisePropertyChangingEvent( "HeatLoss" );
                    this.heatloss = value;
                    RaisePropertyChangedEvent( "HeatLoss" );
                }
            }
        }

        /// <summary>
        /// Connection points.
        /// </summary>
        [Category( "Process Unit" )]
        [Description( "Connection points for the connection of input and output streams to the unit" )]
        [CycadElement]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return base.ConnectionPoints;
            }
        }

        /// <summary>
        /// The number of pieces of equipment that is represented by this symbol.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get
            {
                return this.numberOf;
            }
            set
            {
                // There is no equality guard or range check, so every assignment raises both
                // events, and zero or negative counts are stored as given.
                RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

       
        /// <summary>
        /// List of the process items connected to this unit
        /// </summary>
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get
            {
                return this.componentsList;
            }
            set
            {
                // OnAddToDiagram passes this list to the design point, so it should be set before
                // the element is added to a diagram.
                this.componentsList = value;
            }
        }

        /// <summary>
        /// Input data points.
        /// </summary>
        [Browsable(false )]
        public ConnectionPointCollection Datapoints
        {
            get
            {
                // Nothing in this class assigns dataPoints, so it stays null until a caller sets
                // it.
                return dataPoints;
            }
            set 
            {
                if (dataPoints != value)
                {
                    dataPoints = value;
                }
            }
        }

        /// <summary>
        /// Input data point.
        /// </summary>
        [Browsable(false)]
        public DataPoint Datapoint
        {
            get
            {
                // datapt also starts null and is set only through this property.
                return datapt;
            }
            set
            {
                if (datapt != value)
                {
                    datapt = value;
                }
            }
        }

        /// <summary>
        /// Input design points.
        /// </summary>
        [Browsable( false )]
        public ConnectionPointCollection DesignPoints
        {
            get
            {
                // The parameterless constructor creates this collection and puts designpt in it;
                // an element built from an archive leaves it null.
                return designPoints;
            }
            set { 
                if ( designPoints != value )
                {
                     designPoints = value;
                }
            }
        }
        
        /// <summary>
        /// Design point.
        /// </summary>
        [Browsable( false )]
        public DesignPoint DesignPoint
        {
            get
            {
                // designpt is the same instance the constructor adds to designPoints and
                // OnAddToDiagram adds to ConnectionPoints.
                return designpt;
            }
            set
            {
                if( designpt != value )
                {
                    designpt = value;
                }
            }
        }

        /// <summary>
        /// Control point for displaying the equipment tag text.
        /// </summary>
        private ControlPoint pTagControlPoint;

        /// <summary>
        /// Offset of the control point from the center of the bounding rectangle.
        /// </summary>
        private Point2D pTagControlPointOffset = new Point2D();

        /// <summary>
        /// Whether the unit is drawn as a block.
        /// </summary>
        private bool drawAsBlock;

        /// <summary>
        /// the equipment tag.
        /// </summary>
        [Category( "Process Unit" )]
        [Description( "Gets or sets the ProcessUnitID value." )]
        [CycadElement]
        [Editor( typeof( MultilineTextEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
        public string EquipmentTag
        {
            // The setter redraws but raises no property events. DrawText shows the tag only when
            // it is neither empty nor a single space.
            get { return equipmentTag; }
            set 
            {
                if( equipmentTag != value )
                {
                    equipmentTag = value;
                    Invalidate();
                }
            }
        }
        
        [Browsable( false )]
        public override string FriendlyTypeName
        {
            get
            {
                return "SplitterBox";
            }
        }

        [Browsable( false )]
        public override string Description
        {
            get
            {
                // Description is a fixed string rather than user text. CanGlue decides on other
                // elements by comparing their Description strings in the same way.
                return "SplitterBox";
            }
        }

        /// <summary>
        /// Whether the unit is to be calculated
        /// </summary>
        private bool active = true;

        /// <summary>
        /// Set whether the unit is to be calculated
        /// </summary>
        [Description("Set whether the unit is to be calculated.")]
        [CycadElement]
        [Category("Calculation")]
        public bool Active
        {
            get
            {
                return active;
            }
            set 
            {
                // The flag is stored in the archive but read back only from archives newer than
                // version 1.0.0.2. An older archive leaves it true.
                if ( active != value )
                {
                    this.RaisePropertyChangingEvent("Active");
                    this.active = value;
                    this.RaisePropertyChangedEvent("Active");
                }
            }
        }

        /// <summary>
        /// Reactions associated with this process unit.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();

		/// <summary>
		/// The value is always the fixed text "Reactions". The attached editor does the editing,
		/// and this property has no setter.
		/// </summary>
		[Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Reactions
		{
			get {return reactions;}
		}

        /// <summary>
        /// List of reactions.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                // Both branches return the field as it is, including null when it was set to null
                // or an archive held an object of another type.
                if (reactionExtList != null)
                {
                    return reactionExtList;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (reactionExtList != value)
                {
                    RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// ID of the unit.
        /// </summary>
        [Category("Process Unit")]
        [Description("ID the the currect unit.")]
        [ReadOnly(true)]
        [CycadElement]
        public int ProcessUnitID
        {
            get
            {
                return processUnitID;
            }
            set
            {
                // The ID starts at -1 and changes only through this setter or the archive. No
                // events are raised.
                if (processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }

        /// <summary>
        /// Process type, taken from the type name of the unit.
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            get
            {
                // The type name is split on dots and the second part is taken, so
                // "DorvoTec.SplitterBox" gives "SplitterBox"; a name with no dot makes the index
                // throw.
                string[] parts = this.ToString().Split('.');
                processType = parts[1];
                return processType;
            }
            // A value set here lasts only until the next read, because the getter overwrites
            // processType from the type name every time.
            set
            {
                if (processType != value)
                {
                    processType = value;
                }
            }
        }

        /// <summary>
        /// Description of the equipment.
        /// </summary>
        [Category("Process Unit")]
        [Description("Sets the description of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentDescription
        {
            get { return equipmentDescription; }
            set
            {
                if (equipmentDescription != value)
                {
                    // Like EquipmentTag, this setter redraws but raises no property events.
                    equipmentDescription = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Type, model or additional name of the equipment.
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentType
        {
            get { return equipmentType; }
            set
            {
                if (equipmentType != value)
                {
                    equipmentType = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Opens the editor for the split fractions.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Category("Calculation")]
        [Description("Edit SplitterBox fractions.")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        [Editor(typeof(UIParameterEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Parameters
        {
            // XmlIgnore keeps this editor entry out of XML serialization. The archive does not
            // store it either, so it always starts as "Parameters".
            get { return parameters; }
            set { parameters = value; }
        }

        /// <summary>
        /// A list of materials that are split by this equipment
        /// </summary>
        public ArrayList SplitterBoxList
        {
            // This property and the public field splitterBoxList are the same list. Every entry
            // must be a Split, because OutGoingStreamsToUnit and XmlProcessUnit cast each entry to
            // Split.
            get { return splitterBoxList; }
            set { splitterBoxList = value; }
        }

        /// <summary>
        /// Volume.
        /// </summary>
        [Category("Calculation")]
        [Description("Tank Volume")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public VolumeAndUnit Volume
        {
            get
            {
                return volume;
            }
            set
            {
                // Reference inequality decides whether the events fire. Assigning a different
                // instance with equal contents still raises both events.
                if (volume != value)
                {
                    RaisePropertyChangingEvent("Volume", true);
                    volume = value;
                    RaisePropertyChangedEvent("Volume", true);
                }
            }
        }

        /// <summary>
        /// Materials of construction.
        /// </summary>
        [Category("Vessel")]
        [Description("Tank vessel materials of construction")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get
            {
                return materialsOfConstruction;
            }
            set
            {
                if (materialsOfConstruction != value)
                {
                    RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }

        /// <summary>
        /// Temperature.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("Tank Temperature")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public TemperatureAndUnit Temperature
        {
            get
            {
                return temperature;
            }
            set
            {
                if (temperature != value)
                {
                    RaisePropertyChangingEvent("Temperature", true);
                    temperature = value;
                    RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        /// <summary>
        /// Pressure.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("Tank Pressure")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public PressureAndUnit Pressure
        {
            get
            {
                return pressure;
            }
            set
            {
                if (pressure != value)
                {
                    RaisePropertyChangingEvent("Pressure", true);
                    pressure = value;
                    RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// Lid.
        /// </summary>
        [Category("Equipment")]
        [CycadElement]
        public eLid Lid
        {
            get
            {
                return lid;
            }
            set
            {
                if (lid != value)
                {
                    // The events are raised without the true argument that Volume, Temperature and
                    // Pressure pass.
                    RaisePropertyChangingEvent("Lid");
                    lid = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Lid");
                }
            }
        }

        /// <summary>
        /// Energy balance.
        /// </summary>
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
                if (energyBalance != value)
                {
                    RaisePropertyChangingEvent("EnergyBalance");
                    energyBalance = value;
                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// Heat transfer duty.
        /// </summary>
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
                if (heatTransferDuty != value)
                {
                    RaisePropertyChangingEvent("HeatTransferDuty");
                    heatTransferDuty = value;
                    RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// Position of the equipment tag control point.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            // The setter stores the location but leaves pTagControlPointOffset alone. A location
            // set directly here is replaced by centre plus the old offset the next time
            // OnSizePositionChanged runs. MoveElementPointCallback updates the offset first for
            // that reason.
            get
            {
                return pTagControlPointLocation;
            }
            set
            {
                Point2D p = value;
                if (pTagControlPointLocation != p)
                {
                    // The size and position events are raised inside the property events, because
                    // moving the tag changes the element's drawn area.
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = p;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }


		/// <summary>
		/// Fixed display text for the Reactions editor entry.
		/// </summary>
		private string reactions = "Reactions";

        /// <summary>
        /// Text of the parameters editor entry.
        /// </summary>
        private string parameters = "Parameters";

        /// <summary>
        /// Control point location.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(new MeasurementUnit( 0.5, MeasurementUnitType.Meter ), new MeasurementUnit( 0.5, MeasurementUnitType.Meter ));

         ///<summary>
         ///Eqipment Id
         ///</summary>
         int processUnitID = -1;

         /// <summary>
         /// Equipment tag text
         /// </summary>
         private string equipmentTag = "";

         /// <summary>
         /// Equipment Description text
         /// </summary>
         private string equipmentDescription = "";

         /// <summary>
         /// Equipment Type
         /// </summary>
         private string equipmentType = "";

         /// <summary>
         /// List of the process items connected to this unit
         /// </summary>
         private ArrayList componentsList = new ArrayList();

         /// <summary>
         /// A list of materials that are split by this equipment
         /// </summary>
         public ArrayList splitterBoxList = new ArrayList();
      
         /// <summary>
         /// Number of these components
         /// </summary>
         int numberOf = 1;

        /// <summary>
        /// Volume and Unit
        /// </summary>
        private VolumeAndUnit volume = new VolumeAndUnit();

        /// <summary>
        /// Temperature and Unit
        /// </summary>
        private TemperatureAndUnit temperature = new TemperatureAndUnit();

        /// <summary>
        /// Pressure and Unit 
        /// </summary>
        private PressureAndUnit pressure = new PressureAndUnit();

        /// <summary>
        /// Lid
        /// </summary>
        private eLid lid = eLid.Open;

        /// <summary>
        /// materials of Construction
        /// </summary>
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

        /// <summary>
        /// Heat Transfer Duty
        /// </summary>
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();

        /// <summary>
        /// Energy Balance
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;

        /// <summary>
        /// HeatLoss
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();


        /// <summary>
        /// Process type
        /// </summary>
        string processType = "";

        /// <summary>
        /// Input datapoint
        /// </summary>
        DataPoint datapt;

        /// <summary>
        /// Design point datta
        /// </summary>
        DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Free, "Design Point");

        /// <summary>
        /// Input data points.
        /// </summary>
        private ConnectionPointCollection dataPoints;

        /// <summary>
        /// Input design points.
        /// </summary>
        private ConnectionPointCollection designPoints;

        /// <summary>
        /// Inlet connection point
        /// </summary>
        ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Default, "Inlet1");
        ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Default, "Inlet2");
        ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Default, "Inlet3");
        ConnectionPoint input4 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Default, "Inlet4");
        ConnectionPoint input5 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Default, "Inlet5");

        /// <summary>
        /// Outlet connection point
        /// </summary>
        ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.East, "Stream Out 1");
        ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.East, "Stream Out 2");

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public SplitterBox()
        {
            // A 1-point outline weight on the element's own style is what the notched outline and
            // the block rectangle are drawn with.
            MeasurementUnit w = new MeasurementUnit( 1.0, MeasurementUnitType.Point );
            Style.OutlineProperties.Weight = new LineWeight( w );

            // The collection is created with this element as its owner.
            designPoints = new ConnectionPointCollection(this);

            // The design point object is only seen on the design point page and is not added to the process unit normally.
            if (designPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }            
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Get the control points.
        /// </summary>
        /// <returns>Collection of control points.</returns>
        protected override ControlPointCollection BuildControlPoints()
        {
            // Each rebuild adds the tag point after the base control points.
            ControlPointCollection rv = base.BuildControlPoints();

            // Build the Equipment Tag Control point. 
            if( pTagControlPoint == null )
            {
                // The tag point's real location comes from GetElementPointLocationCallback, which
                // this element handles for it. Yellow sets it apart from the base control points.
                pTagControlPoint = new ControlPoint( ElementPointPositionType.SouthWest, Point2DExtended.Empty );
                pTagControlPoint.FillColor = Color.Yellow;
            }
            rv.Add( pTagControlPoint );

            return rv;
        }

        /// <summary>
        /// Returning true for the tag point routes its location and move requests to the callbacks
        /// below. All other points keep the base behaviour.
        /// </summary>
        public override bool GetElementPointCallbackSupported( ElementPoint elementPoint )
        {
            if( elementPoint == pTagControlPoint )
                return true;
            else
                return base.GetElementPointCallbackSupported( elementPoint );
        }

        /// <summary>
        /// Calculates the control point location.
        /// </summary>
        /// <param name="elementPoint"></param>
        /// <returns></returns>
        public override Point2D GetElementPointLocationCallback( ElementPoint elementPoint )
        {
            // The tag point reports the stored location, which OnSizePositionChanged and
            // MoveElementPointCallback keep up to date.
            if( elementPoint == pTagControlPoint )
                return pTagControlPointLocation;
            return base.GetElementPointLocationCallback( elementPoint );
        }

        /// <summary>
        /// Every move of every point is accepted, and the offset is never adjusted, so
        /// allowAdjustingOffset has no effect here.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Only the tag point is moved by this override. Moves of any other point are ignored,
        /// because the base is not called.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == pTagControlPoint)
            {
                // Example: a tag at (3, 5) dragged by (0.2, -0.1) on a box centred at (2, 4) goes
                // to (3.2, 4.9), and the stored offset becomes (1.2, 0.9).
                Point2D p = EquipmentTagControlPoint;
                p.Offset((Point2D)offset);

                // The offset is recomputed before the location is set, so a later
                // OnSizePositionChanged puts the tag back where it was dropped.
                pTagControlPointOffset.X = p.X - BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = p.Y - BoundingRectangle.Center.Y;

                EquipmentTagControlPoint = p;
            }
        }

        /// <summary>
        /// Invoked when the element is added to the diagram.
        /// </summary>
        /// <param name="document">The document to which this element is added.</param>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // The design point gets this element's components list, so both refer to the list
            // stored in componentsList at this moment.
            designpt.ComponentsList = componentsList;

            // The points are added only to an empty collection, so adding the element to a diagram
            // again does not duplicate them. The order here is the order in which
            // OutGoingStreamsToUnit visits them: five inlets, two outlets, then the design point.
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(input2);
                ConnectionPoints.Add(input3);
                ConnectionPoints.Add(input4);
                ConnectionPoints.Add(input5);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(output2);
                ConnectionPoints.Add(designpt);
            }

            Point2D p = BoundingRectangle.Center;
            // A tag not yet placed goes three quarters of the height below the centre. For example,
            // a 2 m high box moves the tag 1.5 m below the centre. A placed tag keeps its offset.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = BoundingRectangle.Height / 2.0 * 1.5;
           
            // The tag location is always the box centre plus the offset, the same rule
            // OnSizePositionChanged applies.
            p.Offset(pTagControlPointOffset);
            pTagControlPointLocation = p;
            // The connection point offsets are computed from the size at this moment only; later
            // resizes do not recompute them.
            PositionConnectionPoints();
        }

        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The base runs first, so the bounding rectangle used below already reflects the new
            // size and position.
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced by 1 by 1 inch, so the geometry below always
            // works in absolute units.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                Size = new Size2D(
                    new MeasurementUnit(1, MeasurementUnitType.Inches),
                    new MeasurementUnit(1, MeasurementUnitType.Inches));
            }

            // Example: a box centred at (2, 4) with an offset of (0, 1.5) puts the tag at (2,
            // 5.5). The tag therefore moves with the element and keeps its relative place.
            Point2D center = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);

            center.X = center.X + pTagControlPointOffset.X;
            center.Y = center.Y + pTagControlPointOffset.Y;

            pTagControlPointLocation = center;
        }

        /// <summary>
        /// This function positions the connection points.
        /// </summary>
        private void PositionConnectionPoints()
        {
            // These zero values are overwritten on the next line, and likewise for the vertical
            // spacing.
            MeasurementUnit horizontalSpacing = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
            horizontalSpacing = BoundingRectangle.Width;
            MeasurementUnit verticalSpacing = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
            verticalSpacing = BoundingRectangle.Height;

            Point2D offset = new Point2D();
            offset.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
            offset.Y = new MeasurementUnit(0.0, MeasurementUnitType.Meter);

            // Example: for a box 2 m high the two outlets get offsets of 0.5 m and 1.5 m, a
            // quarter and three quarters of the height.
            offset.X = offset.X + (verticalSpacing * 0.25);
            if (output1 != null)
            {
                this.output1.Offset = new Point2DExtended(offset);
            }

            // The offset is reset to zero before the second outlet, so that outlet's value does
            // not build on the first outlet's.
            offset.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
            offset.Y = new MeasurementUnit(0.0, MeasurementUnitType.Meter);

            offset.X = offset.X + (verticalSpacing * 0.75);
            if (output1 != null)
            {
                this.output2.Offset = new Point2DExtended(offset);
            }


            // The inlets use a running sum rather than a reset. Each inlet adds one sixth of the
            // width to the previous one.
            offset.X = new MeasurementUnit(0.0, MeasurementUnitType.Meter);
            offset.Y = new MeasurementUnit(0.0, MeasurementUnitType.Meter);

            // Example: for a box 6 m wide the five inlets get offsets of 1, 2, 3, 4 and 5 m,
            // dividing the width into six equal parts.
            offset.X = offset.X + (horizontalSpacing * (1.0 / 6.0));
            if (input1 != null)
            {
                this.input1.Offset = new Point2DExtended(offset);
            }

            offset.X = offset.X + (horizontalSpacing * (1.0 / 6.0));
            if (input2 != null)
            {
                this.input2.Offset = new Point2DExtended(offset);
            }

            offset.X = offset.X + (horizontalSpacing * (1.0 / 6.0));
            if (input3 != null)
            {
                this.input3.Offset = new Point2DExtended(offset);
            }

            offset.X = offset.X + (horizontalSpacing * (1.0 / 6.0));
            if (input4 != null)
            {
                this.input4.Offset = new Point2DExtended(offset);
            }

            offset.X = offset.X + (horizontalSpacing * (1.0 / 6.0));
            if (input5 != null)
            {
                this.input5.Offset = new Point2DExtended(offset);
            }
        }

        /// <summary>
        /// Process streams leaving this unit.
        /// </summary>
        public ArrayList connectedProcessStreams;

        /// <summary>
        /// This method retrieves all connected outgoing process streams and adds a split entry for each new one.
        /// </summary>
        public void OutGoingStreamsToUnit()
        {
            // The list is reused and emptied on each call, so it reflects only the streams found
            // in this call.
            if (connectedProcessStreams == null)
            {
                connectedProcessStreams = new ArrayList();
            }
            else
            {
                connectedProcessStreams.Clear();
            }

            // This counter always equals the index of the last stream added, which lets the new
            // entry be cast back to set its tag.
            int processStreamNumber = -1;

            // For each connection point every element on the page is scanned, so the element must
            // be on a page. The work grows with points times page elements times plug points.
            for (int i = 0; i < ConnectionPoints.Count; i++)
            {
                ConnectionCollection cnt = ConnectionPoints[i].Connections;
                string connectionpointName = ConnectionPoints[i].Name;

                // Only plug points contained in this connection point's connections count as
                // attached to the unit.
                foreach (Element element in Page.Elements)
                {
                    if (element is ProcessStream)
                    {
                        for (int j = 0; j < element.PlugPoints.Count; j++)
                        {
                            if (cnt.Contains(element.PlugPoints[j]))
                            {

                                // Only a stream whose start point is attached here counts, so
                                // streams ending at the unit are skipped. Each stream found is
                                // tagged with the name of the connection point it leaves from,
                                // such as "Stream Out 1".
                                if (element.PlugPoints[j].Location == element.StartPoint)
                                {
                                    processStreamNumber = processStreamNumber + 1;
                                    connectedProcessStreams.Add(element);
                                    (connectedProcessStreams[processStreamNumber] as ProcessStream).ConnectionTag = connectionpointName;
                                }
                               
                            }

                        }

                    }

                }

                // This check sits inside the connection point loop, so it runs once per point over
                // all streams gathered so far. The found flag keeps to one Split per stream ID.
                bool found = false;
                foreach (ProcessStream ps in connectedProcessStreams)
                {
                    found = false;
                    foreach (object d in splitterBoxList)
                    {
                        // Each entry is cast to Split, so any other object in the list makes the
                        // cast throw.
                        if (((Split)d).ProcessStreamID == ps.ProcessStreamID)
                        {
                            found = true;
                        }
                    }
                    // Example: outgoing streams with IDs 7 and 9 and an existing Split for 7 add
                    // one new Split, for 9, with fraction 0. Splits for streams no longer
                    // connected are never removed here.
                    if (!found)
                    {
                        Split s = new Split(ps.ProcessStreamTagAndPosition.ProcessStreamTag, ps.ProcessStreamID, 0);
                        splitterBoxList.Add(s);
                    }
                }
            }
        }

        /// <summary>
        /// This writes the process unit in a common fortmat
        /// </summary>
        /// <param name="node">node to be written</param>
        /// <param name="doc">document in which node is to be saved.</param>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // The parameter list is created from the node's own document, so it can be appended to
            // that node.
            System.Xml.XmlElement parameters = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml myXML = new CycadXml();

            // One "Split" parameter is written per entry, named by the stream tag, with the
            // fraction as text from ToString.
            foreach (Split s in splitterBoxList)
            {
                myXML.AppendXmlParameterNode(parameters, "Split", s.ProcessStreamTag, s.SplitFraction.ToString());
            }

            // Three heat loss entries follow the splits: the absolute rate with its unit, the
            // model name with an empty unit, and the percentage with its unit.
            myXML.AppendXmlParameterNode(parameters, "Heat Loss Absolute", heatloss.HeatLoss.EnergyRate, heatloss.HeatLoss.Unit);
            myXML.AppendXmlParameterNode(parameters, "Heat Loss Model", heatloss.Model.ToString(), "");
            myXML.AppendXmlParameterNode(parameters, "Heat Loss Percentage", heatloss.HeatLossPercentage.Percentage, heatloss.HeatLossPercentage.Unit);

            // The reactions are written into the same ParameterList before it is attached. The
            // node therefore receives one element holding splits, heat loss and reactions.
            this.reactionExtList.XmlWriteReactions(parameters);
            node.AppendChild(parameters);
        }

        /// <summary>
        /// This functions builds the mass and energy equipment list
        /// </summary>
        /// <param name="row">This is the row in the spreadsheet to be edited</param>
        /// <param name="col">column in which should be editted</param>
        /// <param name="shv">Spread from which contents should be passed in</param>
        /// <returns>a the number of the row that column is being inserted to</returns>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // Example with col 0: type goes in column 1, column 2 is left untouched, then
            // temperature 3, pressure 4, volume 5, design volume 6, materials 7, mass in 8, mass
            // out 9, difference 10, and heat duty 11.
            int c = col;
            int r = row;
            c++;
            // An empty equipment type is filled from the processType field and kept, so later
            // calls see it already set.
            if (equipmentType == "")
            { equipmentType = this.processType; }
            shv.Cells[r, c].Text = equipmentType;
            c++;
            c++;
            shv.Cells[r, c].Text = Temperature.Temperature.ToString() + ", " + Temperature.Unit;
            c++;
            shv.Cells[r, c].Text = Pressure.Pressure.ToString() + ", " + Pressure.Unit;
            c++;
            shv.Cells[r, c].Text = this.VolumeToUnit();
            c++;
            shv.Cells[r, c].Text = this.VolumeDesignToUnit();
            c++;
            shv.Cells[r, c].Text = this.MaterialsOfConstruction.ToString();
            double fluidMassIn = 0;
            double fluidMassOut = 0;
            // The three mass columns use this four-decimal number cell type; the other cells are
            // plain text.
            NumberCellType MassNumber = new NumberCellType();
            MassNumber.DecimalPlaces = 4;



            c++;
            fluidMassIn = this.MassToUnit();
            shv.Cells[r, c].Value = this.MassToUnit();
            shv.Cells[r, c].CellType = MassNumber;
            c++;
            fluidMassOut = this.MassFromUnit();
            shv.Cells[r, c].Value = fluidMassOut;
            shv.Cells[r, c].CellType = MassNumber;
            c++;
            // The difference is out minus in. For example, 10.2 out and 10.5 in shows -0.3, and an
            // unchanged mass flow shows 0.
            shv.Cells[r, c].Value = fluidMassOut - fluidMassIn;
            shv.Cells[r, c].CellType = MassNumber;
            c++;
            shv.Cells[r, c].Text = heatTransferDuty.EnergyRate.ToString() + " " + heatTransferDuty.Unit;
            // The row is returned unchanged, because this method fills a single row from left to
            // right.
            return r;
        }

        /// <summary>
        /// This functions calculates the mass of the process equipment.
        /// </summary>
        private double MassToUnit()
        {
            // A new helper is made on every call, and it takes this unit as input for the mass
            // total.
            MassAndEnergyFlowsProcessUnit massAndEnergyFlows = new MassAndEnergyFlowsProcessUnit();
            return massAndEnergyFlows.MassToUnit(this);
        }

        /// <summary>
        /// This functions calculates the mass out of the process equipment.
        /// </summary>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit massAndEnergyFlows = new MassAndEnergyFlowsProcessUnit();
            return massAndEnergyFlows.MassFromUnit(this);

        }

        /// <summary>
        /// This functions calculates the volume to unit of the unit,
        /// </summary>
        /// <returns></returns>
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit volumeToUnit = new MassAndEnergyFlowsProcessUnit();

            int decplaces = 2;
            // The format becomes "{0:f2}", fixed-point with two decimals. For example, 3.14159 is
            // shown as "3.14" followed by a comma and the units.
            string formatstring = "{0:f" + decplaces + "}";

            double volumeToUnitNumber = volumeToUnit.VolumeToUnit(this);
            string volumeUnits = volumeToUnit.ProcessStreamVolumeUnits();
            return String.Format(formatstring, volumeToUnitNumber) + ", " + volumeUnits;
        }

        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit volumeToUnit = new MassAndEnergyFlowsProcessUnit();

            int decplaces = 2;
            string formatstring = "{0:f" + decplaces + "}";

            // This is the same formatting as VolumeToUnit, applied to the helper's design volume.
            double volumeToUnitNumber = volumeToUnit.VolumeDesignToUnit(this);
            string volumeUnits = volumeToUnit.ProcessStreamVolumeUnits();
            return String.Format(formatstring, volumeToUnitNumber) + ", " + volumeUnits;
        }
        /// <summary>
        /// This function is used to populate the desgin criteria.
        /// </summary>
        /// <param name="Row"> the current row</param>
        /// <param name="pdc"> the spread sheet view</param>
        /// <returns>the row in the spreadsheet</returns>
        public int ProcessDesignCriteria(int Row, SheetView pdc)
        {
            int r = 0;

            // this writes reactions
            r = Row + 1;

            r = reactionExtList.WriteReactionsPDC(r, pdc, reactionExtList.ReactionList);
            r++;

            return r;
        }
        #endregion

        #region Rendering

        /// <summary>
        /// Renders the shape that represents this element.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            // The bounding rectangle is filled first in both forms. The notched outline is then
            // filled and stroked over it.
            Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
            if (drawAsBlock)
            {
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);
                IRenderGraphics g = engine.Graphics;

                // A zero-degree rotation about the text centre leaves the text upright.
                Angle rotation = new Angle(0.0, AngleUnitType.Degree);

                IRenderGraphicsState state = g.SaveState();
                TransformOperationQueue queue = new TransformOperationQueue();
                // Measure the text.
                Size2D size;
                // The label is the element's Text property, laid out in a box the size of the
                // element.
                ParagraphText text = new ParagraphText(this.Text, Rectangle2D.Empty);

                // Draw text
                if (text != null)
                {
                    Point2D center;
                    size = Rendering.MeasureString(engine, text.Text);
                    Rectangle2D rectangle = new Rectangle2D(
                        BoundingRectangle.Center.X - size.Width / 2.0,
                        BoundingRectangle.Center.Y - size.Height / 2.0,
                        size.Width,
                        size.Height);
                    // Apply the transformation
                    text.BoundingRectangle = this.BoundingRectangle;
                    center = text.BoundingRectangle.Center;
                   
                    queue.Enqueue(new TransformRotate(rotation, center));
                    g.Transform = queue.GetCompositeMatrix(g.UnitType);
                    Point2D bottom = new Point2D();
                    bottom.X = text.BoundingRectangle.Center.X;
                    bottom.Y = text.BoundingRectangle.Center.Y;
                    // The centre is passed through GetTransformedPoint, and the text box is then
                    // re-centred there with the element's full width and height.
                    bottom = GetTransformedPoint(bottom);
                    rectangle = new Rectangle2D(
                        bottom.X - BoundingRectangle.Width / 2.0,
                        bottom.Y - BoundingRectangle.Height / 2.0,
                        BoundingRectangle.Width,
                        BoundingRectangle.Height);
                    text.BoundingRectangle = rectangle;

                    // Draw text
                    CoordinateConverter.WorldToPage(this, text).RenderFill(g);

                }

                // Restore the state.
                g.RestoreState(state);
                // Returning here skips the notched outline, so the block form shows only the
                // rectangle and its label.
                return;
            }
            // The outline runs down the left side, across the bottom as four diagonal segments,
            // and up the right side. The bottom corners are raised by a quarter of the width.
            // Example: width 4 m gives points at x offsets 0, 1, 2, 3, 4 alternating between 1 m
            // off the bottom and the bottom itself, which forms two V notches.
            Point2D UpperLeft = new Point2D();
            UpperLeft.Y = BoundingRectangle.Top;
            UpperLeft.X = BoundingRectangle.Left;
            Point2D LowerLeft = new Point2D();
            LowerLeft.Y = BoundingRectangle.Bottom;
            LowerLeft.X = BoundingRectangle.Left;
            MeasurementUnit width = new MeasurementUnit();
            width = BoundingRectangle.Width;

            Point2D a = new Point2D();
            Point2D b = new Point2D();

            a.X = UpperLeft.X;
            a.Y = UpperLeft.Y;
            b.X = LowerLeft.X;
            b.Y = LowerLeft.Y - width / 4.0;

            Line line1 = new Line(a, b);

            a.X = LowerLeft.X;
            a.Y = LowerLeft.Y - width / 4.0;
            b.X = LowerLeft.X + width / 4.0;
            b.Y = LowerLeft.Y;

            Line line2 = new Line(a, b);
            a.X = LowerLeft.X + width / 4.0;
            a.Y = LowerLeft.Y;
            b.X = LowerLeft.X + width / 2.0;
            b.Y = LowerLeft.Y - width / 4.0;

            Line line3 = new Line(a, b);

            a.X = LowerLeft.X + width / 2.0;
            a.Y = LowerLeft.Y - width / 4.0;
            b.X = LowerLeft.X + width / 4.0 * 3.0;
            b.Y = LowerLeft.Y;

            Line line4 = new Line(a, b);

            a.X = LowerLeft.X + width / 4.0 * 3;
            a.Y = LowerLeft.Y;
            b.X = LowerLeft.X + width;
            b.Y = LowerLeft.Y - width / 4.0;

            Line line5 = new Line(a, b);

            a.X = LowerLeft.X + width;
            a.Y = LowerLeft.Y - width / 4.0;
            b.X = UpperLeft.X + width;
            b.Y = UpperLeft.Y;

            Line line6 = new Line(a, b);
            // The six lines are chained in order into one path, so it can be filled and stroked as
            // a single shape.
            Polyspline lines = new Polyspline();
            lines.AddToTail(line1);
            lines.AddToTail(line2);
            lines.AddToTail(line3);
            lines.AddToTail(line4);
            lines.AddToTail(line5);
            lines.AddToTail(line6);
            Rendering.FillGeometryPrimitive(engine, lines);
            Rendering.DrawGeometryPrimitive(engine, lines);
        }

        /// <summary>
        /// Renders the text that represents this element.
        /// </summary>
        /// <param name="engine">The rendering engine.</param>
		protected override void DrawText( IRenderEngine engine )
		{
            // draw Equipment tag control point
            if (equipmentTag != "" && equipmentTag != " ")
            {
                // The equipment tag is drawn here in both forms, while the block label is drawn in
                // DrawShape.
                RotateTag(engine);
            }
        }

        private void RotateTag(IRenderEngine engine)
        {
            // The tag gets its own style, aligned bottom and near with a thin outline. The using
            // blocks dispose of this style and the copied font after drawing.
            using (Style s = new Style())
            {
                s.TextProperties.VerticalAlignment = VerticalAlignment.Bottom;
                s.TextProperties.HorizontalAlignment = StringAlignment.Near;

                s.OutlineProperties.Weight = LineWeight.Thin;
                // Only the font's name, size and style are taken from the element's style.
                using (Font f = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    s.TextProperties.Font = f;
                    engine.Graphics.SetStyle(s);
                    IRenderGraphics g = engine.Graphics;
                    ParagraphText text = new ParagraphText("", Rectangle2D.Empty);
                    text.Text = equipmentTag;
                    Size2D textSize = Rendering.MeasureString(engine, equipmentTag);
                    // The tag box is centred on the tag control point and sized to the measured
                    // text, so it stays centred wherever the point is dragged.
                    text.BoundingRectangle = new Rectangle2D(
                        EquipmentTagControlPoint.X  - textSize.Width / 2.0,
                        EquipmentTagControlPoint.Y  - textSize.Height / 2.0,
                        textSize.Width, textSize.Height);


                    Angle rotation = new Angle(.00, AngleUnitType.Degree);

                    IRenderGraphicsState state = g.SaveState();
                    TransformOperationQueue queue = new TransformOperationQueue();

                    Point2D center = new Point2D();
                    if (text != null)
                    {
                        // The rotation centre is converted to page coordinates before it goes into
                        // the transform, because the graphics draw in page units.
                        center = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
                        queue.Enqueue(new TransformRotate(rotation, center));
                        g.Transform = queue.GetCompositeMatrix(g.UnitType);
                        g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));
                        // The text is filled first, then a half-point outline is drawn around its
                        // box, so the tag appears as boxed text.
                        CoordinateConverter.WorldToPage(this, text).RenderFill(g);
                        CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(g);


                        // Restore the state.
                        g.RestoreState(state);
                    }
                }
            }
        }
        #endregion

        #region Miscellaneous

        /// <summary>
        /// Tells if it is possible to connect with the specified glue point.
        /// </summary>
        /// <param name="plugPoint">Point belonging to this element.</param>
        /// <param name="connectionPoint">Point belonging to another element.</param>
        /// <returns>True if the connection is possible.</returns>
		public override bool CanGlue( ElementPoint plugPoint, ElementPoint connectionPoint )
        {
            // Decisions are made by comparing Description strings: a process stream cannot attach
            // to a point described as "Data Point - Output", and a routing connector can attach
            // only to such a point. Any other pair is left to the base.
            if (plugPoint.Owner.Description == "ProcessStream" && connectionPoint.Description == "Data Point - Output")
                return false;
            else if (plugPoint.Owner.Description == "Routing connector" && connectionPoint.Description != "Data Point - Output")
                return false;
            else
                return base.CanGlue(plugPoint, connectionPoint);
        }


        /// <summary>
        /// Disables the built-in text editing; the unit's text is edited by other means.
        /// </summary>
        /// <returns>Always false.</returns>
        public override bool CanEditText()
        {
            return false;
        }

        protected override void HookConnectionPointsEvents()
        {
            base.HookConnectionPointsEvents();
        }

        protected override void OnConnectedToPlugPoint(
            ConnectionPoint connectionPoint,
            PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
        }

        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
        }

        #endregion

        /// <summary>
        /// The base copy runs first. A copy that is not a SplitterBox gets nothing more from this
        /// override.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
            if (!(shallowCopy is SplitterBox))
                return;

            (shallowCopy as SplitterBox).Volume = (VolumeAndUnit)Volume.Clone();
            (shallowCopy as SplitterBox).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as SplitterBox).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as SplitterBox).EquipmentTag = equipmentTag;
            (shallowCopy as SplitterBox).EquipmentDescription = equipmentDescription;
            (shallowCopy as SplitterBox).Style = (Style)Style.Clone();
            (shallowCopy as SplitterBox).Lid = lid;
            (shallowCopy as SplitterBox).Size = Size;
            (shallowCopy as SplitterBox).MaterialsOfConstruction = materialsOfConstruction;
            (shallowCopy as SplitterBox).EquipmentType = equipmentType;
            (shallowCopy as SplitterBox).HeatLoss = (EnergyLoss)heatloss.Clone();
            (shallowCopy as SplitterBox).NumberOf = numberOf;
            (shallowCopy as SplitterBox).DrawAsBlock = drawAsBlock;
            (shallowCopy as SplitterBox).EquipmentType = equipmentType;
            (shallowCopy as SplitterBox).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as SplitterBox).pTagControlPointOffset = pTagControlPointOffset;
        }
    }
}
