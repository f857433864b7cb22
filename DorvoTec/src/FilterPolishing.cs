/*
 * Models a filter unit as a diagram element. It draws either a vessel symbol (elliptical caps,
 * straight sides and an hourglass of lines) or a filled block with centred text. Its process
 * parameters are edited through properties that mostly raise changing and changed events. Those
 * parameters are saved to a versioned archive and written out as XML and as spreadsheet rows. When
 * the element is first added to a diagram it attaches five connection points plus a design point
 * and positions them. A movable tag control point keeps an offset from the bounding centre, and
 * deserialization, the move callback and OnSizePositionChanged all share that offset. Plugging a
 * process stream into the "Cake" output stores its ID in streamOut, which the archive and the XML
 * output both use.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec

{
    /// <summary>
    /// A custom 2D element that also implements three process unit interfaces; the public
    /// properties carry its inputs and results, and the overridden element callbacks manage its
    /// connection points and its movable tag point.
    /// </summary>
    [CustomElementType("FilterPolishing","Dana","Old Library"), Description("FilterPolishing"), TypeConverter(typeof(CycadElementTypeConverter))]
    [CycadElement("ProcessUnit")]
	public class FilterPolishing:
		Custom2DElement, IProcessUnit, IProcessUnitResults, IDesignPointContainer
	{        

      #region Constructors and Serialize methods

		/// <summary>
		/// Sets a thin outline and creates the design point collection, seeded with the design
		/// point.
		/// </summary>
		public FilterPolishing ()
        {            
            // An outline weight of 0.75 mm is applied to this element's own style, so it lasts
            // only until the Style property is replaced.
            MeasurementUnit SthCkWght = new MeasurementUnit(0.75,MeasurementUnitType.Millimeters);
            this.Style.OutlineProperties.Weight = new LineWeight(SthCkWght);            
            // The design point collection is owned by this element. The field has no initialiser,
            // and neither the archive constructor nor DeserializeObjectInfo sets it, so this
            // constructor is the only place in this class that creates it.
            designPoints = new ConnectionPointCollection(this);
            if (DesignPoints.Count == 0)
            {
                // The collection is new, so this always adds the design point.
                designPoints.Add(designpt);
            }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
		[Description("Constructor.")]
        protected FilterPolishing(StructuredDeserializationArchive archive)
			: base(archive)
		{}

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// Base data is written first so this element's fields follow it, matching the
			// base-then-own order in DeserializeObjectInfo.
			base.SerializeObjectInfo(archive);
            // Bump this whenever a field is appended, and keep the write order below identical to
            // the read order in DeserializeObjectInfo, or older and newer files will misread every
            // later field.
            archive.WriteVersion(2, 0, 0, 9);
            // The ID comes first among this element's fields, and the reader takes it first for
            // every version.
            archive.Write(processUnitID);            
            // WriteObject stores the whole object, which the reader restores with ReadObject and
            // an as cast.
            archive.WriteObject(cakeMoisture);            
            // streamOut holds the ProcessStreamID of the stream plugged into the Cake output, or
            // -1 after that plug is disconnected.
            archive.Write(this.streamOut);
            archive.Write(this.washWaterRatio);
            archive.WriteObject(washingEfficiency);
            archive.Write(this.suspendedSolids);
            // Only the tag location is stored; the reader rebuilds the offset from it and the
            // bounding centre.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject(area);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            // Enum values go out as ints, and the reader narrows them back through Int16.
            archive.Write((int)energyBalance);
            archive.WriteObject(heatTransferDuty);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            // The EnergyLoss object heatloss is what fills this slot, the same object exposed by
            // the HeatLoss property.
            archive.WriteObject(heatloss);
            archive.Write((int)this.designMode);
            archive.Write(numberOf);
            archive.Write((int)materialsOfConstruction);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);
            archive.Write(active);
            // The reaction list goes last, matching the newest version block at the end of the
            // reader.
            archive.WriteObject(reactionExtList);
		}

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);            
            // The stored version gates every optional field below; each block must match the order
            // SerializeObjectInfo writes them, and a new field needs a version bump plus a new
            // "greater than" block at the end.
            double version = (double)archive.ReadVersion(2, 0, 0, 9);
            // This field and the next five, plus the tag location, are read for every file version
            // with no version test.
            processUnitID = archive.ReadInt32();
            // The as cast gives null rather than throwing when the stored object is of another
            // type, so cakeMoisture can come back null.
            cakeMoisture = archive.ReadObject() as ValueAndPercentage;
            this.streamOut = archive.ReadInt32();
            this.washWaterRatio = archive.ReadDouble();
            washingEfficiency = archive.ReadObject() as ValueAndPercentage;
            suspendedSolids = archive.ReadDouble();
            this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
            // Fields not present in older files keep the defaults set by their field initialisers.
            if ((double)version > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                area = archive.ReadObject() as AreaAndUnit;                
                temperature = archive.ReadObject() as TemperatureAndUnit;                
                pressure = archive.ReadObject() as PressureAndUnit;                
                // Enums are written as int and narrowed through Int16 on read, so enum values must
                // stay within the Int16 range to round-trip.
                energyBalance = (eEnergyBalance)(Int16)archive.ReadInt32();
                heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            }
            if ((double)version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                equipmentTag = archive.ReadString();
                equipmentDescription = archive.ReadString();
            }
            // Only files saved at exactly this version hold heatLoss as an EnergyRateAndUnit;
            // later versions hold an EnergyLoss in the same position instead, read into the
            // separate heatloss field.
            if ((double)version == DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            }
            if ((double)version > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                // This block and the next share the same test; heatloss must be read before
                // designMode because that is the writer's order.
                heatloss = archive.ReadObject() as EnergyLoss;
            }
            if ((double)version > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                 this.designMode = (eDesignMode)(Int16)archive.ReadInt32();
            }
            if ((double)version > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                numberOf = archive.ReadInt32();
            }
            if ((double)version > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                materialsOfConstruction = (eVesselMaterialsOfConstruction)(Int16)archive.ReadInt32();
            }
            if ((double)version > DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                this.drawAsBlock = archive.ReadBoolean();
            }
            if ((double)version > DottedVersion.BuildVersion(1, 0, 0, 7))
            {
                equipmentType = archive.ReadString();
            }
            if ((double)version > DottedVersion.BuildVersion(1, 0, 0, 8))
            {
                active = archive.ReadBoolean();
            }
            if ((double)version > DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }

        }
		#endregion      
        
        /// <summary>
        /// Text description that is drawn when the unit is drawn as a block.
        /// </summary>        
        [Category("Appearance"), Description("Text description that is drawn when the unit is drawn as a block."), Hookable(true),Recordable(true),InvalidateOnChanged(true),MergableProperty(false), CycadElement]
		public new string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// The events and the redraw are skipped when the text does not change.
				if (base.Text != value)
				{
					// The changing and changed events bracket the assignment. Invalidate in
					// between requests a redraw, which matters in block mode where DrawShape
					// renders this text.
					base.RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					Invalidate();
					base.RaisePropertyChangedEvent("Text", false);
				}
			}
		}
        /// <summary>
        /// Draw the unit as a block. Used when the drawing type is a Block Flow Diagram
        /// </summary>
        [Category("Appearance"), Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram"), CycadElement]
        public bool DrawAsBlock
        {
            get
            {
                return drawAsBlock;
            }
            set
            {
                // Switching this flag changes which branch of DrawShape runs, so the element is
                // invalidated to redraw in the other form.
                if (this.drawAsBlock != value)
                {
                    base.RaisePropertyChangingEvent("DrawAsBlock");
                    this.drawAsBlock = value;
                    Invalidate();
                    base.RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }
		/// <summary>
		/// The new modifier hides the base property so these attributes apply, while the value
		/// itself is still kept by the base.
		/// </summary>
		[Category("Appearance"), Description("Visibility"),Hookable(true),Recordable(true),MergableProperty(false), CycadElement]
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if (base.Visible != value)
				{
					base.RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					Invalidate();
					base.RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		/// <summary>
		/// Replacing the whole Style replaces the 0.75 mm outline weight set in the constructor
		/// unless the new style carries it.
		/// </summary>
		[Category("Appearance"),  Description("Style"), CycadElement]
		public new Style Style
		{
			get
			{
				return base.Style;
			}
			set
			{
				if (Style != value)
				{
					base.RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					Invalidate();
					base.RaisePropertyChangedEvent("Style", true);
				}
			}
		}

        /// <summary>
        /// Read-only re-declaration; layer membership is changed through the returned collection
        /// itself.
        /// </summary>
        [Category("Appearance"), Description("Set the layer to which this drawing element belongs."), CycadElement]
        public new ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }

        /// <summary>
        /// A pixel-unit size set here is swapped for the centimetre default whenever
        /// OnSizePositionChanged runs.
        /// </summary>
        [Category("Appearance"), Description("Size"), CycadElement]
		public new Size2D Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				if (base.Size != value)
				{	
					base.RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					Invalidate();
					base.RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		/// <summary>
		/// Opacity is stored by the base element; this override adds the change events and a
		/// redraw.
		/// </summary>
		[Category("Appearance"), Description("Opacity"), CycadElement]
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
					base.RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					Invalidate();
					base.RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}

        /// <summary>
        /// The change events carry the name "Pinpoint" while the property is PinPoint, so a
        /// listener matching by name must use that spelling.
        /// </summary>
        [Category("Appearance"), Description("Pinpoint"), CycadElement]
		public new ElementPinPoint PinPoint
		{
			get
			{
				return base.PinPoint;
			}
			set
			{
				if (base.PinPoint != value)
				{
					base.RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					Invalidate();
					base.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}
        /// <summary>
        /// The setter raises no events. Replacing the collection does not carry designpt over, and
        /// OnAddToDiagram adds designpt to ConnectionPoints on its own, separately from this
        /// collection.
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints 
		{
			get 
			{ 
				return designPoints; 
			}
			set 
			{ 
				if (designPoints != value)
				{
					designPoints = value;
				}
			}
        }

        /// <summary>
        /// Sets the calculation mode. 
        /// </summary>
        [Category("Calculation"), Description("Sets the calculation mode.")]		
		public eDesignMode DesignMode
		{
			// No change events are raised here, unlike most properties, so event listeners are not
			// told of a mode change.
			get {return designMode;}
			set 
			{ 
				if (this.designMode != value)
				{
					designMode = value;
				}
			}
		}
        /// <summary>
        /// Exposes the EnergyLoss field heatloss, not the EnergyRateAndUnit field heatLoss with a
        /// capital L.
        /// </summary>
        [Category("EnergyBalance"), CycadElement]
		public EnergyLoss HeatLoss
		{
			get { return heatloss; }
			set
			{
				if (heatloss != value)
				{
					base.RaisePropertyChangingEvent("HeatLoss");
					heatloss = value;
					base.RaisePropertyChangedEvent("HeatLoss");
				}
			}
        }        
        /// <summary>
        /// Hidden from the property grid; this list has no part in serialization or CloneInternals
        /// here, so it starts empty after load or copy.
        /// </summary>
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get { return componentsList; }
            set { componentsList = value; }
        }
        /// <summary>
        /// Both this name and Description return the same fixed text whatever the instance state.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get { return "FilterPolishing"; }
        }
        [Browsable(false)]
        public override string Description
        {
            get { return "FilterPolishing"; }
        }

        /// <summary>
        /// Set whether the unit is to be calculated.
        /// </summary>
        [Description("Set whether the unit is to be calculated."), CycadElement, Category("Calculation")]
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                if (this.active != value)
                {
                    base.RaisePropertyChangingEvent("Active");
                    this.active = value;
                    base.RaisePropertyChangedEvent("Active");
                }
            }
        }
		/// <summary>
		/// Always returns the fixed text "Reactions". The grid shows it only as the entry point for
		/// the attached reaction editor, while the reaction data lives in ReactionList.
		/// </summary>
		[Description("Reactions Property Editor")]
		[Hookable(true),InvalidateOnChanged(true),MergableProperty(false), CycadElement, Editor(typeof(UIReactionEventEditor),typeof(UITypeEditor))]
        public string Reactions
		{
			get{return reactions;}
        }
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            // Both branches return the field as it is, null included.
            get
            {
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
                    // Listeners get events under the name "ReactionList". The list is written to
                    // the archive, to XML and to the design criteria sheet.
                    base.RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    base.RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// ID the the currect unit.  
        /// </summary>
		[Description("ID the the currect unit."), Browsable(false), CycadElement, Category("Process Unit")]
		public int ProcessUnitID
		{
			// Starts at -1 and raises no events when set; it is the first of this element's fields
			// in the archive.
			get 
			{ 
				return processUnitID; 
			}
			set 
			{ 
				if (processUnitID != value)
				{					
					processUnitID = value;
				}
			}
		}

        /// <summary>
        /// Replacing designpt does not touch the collections it was already added to: designPoints
        /// in the constructor and ConnectionPoints on the first OnAddToDiagram.
        /// </summary>
        public DesignPoint DesignPoint
        {
            get { return designpt; }
            set { designpt = value; }
        }
        /// <summary>
        /// The number of pieces of equipment that is represented by this symbol.
        /// </summary>
        [CycadElement, Category("Process Unit"), Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return numberOf; }
            // Raises change events on every assignment, even when the value is unchanged.
            set
            {
                base.RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                base.RaisePropertyChangedEvent("NumberOf", false);
            }
        }
        //Area
		[Category("Vessel"), Description("Filter Area"), Hookable(true),Recordable(true),InvalidateOnChanged(true), CycadElement]
		public AreaAndUnit Area
		{
			// The filter area appears with its unit in the design criteria sheet, read through its
			// Area and Unit text members.
			get { return area; }
			set
			{
				if (area != value)
				{
					base.RaisePropertyChangingEvent("Area", true);
					area = value;
					base.RaisePropertyChangedEvent("Area", true);
				}
			}
		}
        /// <summary>
        /// MOC
        /// </summary>
        [Category("Vessel"), Description("Vessel materials of construction"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			// Defaults to MildSteel; the equipment list writes it as the enum name.
			get {return materialsOfConstruction;}
			set 
			{ 
				if (materialsOfConstruction != value)
				{
					base.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					materialsOfConstruction = value;
					base.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}
        /// <summary>
		/// Filter Temperature
		/// </summary>
        [Category("Operating Conditions"), Description("Filter Temperature"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public TemperatureAndUnit Temperature
		{
			// XmlProcessUnit and both sheet writers read its Temperature and Unit members, so it
			// must be non-null when they run.
			get { return temperature; }
			set
			{
				if (temperature != value)
				{
					base.RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					base.RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}
		/// <summary>
		/// Thickener Pressure
		/// </summary>
        [Category("Operating Conditions"), Description("Thickener Pressure"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public PressureAndUnit Pressure
		{
			// Read the same way as Temperature by the XML and sheet writers, through its Pressure
			// and Unit members.
			get { return pressure; }
			set
			{
				if (pressure != value)
				{
					base.RaisePropertyChangingEvent("Pressure", true);
					pressure = value;
					base.RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}
		[Category("EnergyBalance"), CycadElement]
		public eEnergyBalance EnergyBalance
		{
			// Defaults to Isothermal and is written as its enum name into the XML energy balance
			// list.
			get { return energyBalance; }
			set
			{
				if (energyBalance != value)
				{

                    base.RaisePropertyChangingEvent("EnergyBalance");
					energyBalance = value;
					base.RaisePropertyChangedEvent("EnergyBalance");
				}
			}
		}
		[Category("EnergyBalance"), CycadElement]
		public EnergyRateAndUnit HeatTransferDuty
		{
			// Its EnergyRate and Unit form the last column of the equipment list and the XML Heat
			// Duty entry.
			get { return heatTransferDuty; }
			set
			{
				if (heatTransferDuty != value)
				{
					base.RaisePropertyChangingEvent("HeatTransferDuty");
					heatTransferDuty = value;
					base.RaisePropertyChangedEvent("HeatTransferDuty");
				}
			}
		}
        /// <summary>
        /// The fraction of the feed stream that reports to the Output1 stream.
        /// </summary>
        [Description("The fraction of the feed stream that reports to the Output1 stream.")]
        public ValueAndPercentage CakeMoisture
        {
            // The change events here carry the name "Solids", not CakeMoisture, so a listener
            // filtering on the property name must use that string.
            get
            {
                return cakeMoisture;
            }
            set
            {
                if (cakeMoisture != value)
                {
                    base.RaisePropertyChangingEvent("Solids");
                    cakeMoisture = value;
                    base.RaisePropertyChangedEvent("Solids");
                }
            }
        }
        /// <summary>
        /// A ratio of exactly 0 leaves out the wash water row in ProcessDesignCriteria. The events
        /// carry the name "Wash water".
        /// </summary>
        [Description("The ratio of wash water to the feed solids.")]
        public double WashRatio
        {
            get
            {
                return washWaterRatio;
            }
            set
            {
                if (washWaterRatio != value)
                {
                    base.RaisePropertyChangingEvent("Wash water");
                    washWaterRatio = value;
                    base.RaisePropertyChangedEvent("Wash water");
                }
            }
        }
        /// <summary>
        /// The events carry the name "Washing Efficiency"; its Percentage and Unit text go into the
        /// design criteria sheet.
        /// </summary>
        [Description("The efficiency of the washing.")]
        public ValueAndPercentage WashingEfficiency
        {
            get
            {
                return washingEfficiency;
            }
            set
            {
                if (washingEfficiency != value)
                {
                    base.RaisePropertyChangingEvent("Washing Efficiency");
                    washingEfficiency = value;
                    base.RaisePropertyChangedEvent("Washing Efficiency");
                }
            }
        }
        /// <summary>
        /// The suspended solids in the filtrate in parts per million.
        /// </summary>
        [Category("Calculation"), Description("The suspended solids in the filtrate in parts per million."), CycadElement]
        public double SuspendedSolids
        {
            // The events carry the name "Suspended Solids"; the sheet shows the value with a fixed
            // "ppm" unit.
            get
            {
                return suspendedSolids;
            }
            set
            {
                if (suspendedSolids != value)
                {
                    base.RaisePropertyChangingEvent("Suspended Solids");
                    suspendedSolids = value;
                    base.RaisePropertyChangedEvent("Suspended Solids");
                }
            }
        }
        //ProcessType
        [Category("Process Unit"), Description("Gets or sets the Process Type."),CycadElement]
        public string ProcessType
        {
            get
            {
                // The process type is the part of the type name after the first dot, so ToString
                // must return a dotted name or arr[1] throws.
                string s = this.ToString();
                string[] arr = new string[] { "", "" };
                arr = s.Split(new Char[] { '.' });
                processType = arr[1];
                return processType;
            }
            // The stored value lasts only until the next read, because the getter overwrites
            // processType from the type name each time.
            set { if (processType != value) { processType = value; } }
        }

        /// <summary>
        /// Sets the values for the Connection Points. 
        /// </summary>
		[CycadElement, Description("Sets the values for the Connection Points."), InvalidateOnChanged(true)]
		public new ConnectionPointCollection ConnectionPoints
		{
			// Read-only; the points are added on the first OnAddToDiagram.
			get { return base.ConnectionPoints; }
		}
        #region TagText and Description

        //Tag and Description
        [Category("Process Unit"), Description("Gets or sets the ProcessUnitID value."), CycadElement, Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            // No change events are raised. Invalidate is enough to redraw, because DrawText reads
            // the tag at paint time.
            get { return equipmentTag; }
            set
            {
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// A description of the equipment.
        /// </summary>
        [Category("Process Unit"), Description("A description of the equipment."), CycadElement, Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
            // Like the tag, this changes without events and only triggers a redraw.
            get { return equipmentDescription; }
            set
            {
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// The type, model or additional name of the equipment.
        /// </summary>
        [Category("Process Unit"), Description("The type, model or additional name of the equipment."), CycadElement, Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            // An empty type is replaced by processType when a sheet row is written, and that
            // replacement is stored back into this field.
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
        /// Position of the TagControlPoint
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit"), Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			// Returns the stored location, which OnAddToDiagram, OnSizePositionChanged and the
			// move callback keep up to date.
			get {return pTagControlPointLocation;}
			set 
			{
				Point2D pLocation = (Point2D)value;

				if (pTagControlPointLocation != pLocation)
				{
					// The size-position events are raised inside the property events. The setter
					// leaves the offset alone, so MoveElementPointCallback sets the offset before
					// calling it.
					base.RaisePropertyChangingEvent("pTagControlPoint");
					base.RaiseSizePositionChangingEvent(); 

					pTagControlPointLocation = pLocation;

					base.RaiseSizePositionChangedEvent(); 
					base.RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

        //Tag Control Point
		protected override ControlPointCollection BuildControlPoints()
		{
			// The base control points come first, and then the tag point is appended to them.
			ControlPointCollection cp =  base.BuildControlPoints();
			// The tag control point is created once and reused on later rebuilds.
			if (this.pTagControlPoint == null)
			{
				// GetElementPointCallbackSupported claims this point, so its location comes from
				// GetElementPointLocationCallback rather than from this position type.
				this.pTagControlPoint = new ControlPoint( ElementPointPositionType.BoundingCenter, Point2DExtended.Empty);
				this.pTagControlPoint.FillColor = Color.Yellow;
			}
			cp.Add(this.pTagControlPoint);
			return cp;
		}

		/// <summary>
		/// Only the tag control point is handled by this class's callbacks; every other point goes
		/// to the base.
		/// </summary>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == this.pTagControlPoint)
				return true;
			else
				return base.GetElementPointCallbackSupported(elementPoint);
		}


		/// <summary>
		/// The tag point's position is the stored location, not one derived from the bounding
		/// rectangle.
		/// </summary>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
				return pTagControlPointLocation;

			else
				return base.GetElementPointLocationCallback (elementPoint);
		}


		/// <summary>
		/// Every element point may be moved by any offset.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			// No adjustment is made, so the ref offset and allowAdjustingOffset are left as
			// passed.
			return true;
		}

		/// <summary>
		/// Only the tag control point is handled here, and for any other point this method does
		/// nothing and does not call the base.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == this.pTagControlPoint)
			{
				// Point2D is a value type, so Offset changes only this local copy until the setter
				// stores it.
				Point2D pTagLocation = EquipmentTagControlPoint;
				// Example: a tag at (2, 4.1) dragged by (0.5, 0) moves to (2.5, 4.1); with the
				// centre at (2, 3) the new offset is (0.5, 1.1).
				pTagLocation.Offset(offset);

                // The offset is recorded relative to the centre so OnSizePositionChanged can keep
                // the tag in the same relative place when the element moves.
                pTagControlPointOffset.X = pTagLocation.X - this.BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = pTagLocation.Y - this.BoundingRectangle.Center.Y;

				// Stored through the property so the position and property events fire after the
				// offset is already updated.
				EquipmentTagControlPoint = pTagLocation;
			}
		}
      
        #endregion

        #region ConnectionPoints

        //Connection points

		protected override void OnAddToDiagram(Document document)
		{
			// The base add runs first, before the points are attached and the tag is placed from
			// the bounding rectangle.
			base.OnAddToDiagram(document);

            // Connection points are only added on the first add, so re-adding an element that
            // already has them does not duplicate them.
            if (this.ConnectionPoints.Count == 0)
            {
                this.ConnectionPoints.Add(input1);
                this.ConnectionPoints.Add(input2);
                this.ConnectionPoints.Add(output1);
                this.ConnectionPoints.Add(output2);
                this.ConnectionPoints.Add(output3);
                ConnectionPoints.Add(designpt);
            }
            
            Point2D pCenterBounds = BoundingRectangle.Center;
            // While no offset is stored, the tag goes three quarters of the height down. A stored
            // offset (a copy's, or one dragged before) is kept.
            if (this.pTagControlPointOffset == new Point2D())
                this.pTagControlPointOffset.Y += BoundingRectangle.Height / 2 * 1.5;
            // Example: a 1.5 cm tall element with no stored offset gets (0, 1.125 cm). That puts
            // the tag below the bottom edge, which lies 0.75 cm below the centre.
            pCenterBounds.Offset(this.pTagControlPointOffset);

            this.pTagControlPointLocation = pCenterBounds;
            // Sets offsets for the feed, wash water, filtrate and cake points; the "Wash" output
            // and the design point keep their constructed positions.
            PositionConnectionPoints();
   		}
        
        protected override void OnSizePositionChanged(EventArgs e)
		{
			// The base handler runs before the size check and the tag update.
			base.OnSizePositionChanged (e);

			// A size still in pixels is taken as unset and replaced with a 1 cm by 1.5 cm default.
			if (Size.GetUnitType() == MeasurementUnitType.Pixel)
				base.Size = new Size2D (new MeasurementUnit(1, MeasurementUnitType.Centimeters), new MeasurementUnit(1.5,MeasurementUnitType.Centimeters));
            // The tag follows the element by keeping its stored offset from the bounding centre,
            // e.g. centre (2, 3) with offset (0, 1.1) puts the tag at (2, 4.1).
            Point2D pCenterBounds = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            pCenterBounds.X += this.pTagControlPointOffset.X;
            pCenterBounds.Y += this.pTagControlPointOffset.Y;

            // Only the location moves; the offset stays fixed, so the tag keeps its place relative
            // to the element.
            this.pTagControlPointLocation = pCenterBounds;
       }

        #endregion
        //XmlProcessUnit
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// The parameter list is created from node's owner document so it can be appended to
			// node at the end.
			XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xmlp = new CycadXml();
            // Each entry is appended as name, value and unit. Enum and numeric values are written
            // as ToString text with an empty unit.
            xmlp.AppendXmlParameterNode(parameterList, "Design Mode", this.designMode.ToString(), "");
            xmlp.AppendXmlParameterNode(parameterList, "Temperature", Temperature.Temperature, Temperature.Unit);
            xmlp.AppendXmlParameterNode(parameterList, "Pressure", Pressure.Pressure, Pressure.Unit);
            // cakeMoisture must be non-null here, which an archive object of another type would
            // break through the as cast.
            xmlp.AppendXmlParameterNode(parameterList, "Cake Moisture", this.cakeMoisture.Percentage, this.cakeMoisture.Unit);
            xmlp.AppendXmlParameterNode(parameterList, "Solids Stream", this.streamOut.ToString(), "");
            xmlp.AppendXmlParameterNode(parameterList, "Wash Water Ratio", this.washWaterRatio.ToString(), "");
            // Energy balance values are grouped in their own child element, which is appended to
            // the parameter list after the heat loss entries.
            XmlElement energyBalanceList = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");
            CycadXml xmle = new CycadXml();
            xmlp.AppendXmlParameterNode(energyBalanceList, "Energy Balance", this.energyBalance.ToString(), "");
            xmle.AppendXmlParameterNode(energyBalanceList, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
            // A fresh EnergyLoss does the writing, and this unit's heatloss is passed in as the
            // data.
            EnergyLoss eL = new EnergyLoss();
            
			eL.XmlHeatLoss(this.heatloss, energyBalanceList);
            parameterList.AppendChild(energyBalanceList);
            // Reactions are written straight into the parameter list after the energy balance
            // list, so reactionExtList must be non-null.
            this.reactionExtList.XmlWriteReactions(parameterList);
             
			node.AppendChild(parameterList);			
		}
        /// <summary>
        /// Writes one equipment list row starting one column after col, from type through heat
        /// duty.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // j starts at the caller's column and is advanced before each write. With col = 0 the
            // columns are: type 1, blank size 2, temperature 3, pressure 4, volumes 5 and 6, MOC
            // 7, feed 8, filtrate 9, difference 10, heat duty 11.
            int j = col;
            int i = row;

            j++;
            //Type
            if (this.equipmentType == "")
            {
                // processType holds whatever was last set or computed by the ProcessType getter,
                // and the fallback is stored into equipmentType itself.
                this.equipmentType = this.processType;
            }
            shv.Cells[i, j].Text = this.equipmentType;
            //Size
            j++;
            // The size column is left blank.
            j++;
            //Temperature
            shv.Cells[i, j].Text = Temperature.Temperature + ", " + Temperature.Unit;
            j++;
            //Pressure
            shv.Cells[i, j].Text = Pressure.Pressure + ", " + Pressure.Unit;
            j++;
            //Normal operating volume
            shv.Cells[i, j].Text = this.VolumeToUnit();
            j++;
            //Design operating volume
            shv.Cells[i, j].Text = this.VolumeDesignToUnit();
            j++;
            //MOC

            shv.Cells[i, j].Text = this.MaterialsOfConstruction.ToString();
            //mass balance
            double feed = 0;
            double filtrate = 0;

            // One number cell type with four decimal places is shared by the three mass columns.
            NumberCellType nct = new NumberCellType();
            nct.DecimalPlaces = 4;
            j++;
            // feed holds MassToUnit's result and filtrate holds MassFromUnit's, both computed by
            // the helper for this element.
            feed = this.MassToUnit();
            shv.Cells[i, j].Value = this.MassToUnit();
            shv.Cells[i, j].CellType = nct;
            j++;
            filtrate = this.MassFromUnit();
            shv.Cells[i, j].Value = filtrate;
            shv.Cells[i, j].CellType = nct;
            j++;
            // Filtrate minus feed, e.g. feed 10.0 and filtrate 8.5 give -1.5 in this column.
            shv.Cells[i, j].Value = (filtrate - feed);
            shv.Cells[i, j].CellType = nct;
            j++;
            // Heat duty is written as text, value and unit separated by a space, unlike the comma
            // used for temperature and pressure.
            shv.Cells[i, j].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;
            // The row index is returned unchanged; the caller advances to the next row.
            return i;

        }
        /// <summary>
        /// A new helper is created on each call and given this element to compute from.
        /// </summary>
        private double MassToUnit()
        {
            //from unit screen calculated value        
            MassAndEnergyFlowsProcessUnit meu = new MassAndEnergyFlowsProcessUnit();
            return meu.MassToUnit(this);
        }
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit meu = new MassAndEnergyFlowsProcessUnit();
            return meu.MassFromUnit(this);
        }
        private string VolumeToUnit()
        {
            //density from unit screen calculated value                
            MassAndEnergyFlowsProcessUnit meu = new MassAndEnergyFlowsProcessUnit();
            Int32 Decimals = 2;
            // The format string is built as "{0:f2}", so 3.14159 becomes "3.14", followed by ", "
            // and the helper's volume units.
            String strToDecimal = "{0:f" + Decimals.ToString() + "}";
            double d = meu.VolumeToUnit(this);
            string sUnits = meu.ProcessStreamVolumeUnits();
            return string.Format(strToDecimal, d) + ", " + sUnits;
        }
        private string VolumeDesignToUnit()
        {            
            //Design Massflow from unit screen calculated value                
            MassAndEnergyFlowsProcessUnit meu = new MassAndEnergyFlowsProcessUnit();
            Int32 Decimals = 2;
            String strToDecimal = "{0:f" + Decimals.ToString() + "}";
            // Same formatting as VolumeToUnit, but the value comes from the helper's design
            // volume.
            double d = meu.VolumeDesignToUnit(this);
            string sUnits = meu.ProcessStreamVolumeUnits();
            return string.Format(strToDecimal, d) + ", " + sUnits;
        }
        /// <summary>
        /// Writes the equipment, operating conditions and mass balance sections starting two rows
        /// below row.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            int i = 0;
            // Two rows are skipped first. With row = 10: Equipment heading at 12, type 13, units
            // 14, area 15, Operating Conditions heading 17, temperature 18, pressure 19, Mass
            // Balance heading 21, suspended solids 22, cake 23, washing 24, and wash water 25 if
            // non-zero.
            i = row;
            i++;
            i++;
            // Section headings use an underlined 8 point font in column 1. Labels go in column 1,
            // values in column 3 and units in column 4.
            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Equipment";
            i++;
            pdc.Cells[i, 1].Text = "Type";
            if (this.equipmentType == "")
            {
                // As in EquipmentList, an empty type is replaced by processType and stored back
                // into the field.
                this.equipmentType = this.processType;
            }            
            pdc.Cells[i, 3].Text = this.equipmentType;
            i++;
            pdc.Cells[i, 1].Text = "Number of units";
            pdc.Cells[i, 3].Text = this.numberOf.ToString();

            i++;
            pdc.Cells[i, 1].Text = "Filter Area";
            pdc.Cells[i, 3].Text = Area.Area;
            pdc.Cells[i, 4].Text = Area.Unit;
           
            i++;
            i++;
            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Operating Conditions";
            i++;
            //pressure and temperature
            pdc.Cells[i, 1].Text = "Temperature";
            pdc.Cells[i, 3].Text = Temperature.Temperature;
            pdc.Cells[i, 4].Text = Temperature.Unit;
            i++;
            pdc.Cells[i, 1].Text = "Pressure";
            pdc.Cells[i, 3].Text = Pressure.Pressure;
            pdc.Cells[i, 4].Text = Pressure.Unit;
            i++;
            i++;
            pdc.Cells[i, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[i, 1].Text = "Mass Balance";
            i++;
            //suspended solids
            pdc.Cells[i, 1].Text = "Suspended Solids in Filtrate";
            // Written with default double formatting and a fixed ppm unit.
            pdc.Cells[i, 3].Text = this.suspendedSolids.ToString();
            pdc.Cells[i, 4].Text = "ppm";
            i++;
            //Cake            
            pdc.Cells[i, 1].Text = "Cake Moisture";
            // cakeMoisture and washingEfficiency must be non-null here, since their Percentage and
            // Unit are read directly.
            pdc.Cells[i, 3].Text = this.cakeMoisture.Percentage;
            pdc.Cells[i, 4].Text = this.cakeMoisture.Unit;            
            i++;
            pdc.Cells[i, 1].Text = "Washing Efficiency";
            pdc.Cells[i, 3].Text = this.washingEfficiency.Percentage;
            pdc.Cells[i, 4].Text = this.washingEfficiency.Unit;
            // The wash water ratio row is written only when the ratio is non-zero.
            if (this.washWaterRatio != 0)
            {
                i++;
                pdc.Cells[i, 1].Text = "Wash Water Ratio";
                pdc.Cells[i, 3].Text = this.washWaterRatio.ToString();
                pdc.Cells[i, 4].Text = "fraction";
            }
            
            // Right-align the value and unit columns for every row written by this method, from
            // the starting row through the last one.
            for (int j = row; j <= i; j++)
            {
                pdc.Cells[j, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[j, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }

            // Reaction rows follow directly after the last row written here, and the returned
            // index is the last used row plus one.
            i = this.reactionExtList.WriteReactionsPDC(i, pdc, reactionExtList.ReactionList);
            // The helper's returned row is the last one used, so one is added to give the next
            // free row.
            i++;
            return i;

        }

        //Drawing

		protected override void DrawShape(IRenderEngine engine)
		{
			// Block mode fills and outlines the bounding rectangle and centres the element's Text
			// in it. Otherwise the vessel symbol is drawn.
			if (drawAsBlock)
			{
			    //Fill for the main block stage
				Rendering.FillGeometryPrimitive(engine,this.BoundingRectangle);
				Rendering.DrawGeometryPrimitive(engine,this.BoundingRectangle);

                IRenderGraphics rg = engine.Graphics;
                // A zero-degree rotation about the text centre leaves the text upright while still
                // setting a transform on the graphics.
                Angle rotation = new Angle(0.0, AngleUnitType.Degrees);
                // The graphics state is saved before the transform is set and restored after the
                // text is rendered, so the transform does not carry into later drawing.
                IRenderGraphicsState savePoint = rg.SaveState();
                TransformOperationQueue tq = new TransformOperationQueue();
                Point2D rotatePoint = new Point2D();

                ParagraphText p2 = new ParagraphText(this.Text, Rectangle2D.Empty);

                if (p2 != null)
                {
                    Size2D tsize2 = Rendering.MeasureString(engine, p2.Text);

                    Rectangle2D tb2 = new Rectangle2D(this.BoundingRectangle.Center.X - tsize2.Width / 2, this.BoundingRectangle.Center.Y - tsize2.Height / 2, tsize2.Width, tsize2.Height);

                    p2.BoundingRectangle = BoundingRectangle;
                    rotatePoint = p2.BoundingRectangle.Center;
                    tq.Enqueue(new TransformRotate(rotation, rotatePoint));
                    rg.Transform = tq.GetCompositeMatrix(rg.UnitType);


                    Point2D tc = new Point2D();
                    tc.X = p2.BoundingRectangle.Center.X;
                    tc.Y = p2.BoundingRectangle.Center.Y;
                    // The centre goes through the element's own transform before the text box is
                    // built around it.
                    tc = this.GetTransformedPoint(tc);

                    // The text box is centred on the transformed centre and sized to the whole
                    // bounding rectangle.
                    tb2 = new Rectangle2D(tc.X - this.BoundingRectangle.Width / 2, tc.Y - this.BoundingRectangle.Height / 2, this.BoundingRectangle.Width, this.BoundingRectangle.Height);


                    p2.BoundingRectangle = tb2;
                    // The paragraph is converted from world to page coordinates before it is
                    // filled onto the graphics.
                    CoordinateConverter.WorldToPage(this, p2).RenderFill(rg);
                }
                rg.RestoreState(savePoint);
			}
			else
			{
				MeasurementUnit cy;
                // Half the width, used as the gap and height unit for the tag area below the
                // symbol.
                cy = (BoundingRectangle.Right - BoundingRectangle.Left) / 2;
                MeasurementUnit cyw;
                // One fifth of the height; the top and bottom ellipse caps are each two fifths
                // tall, so the straight sides span the middle part.
                cyw = (BoundingRectangle.Bottom - BoundingRectangle.Top) / 5;

                // Despite their names, pBR holds the top-right corner and pTL2 the bottom-left
                // corner; pTL and pBR2 are top-left and bottom-right.
                Point2D pTL;
				pTL.Y = this.BoundingRectangle.Top;
				pTL.X = this.BoundingRectangle.Left;
                
                Point2D pBR;
				pBR.Y = this.BoundingRectangle.Top;
				pBR.X = this.BoundingRectangle.Right;

                Point2D pTL2;
				pTL2.Y = this.BoundingRectangle.Bottom;
				pTL2.X = this.BoundingRectangle.Left;
                Point2D pBR2;
				pBR2.Y = this.BoundingRectangle.Bottom;
				pBR2.X = this.BoundingRectangle.Right;
                
                // Each cap rectangle spans the full width and is twice cyw tall. Its ellipse
                // centre therefore sits cyw in from the edge, where the straight sides meet the
                // arcs.
                Rectangle2D topE = new Rectangle2D(pTL.X, pTL.Y, pBR.X - pTL.X, cyw*2);
                Rectangle2D bottomE = new Rectangle2D(pTL2.X, pTL2.Y - cyw*2, pBR.X - pTL.X, cyw*2);
                MeasurementUnitPoint2D pt1 = new MeasurementUnitPoint2D();
                MeasurementUnitPoint2D pt2 = new MeasurementUnitPoint2D();

                Polyspline lns = new Polyspline();
                // The top arc is the upper half of an ellipse across the full width, and the
                // bottom arc mirrors it.
                Arc arc1 = new Arc(topE, 180f, 180f);
                // line1 runs down the right side, from the end of the top arc to the start of the
                // bottom arc.
                pt1.X = pBR.X;
                pt1.Y = pBR.Y + cyw;
                pt2.X = pBR2.X;
                pt2.Y = pBR2.Y - cyw;

                Line line1 = new Line(pt1, pt2);
                Arc arc2 = new Arc(bottomE, 0f, 180f);
                // line2 runs up the left side, from the end of the bottom arc back to the start of
                // the top arc.
                pt1.X = pTL.X;
                pt1.Y = pTL2.Y - cyw;
                pt2.X = pTL.X;
                pt2.Y = pTL.Y + cyw;
                Line line2 = new Line(pt1, pt2);
                // Segments are added in order around the outline: top arc, right side, bottom arc,
                // left side. The figure is closed so it can be filled.
                lns.AddToTail(arc1);
                lns.AddToTail(line1);
                lns.AddToTail(arc2);
                lns.AddToTail(line2);
                lns.CloseFigure(engine);
                Rendering.FillGeometryPrimitive(engine, lns);
                Rendering.DrawGeometryPrimitive(engine, lns);
                // The first line runs straight across where the top arc meets the sides.
                pt1.X = pTL.X;
                pt1.Y = pTL.Y + cyw;
                pt2.X = pBR.X;
                pt2.Y = pBR.Y + cyw;
                // These four lines draw a cross from corner to corner between the ends of the
                // straight sides.
                Rendering.DrawLine(engine, pt1, pt2);
                // The second line is a diagonal from the top right to the bottom left.
                pt1.X = pBR.X;
                pt1.Y = pBR.Y + cyw;
                pt2.X = pTL2.X;
                pt2.Y = pTL2.Y - cyw;
                Rendering.DrawLine(engine, pt1, pt2);
                // The third line runs straight across where the bottom arc meets the sides.
                pt1.X = pTL2.X;
                pt1.Y = pTL2.Y - cyw;
                pt2.X = pBR2.X;
                pt2.Y = pBR2.Y - cyw;
                Rendering.DrawLine(engine, pt1, pt2);
                // The fourth line is the other diagonal; with the two horizontals it forms an
                // hourglass between the caps.
                pt1.X = pBR2.X;
                pt1.Y = pBR2.Y - cyw;
                pt2.X = pTL.X;
                pt2.Y = pTL.Y + cyw;
                Rendering.DrawLine(engine, pt1, pt2);
                // These hold the midpoints of the bottom and top edges.
                Point2D TagPoint2 = new Point2D();
                TagPoint2.Y = this.BoundingRectangle.Bottom;
                TagPoint2.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2 + this.BoundingRectangle.Left;
                Point2D TagPoint1 = new Point2D();                
                TagPoint1.Y = this.BoundingRectangle.Top;
                TagPoint1.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2 + this.BoundingRectangle.Left;
                if (equipmentTag != "")
                {
                    Point2D tagpt = new Point2D();
                    tagpt.Y = this.BoundingRectangle.Bottom;
                    tagpt.X = (this.BoundingRectangle.Left + this.BoundingRectangle.Right) / 2;
                    MeasurementUnit tagwt;
                    // Example: a 1 cm wide element gives cy = 0.5 cm and tagwt = 5 cm, so the box
                    // is 10 cm wide, starts 0.5 cm below the bottom and is 1 cm tall. The tag
                    // itself is drawn by DrawText.
                    tagwt = (BoundingRectangle.Right - BoundingRectangle.Left) * 5;
                    // Tag text Geometry
                    Rectangle2D tb = new Rectangle2D(tagpt.X - tagwt, this.BoundingRectangle.Bottom + cy, tagwt * 2, cy * 2);
                    ParagraphText pText = new ParagraphText(equipmentTag, tb);
                    Rectangle2D bno = pText.MinBoundingRectangle;
                    // If the paragraph needs more height than the box, it is rebuilt with that
                    // minimum height and the same width and position.
                    if (bno.Height > pText.BoundingRectangle.Height)
                    {
                        pText = new ParagraphText(equipmentTag, new Rectangle2D(tagpt.X - tagwt, this.BoundingRectangle.Bottom + cy, tagwt * 2, bno.Height));
                    }
                    Rectangle2D tb2 = new Rectangle2D(pText.X, pText.Y, bno.Width, bno.Height);
                }              
                   
			}
		}

        protected override void DrawText(IRenderEngine engine)
        {
            // A tag of a single space is treated like an empty tag and not drawn.
            if (equipmentTag != "" && equipmentTag != " ")
            {
                // RotateTag draws at the tag control point, which can lie outside the bounding
                // rectangle.
                this.RotateTag(engine);
            }
        }
        /// <summary>
        /// Draws the equipment tag centred on the tag control point with a thin outline box around
        /// it.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            // The style and font are both disposed when the using blocks end, after the tag has
            // been rendered.
            using (Style style = new Style())
            {
                style.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                style.OutlineProperties.Weight = LineWeight.Thin;
                // The tag font copies the name, size and style of the element's text font.
                using (Font tagFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = tagFont;
                    engine.Graphics.SetStyle(style);
                    IRenderGraphics rg = engine.Graphics;

                    ParagraphText p2 = new ParagraphText("", Rectangle2D.Empty);
                    p2.Text = this.equipmentTag;
                    Size2D tsize2 = Rendering.MeasureString(engine, equipmentTag);
                    // The box is the measured string size centred on the tag point. For example, a
                    // 2 by 0.4 box around (3, 5) spans x 2 to 4 and y 4.8 to 5.2.
                    Rectangle2D tb2 = new Rectangle2D(this.EquipmentTagControlPoint.X - tsize2.Width / 2, this.EquipmentTagControlPoint.Y - tsize2.Height / 2, tsize2.Width, tsize2.Height);
                    p2.BoundingRectangle = tb2;

                    Angle rotation = new Angle(0.0, AngleUnitType.Degrees);
                    IRenderGraphicsState savePoint = rg.SaveState();
                    TransformOperationQueue tq = new TransformOperationQueue();                    
                    Point2D rotatePoint = new Point2D();

                    if (p2 != null)
                    {
                        // The rotation centre is converted to page coordinates to match the
                        // page-space drawing below.
                        rotatePoint = CoordinateConverter.WorldToPage(this, p2.BoundingRectangle.Center);
                    }
                    if (p2 == null)
                    {
                        return;
                    }
                    tq.Enqueue(new TransformRotate(rotation, rotatePoint));
                    rg.Transform = tq.GetCompositeMatrix(rg.UnitType);

                    // A 0.5 mm weight is set for the outline box drawn around the tag.
                    rg.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeters));
                    CoordinateConverter.WorldToPage(this, p2).RenderFill(rg);
                    CoordinateConverter.WorldToPage(this, p2.BoundingRectangle).RenderOutline(rg);
                    // Restoring the saved state removes the transform and outline weight set for
                    // the tag.
                    rg.RestoreState(savePoint);
                }
            }
        }

        protected override void OnSizePositionChanging(System.EventArgs e)
		{
			// Passes straight through to the base with no added behaviour.
			base.OnSizePositionChanging(e);			
		}

        //Connection positions
        private void PositionConnectionPoints()
        {
            MeasurementUnit h;
            // One fifth of the height, used to shift the wash water and cake points off their
            // anchor.
            h=(BoundingRectangle.Bottom-BoundingRectangle.Top)/5;
            Point2D pt;
            Point2D pt2;
            Point2D pt3;
            Point2D pt4;
            
            
            if (input1 != null)
            {                
                pt.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeters);
                pt.X = new MeasurementUnit(0, MeasurementUnitType.Centimeters);
                output1.PositionType = ElementPointPositionType.Center;
                // The feed point gets a zero offset from its position type.
                input1.Offset = new Point2DExtended(pt);
            }
            if (input2 != null)
            {
                pt2.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeters);
                pt2.X = new MeasurementUnit(0, MeasurementUnitType.Centimeters);
                pt2.Y = pt2.Y - h;
                input2.PositionType = ElementPointPositionType.BottomCenter;
                // The wash water point sits at the bottom centre, lifted h into the element; for a
                // 1.5 cm element that is 0.3 cm above the bottom edge.
                input2.Offset = new Point2DExtended(pt2);
            }
            if (output1 != null)
            {
                pt3.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeters);
                pt3.X = new MeasurementUnit(0, MeasurementUnitType.Centimeters);
                output1.PositionType = ElementPointPositionType.TopCenter;
                // The filtrate point is placed at the top centre with no offset.
                output1.Offset = new Point2DExtended(pt3);
            }
   
            if (output2 != null)
            {
                pt4.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeters);
                pt4.X = new MeasurementUnit(0, MeasurementUnitType.Centimeters);
                pt4.Y = pt4.Y + h;
                output2.Offset = new Point2DExtended(pt4); 
                // The cake point is given a downward offset of h and left to automatic placement.
                output2.PositionType = ElementPointPositionType.Automatic;
            }
            
        }
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint (connectionPoint, plugPoint);            
            // The stream ID is taken only when a ProcessStream plugs into the output point whose
            // name matches this string exactly.
            if ( (plugPoint != null) && (connectionPoint.Type == ConnectionPointType.Output) && (connectionPoint.Name == "Cake") && (plugPoint.Owner is ProcessStream))
            {
                // Only the stream's ID is kept. It then goes to the archive and to the XML "Solids
                // Stream" entry.
                this.streamOut = ((ProcessStream)(plugPoint.Owner)).ProcessStreamID;
            }		
		}
        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)		
		{
			base.OnDisconnectedFromPlugPoint (connectionPoint, plugPoint);            
            // The stream ID is reset to -1 only when the output point name matches this string
            // exactly.
            if ((plugPoint != null) && (connectionPoint.Type == ConnectionPointType.Output) && (connectionPoint.Name == "Cake"))
            {
                // Unlike the connect handler, this test does not check the plug owner's type, so
                // any plug leaving the cake point resets the ID.
                this.streamOut = -1;
            }
        }
        protected override void CloneInternals (BaseObject shallowCopy, bool resetNontransferableData)
		{
			// The base copies first. Area, Temperature, Pressure and Style are then assigned from
			// their Clone results, and the remaining fields listed are copied as they stand.
			base.CloneInternals (shallowCopy, resetNontransferableData);
			// Only copy the unit fields when the copy is the same type.
			if (!(shallowCopy is FilterPolishing))
				return;	            
			(shallowCopy as FilterPolishing).Area = (AreaAndUnit)this.Area.Clone();
            (shallowCopy as FilterPolishing).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			(shallowCopy as FilterPolishing).Pressure = (PressureAndUnit)this.Pressure.Clone();
			(shallowCopy as FilterPolishing).EnergyBalance = this.energyBalance;
			(shallowCopy as FilterPolishing).designMode = this.designMode;
            (shallowCopy as FilterPolishing).equipmentTag = equipmentTag;
            (shallowCopy as FilterPolishing).equipmentDescription = equipmentDescription;
            (shallowCopy as FilterPolishing).ProcessType = processType;
			(shallowCopy as FilterPolishing).Style = (Style)Style.Clone();
			(shallowCopy as FilterPolishing).Size = Size;
            (shallowCopy as FilterPolishing).EquipmentType = equipmentType;
			(shallowCopy as FilterPolishing).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as FilterPolishing).pTagControlPointOffset = pTagControlPointOffset;
        }
        /// <summary>
        /// Reports that the element's text is not edited directly on the element; Text is set
        /// through its property.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }
        #region Fields

        //Flags        
        bool drawAsBlock = false;
        private bool active = true;
		//Reactions Type        
        ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// The fixed text returned by the Reactions property.
        /// </summary>
        private string reactions = "Reactions";
        //Design mode
        private eDesignMode designMode = eDesignMode.Design;
        //values
        private ValueAndPercentage cakeMoisture = new ValueAndPercentage();
        /// <summary>
        /// Zero means no wash water row in the design criteria sheet.
        /// </summary>
        private double washWaterRatio = 0;
        private ValueAndPercentage washingEfficiency = new ValueAndPercentage();
        /// <summary>
        /// Written to the sheet as parts per million.
        /// </summary>
        private double suspendedSolids = 0;

        //Tag control point
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// The tag's offset from the bounding centre. It starts at zero, which OnAddToDiagram reads
        /// as no stored offset.
        /// </summary>
        private Point2D pTagControlPointOffset;

        //DesignPoints
        private ConnectionPointCollection designPoints;
        //ConnectionPoints
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.TopLeft, "Feed");
        private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.TopLeft, "Wash Water");
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.MiddleRightCenter, "Filtrate");
        /// <summary>
        /// The plug handlers match this point's name, "Cake", exactly, so renaming it stops
        /// streamOut from being set.
        /// </summary>
        private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.BottomCenter, "Cake");
        private ConnectionPoint output3 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.MiddleRightCenter, "Wash");
        //Integer connected to streamout
        int streamOut;
        /// <summary>
        /// Shared by designPoints (added in the constructor) and ConnectionPoints (added on the
        /// first OnAddToDiagram).
        /// </summary>
        DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.MiddleCenter, "Design Point");
        /// <summary>
        /// Starts at -1 until the ID is set.
        /// </summary>
        private int processUnitID = -1;
        /// <summary>
        /// An empty tag, or one of a single space, is not drawn by DrawText.
        /// </summary>
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private ArrayList componentsList = new ArrayList();
        private string processType = "";
        private AreaAndUnit area = new AreaAndUnit();        
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		private EnergyLoss heatloss = new EnergyLoss();
        /// <summary>
        /// The initial location is 0.5 cm by 0.5 cm. OnAddToDiagram replaces it from the bounding
        /// centre and the offset.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Centimeters);
        private int numberOf = 1;
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

        #endregion
    }

}
