/*
 * Defines a diagram element for an electrowinning process unit that holds its operating, vessel,
 * heat-transfer and electrolysis settings, draws itself either as a labelled block or as a cell
 * symbol with electrodes and terminals, and exports those settings to XML and spreadsheet sheets.
 * SerializeObjectInfo and DeserializeObjectInfo must stay in step: the reader consumes fields in
 * exactly the order the writer emits them, and later fields are gated by the version stamp read
 * from the archive. When the element joins a diagram, OnAddToDiagram registers its connection
 * points once, places the movable equipment tag at a stored offset from the centre and lays out
 * the point offsets. OnSizePositionChanged and the tag drag callback keep that offset and the tag
 * location consistent. The reporting methods read mostly the private fields rather than the
 * properties, so a field changed without going through its property still shows up in the output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Xml;

using System.Windows;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;


namespace DorvoTec
{
	#region class Electrowinning
	/// <summary>
	/// Element registered as a process unit with its own drawing, tag handle and reporting; its
	/// settings are kept in the private fields declared at the end of the class and in fields
	/// declared next to their properties.
	/// </summary>
	[CustomElementType("Electrowinning", "Sam", "Deprecated")]
	[Serializable()]
	[CycadElement("Process Unit")]
	[Description("Electrowinning")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class Electrowinning :Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IProcessUnitResultsExtended, IVolume, IEvaporationRate, IElectrowinning
	{
        /// <summary>
        /// Chooses between the two drawing paths in DrawShape: false, the default for a bool field,
        /// draws the cell symbol, and true draws a filled rectangle with Text centred in it. It is
        /// read back only from archives newer than 1.0.0.4.
        /// </summary>
        private bool drawAsBlock;
        /// <summary>
        /// Runs for newly created elements; the archive constructor below chains straight to the
        /// base archive constructor and skips this body, so a loaded element gets its heat transfer
        /// and design point collections only from DeserializeObjectInfo.
        /// </summary>
        public Electrowinning()
		{
			// Gives the outline a 0.5-point weight stored in Style, which CloneInternals later
			// copies through Style.Clone.
			MeasurementUnit lineWeight = new MeasurementUnit(0.5, MeasurementUnitType.MeasurementUnit_Points);
			Style.OutlineProperties.Weight = new LineWeight(lineWeight);

            // The two heat transfer points go only into this separate collection, never into
            // ConnectionPoints, and are written and read as a counted list by the serialization
            // methods.
            heatTransferPoints = new ConnectionPointCollection(this);
            heatTransferPoints.Add(heatTransferPtIn);
            heatTransferPoints.Add(heatTransferPtOut);
            designPoints = new ConnectionPointCollection(this);
            // The collection was created on the line above and is still empty, so designpt is
            // always added here; OnAddToDiagram later puts the same designpt into ConnectionPoints
            // as well.
            if (this.DesignPoints.Count == 0) { this.designPoints.Add(designpt); }
		}

		#region Serialization
		// ---------------------------------------------------------------------
		// !!! AS A GUIDELINE CLONE THE SERIALIZE FUNCTIONS !!!
		[Description("Constructor.")]
		protected Electrowinning( StructuredDeserializationArchive archive) :base(archive)
		{
		}

		/// <summary>
		/// Writes the base data, a version stamp and then every field in a fixed order;
		/// DeserializeObjectInfo reads them back in that same order, so a field added here has to
		/// be read at the same position there behind a version test, with the written stamp raised
		/// above the previous one.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo( StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			archive.WriteVersion(2, 0, 0, 7);
			archive.WriteObject(reactionExtList);
			archive.WriteObject(volume);
			archive.WriteObject(motorPower);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.WriteObject(volumeUtilisation);
			archive.WriteObject(gearboxEfficiency);
			// Enum fields are written as Int16 casts of their underlying values, so each value
			// must fit in 16 bits.
			archive.Write((Int16)energyBalance);
            archive.Write((Int16)reactorModel);
            archive.Write((Int16)designMode);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.Write((Int16)heatTransferEquipment);
            archive.WriteObject(heatTransferCoefficient);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(heatTransferDeltaT);
            archive.WriteObject(evaporationRate);
            archive.Write((Int16)lid);
            archive.Write((Int16)bottom);
            archive.Write((Int16)agitationEquipment);
            archive.Write((Int16)materialsOfConstruction);

            

            // A null collection is written as a count of 0, so the reader still finds the count it
            // expects and loads no points.
            if (heatTransferPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                // Count first, then each point; every entry must be a HeatTransferPoint or the
                // cast throws InvalidCastException.
                archive.Write(heatTransferPoints.Count);
                for (int i = 0; i < heatTransferPoints.Count; i++)
                {
                    archive.WriteObject((HeatTransferPoint)heatTransferPoints[i]);
                }
            }

            if (designPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                // Same layout for design points; every entry must be a DesignPoint for the cast to
                // succeed.
                archive.Write(designPoints.Count);
                for (int i = 0; i < designPoints.Count; i++)
                {
                    archive.WriteObject((DesignPoint)designPoints[i]);
                }
            }
            // designpt is written once more on its own after the list, and the reader assigns this
            // trailing object to designpt last.
            archive.WriteObject(designpt);

            archive.WriteObject(deltaC);
            // Only the absolute tag location is stored; DeserializeObjectInfo rebuilds
            // pTagControlPointOffset from it and the element's bounding rectangle.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject(heatingFluid);
            archive.WriteObject(coolingFluid);
            archive.WriteObject(heatloss);
            archive.WriteObject(heatTransfer);
            archive.Write(numberOf);
            archive.WriteObject(electrolysisCurrent);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);
            archive.Write(active);
        }

		/// <summary>
		/// Reads fields in the order SerializeObjectInfo writes them; the value returned by
		/// ReadVersion decides how reactions are read and which trailing fields exist. Fields that
		/// an older archive does not hold keep their initializer values, for example active stays
		/// true and equipmentType stays empty for an archive stamped 1.0.0.4.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo( StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			int deserializersVersion = archive.ReadVersion(2, 0, 0, 7);
            int heatTransferPts;
            if (deserializersVersion < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                // i holds the count read once and j counts the reactions read, so a stored count
                // of 0 adds nothing.
                for (int i = archive.ReadInt32(), j = 0; j < i; j++)
                {
                    // The as cast yields null when the stored object is not a Reaction, and that
                    // null is added to the list as well.
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
               reactionExtList = archive.ReadObject() as ReactionExtList;
            }
			// Each as cast yields null rather than throwing when the stored object has a different
			// type, leaving that field null.
			volume = archive.ReadObject() as VolumeAndUnit;
			motorPower = archive.ReadObject() as PowerAndUnit;
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
			gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
			energyBalance = (eEnergyBalance)archive.ReadInt32();
            reactorModel = (eReactorModel)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferEquipment = (eHeatTransferEquipment)archive.ReadInt32();
            heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            lid = (eLid)archive.ReadInt32();
            bottom = (eBottom)archive.ReadInt32();
            agitationEquipment = (eAgitatorType)archive.ReadInt32();
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

            
            // Count written by SerializeObjectInfo; it is 0 when the writer's collection was null
            // or empty.
            heatTransferPts = 0;
            heatTransferPts = archive.ReadInt32();

            // The collection is created only when it is still null and at least one point is
            // stored, so with a count of 0 it can stay null, which the writer handles by writing 0
            // again.
            if (heatTransferPoints == null && heatTransferPts > 0) { heatTransferPoints = new ConnectionPointCollection(this); }

            if (heatTransferPoints != null)
            {
                HeatTransferPoint heatTransferPt = new HeatTransferPoint(ConnectionPointType.Input, ElementPointPositionType.Upper_Middle);
                // Loaded points are appended to whatever the collection already holds.
                for (int i = 0; i < heatTransferPts; i++)
                {
                    heatTransferPt = archive.ReadObject() as HeatTransferPoint;
                    if (heatTransferPoints != null) { heatTransferPoints.Add(heatTransferPt); }
                }
            }

            heatTransferPts = 0;
            // The same local now holds the design point count.
            heatTransferPts = archive.ReadInt32();

            if (designPoints == null && heatTransferPts > 0) { designPoints = new ConnectionPointCollection(this); }

            if (designPoints != null)
            {
                for (int i = 0; i < heatTransferPts; i++)
                {
                    // Each loaded design point passes through designpt on its way into the
                    // collection; the standalone object read next then replaces designpt.
                    designpt = archive.ReadObject() as DesignPoint;
                    if (designPoints != null) { designPoints.Add(designpt); }
                }
            }

            // This is the separately written designpt, so after loading designpt refers to this
            // object rather than to the last list entry.
            designpt = archive.ReadObject() as DesignPoint;
            deltaC = archive.ReadObject() as CompositionValueAndUnit;
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The offset is location minus the current bounding rectangle centre: a tag stored at
            // (3, 4.5) on a unit centred at (2, 3) gives an offset of (1, 1.5), which
            // OnSizePositionChanged and OnAddToDiagram reapply later.
            this.pTagControlPointOffset.X = pTagControlPointLocation.X - BoundingRectangle.Center.X;
            this.pTagControlPointOffset.Y = pTagControlPointLocation.Y - BoundingRectangle.Center.Y;
            heatingFluid = archive.ReadObject() as CompositionSelection;
            coolingFluid = archive.ReadObject() as CompositionSelection;

            if (deserializersVersion == DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            }

            if (deserializersVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
               heatloss = archive.ReadObject() as EnergyLoss;
               heatTransfer = archive.ReadObject() as HeatTransfer;
            }

            if (deserializersVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                numberOf = archive.ReadInt32();
            }

            if (deserializersVersion > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                electrolysisCurrent = archive.ReadObject() as ElectrolysisCurrent;
            }

            if (deserializersVersion > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                drawAsBlock = archive.ReadBoolean();
            }
            if (deserializersVersion > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                equipmentType = archive.ReadString();
            }
            if (deserializersVersion > DottedVersion.BuildVersion(1, 0, 0, 7))
            {
                active = archive.ReadBoolean();
            }
		}
		#endregion

		#region CloneInternals
		// ---------------------------------------------------------------------
		protected override void CloneInternals( BaseObject shallowCopy, bool resetNontransferableData)
		{
            // The base class copies its own part first; the settings of this class are then copied
            // onto shallowCopy.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // The early return keeps the casts below from throwing when the copy is of another
            // type. Each reference field cloned below must be non-null, since Clone is called on
            // it directly. Enums, strings and numbers are assigned as values, some through public
            // setters that raise the copy's property events. Fields not named below, such as lid,
            // bottom, agitationEquipment, deltaC, active, processUnitID, designpt and the point
            // collections, keep whatever shallowCopy already held.
            if (false == (shallowCopy is Electrowinning))
            {
                return;
            }

            ((Electrowinning)shallowCopy).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
 
            ((Electrowinning)shallowCopy).Volume = (VolumeAndUnit)Volume.Clone();
            ((Electrowinning)shallowCopy).MotorPower = (PowerAndUnit)MotorPower.Clone();
            ((Electrowinning)shallowCopy).Temperature = (TemperatureAndUnit)Temperature.Clone();
            ((Electrowinning)shallowCopy).Pressure = (PressureAndUnit)Pressure.Clone();
            ((Electrowinning)shallowCopy).VolumeUtilisation = (ValueAndPercentage)VolumeUtilisation.Clone();
            ((Electrowinning)shallowCopy).GearboxEfficiency = (ValueAndPercentage)GearboxEfficiency.Clone();
            ((Electrowinning)shallowCopy).EnergyBalance = energyBalance ;
            ((Electrowinning)shallowCopy).reactorModel = reactorModel;
            ((Electrowinning)shallowCopy).designMode = this.designMode;
            ((Electrowinning)shallowCopy).equipmentTag = this.equipmentTag;
            ((Electrowinning)shallowCopy).equipmentDescription = this.equipmentDescription;
            ((Electrowinning)shallowCopy).ProcessType = this.processType;
            ((Electrowinning)shallowCopy).heatTransferEquipment = this.heatTransferEquipment;
            ((Electrowinning)shallowCopy).heatTransfer = (HeatTransfer)this.heatTransfer.Clone();
            ((Electrowinning)shallowCopy).heatTransferCoefficient = (HeatTransferAndUnit)this.heatTransferCoefficient.Clone();
            ((Electrowinning)shallowCopy).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            ((Electrowinning)shallowCopy).heatTransferDeltaT = (TemperatureAndUnit)this.heatTransferDeltaT.Clone();
            ((Electrowinning)shallowCopy).Style = (Style)this.Style.Clone();
            ((Electrowinning)shallowCopy).heatingFluid = (CompositionSelection)this.heatingFluid.Clone();
            ((Electrowinning)shallowCopy).coolingFluid = (CompositionSelection)this.coolingFluid.Clone();
            ((Electrowinning)shallowCopy).electrolysisCurrent = (ElectrolysisCurrent)this.electrolysisCurrent.Clone();
            ((Electrowinning)shallowCopy).EquipmentType = this.equipmentType;
            ((Electrowinning)shallowCopy).HeatLoss = (EnergyLoss)this.heatloss.Clone();
            ((Electrowinning)shallowCopy).EvaporationRate = (EvaporationRateAndUnit)this.evaporationRate.Clone();
            ((Electrowinning)shallowCopy).MaterialsOfConstruction = this.materialsOfConstruction;
            ((Electrowinning)shallowCopy).NumberOf = this.numberOf;
            ((Electrowinning)shallowCopy).DrawAsBlock = this.drawAsBlock;


            ((Electrowinning)shallowCopy).pTagControlPointLocation = pTagControlPointLocation;
            ((Electrowinning)shallowCopy).pTagControlPointOffset = pTagControlPointOffset;
        }
		#endregion
        // ---------------------------------------------------------------------------
        #region Properties
        // ---------------------------------------------------------------------
        [Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return "Electrowinning";
			}
		}

        // ---------------------------------------------------------------------
        [Browsable(false)]
		public override string Description
		{
			get
			{
                return "Electrowinning";
			}
		}

        // ---------------------------------------------------------------------
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
        // *** Made CycadElement since we're using the categorized 'Element Info' property grid ***
        [CycadElement()]
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Events and Invalidate fire only on a real change, so assigning the same string
                // causes no redraw; in block mode DrawShape centres this text inside the
                // rectangle.
                if (base.Text != value)
                {
                    RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        // ---------------------------------------------------------------------
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement()]
        public bool DrawAsBlock
        {
            get
            {
                return drawAsBlock;
            }

            set
            {
                // Invalidate between the events makes DrawShape run again and switch between the
                // block and the cell symbol.
                if (drawAsBlock != value)
                {
                    RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        // ---------------------------------------------------------------------
        private string undoableProperty;
        /// <summary>
        /// Not written by SerializeObjectInfo nor copied by CloneInternals, so its value lasts only
        /// for this instance; unlike the appearance setters it does not call Invalidate itself.
        /// </summary>
        [InvalidateOnChanged(true)]
        [Category("Custom Properties"), Description("Gets or sets the NonUndoableProperty's value.")]
        public string UndoableProperty
        {
            get
            {
                return undoableProperty;
            }
            set
            {
                if (undoableProperty != value)
                {
                    RaisePropertyChangingEvent("UndoableProperty", false);
                    undoableProperty = value;
                    RaisePropertyChangedEvent("UndoableProperty", false);
                }
            }
        }

        // ---------------------------------------------------------------------
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
        // *** Made CycadElement since we're using the categorized 'Element Info' property grid ***
        [CycadElement()]
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Same pattern as Text: the base value changes only when it differs, and
                // Invalidate runs between the changing and changed events.
                if (base.Visible != value)
                {
                    RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Visible", false);
                }
            }
        }
		// +++ STANDARD BASEOBJECT MEMBERS +++        
        // ---------------------------------------------------------------------
		[Category("Appearance")]
		[Description( "Style")]
        // *** Made CycadElement since we're using the categorized 'Element Info' property grid ***
        [CycadElement()]
        public new Style Style
		{
			get
			{
				return base.Style;
			}
			set
			{
				// The comparison reads this.Style, which returns base.Style, so it behaves like
				// the base comparisons used by the other hiding properties.
				if (this.Style != value)
				{
                    RaisePropertyChangingEvent( "Style", true);
                    base.Style = value;
					Invalidate();
                    RaisePropertyChangedEvent( "Style", true);
				}
			}
		}

		// ---------------------------------------------------------------------
		[Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        // *** Made CycadElement since we're using the categorized 'Element Info' property grid ***
        [CycadElement()]
        public new ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}

        // ---------------------------------------------------------------------
        [Category("Appearance")]
		[Description( "Size")]
        // *** Made CycadElement since we're using the categorized 'Element Info' property grid ***
        [CycadElement()]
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
                    RaisePropertyChangingEvent( "Size", false);
                    base.Size = value;
					Invalidate();
                    RaisePropertyChangedEvent( "Size", false);
				}
			}
		}


        // ---------------------------------------------------------------------
        [Category("Appearance")]
		[Description( "Opacity")]
        // *** Made CycadElement since we're using the categorized 'Element Info' property grid ***
        [CycadElement()]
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
                    RaisePropertyChangingEvent( "Opacity", false);
                    base.Opacity = value;
					Invalidate();
                    RaisePropertyChangedEvent( "Opacity", false);
				}
			}
		}

		// ---------------------------------------------------------------------
		[Category("Appearance")]
		[Description("Pinpoint")]
        // *** Made CycadElement since we're using the categorized 'Element Info' property grid ***
        [CycadElement()]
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
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
					Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

		// ---------------------------------------------------------------------
		[Category("Process Unit")]
		[Description( "Connection points for the connection of input and output streams to the unit")]
		// *** Made CycadElement since we're using the categorized 'Element Info' property grid ***
        [CycadElement()]
        public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}		

        private int numberOf = 1;

        [CycadElement()]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get
            {
                return numberOf;
            }
            // There is no equality check here, so the change events fire even when the same number
            // is assigned.
            set
            {
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// Adds the yellow tag handle to the base handles. The ControlPoint is created once and the
        /// same object is added on every rebuild, which the callbacks below rely on because they
        /// recognise the handle by reference.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection controlPoints = base.BuildControlPoints();

            if (pTagControlPoint == null)
            {
                // GetElementPointCallbackSupported reports this handle, and
                // GetElementPointLocationCallback returns pTagControlPointLocation for it in place
                // of the TopRight position given here.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.TopRight, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);

            return controlPoints;
        }


        /// <summary>
        /// One object reached from several places: designPoints (added by the default constructor),
        /// ConnectionPoints (added by OnAddToDiagram) and the DesignPoint property. OnAddToDiagram
        /// also hands it componentsList.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Middle, "Design Point");

        // ---------------------------------------------------------------------
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get { return designpt; }
            set
            {
                if (designpt != value)
                {
                    designpt = value;
                }
            }

        }

        /// <summary>
        /// Starts null; the default constructor creates it, and for loaded elements
        /// DeserializeObjectInfo creates it only when the archive holds at least one design point.
        /// The setter replaces it without raising events.
        /// </summary>
        private ConnectionPointCollection designPoints;

        // ---------------------------------------------------------------------
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get { return designPoints; }
            set
            {
                if (designPoints != value)
                {
                    designPoints = value;
                }
            }
        }

        /// <summary>
        /// Set without change events; exported as the Design Mode parameter in XmlProcessUnit.
        /// </summary>
        private eDesignMode designMode = eDesignMode.Design;
        [Category("Calculation"), Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get { return designMode; }
            set
            {
                if (designMode != value) { designMode = value; }
            }
        }

        /// <summary>
        /// Point at which the equipment tag is centred when drawn; the initial (0.5, 0.5) inch
        /// value is replaced in OnAddToDiagram by the bounding rectangle centre plus
        /// pTagControlPointOffset.
        /// </summary>
        private IxdaLio.CycadDOM.Geometry2D.Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.MeasurementUnit_Inches);

        [ReadOnly(true)]
        [Category("Process Unit"), Description("Position of the TagControlPoint")]
        public IxdaLio.CycadDOM.Geometry2D.Point2D EquipmentTagControlPoint
        {
            get
            {
                return pTagControlPointLocation;
            }

            // Only an actual change raises events: the size/position events wrap the assignment,
            // and both sit inside property events that use the name pTagControlPoint rather than
            // the property name.
            set
            {
                Point2D val = value;
                if (pTagControlPointLocation != val)
                {
                    this.RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = val;
                    RaiseSizePositionChangedEvent();
                    this.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        #region Element Points (callback)
        // ---------------------------------------------------------------------
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // The tag handle is matched by reference; any other point follows the base behaviour.
            if (elementPoint == pTagControlPoint) { return true; }

            return base.GetElementPointCallbackSupported(elementPoint);
        }

        //object callback to get the real element points layout
        public override IxdaLio.CycadDOM.Geometry2D.Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            Point2D temp = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom);

            // The tag handle reports the stored tag location, so the handle and the drawn tag sit
            // at the same point.
            if (elementPoint == pTagControlPoint)
            {
                return pTagControlPointLocation;
            }

            return base.GetElementPointLocationCallback(elementPoint);
        }

        // ---------------------------------------------------------------------
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Lets every point move and leaves offset untouched, whatever allowAdjustingOffset
            // asks for.
            return true;
        }
        //object callback that indicates you can move the control point
        // ---------------------------------------------------------------------
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Only the tag handle is moved by this override; other points passed in are not
            // repositioned here.
            if (elementPoint == pTagControlPoint)
            {
                // The offset from the centre is stored before the location is set. With the centre
                // at (2, 3) and the tag at (2, 4.125), a drag of (0.5, 0) gives a location of
                // (2.5, 4.125) and an offset of (0.5, 1.125), which OnSizePositionChanged keeps
                // when the unit later moves.
                Point2D pTagPosition = EquipmentTagControlPoint;
                pTagPosition.Offset(offset);
                this.pTagControlPointOffset.X = pTagPosition.X - BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = pTagPosition.Y - BoundingRectangle.Center.Y;
                EquipmentTagControlPoint = pTagPosition;
            }

        }
        // ---------------------------------------------------------------------
        protected override void OnAddToDiagram(Document document)
        {
            // designpt receives componentsList here; the ComponentsList setter later passes a new
            // list on to heatingFluid but not to designpt.
            base.OnAddToDiagram(document);

            designpt.ComponentsList = this.componentsList;

            
            // Points are registered only while ConnectionPoints is empty, so a second call does
            // not duplicate them; the order is inlet, outlet, vent, gas in, cathode and the design
            // point.
            if (this.ConnectionPoints.Count == 0)
            {
                this.ConnectionPoints.Add(this.input1);
                this.ConnectionPoints.Add(this.output1);
                
                this.ConnectionPoints.Add(this.gasOut);
                this.ConnectionPoints.Add(this.gasIn);
                this.ConnectionPoints.Add(this.cathodeOut);

                this.ConnectionPoints.Add(designpt);
            }

            // Now that the object has been loaded, set the tag control point.
            Point2D controlPointStart = this.BoundingRectangle.Center;

            // We'll make the offset equal to the starting distance to make it more
            // easily seen (otherwise it overlaps the object).
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;

            // The Y offset starts at 0.75 of the height; for a 1.5 inch high unit the
            // tag sits 1.125 inches from the centre after the first add.
            controlPointStart.Offset(pTagControlPointOffset);

            // The tag location is rebuilt from the offset here, so a location loaded from the
            // archive is replaced by the centre plus the offset.
            this.pTagControlPointLocation = controlPointStart;

            // Connection point offsets depend on the bounding rectangle width, so they are laid
            // out after the base call and after the tag has been placed.
            PositionConnectionPoints();
        }

        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e); // This is important when implementing code for this function
            // A size still in pixels (not sized yet) is replaced by a fixed 2.5 by 1.5 inch size; setting Size
            // here raises this event again, but then the unit is inches and the branch is skipped.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                this.Size = new Size2D(new MeasurementUnit(2.5, MeasurementUnitType.MeasurementUnit_Inches), new MeasurementUnit(1.5, MeasurementUnitType.MeasurementUnit_Inches));
            }

            //keep the unit and control point location proportional
            Point2D temp = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            // Moving or resizing keeps the tag at the same offset from the centre: moving a unit
            // centred at (2, 3) to (4, 3) with an offset of (0, 1.125) puts the tag at (4, 4.125).
            // Connection point offsets are not recomputed in this handler, only in OnAddToDiagram.
            temp.X = temp.X + this.pTagControlPointOffset.X;
            temp.Y = temp.Y + this.pTagControlPointOffset.Y;
            pTagControlPointLocation = temp;
        }

        // !!! CONNECTIONPOINTS LAYOUT
        private void PositionConnectionPoints()
        {
            MeasurementUnit dim;
            dim = new MeasurementUnit();
            // dim is half the width; for the 2.5 inch default width it is 1.25 inches.
            dim = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;

            Point2D inletPoint = new Point2D();
            inletPoint.X = new MeasurementUnit(0, MeasurementUnitType.MeasurementUnit_Inches);
            inletPoint.Y = new MeasurementUnit(-0.2, MeasurementUnitType.MeasurementUnit_Inches);
            // gasIn gets a Y offset of minus 0.2 inch minus a third of the half-width: for a 2.5
            // inch wide unit that is -0.2 - 1.25 / 3, about -0.617 inch, from its Upper_Middle
            // anchor.
            inletPoint.Y -= (dim / 3);

            Point2DExtended inletPointEx = new Point2DExtended(inletPoint);
            gasIn.Offset = inletPointEx;

            MeasurementUnit small;
            small = new MeasurementUnit();
            // small is 5% of the width, 0.125 inch at 2.5 inches, and large below is 25%, 0.625
            // inch.
            small = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.05;

            // Cathode Out
            Point2D orePoint = new Point2D();
            MeasurementUnit large;
            large = new MeasurementUnit();
            large = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.25;
            orePoint.X = new MeasurementUnit(0, MeasurementUnitType.MeasurementUnit_Inches);
            orePoint.Y = new MeasurementUnit(0, MeasurementUnitType.MeasurementUnit_Inches);

            // Each block resets both coordinates of the shared orePoint before applying its own
            // shift, so no earlier shift carries over. The position types set here replace the
            // ones given at construction; cathodeOut, for example, moves from Right_Upper to
            // Lowest_Middle.
            if (input1 != null)
            {
                orePoint.Y = new MeasurementUnit(0, MeasurementUnitType.MeasurementUnit_Inches);
                orePoint.X = new MeasurementUnit(0, MeasurementUnitType.MeasurementUnit_Inches);
                // The inlet is shifted by minus half of small, -0.0625 inch in X for a 2.5 inch
                // wide unit.
                orePoint.X -= ((small) / 2);
                this.input1.PositionType = ElementPointPositionType.Left_Middle;
                this.input1.Offset = new Point2DExtended(orePoint);
            }


            if (output1 != null)
            {
                orePoint.Y = new MeasurementUnit(0, MeasurementUnitType.MeasurementUnit_Inches);
                orePoint.X = new MeasurementUnit(0, MeasurementUnitType.MeasurementUnit_Inches);
                // The outlet gets the mirror shift, +0.0625 inch in X for a 2.5 inch wide unit.
                orePoint.X += ((small) / 2);
                this.output1.PositionType = ElementPointPositionType.Right_Middle;
                this.output1.Offset = new Point2DExtended(orePoint);
            }

            if (gasOut != null)
            {
                orePoint.Y = new MeasurementUnit(0, MeasurementUnitType.MeasurementUnit_Inches);
                orePoint.X = new MeasurementUnit(0, MeasurementUnitType.MeasurementUnit_Inches);
                // The vent gets a Y offset of minus half of large, -0.3125 inch for a 2.5 inch
                // wide unit.
                orePoint.Y -= (large) / 2;
                this.gasOut.PositionType = ElementPointPositionType.Lowest_Centre;
                this.gasOut.Offset = new Point2DExtended(orePoint);
            }

            if (cathodeOut != null)
            {
                orePoint.Y = new MeasurementUnit(0, MeasurementUnitType.MeasurementUnit_Inches);
                orePoint.X = new MeasurementUnit(0, MeasurementUnitType.MeasurementUnit_Inches);
                // The cathode gets a Y offset of plus small, 0.125 inch for a 2.5 inch wide unit.
                orePoint.Y += (small) ;
                this.cathodeOut.PositionType = ElementPointPositionType.Lowest_Middle;
                this.cathodeOut.Offset = new Point2DExtended(orePoint);
            }
        }
        #endregion
        // +++ END STANDARD ELEMENT MEMBERS +++        

        private HeatTransfer heatTransfer = new HeatTransfer();
        [Category("EnergyBalance")]
        [CycadElement()]
        [Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        public HeatTransfer HeatTransfer
        {
            get
            {
                // Every read copies the equipment choice from the HeatTransfer object into
                // heatTransferEquipment and calls Invalidate. Serialization, XML and the reports
                // use that field, so it matches the HeatTransfer object only after a read here or
                // after a direct set of HeatTransferEquipment.
                heatTransferEquipment = heatTransfer.HeatTransferEquipment;
                Invalidate();
                return heatTransfer;
            }
            set
            {
                if (heatTransfer != value)
                {
                    RaisePropertyChangingEvent("HeatTransfer");
                    heatTransfer = value;
                    RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }

        private EnergyLoss heatloss = new EnergyLoss();
        [Category("EnergyBalance")]
        [CycadElement()]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            get
            {
                return heatloss;
            }
            set
            {
                if (heatloss != value)
                {
                    RaisePropertyChangingEvent("HeatLoss");
                    heatloss = value;
                    RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        private ArrayList componentsList = new ArrayList();

        [Category("Process Unit")]
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get { return componentsList; }
            set 
            {
                componentsList = value;
                // Only heatingFluid receives the new list; coolingFluid and designpt keep the
                // lists they already had, and no change events are raised.
                if (heatingFluid != null)
                {
                    this.heatingFluid.ComponentList = value; 
                }
        
            }
        }

        // ---------------------------------------------------------------------
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get
            {
                // Returns the field as it is, null included; the setter's events carry the name
                // Selected.
                if (selectedList != null)
                {
                    return selectedList;
                }
                return null;
            }
            set
            {
                if (selectedList != value)
                {
                    RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    RaisePropertyChangedEvent("Selected", true);
                }
            }
        }

        /// <summary>
        /// Its Component is exported as the Heating Fluid parameter, and its ComponentList follows
        /// the ComponentsList setter.
        /// </summary>
        private CompositionSelection heatingFluid = new CompositionSelection();
        [Category("HeatTransfer")]
        public CompositionSelection HeatingFluid
        {
            get { return heatingFluid; }
            set
            {
                if (heatingFluid != value)
                {
                    RaisePropertyChangingEvent("HeatingFluid");
                    heatingFluid = value; ;
                    RaisePropertyChangedEvent("HeatingFluid");
                }
            }
        }

        private CompositionSelection coolingFluid = new CompositionSelection();
        [Category("HeatTransfer")]
        public CompositionSelection CoolingFluid
        {
            get { return coolingFluid; }
            set
            {
                if (coolingFluid != value)
                {
                    RaisePropertyChangingEvent("CoolingFluid");
                    coolingFluid = value;
                    RaisePropertyChangedEvent("CoolingFluid");
                }
            }
        }


        private bool active = true;
        [CycadElement()]
        [Category("Calculation"), Description("Set whether the unit is to be calculated.")]
        public bool Active
        {
            get { return active; }
            set
            {
                if (active != value)
                {
                    RaisePropertyChangingEvent("Active");
                    active = value;
                    RaisePropertyChangedEvent("Active");
                }
            }
        }

        /// <summary>
        /// Stays -1 until something assigns an ID; the setter raises no events and the grid shows
        /// it read-only.
        /// </summary>
        private int processUnitID = -1;

        [CycadElement()]
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("The ProcessUnitID value.")]
        public int ProcessUnitID
        {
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

        // ---------------------------------------------------------------------
        private string processType = "";

        [CycadElement()]
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        public string ProcessType
        {
            get
            {
                // Takes the second dot-separated part of ToString; if that yields
                // "DorvoTec.Electrowinning" the result is "Electrowinning". A string
                // with no dot makes split[1] throw, and any value set through the setter is
                // replaced on the next read.
                string str = this.ToString();
                string[] split = { "", "" };
                split = str.Split('.');
                processType = split[1];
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

        // ---------------------------------------------------------------------
        private string equipmentTag = "";

        /// <summary>
        /// Drawn by DrawText at the tag location whenever it is neither empty nor a single space,
        /// hence the Invalidate on change; also exported as EquipmentTag in XML.
        /// </summary>
        [CycadElement()]
        [Category("Process Unit")]
        [Description("Gets or sets the ProcessUnitID value.")]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentTag
        {
            get
            {
                return equipmentTag;
            }
            set
            {
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }
            }
        }

        // ---------------------------------------------------------------------
        private string equipmentDescription = "";

        [CycadElement()]
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentDescription
        {
            get
            {
                return equipmentDescription;
            }
            set
            {
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    Invalidate();
                }
            }
        }



        // ---------------------------------------------------------------------
        private string equipmentType = "";

        /// <summary>
        /// When empty, EquipmentList and ProcessDesignCriteria fill it from the processType field,
        /// which holds only what was last set, loaded or computed by the ProcessType getter;
        /// producing either report therefore changes the stored value.
        /// </summary>
        [CycadElement()]
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentType
        {
            get
            {
                return equipmentType;
            }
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
        /// Defaults to Extent; XmlProcessUnit writes it into both the Model and the Type entries.
        /// </summary>
        private eReactorModel reactorModel = eReactorModel.Extent;

        [Category("Reactions")]
        [Description("Gets or sets the ProcessUnitID value.")]
        public eReactorModel ReactorModel
        {
            get
            {
                return reactorModel;
            }
            set
            {
                if (reactorModel != value)
                {
                    reactorModel = value;
                }
            }
        }

        /// <summary>
        /// Supplies the CurrentEfficiencyList in XML and the current, voltage and efficiency rows
        /// of ProcessDesignCriteria; the setter raises no events.
        /// </summary>
        private ElectrolysisCurrent electrolysisCurrent = new ElectrolysisCurrent();

        [CycadElement()]
        [Category("Calculation")]
        public ElectrolysisCurrent ElectrolysisCurrent
        {
            get
            {
                return electrolysisCurrent;
            }
            set
            {
                if (electrolysisCurrent != value)
                {
                    electrolysisCurrent = value;
                }
            }
        }

        /// <summary>
        /// Read-only hook for the reaction editor: it returns the fixed text held in the reactions
        /// field and is excluded from XmlSerializer output by XmlIgnore.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable(true), InvalidateOnChanged(true), MergableProperty(false)]
        [Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [CycadElement()]
        public string Reactions
        {
            get
            {
                return reactions;
            }
        }

        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                // Returns reactionExtList as it is, null included.
                if (reactionExtList != null)
                {
                    return reactionExtList;
                }
                return null;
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

        [Category("Vessel")]
        [Description("Electrowinning Mixer Power")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        public PowerAndUnit MotorPower
        {
            get
            {
                return motorPower;
            }
            set
            {
                // The change events carry the name Power, not MotorPower, so listeners matching on
                // the name must use that string.
                if (motorPower != value)
                {
                    RaisePropertyChangingEvent("Power", true);
                    motorPower = value;
                    RaisePropertyChangedEvent("Power", true);
                }
            }
        }

        [CycadElement()]
        [Category("Calculation"), Description("Electrowinning Volume")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        public VolumeAndUnit Volume
        {
            get
            {
                return volume;
            }
            set
            {
                // Volume, together with its liquid volume, is exported as one utilisation node in
                // XmlProcessUnit.
                if (volume != value)
                {
                    RaisePropertyChangingEvent("Volume", true);
                    volume = value;
                    RaisePropertyChangedEvent("Volume", true);
                }
            }
        }

        [Category("Operating Conditions")]
        [Description("Electrowinning Temperature")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [CycadElement()]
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

        [Category("Operating Conditions")]
        [Description("Electrowinning Pressure")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [CycadElement()]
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
          /// Defaults to Isothermal and is exported both in ParameterList and in EnergyBalanceList.
          /// </summary>
          [Category("EnergyBalance")]
        [CycadElement()]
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
                    this.energyBalance = value;
                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// Not copied by CloneInternals and not exported; its events carry the lower-case name
        /// deltaC.
        /// </summary>
        private CompositionValueAndUnit deltaC = new CompositionValueAndUnit();

        [Category("Process Unit")]
        [Description("Sets the change in concentration across the electrowining cell")]
        public CompositionValueAndUnit DeltaC
        {
            get
            {
                return deltaC;
            }
            set
            {
                if (deltaC != value)
                {
                    RaisePropertyChangingEvent("deltaC");
                    deltaC = value;
                    RaisePropertyChangedEvent("deltaC");
                }
            }
        }


        // +++ Equipment Instance Parameters +++

        [Category("Equipment")]
        public eAgitatorType AgitationEquipment
        {
            get { return agitationEquipment; }
            set
            {
                if (agitationEquipment != value)
                {
                    RaisePropertyChangingEvent("AgitationEquipment");
                    agitationEquipment = value;
                    RaisePropertyChangedEvent("AgitationEquipment");
                }
            }
        }
        [Category("Equipment")]
        public eHeatTransferEquipment HeatTransferEquipment
        {
            get { return heatTransferEquipment; }
            set
            {
                // The events use a name with spaces. A value set here is overwritten the next time
                // the HeatTransfer getter is read, since that getter copies the choice from the
                // HeatTransfer object.
                if (heatTransferEquipment != value)
                {
                    RaisePropertyChangingEvent("Heat Transfer Equipment");
                    heatTransferEquipment = value;
                    RaisePropertyChangedEvent("Heat Transfer Equipment");
                }
            }
        }
        [Category("HeatTransfer"), Description("Change in temperature between inlet and outlet of heat transfer equipment")]
        public TemperatureAndUnit HeatTransferDeltaT
        {
            get { return heatTransferDeltaT; }
            set
            {
                // The events use the name Heat Transfer DeltaT with spaces.
                if (heatTransferDeltaT != value)
                {
                    RaisePropertyChangingEvent("Heat Transfer DeltaT");
                    heatTransferDeltaT = value;
                    RaisePropertyChangedEvent("Heat Transfer DeltaT");
                }
            }
        }

        /// <summary>
        /// ProcessDesignCriteria adds an evaporation row only when this rate's text parses to a
        /// non-zero number.
        /// </summary>
        [Category("Calculation")]
        [CycadElement()]
        public EvaporationRateAndUnit EvaporationRate
        {
            get
            {
                return evaporationRate;
            }
            set
            {
                if (evaporationRate != value)
                {
                    RaisePropertyChangingEvent("EvaporationRate");
                    evaporationRate = value;
                    RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }

        [Category("EnergyBalance")]
        [CycadElement()]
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
        /// Saved and loaded, but neither copied by CloneInternals nor exported by the report
        /// methods.
        /// </summary>
        [Category("Equipment")]
        public eLid Lid
        {
            get { return lid; }
            set
            {
                if (lid != value)
                {
                    RaisePropertyChangingEvent("Lid");
                    lid = value;
                    RaisePropertyChangedEvent("Lid");
                }
            }
        }
        /// <summary>
        /// Same handling as Lid: serialized, not cloned, not exported.
        /// </summary>
        [Category("Equipment")]
        public eBottom Bottom
        {
            get { return bottom; }
            set
            {
                if (bottom != value)
                {
                    RaisePropertyChangingEvent("Bottom");
                    bottom = value;
                    RaisePropertyChangedEvent("Bottom");
                }
            }
        }
        [Category("HeatTransfer"), Description("Overall heat transfer coefficient between vessel and heat transfer equipment")]
        public HeatTransferAndUnit HeatTransferCoefficient
        {
            get { return heatTransferCoefficient; }
            set
            {
                if (heatTransferCoefficient != value)
                {
                    // The events use the name Heat Transfer Coefficient with spaces; the value is
                    // exported as a ParameterList entry.
                    RaisePropertyChangingEvent("Heat Transfer Coefficient");
                    heatTransferCoefficient = value;
                    RaisePropertyChangedEvent("Heat Transfer Coefficient");
                }
            }
        }

        /// <summary>
        /// Exported in XML and shown in ProcessDesignCriteria as Volume Utilisation with its unit.
        /// </summary>
        [Category("Vessel"), Description("Percentage of the total volume that is active")]
        public ValueAndPercentage VolumeUtilisation
        {
            get { return volumeUtilisation; }
            set
            {
                if (volumeUtilisation != value)
                {
                    RaisePropertyChangingEvent("VolumeUtilisation");
                    volumeUtilisation = value;
                    RaisePropertyChangedEvent("VolumeUtilisation");
                }
            }
        }

        [Category("Vessel"), Description("Efficiency of the motorgearbox for stirring")]
        public ValueAndPercentage GearboxEfficiency
        {
            get { return gearboxEfficiency; }
            set
            {
                if (gearboxEfficiency != value)
                {
                    // The events use the name Gearbox Efficiency with a space.
                    RaisePropertyChangingEvent("Gearbox Efficiency");
                    gearboxEfficiency = value;
                    RaisePropertyChangedEvent("Gearbox Efficiency");
                }
            }
        }


        /// <summary>
        /// Defaults to MildSteel; appears in the seventh column after col in EquipmentList and as
        /// Materials Of Construction in ProcessDesignCriteria.
        /// </summary>
        [Category("Vessel"), Description("Vessel materials of construction")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [CycadElement()]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get { return materialsOfConstruction; }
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
        /// Not serialized or cloned; stored and returned without events.
        /// </summary>
        [Browsable(false)]
        public Reaction ReactionSingle
        {
            get
            {
                return reactionSingle;
            }
            set
            {
                reactionSingle = value;
            }
        }

        #endregion // Properties
        // ---------------------------------------------------------------------------
        #region Methods

        // ---------------------------------------------------------------------
        protected override void DrawShape(IRenderEngine engine)
		{
            // Block mode draws a filled, outlined rectangle with the Text label centred in it and
            // then returns before any cell geometry is drawn.
            if (drawAsBlock)
            {
                Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);


                IRenderGraphics g = engine.Graphics;
                // The angle is zero, so the rotation leaves the label unrotated; the graphics
                // state is saved first and restored after drawing so the transform does not carry
                // into later drawing.
                IxdaLio.CycadDOM.Measurement.Angle angle = new IxdaLio.CycadDOM.Measurement.Angle(0, AngleUnitType.MeasurementUnit_Degree);
                IRenderGraphicsState graphicsState = g.SaveState();
                TransformOperationQueue queue = new TransformOperationQueue();

                Point2D rotationCenter = new Point2D();

                ParagraphText pText = new ParagraphText(this.Text, Rectangle2D.Empty);
                if (pText != null)
                {
                    Size2D txtSize = Rendering.MeasureString(engine, pText.Text);
                    Rectangle2D txtRect = new Rectangle2D(this.BoundingRectangle.Center.X - txtSize.Width / 2,
                        this.BoundingRectangle.Center.Y - txtSize.Height / 2, txtSize.Width, txtSize.Height);

                    pText.BoundingRectangle = this.BoundingRectangle;
                    rotationCenter = pText.BoundingRectangle.Center;

                    queue.Enqueue(new TransformRotate(angle, rotationCenter));

                    g.Transform = queue.GetCompositeMatrix(g.UnitType);

                    Point2D tRotationCenter = new Point2D();

                    tRotationCenter.X = pText.BoundingRectangle.Center.X;
                    tRotationCenter.Y = pText.BoundingRectangle.Center.Y;

                    // The label rectangle becomes the whole bounding rectangle re-centred on the
                    // transformed centre, and RenderFill draws it after conversion to page
                    // coordinates.
                    tRotationCenter = this.GetTransformedPoint(tRotationCenter);

                    txtRect = new Rectangle2D(tRotationCenter.X - this.BoundingRectangle.Width / 2, tRotationCenter.Y - this.BoundingRectangle.Height / 2,
                    this.BoundingRectangle.Width, this.BoundingRectangle.Height);

                    pText.BoundingRectangle = txtRect;

                    CoordinateConverter.WorldToPage(this, pText).RenderFill(g);
                }

                g.RestoreState(graphicsState);

                return;
            }           



            MeasurementUnit inc = new MeasurementUnit();
            // inc splits the width into 12 steps and sizes most of the cell drawing: 2.5 / 12,
            // about 0.208 inch, for the default width.
            inc = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 12;

            Point2D topLeftBalloon = new Point2D();
            topLeftBalloon.Y = this.BoundingRectangle.Top + (inc / 2);
            topLeftBalloon.X = this.BoundingRectangle.Left;

            Point2D topRightBalloon = new Point2D();
            topRightBalloon.Y = this.BoundingRectangle.Top + (inc / 2);
            topRightBalloon.X = this.BoundingRectangle.Right;

            Point2D botLeftBalloon = new Point2D();
            botLeftBalloon.Y = this.BoundingRectangle.Bottom - (inc / 2);
            botLeftBalloon.X = this.BoundingRectangle.Left;

            Point2D botRightBalloon = new Point2D();
            botRightBalloon.Y = this.BoundingRectangle.Bottom - (inc / 2);
            botRightBalloon.X = this.BoundingRectangle.Right;

            Point2D botMiddleBalloon = new Point2D();
            botMiddleBalloon.Y = this.BoundingRectangle.Bottom;
            botMiddleBalloon.X = (this.BoundingRectangle.Left + this.BoundingRectangle.Right) / 2;

            Point2D topMiddleBalloon = new Point2D();
            topMiddleBalloon.Y = this.BoundingRectangle.Top;
            topMiddleBalloon.X = (this.BoundingRectangle.Right + this.BoundingRectangle.Left) / 2;

            Point2D topLeftElectrode = new Point2D();
            topLeftElectrode.Y = this.BoundingRectangle.Bottom;
            topLeftElectrode.X = this.BoundingRectangle.Left;

            Point2D topRightElectrode = new Point2D();
            topRightElectrode.Y = this.BoundingRectangle.Bottom;
            topRightElectrode.X = this.BoundingRectangle.Right;

            // Outline, fill, then outline again, so the border ends up drawn on top of the fill.
            Rendering.DrawRectangle(engine, this.BoundingRectangle);
            Rendering.FillRectangle(engine, this.BoundingRectangle);

            Rendering.DrawRectangle(engine, this.BoundingRectangle);

            // Starting point will be the middle of the cell to the top of cell for each electrode
            Point2D elecTopStartingPoint = new Point2D();
            Point2D elecBotStartingPoint = new Point2D();

            // line for top of cell
            elecTopStartingPoint.Y = this.BoundingRectangle.Top;
            elecTopStartingPoint.X = this.BoundingRectangle.Left;

            // line for bottom of cell (1.5 times the size of the electrode so we have space for the electron balloons
            elecBotStartingPoint.Y = this.BoundingRectangle.Bottom - ( inc * 1.5);
            elecBotStartingPoint.X = this.BoundingRectangle.Left;

            // for loop used to draw the 11 electrodes inside the cell
            for (int i = 0; i < 11; i++)
            {
                // add the increment
                elecTopStartingPoint.X = elecTopStartingPoint.X + inc;
                // After k passes an electrode sits at Left + k times inc; the eleventh stops one
                // step short of Right, so the lines split the cell into 12 equal gaps, each
                // running from Top down to 1.5 inc above Bottom.
                elecBotStartingPoint.X = elecBotStartingPoint.X + inc;
                // draw the line
                Rendering.DrawLine(engine, elecTopStartingPoint, elecBotStartingPoint);
            }

            // ** Drawing the positive terminal outside the cell**
            // Base of positive terminal
            MeasurementUnit posTermWidth = new MeasurementUnit();
            // posTermWidth is 5% of the width, 0.125 inch at 2.5 inches, and sizes both terminals
            // as well as the gaps above and below the cell used by the electron marks.
            posTermWidth = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.05;

            // top left of the outside of the cell
            topLeftBalloon.Y = this.BoundingRectangle.Top;
            // The balloon points are reset to the exact top corners so the terminals hang off
            // those corners.
            topLeftBalloon.X = this.BoundingRectangle.Left;

            // top right of the outside of the cell
            topRightBalloon.Y = this.BoundingRectangle.Top;
            topRightBalloon.X = this.BoundingRectangle.Right;

            // starting points line for the outside of the positive terminal
            Point2D posTopLine = new Point2D();
            Point2D posBotLine = new Point2D();

            // setting up the starting points 
            posTopLine.Y = topLeftBalloon.Y + posTermWidth;
            posTopLine.X = topLeftBalloon.X;
            posBotLine.Y = topLeftBalloon.Y + posTermWidth;
            // The positive terminal is an L outside the top-left corner: a horizontal line out by
            // posTermWidth at Top + posTermWidth, then a vertical line back to Top.
            posBotLine.X = topLeftBalloon.X - posTermWidth;

            // drawing the bottom of the curve
            Line posBottomLine = new Line(posTopLine, posBotLine);
            Rendering.DrawGeometryPrimitive(engine, posBottomLine);

            // setting left and top line of the terminal
            posTopLine.Y = topLeftBalloon.Y + posTermWidth;
            posTopLine.X = topLeftBalloon.X - posTermWidth;

            posBotLine.Y = this.BoundingRectangle.Top;
            posBotLine.X = topLeftBalloon.X - posTermWidth;

            // drawing the left and top of the positive terminal
            Line posLeftLine = new Line(posTopLine, posBotLine);

            // build the curve
            Polyspline posTermCurve = new Polyspline();
            posTermCurve.AddToTail(posBottomLine);
            posTermCurve.AddToTail(posLeftLine);

            // drawing the terminal
            Rendering.DrawGeometryPrimitive(engine, posTermCurve);

            // ** Drawing the negative terminal outside the cell **
            // starting points line for the outside of the negative terminal
            Point2D negTopLine = new Point2D();
            Point2D negBotLine = new Point2D();

            // setting up the starting points from the top right of the cell
            negTopLine.Y = topRightBalloon.Y + posTermWidth;
            negTopLine.X = topRightBalloon.X;
            negBotLine.Y = topRightBalloon.Y + posTermWidth;
            // The negative terminal mirrors it outside the top-right corner, extending
            // posTermWidth beyond Right.
            negBotLine.X = topRightBalloon.X + posTermWidth;

            // bottom of the curve
            Line negBottomLine = new Line(negTopLine, negBotLine);

            // setting right and top line of the negative terminal
            negTopLine.Y = topRightBalloon.Y + posTermWidth;
            negTopLine.X = topRightBalloon.X + posTermWidth;

            negBotLine.Y = topRightBalloon.Y;
            negBotLine.X = topRightBalloon.X + posTermWidth;

            // right and top of the negative terminal
            Line negRightLine = new Line(negTopLine, negBotLine);

            // build the curve
            Polyspline negTermCurve = new Polyspline();
            negTermCurve.AddToTail(negBottomLine);
            negTermCurve.AddToTail(negRightLine);

            // drawing the terminal
            Rendering.DrawGeometryPrimitive(engine, negTermCurve);

            // ** Drawing the positive electron **
            // Defining the size of the inverted 'U' form that makes the electron symbol
            MeasurementUnit inverseUWidth = new MeasurementUnit();
            // inverseUWidth is 25% of the width, 0.625 inch at 2.5 inches; the mark above the cell
            // runs from Center.X minus half that width at Top - posTermWidth, to the centre at Top
            // - inverseUWidth / 2, and on to Center.X plus half that width.
            inverseUWidth = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.25;
            // starting points for the left hand side of the inverted 'U'
            Point2D topLine = new Point2D();
            Point2D botLine = new Point2D();

            // setting the starting points, (X.M) where M is the middle position for the boundingRectangle
            // and X is the size of the inverted 'U'. Positioned top middle above the cell.
            topLine.X = this.BoundingRectangle.Center.X - (inverseUWidth / 2);
            topLine.Y = this.BoundingRectangle.Top - posTermWidth;
            botLine.X = this.BoundingRectangle.Center.X;
            botLine.Y = this.BoundingRectangle.Top - (inverseUWidth / 2);

            // left line of the inverted U
            Line electronLeftLine = new Line(topLine, botLine);

            topLine.X = this.BoundingRectangle.Center.X;
            topLine.Y = this.BoundingRectangle.Top - (inverseUWidth / 2);
            botLine.X = this.BoundingRectangle.Center.X + (inverseUWidth / 2);
            botLine.Y = this.BoundingRectangle.Top - posTermWidth;

            Line electronRightLine = new Line(topLine, botLine);

            Polyspline electronUForm = new Polyspline();
            electronUForm.AddToTail(electronLeftLine);
            electronUForm.AddToTail(electronRightLine);

            Rendering.DrawGeometryPrimitive(engine, electronUForm);

            // Below the cell a single horizontal line of the same width is drawn at Bottom +
            // posTermWidth.
            topLine.X = this.BoundingRectangle.Center.X - (inverseUWidth / 2);
            topLine.Y = this.BoundingRectangle.Bottom + posTermWidth;
            botLine.X = this.BoundingRectangle.Center.X + (inverseUWidth / 2);
            botLine.Y = this.BoundingRectangle.Bottom + posTermWidth;

            Line negUForm = new Line(topLine, botLine);
            Rendering.DrawGeometryPrimitive(engine, negUForm);

            // Adding in the equipment tag to the diagram
            // this happens inside the "if != null then" loop, this allows me to calculate the bounding rectangle
            // and create a better looking diagram
            if (this.equipmentTag != "")
            {
                MeasurementUnit boxSize = new MeasurementUnit();
                boxSize = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 1.5;
                // Create a bounding rectangle on the bottom center of the object boundingrectangle
                // should be wide enough to fit the string
                Rectangle2D mProcessUnitRect = new Rectangle2D(botMiddleBalloon.X - boxSize, this.BoundingRectangle.Bottom + inc, boxSize * 2, inc * 1.4);
                // create the object Paragraph text for me to draw
                ParagraphText mProcessUnitText = new ParagraphText(this.equipmentTag, mProcessUnitRect);
                // set the format to centered
                mProcessUnitText.Format.LineAlignment = StringAlignment.Center;

                // Calculate a real bouding rectangle around the prarph text. Use to draw the rectangle around the text.
                Rectangle2D measureText;

                measureText = mProcessUnitText.MinBoundingRectangle;

                // centre it up with the object boundary.
                Rectangle2D txtRect = new Rectangle2D(mProcessUnitText.X, mProcessUnitText.Y, measureText.Width, measureText.Height);
            }


        }

        protected override void DrawText(IRenderEngine engine)
	   {
		   // The tag is drawn only when it is neither empty nor a single space, so other blank
		   // text such as two spaces is still drawn; base.DrawText is not called.
		   if( equipmentTag != "" && equipmentTag != " ")
            {
               RotateTag(engine);
            }
            
	    }
        private void RotateTag(IRenderEngine engine)
        {
            // The temporary Style and the font copy are both disposed by the using blocks once
            // drawing ends; the font takes its name, size and style from the element's Style, so
            // the tag follows it.
            using (Style style = new Style())
            {
                style.TextProperties.VerticalAlignment = VerticalAlignment.Center;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                style.OutlineProperties.Weight = LineWeight.Thin;

                using (System.Drawing.Font	tagfont = new System.Drawing.Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = tagfont;
                    engine.Graphics.SetStyle(style);

                    IRenderGraphics g = engine.Graphics;
                    ParagraphText pText = new ParagraphText("", Rectangle2D.Empty);

                    pText.Text = equipmentTag;
                    Size2D size;
                    

                    size = Rendering.MeasureString(engine, equipmentTag);

                    // The rectangle is centred on the tag location and sized to the measured text:
                    // a tag at (3, 4) that measures 1 by 0.2 inch gets the rectangle (2.5, 3.9, 1,
                    // 0.2).
                    pText.BoundingRectangle = new Rectangle2D((this.EquipmentTagControlPoint.X - (size.Width / 2d)), (this.EquipmentTagControlPoint.Y - (size.Height / 2d)), (size.Width), (size.Height));

                    IxdaLio.CycadDOM.Measurement.Angle angle = new IxdaLio.CycadDOM.Measurement.Angle(0, AngleUnitType.MeasurementUnit_Degree);
                    IRenderGraphicsState graphicsState = g.SaveState();
                    TransformOperationQueue queue = new TransformOperationQueue();

                    Point2D rotationCenter = new Point2D();

                    if (pText != null)
                    {
                        // ---- The center point can actually be outside the draw region so to
                        // ---- account for that the center point needs to be in page coordinates.
                        rotationCenter = CoordinateConverter.WorldToPage(this, pText.BoundingRectangle.Center);
                    }

                    if (pText == null)
                    {
                        return;
                    }

                    queue.Enqueue(new TransformRotate(angle, rotationCenter));

                    // With a zero angle the composite transform rotates nothing; the state saved
                    // above is restored only after both the text and its box are drawn.
                    g.Transform = queue.GetCompositeMatrix(g.UnitType);

                    // ---- Adjust this for line width
                    
                    g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.MeasurementUnit_Points));

                    
                    // The text is filled first and then the same rectangle is outlined at the
                    // 0.5-point weight set just before, which gives the tag its box.
                    CoordinateConverter.WorldToPage(this, pText).RenderFill(g);
                    // ---- The bounding rectangle needs to be in page coordinates.
                    CoordinateConverter.WorldToPage(this, pText.BoundingRectangle).RenderOutline(g);

                    // ---- Restore the graphics state *after* you've drawn the object
                    g.RestoreState(graphicsState);

                }

            }
        }
        #endregion //Methods
        // ---------------------------------------------------------------------------
        #region XMLOutput
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Builds a ParameterList element in node's owning document, fills it in order and
            // appends it to node only at the very end.
            XmlElement parameterListNode = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xml = new CycadXml();
            xml.AppendXmlNode(parameterListNode, "Model", this.reactorModel.ToString());
            xml.AppendXmlNode(parameterListNode, "EquipmentTag", equipmentTag);
            xml.AppendXmlNode(parameterListNode, "Type", this.reactorModel.ToString());
            xml.AppendXmlParameterNode(parameterListNode, "Design Mode", this.designMode.ToString(), "" );
            xml.AppendXmlParameterUtilNode(parameterListNode, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);
            xml.AppendXmlParameterNode(parameterListNode, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            xml.AppendXmlParameterNode(parameterListNode, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
            xml.AppendXmlParameterNode(parameterListNode, "Volume Utilisation", this.VolumeUtilisation.Percentage, this.VolumeUtilisation.Unit);
            xml.AppendXmlParameterNode(parameterListNode, "Motor Power", this.MotorPower.Power, this.MotorPower.Unit);
            xml.AppendXmlParameterNode(parameterListNode, "Gearbox Efficiency", this.GearboxEfficiency.Percentage, this.GearboxEfficiency.Unit);
            xml.AppendXmlParameterNode(parameterListNode, "Energy Balance", this.energyBalance.ToString(), "");
            xml.AppendXmlParameterNode(parameterListNode, "Heat Transfer Equipment", this.heatTransferEquipment.ToString(), "");
            xml.AppendXmlParameterNode(parameterListNode, "Heat Transfer Coefficient", this.heatTransferCoefficient.HeatTransferCoefficient, this.heatTransferCoefficient.Unit);
            xml.AppendXmlParameterNode(parameterListNode, "Heating Fluid", this.heatingFluid.Component, "");
            xml.AppendXmlParameterNode(parameterListNode, "Cooling Fluid", this.coolingFluid.Component, "");

            // Evaporation Rate
            EvaporationRateAndUnit evapRate = new EvaporationRateAndUnit();
            // A fresh EvaporationRateAndUnit acts as the writer and is given the element's own
            // evaporationRate; heat transfer and heat loss below follow the same pattern with
            // fresh helper objects.
            evapRate.XmlWriteEvaporation(this.evaporationRate, parameterListNode);

            // Energy Balance List
            XmlElement energyBalanceListNode = parameterListNode.OwnerDocument.CreateElement("EnergyBalanceList");
            // Energy balance data go into a nested EnergyBalanceList that is appended to
            // ParameterList once filled; the energy balance appears both there and in
            // ParameterList.
            CycadXml euXml = new CycadXml();
            xml.AppendXmlParameterNode(energyBalanceListNode, "Energy Balance", this.energyBalance.ToString(), "");
            xml.AppendXmlParameterNode(energyBalanceListNode, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);

            //Get Heat Transfer
            HeatTransfer heatTransfer = new HeatTransfer();
            heatTransfer.XmlHeatTransfer(this.heatTransfer, energyBalanceListNode);

            //Get Heat Loss
            EnergyLoss heatLoss = new EnergyLoss();
            heatLoss.XmlHeatLoss(this.heatloss, energyBalanceListNode);

            parameterListNode.AppendChild(energyBalanceListNode);

            //Electrolysis Current
            XmlElement electrolysisCurrentListNode = parameterListNode.OwnerDocument.CreateElement("CurrentEfficiencyList");
            CycadXml currentXml = new CycadXml();
            
            // Electrolysis values form a CurrentEfficiencyList, and the efficiency is always
            // tagged with the unit %.
            currentXml.AppendXmlParameterNode(electrolysisCurrentListNode, "Current Efficiency", this.electrolysisCurrent.CurrentEfficiency.Percentage, "%");
            currentXml.AppendXmlParameterNode(electrolysisCurrentListNode, "Cell Voltage", this.electrolysisCurrent.CellVoltage.Voltage, this.electrolysisCurrent.CellVoltage.Unit);
            currentXml.AppendXmlParameterNode(electrolysisCurrentListNode, "Conductivity", this.electrolysisCurrent.Conductivity.ElectricalConductivity, this.electrolysisCurrent.Conductivity.Unit);
            currentXml.AppendXmlParameterNode(electrolysisCurrentListNode, "Electrode Gap", this.electrolysisCurrent.ElectrodeSpacing.Length, this.electrolysisCurrent.ElectrodeSpacing.Unit);
            currentXml.AppendXmlParameterNode(electrolysisCurrentListNode, "Electrode Area", this.electrolysisCurrent.ElectrodeArea.Area, this.electrolysisCurrent.ElectrodeArea.Unit);
            // The number of electrons is written as text with an empty unit.
            currentXml.AppendXmlParameterNode(electrolysisCurrentListNode, "Number Of Electrons", this.electrolysisCurrent.NumberOfElectrons.ToString(), "");
            currentXml.AppendXmlParameterNode(electrolysisCurrentListNode, "Component", this.electrolysisCurrent.Component, "");

            parameterListNode.AppendChild(electrolysisCurrentListNode);

            // Reaction List
            reactionExtList.XmlWriteReactions(parameterListNode);

            // The reactions are written into ParameterList before it is attached to node.
            node.AppendChild(parameterListNode);
        }
        // ---------------------------------------------------------------------
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // Writes one row starting one column right of col and returns the row unchanged. The
            // column after the type stays empty, so for col = 0 the cells are 1 type, 3
            // temperature, 4 pressure, 5 volume, 6 design volume, 7 materials, 8 input mass, 9
            // output mass, 10 mass difference and 11 heat duty.
            int dpCol = col;
            int dpRow = row;


            //Service ++
            dpCol += 1;
            if (this.equipmentType == "")
            {
                // An empty type is filled from processType and stays filled afterwards.
                this.equipmentType = processType;
            }

            shv.Cells[dpRow, dpCol].Text = this.equipmentType;

            //Shell/plate ++
            dpCol += 1;

            //Temp ++
            dpCol += 1;
            // Value and unit share one text cell, separated by a comma and a space.
            shv.Cells[dpRow, dpCol].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;

            //Pressure ++
            dpCol += 1;
            shv.Cells[dpRow, dpCol].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;


            //Volume ++
            dpCol += 1;
            shv.Cells[dpRow, dpCol].Text = this.VolumeToUnit();

            //Shell OD ++
            dpCol += 1;
            shv.Cells[dpRow, dpCol].Text = this.VolumeDesignToUnit();

            //Tube OD ++
            dpCol += 1;
            shv.Cells[dpRow, dpCol].Text = this.MaterialsOfConstruction.ToString();

            // Instance Parameters
            double fromMass = 0;
            double toMass = 0;
            // Input Mass
            FarPoint.Win.Spread.CellType.NumberCellType numbCell = new FarPoint.Win.Spread.CellType.NumberCellType();
            // One NumberCellType with 4 decimal places formats all three mass cells.
            numbCell.DecimalPlaces = 4;
            dpCol++;
            fromMass = MassToUnit();
            shv.Cells[dpRow, dpCol].Value = MassToUnit();
            shv.Cells[dpRow, dpCol].CellType = numbCell;

            //Output Mass
            {
                dpCol += 1;
                toMass = MassFromUnit();
                shv.Cells[dpRow, dpCol].Value = toMass;
                shv.Cells[dpRow, dpCol].CellType = numbCell;
            }
            //Mass Evap ++
            dpCol += 1;
            // Output minus input: 100 in and 97.5 out give -2.5 under the evaporation column.
            shv.Cells[dpRow, dpCol].Value = toMass - fromMass;
            shv.Cells[dpRow, dpCol].CellType = numbCell;

            //Heat Duty
            dpCol += 1;
            // Heat duty value and unit share one text cell, separated by a space.
            shv.Cells[dpRow, dpCol].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

            

            return dpRow;
        }

        // ---------------------------------------------------------------------
        private double MassToUnit()
        {
            // Each helper creates a new MassAndEnergyFlowsProcessUnit and hands it this element;
            // no flow object is kept between calls.
            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();

            return mass.MassToUnit(this);
        }

        // ---------------------------------------------------------------------
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();

            return mass.MassFromUnit(this);
        }

        // ---------------------------------------------------------------------
        private string VolumeToUnit()
        {

            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
            int decimalPlaces = 2;
            // Builds the format {0:f2}, so a value of 12.3456 becomes 12.35, followed by a comma,
            // a space and the unit text from ProcessStreamVolumeUnits.
            string textFormat = "{0:f" + decimalPlaces + "}";
            double processStreamVoumeValue = mass.VolumeToUnit(this);
            string processStreamVolumeUnit = mass.ProcessStreamVolumeUnits();
            string processStreamVolume = String.Format(textFormat, processStreamVoumeValue) + ", " + processStreamVolumeUnit;
            return processStreamVolume;
        }

        // ---------------------------------------------------------------------
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
            int decimalPlaces = 2;
            string textFormat = "{0:f" + decimalPlaces + "}";
            // Same formatting as VolumeToUnit, applied to the design volume.
            double processStreamVoumeValue = mass.VolumeDesignToUnit(this);
            string processStreamVolumeUnit = mass.ProcessStreamVolumeUnits();
            string processStreamVolume = String.Format(textFormat, processStreamVoumeValue) + ", " + processStreamVolumeUnit;
            return processStreamVolume;
        }

        // ---------------------------------------------------------------------
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            // Labels go in column 1, values in column 3 and units in column 4, and each section
            // starts after a blank row. For row = 5 the Equipment heading lands on row 7,
            // Operating Conditions on 16, Mass Balance on 23 and the optional evaporation row on
            // 24.
            int rowCount = 0;

            rowCount = row;

            //Equipment Heading
            rowCount++;
            rowCount++;
            // Headings use underlined 8-point Segoe UI.
            pdc.Cells[rowCount, 1].Font = new Font("Segoe UI", 8F, FontStyle.Underline);
            pdc.Cells[rowCount, 1].Text = "Equipment";

            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Type";
            if (this.equipmentType == "")
            {
                this.equipmentType = processType;
            }
            pdc.Cells[rowCount, 3].Text = this.equipmentType;

            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Number of units";
            pdc.Cells[rowCount, 3].Text = this.numberOf.ToString();

            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Agitation";
            pdc.Cells[rowCount, 3].Text = this.AgitationEquipment.ToString();

            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Heat Transfer Equipment";
            pdc.Cells[rowCount, 3].Text = this.heatTransferEquipment.ToString();

            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Volume";
            pdc.Cells[rowCount, 3].Text = this.Volume.Volume;
            pdc.Cells[rowCount, 4].Text = this.Volume.Unit;

            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Volume Utilisation";
            pdc.Cells[rowCount, 3].Text = this.volumeUtilisation.Percentage;
            pdc.Cells[rowCount, 4].Text = this.volumeUtilisation.Unit;

            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Materials Of Construction";
            pdc.Cells[rowCount, 3].Text = this.materialsOfConstruction.ToString();


            //Process Conditions Heading
            rowCount++;
            rowCount++;
            pdc.Cells[rowCount, 1].Font = new Font("Segoe UI", 8F, FontStyle.Underline);
            pdc.Cells[rowCount, 1].Text = "Operating Conditions";

            //Temperature
            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Temperature";
            pdc.Cells[rowCount, 3].Text = this.Temperature.Temperature;
            pdc.Cells[rowCount, 4].Text = this.Temperature.Unit;

            //Pressure
            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Pressure";
            pdc.Cells[rowCount, 3].Text = this.Pressure.Pressure;
            pdc.Cells[rowCount, 4].Text = this.Pressure.Unit;


            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Current";
            pdc.Cells[rowCount, 3].Text = this.ElectrolysisCurrent.Current.Current;
            pdc.Cells[rowCount, 4].Text = this.ElectrolysisCurrent.Current.Unit;

            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Cell Voltage";
            pdc.Cells[rowCount, 3].Text = this.ElectrolysisCurrent.CellVoltage.Voltage;
            pdc.Cells[rowCount, 4].Text = this.ElectrolysisCurrent.CellVoltage.Unit;

            rowCount++;
            pdc.Cells[rowCount, 1].Text = "Current Efficiency";
            pdc.Cells[rowCount, 3].Text = this.ElectrolysisCurrent.CurrentEfficiency.Percentage;
            // The unit cell names the component the current efficiency refers to.
            pdc.Cells[rowCount, 4].Text = "% wrt " + this.ElectrolysisCurrent.Component;

            //Mass Balance Heading
            rowCount++;
            rowCount++;
            pdc.Cells[rowCount, 1].Font = new Font("Segoe UI", 8F, FontStyle.Underline);
            pdc.Cells[rowCount, 1].Text = "Mass Balance";

            double evapRate;
            // TryParse sets evapRate to 0 when parsing fails, so unparsable text hides the row
            // just as a zero rate does.
            double.TryParse(this.evaporationRate.EvaporationRate, out evapRate);

            if(evapRate != 0)
            {
                rowCount++;
                pdc.Cells[rowCount, 1].Text = "Evaporation Rate";
                pdc.Cells[rowCount, 3].Text = this.evaporationRate.EvaporationRate;
                pdc.Cells[rowCount, 4].Text = this.evaporationRate.Unit;
            }

            // Right-aligns the value and unit columns from the row passed in through the last row
            // written so far; the reaction rows written afterwards are outside this loop.
            for (int i = row; i <= rowCount; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }

            Reaction reactionPDC = new Reaction();
            // The reaction writer continues from rowCount and returns its last row; one is added
            // so the caller starts on the row after it.
            rowCount = reactionExtList.WriteReactionsPDC(rowCount, pdc, this.reactionExtList.ReactionList);

            rowCount++;
            return rowCount;
        }

        public override bool CanEditText()
        {
            // Returning false declines in-place text editing of the element.
            return false;
        }
        #endregion
        // ---------------------------------------------------------------------------
        #region data members
        private ArrayList selectedList = new ArrayList();

        /// <summary>
        /// Fixed text returned by the Reactions property.
        /// </summary>
        private string reactions = "Reactions";
        private ArrayList reactionList = new ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        private Reaction reactionSingle;

        private PowerAndUnit motorPower = new PowerAndUnit();
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Fields declared without a modifier here are private by C# default.
        /// </summary>
        eEnergyBalance energyBalance = eEnergyBalance.Isothermal;

        private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
        private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
        private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        /// <summary>
        /// Refreshed from the HeatTransfer object each time the HeatTransfer getter is read.
        /// </summary>
        eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
        EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        eLid lid = eLid.Open;
        eBottom bottom = eBottom.Flat;
        eAgitatorType agitationEquipment = eAgitatorType.Mechanical;

        EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
        eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

        // ---------------------------------------------------------------------
        // Control Point
        // ---------------------------------------------------------------------
        private ControlPoint pTagControlPoint = null;
        /// <summary>
        /// Offset of the tag from the element centre; set when the tag is dragged, on load, or
        /// when the element is added to a diagram while none is stored.
        /// </summary>
        private Point2D pTagControlPointOffset;
        // ---------------------------------------------------------------------
        // Connection Points
        // ---------------------------------------------------------------------
        private ConnectionPoint input1 = new ConnectionPoint(
            ConnectionPointType.Input,
            ElementPointPositionType.Left_Middle, "Inlet");
        /// <summary>
        /// The connection points below are added to ConnectionPoints by OnAddToDiagram, and all but
        /// gasIn get new position types in PositionConnectionPoints.
        /// </summary>
        private ConnectionPoint output1 = new ConnectionPoint(
            ConnectionPointType.Output,
            ElementPointPositionType.Right_Middle, "Outlet");
        /// <summary>
        /// gasIn keeps its Upper_Middle position; PositionConnectionPoints only sets its offset.
        /// </summary>
        private ConnectionPoint gasIn = new ConnectionPoint(
            ConnectionPointType.Input,
            ElementPointPositionType.Upper_Middle, "Gas In");
        private ConnectionPoint gasOut = new ConnectionPoint(
            ConnectionPointType.Output,
            ElementPointPositionType.Lowest_Centre, "Vent");
        /// <summary>
        /// The Right_Upper position given here is replaced by Lowest_Middle in
        /// PositionConnectionPoints.
        /// </summary>
        private ConnectionPoint cathodeOut = new ConnectionPoint(
            ConnectionPointType.Output,
            ElementPointPositionType.Right_Upper, "Cathode");
        /// <summary>
        /// These two heat transfer points are kept out of ConnectionPoints; the default constructor
        /// puts both into heatTransferPoints.
        /// </summary>
        private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Input, ElementPointPositionType.Upper_Middle, "Heat Transfer Inlet");
        private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Output, ElementPointPositionType.Right_Upper, "Heat Transfer Outlet");
        /// <summary>
        /// Null until the default constructor creates it, or until DeserializeObjectInfo does so
        /// for an archive holding at least one heat transfer point.
        /// </summary>
        private ConnectionPointCollection heatTransferPoints;
        #endregion
    }
    #endregion

}


// __________________________________________________________
