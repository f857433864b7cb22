/*
 * Defines a diagram element for a pump: a custom 2D shape drawn as a triangle under a circle. It
 * carries process data such as temperature, pressure, energy balance, reactions, speed and
 * mass-balance streams. When placed on a diagram it gets inlet, outlet and design connection
 * points and an equipment tag. The tag's place is kept as an offset from the element centre,
 * rebuilt on every size or position change and updated when its control point is dragged. State
 * goes through a versioned archive whose write and read orders must match, and is exported to XML
 * and to spreadsheet rows.
 */
using System;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Design;

namespace DorvoTec
{
    /// <summary>
    /// Properties with a Category or CycadElement attribute show in the property grid, while those
    /// marked Browsable(false) are hidden from it.
    /// </summary>
    [IxdaLio.CycadDOM.Library.CustomElementType("Pump", "Sample Author", "Deprecated")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class Pump : IxdaLio.CycadDOM.Custom2DElement, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic
	{
		#region	Constructor

		/// <summary>
		/// Builds the default pump: a 0.75 pt outline, then one collection each for design,
		/// controller and data points, each holding its single point. Each collection is brand new
		/// when its Count is checked, so the add always happens here. The archive constructor below
		/// does none of this, so DeserializeObjectInfo creates the collections itself when they are
		/// missing.
		/// </summary>
		public Pump() : 
            base()
		{
			// Construct the element with some default outline properties
			IxdaLio.CycadDOM.Measurement.MeasurementUnit lineWeightInPoints = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.75d, MeasurementUnitType.Point);
			this.Style.OutlineProperties.Weight = new LineWeight(lineWeightInPoints);

			//ConnectionPointCollection DesignPoint
			designPoints = new IxdaLio.CycadDOM.ConnectionPointCollection(this);

            if (this.DesignPoints.Count == 0)
            {
               designPoints.Add(designpt);
            }

			//Controller
			controllerPoints = new IxdaLio.CycadDOM.ConnectionPointCollection(this);

            if (this.ControllerPoints.Count == 0)
            {
                controllerPoints.Add(controllerPoint);
            }

			//DataPoint
            datapt = new DataPoint(IxdaLio.CycadDOM.ConnectionPointType.Output, IxdaLio.CycadDOM.ElementPointPositionType.LeftCenter);
			dataPoints = new IxdaLio.CycadDOM.ConnectionPointCollection(this);

            if (this.Datapoints.Count == 0)
            {
                dataPoints.Add(datapt);
            }
		}

		#endregion

		#region	Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="archive">A <see cref="StructuredDeserializationArchive" /> entry from which the deserialization occurs.</param>
        [Description("Constructor.")]
        protected Pump(IxdaLio.Serialization.StructuredDeserializationArchive archive) : base(archive)
        {
        }

        #endregion
 
        #region	Serialization

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <param name="archive">Archive to serialize data to.</param>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(IxdaLio.Serialization.StructuredSerializationArchive archive)
        {
            // The base chunk is written first and read first by DeserializeObjectInfo; every value
            // after it must be read back in the same order and as the same type, or all later
            // reads are misaligned.
            base.SerializeObjectInfo(archive);

            // And then
            archive.WriteVersion(2, 0, 0, 7);	//Version of this chunk

            // Element internals
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            // Enums are stored as their int values, so renumbering members of eEnergyBalance,
            // eDesignMode or eVesselMaterialsOfConstruction changes what existing archives load
            // as.
            archive.Write((int)energyBalance);
            archive.Write((int)designMode);
            archive.Write(ProcessUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            // processType is written from the field, which holds whatever the ProcessType getter
            // last derived or its setter last stored, not a freshly derived value.
            archive.Write(processType);
            archive.WriteObject(heatTransferDuty);
            archive.Write((int)materialsOfConstruction);

            // Only the single design point is written, with no count; a counted design-point list
            // is read back only from archives older than 1.0.0.3.
            archive.WriteObject(designpt);

            // A missing collection is written as a count of 0 so the reader, which always reads a
            // count at this place, stays in step.
            if (dataPoints == null)
                archive.Write(0); // Check can fail hence the collection could be empty
            else
            {
                archive.Write(dataPoints.Count);
                for (int i = 0; i < dataPoints.Count; i++)
                {
                    archive.WriteObject(dataPoints[i]);
                }
            }
            // datapt is written again after the list even when it is also an item in the list; the
            // reader consumes both, and the read after the list sets datapt last.
            archive.WriteObject(datapt);

            if (controllerPoints == null)
                archive.Write(0); // Check can fail hence the collection could be empty
            else
            {
                archive.Write(controllerPoints.Count);
                for (int i = 0; i < controllerPoints.Count; i++)
                {
                    archive.WriteObject(controllerPoints[i]);
                }
            }

            // Same layout as the data points: a count, the items, then the single controllerPoint.
            archive.WriteObject(controllerPoint);

            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject(heatloss);
            archive.WriteObject(shaftWork);
			// numberOf through mbStreamOut are fields added in later chunk versions; the reader
			// takes each only when the archive version is above the one that introduced it, so a
			// new field must be appended at the end here and guarded the same way there.
			archive.Write(numberOf);
			archive.Write(equipmentType);
			archive.Write(active);
			archive.WriteObject(reactionExtList);
			archive.WriteObject(pumpSpeed);
            archive.WriteObject(mbStreamIn);
            archive.WriteObject(mbStreamOut);
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <param name="archive">Archive to deserialize data from.</param>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);

            int version = archive.ReadVersion(2, 0, 0, 7);	//Version of this chunk

            if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                // Element internals object info
                motorPower = archive.ReadObject() as PowerAndUnit;
            }

            //Read new objects
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                // Element internals object info
                gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
            }
            // The ints are cast straight back to enums with no range check, so an unknown number
            // becomes an undefined enum value rather than an error.
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;

            if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                // Element internals object info
                heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
            }
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            int cCP = 0;

            if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                cCP = archive.ReadInt32();
                if (designPoints == null && cCP > 0)
                    designPoints = new ConnectionPointCollection(this);
                if (designPoints != null)
                {
                    for (int i = 0; i < cCP; i++)
                    {
                        designpt = archive.ReadObject() as DesignPoint;
                        if (designPoints != null)
                            designPoints.Add((IxdaLio.CycadDOM.ConnectionPoint)designpt);
                    }
                }
            }
            // The single design point is read in every version, but it seeds a new collection only
            // when none exists; an existing collection is left as it was and does not get this
            // point added.
            designpt = archive.ReadObject() as DesignPoint;
            if (designPoints == null)
            {
                designPoints = new ConnectionPointCollection(this);
                designPoints.Add(designpt);
            }

            // DataPoints
            cCP = 0;
            // With a count of 0 and no collection, dataPoints stays null, matching the 0 the
            // writer emits for a null collection. Each item read also overwrites datapt, which the
            // read after the loop replaces.
            cCP = archive.ReadInt32();
            if (dataPoints == null && cCP > 0)
                dataPoints = new ConnectionPointCollection(this);
            if (dataPoints != null)
            {
                for (int i = 0; i < cCP; i++)
                {
                    datapt = archive.ReadObject() as DataPoint;
                    if (dataPoints != null)
                        dataPoints.Add((IxdaLio.CycadDOM.ConnectionPoint)datapt);
                }
            }
            datapt = archive.ReadObject() as DataPoint;

            //ControllerPoints
            cCP = 0;
            // Controller points follow the same pattern: count, items, then the single
            // controllerPoint read after the loop.
            cCP = archive.ReadInt32();
            if (controllerPoints == null && cCP > 0)
                controllerPoints = new ConnectionPointCollection(this);
            if (controllerPoints != null)
            {
                for (int i = 0; i < cCP; i++)
                {
                    controllerPoint = archive.ReadObject() as ControllerPoint;
                    if (controllerPoints != null)
                        controllerPoints.Add((IxdaLio.CycadDOM.ConnectionPoint)controllerPoint);
                }
            }
            controllerPoint = archive.ReadObject() as ControllerPoint;
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);

            if (version == DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                //Heatloss was a Energy Rate and Unit
                heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                heatloss = archive.ReadObject() as EnergyLoss;
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                shaftWork = archive.ReadObject() as Shaftwork;
            }

			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				numberOf = archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				equipmentType = archive.ReadString();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				active = archive.ReadBoolean();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}
			if(version > DottedVersion.BuildVersion(2, 0, 0, 6))
			{
				pumpSpeed = archive.ReadObject() as PumpSpeed;
				mbStreamIn = archive.ReadObject() as MassBalanceStream;
                mbStreamOut = archive.ReadObject() as MassBalanceStream;
			}
        }

        /// <summary>
        /// Copies the pump's own state onto the shallow copy made by the base class. Temperature,
        /// pressure, duty, style, heat loss, speed and the streams are cloned so the copy shares
        /// none of those objects with this pump, while strings, enums and the tag points are
        /// assigned directly. Each cloned member must be non-null here. Members not named, such as
        /// NumberOf, Active, the reaction list and the materials, keep whatever the shallow copy
        /// already holds.
        /// </summary>
        protected override void CloneInternals(IxdaLio.CycadDOM.BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // A copy of another type is left to the base class alone. Assignments through
            // properties such as Temperature or Style raise change events on the copy when the
            // value differs, while direct field writes such as designMode do not.
            if (!(shallowCopy is Pump))
                return;

            (shallowCopy as Pump).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
            (shallowCopy as Pump).Pressure = (PressureAndUnit)this.Pressure.Clone();
            (shallowCopy as Pump).EnergyBalance = this.energyBalance;
            (shallowCopy as Pump).designMode = this.designMode;
            (shallowCopy as Pump).equipmentTag = this.equipmentTag;
            (shallowCopy as Pump).equipmentDescription = this.equipmentDescription;
            (shallowCopy as Pump).ProcessType = this.processType;
            (shallowCopy as Pump).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as Pump).Style = (Style)this.Style.Clone();
            (shallowCopy as Pump).EquipmentType = this.equipmentType;
            (shallowCopy as Pump).HeatLoss = (EnergyLoss)this.heatloss.Clone();
            (shallowCopy as Pump).pTagControlPointLocation = this.pTagControlPointLocation;
			(shallowCopy as Pump).pTagControlPointOffset = this.pTagControlPointOffset;
			(shallowCopy as Pump).Speed = (PumpSpeed)this.pumpSpeed.Clone();
			(shallowCopy as Pump).MBStreamIn = (MassBalanceStream)this.mbStreamIn.Clone();
			(shallowCopy as Pump).MBStreamOut = (MassBalanceStream)this.mbStreamOut.Clone();
        }

		#endregion
		
		#region	Properties

        #region	Custom2DElement Properties

        /// <summary>
        /// FriendlyTypeName and Description both return the fixed text Pump and are hidden from the
        /// property grid.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                return "Pump";
            }
        }

        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "Pump";
            }
        }

        /// <summary>
        /// Text description that is drawn when the unit is drawn as a block.
        /// </summary>
        [Category("Appearance"), Description("Text description that is drawn when the unit is drawn as a block."), IxdaLio.CycadDOM.Hookable(true), IxdaLio.CycadDOM.Recordable(true), IxdaLio.CycadDOM.InvalidateOnChanged(true), MergableProperty(false), CycadElement]
        new public string Text
        {
            get
            {
                return base.Text;
            }
            // The setter does nothing when the text is unchanged; otherwise it raises the changing
            // event, stores the value, invalidates so the element is redrawn, then raises the
            // changed event. Visible, Style, Size, Opacity and PinPoint follow the same order.
            set
            {
                if ((base.Text != value))
                {
                    this.RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Text", false);
                }	//endif()
            }
        }
        /// <summary>
        /// drawAsBlock is kept in memory only: SerializeObjectInfo does not write it and
        /// CloneInternals does not copy it, so it is false after loading.
        /// </summary>
        private bool drawAsBlock;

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
                if (drawAsBlock != value)
                {
                    this.RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Visibility
        /// </summary>
        [Category("Appearance"), Description("Visibility"), IxdaLio.CycadDOM.Hookable(true), IxdaLio.CycadDOM.Recordable(true), IxdaLio.CycadDOM.InvalidateOnChanged(true), MergableProperty(false), CycadElement]
        new public bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                if ((base.Visible != value))
                {
                    this.RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Visible", false);
                }	//endif()
            }
        }

        /// <summary>
        /// Style
        /// </summary>
        [Category("Appearance"), Description("Style"), CycadElement]
        new public Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                if (Style != value)
                {
                    this.RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// Layers
        /// </summary>
        [Category("Appearance"), Description("Set the layer to which this drawing element belongs."), CycadElement]
        new public IxdaLio.CycadDOM.ElementLayerCollection Layers
        {
            // Layers has no setter: callers change the returned collection itself.
            get
            {
                return base.Layers;
            }
        }

        /// <summary>
        /// Size
        /// </summary>
        [Category("Appearance"), Description("Size"), CycadElement]
        new public IxdaLio.CycadDOM.Geometry2D.Size2D Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // Setting base.Size from here keeps the change events around it;
                // OnSizePositionChanged below writes base.Size directly and so raises none of
                // these.
                if ((base.Size != value))
                {
                    this.RaisePropertyChangingEvent("Size", false);
                    base.Size = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Size", false);
                }	//endif()
            }
        }

        /// <summary>
        /// Opacity
        /// </summary>
        [Category("Appearance"), Description("Opacity"), CycadElement]
        new public float Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                if ((base.Opacity != value))
                {
                    this.RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Opacity", false);
                }	//endif()
            }
        }

        /// <summary>
        /// Pinpoint
        /// </summary>
        [Category("Appearance"), Description("Pinpoint"), CycadElement]
        new public IxdaLio.CycadDOM.ElementPinPoint PinPoint
        {
            get
            {
                return base.PinPoint;
            }
            set
            {
                if (base.PinPoint != value)
                {
                    // The events carry the name Pinpoint with a lowercase p while the property is
                    // PinPoint, so handlers that match on the name must use that spelling.
                    this.RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Pinpoint", false);
                }	//endif()
            }
        }

        #endregion

        #region	ConnectionPoints
        [CycadElement]
        [Description("Sets the values for the Connection Points.")]
        [Category("Process Unit"), IxdaLio.CycadDOM.InvalidateOnChanged(true)]
        new public ConnectionPointCollection ConnectionPoints
        {
            // Exposes the base collection that OnAddToDiagram fills with the inlet, outlet and
            // design points.
            get { return base.ConnectionPoints; }
        }
        #endregion

        #region	Specific Unit Setup

        private int numberOf = 1;

        /// <summary>
        /// The number of pieces of equipment that is represented by this symbol.
        /// </summary>
        [Category("Process Unit"), CycadElement, Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get
            {
                return numberOf;
            }
            // Unlike most setters here, this one raises both events even when the value is
            // unchanged, and it does not invalidate the drawing.
            set
            {
                this.RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf", false);
            }
        }
        #endregion

        #region	DesignPoint

        /// <summary>
        /// input1, output1 and designpt are the three points OnAddToDiagram adds to
        /// ConnectionPoints when that collection is empty.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.LeftCenter, "Inlet");

        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.RightCenter, "Outlet");

        private ConnectionPoint glandsealwater = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.TopCenter, "Gland Seal Water");

        /// <summary>
        /// designpt can sit in two collections at once: the constructor or the reader puts it into
        /// DesignPoints, and OnAddToDiagram adds it to ConnectionPoints.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.BottomLeft, "Design Point");

        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get
            {
                return designpt;
            }
            // The setter replaces only the field; the object already held in DesignPoints or
            // ConnectionPoints stays there, and no event is raised. ControllerPoint and Datapoint
            // behave the same way.
            set
            {
                if (designpt != value)
                {
                    designpt = (DesignPoint)value;
                }
            }
        }

        private ConnectionPointCollection designPoints;

        /// <summary>
        /// Replacing the collection raises no events and does not invalidate; it may be null after
        /// loading when the archive held no points and none were created.
        /// </summary>
        [Category("Process Unit"), CycadElement]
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
        #endregion

        #region	ControllerPoint

        /// <summary>
        /// controllerPoint sits at the top right; the public constructor puts it into
        /// controllerPoints.
        /// </summary>
        private ControllerPoint controllerPoint = new ControllerPoint(ConnectionPointType.Input, ElementPointPositionType.TopRight, "Control Point");

        private ConnectionPointCollection controllerPoints;

        [Category("Process Unit"), CycadElement]
        public ConnectionPointCollection ControllerPoints
        {
            get
            {
                return controllerPoints;
            }
            set
            {
                if (controllerPoints != value)
                {
                    controllerPoints = value;
                }
            }
        }

        [Browsable(false)]
        public ControllerPoint ControllerPoint
        {
            get
            {
                return controllerPoint;
            }
            set
            {
                if (controllerPoint != value)
                {
                    controllerPoint = (ControllerPoint)value;
                }
            }
        }
        #endregion

        #region	DataPoint

        private ConnectionPointCollection dataPoints;

        [Category("Process Unit"), CycadElement]
        public ConnectionPointCollection Datapoints
        {
            get
            {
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
        /// Null until the public constructor or DeserializeObjectInfo assigns it.
        /// </summary>
        private DataPoint datapt;

        [Browsable(false)]
        public DataPoint Datapoint
        {
            get
            {
                return datapt;
            }
            set
            {
                if (datapt != value)
                {
                    datapt = (DataPoint)value;
                }
            }
        }

        #endregion

        #region	EnergyBalance

        private EnergyLoss heatloss = new EnergyLoss();

        [Category("EnergyBalance"), CycadElement]
        public EnergyLoss HeatLoss
        {
            get
            {
                return heatloss;
            }
            set
            {
                // The energy-balance setters raise change events but do not invalidate, since none
                // of these values is drawn by DrawShape or DrawText.
                if (heatloss != value)
                {
                    this.RaisePropertyChangingEvent("HeatLoss");
                    heatloss = value;
                    this.RaisePropertyChangedEvent("HeatLoss");

                }
            }
        }

        private Shaftwork shaftWork = new Shaftwork();

        /// <summary>
        /// Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).
        /// </summary>
        [Category("EnergyBalance"), CycadElement, Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        public Shaftwork ShaftWork
        {
            get
            {
                return shaftWork;
            }
            set
            {
                if (shaftWork != value)
                {
                    this.RaisePropertyChangingEvent("ShaftWork");
                    shaftWork = value;
                    this.RaisePropertyChangedEvent("ShaftWork");
                }
            }
        }
        #endregion

        #region	Process Unit

        /// <summary>
        /// Defaults to true and is read back only from archives newer than 1.0.0.5.
        /// </summary>
        private bool active = true;

        /// <summary>
        /// Used by ReactionList, XmlProcessUnit and ProcessDesignCriteria; the last two call into
        /// it with no null check, so they expect it to be non-null.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();

        private string reactions = "Reactions";

        /// <summary>
		/// Gets a <see cref="System.Collections.ArrayList"/> where each item is a list containing the name of a stream and its description
		/// to be used by a streamgridviewcolumn as its combobox values
		/// </summary>
		/// <returns></returns>
		[Category("Process Unit"), Browsable(false)]
		public System.Collections.ArrayList ComponentsList
		{
			// A plain get and set over componentsList, with no events; the list is not archived or
			// cloned.
			get
			{
				return componentsList;
			}
			set
			{
				componentsList = value;
			}
		}

		[Category("Calculation"), CycadElement, Description("Set whether the unit is to be calculated.")]
		public bool Active
		{
			get
			{
				return active;
			}
			set
			{
				if (active != value)
				{
					this.RaisePropertyChangingEvent("Active");
					active = value;
					this.RaisePropertyChangedEvent("Active");
				}
			}
		}
		/// <summary>
		/// Read-only fixed text; the Editor attribute attaches UIReactionEventEditor to this row of
		/// the property grid.
		/// </summary>
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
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
			// Returns the field whether or not it is null, so callers get null after ReactionList
			// is set to null or a load finds another type in its place.
			get
			{
				if (reactionExtList != null)
				{
					return reactionExtList;
				}
				else return null;
			}
			set
			{
				if (reactionExtList != value)
				{
					this.RaisePropertyChangingEvent("ReactionList", true);
					reactionExtList = value;
					this.RaisePropertyChangedEvent("ReactionList", true);
				}

			}
		}

		/// <summary>
		/// Stays -1 until something assigns an id; the setter raises no events, and the ReadOnly
		/// attribute keeps it from being edited in the grid.
		/// </summary>
		private int processUnitID = -1;

        [Category("Process Unit"), ReadOnly(true), Description("The ProcessUnitID value, which is set automatically"), CycadElement]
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

        private string processType = "";

        /// <summary>
        /// Gets or sets the Process Type.
        /// </summary>
        [Category("Process Unit"), Description("Gets or sets the Process Type."), CycadElement]
        public string ProcessType
        {
            // The getter ignores the stored value and rebuilds it from ToString(), splitting on
            // dots and taking the second part, then stores that in processType: if ToString
            // returns DorvoTec.Pump the result is Pump. A string with no dot leaves a one-element
            // array and indexing [1] throws IndexOutOfRangeException; with more dots only the
            // second part is kept. A value stored through the setter lasts only until the next
            // read.
            get
            {
                //Get from ToString()
                String strClass = this.ToString();
                string[] classSplit = new string[] { "", "" };
                classSplit = strClass.Split(new char[] { '.' });
                processType = classSplit[1];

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

        /// <summary>
        /// The setters for tag, description and type invalidate the drawing but raise no change
        /// events; equipmentTag is the text DrawText draws.
        /// </summary>
        private string equipmentTag = "";

        [Category("Process Unit"), Description("The equipment number or tag."), CycadElement, Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
                    this.Invalidate();
                }
            }
        }

        private string equipmentDescription = "";

        [Category("Process Unit"), Description("A description of the equipment."), CycadElement, Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// An empty equipmentType is replaced by processType inside EquipmentList and
        /// ProcessDesignCriteria, and that fallback is written back into this field.
        /// </summary>
        private string equipmentType = "";

		[Category("Process Unit"), Description("The type, model or additional name of the equipment."), CycadElement, Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
					this.Invalidate();
				}
			}
		}

		//Tag Control point
		private IxdaLio.CycadDOM.ControlPoint pTagControlPoint;
		/// <summary>
		/// pTagControlPointOffset is the tag's place relative to the element centre and
		/// pTagControlPointLocation its absolute place. OnSizePositionChanged derives the location
		/// from the offset, and MoveElementPointCallback derives the offset from the location.
		/// OnAddToDiagram treats a zero offset as a tag not yet placed.
		/// </summary>
		private IxdaLio.CycadDOM.Geometry2D.Point2D pTagControlPointOffset;
		/// <summary>
		/// This starting location of 0.5, 0.5 in is replaced as soon as OnAddToDiagram or
		/// OnSizePositionChanged runs.
		/// </summary>
		private IxdaLio.CycadDOM.Geometry2D.Point2D pTagControlPointLocation = new IxdaLio.CycadDOM.Geometry2D.Point2D(0.5, 0.5, MeasurementUnitType.Inches);
		/// <summary>
		/// Location
		/// </summary>
		[Category("Process Unit"), ReadOnly(true), Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			set
			{
				// The setter wraps the change in property events named pTagControlPoint and in
				// size-position events, and it leaves the offset untouched.
				Point2D newLocation = value;
				if (pTagControlPointLocation != newLocation)
				{
					this.RaisePropertyChangingEvent("pTagControlPoint");
					this.RaiseSizePositionChangingEvent();
					pTagControlPointLocation = newLocation;
					this.RaiseSizePositionChangedEvent();
					this.RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}
		#endregion

        #region	Override Methods
        /// <summary>
        /// The tag control point is created once and kept in the field, and every rebuild adds it
        /// to the base points.
        /// </summary>
        protected override IxdaLio.CycadDOM.ControlPointCollection BuildControlPoints()
        {
            IxdaLio.CycadDOM.ControlPointCollection controlPoints = base.BuildControlPoints();

            // Create always, even if not drawn
            if (this.pTagControlPoint == null)
            {
                // Created as an Interior point with an empty position; its place is then supplied
                // by GetElementPointLocationCallback, which GetElementPointCallbackSupported
                // enables for this point.
                pTagControlPoint = new IxdaLio.CycadDOM.ControlPoint(ElementPointPositionType.Interior, IxdaLio.CycadDOM.Geometry2D.Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);
            return controlPoints;
        }

        public override bool GetElementPointCallbackSupported(IxdaLio.CycadDOM.ElementPoint elementPoint)
        {
            // This is a reference comparison: only the stored tag point object is handled here,
            // and every other point goes to the base.
            if (elementPoint == pTagControlPoint)
            {
                return true;
            }
            else
                return base.GetElementPointCallbackSupported(elementPoint);
        }

        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            Point2D center = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom);
            // For the tag point the stored location is returned as it is; every other point is
            // placed by the base.
            if (elementPoint == pTagControlPoint)
            {
                return pTagControlPointLocation;
            }
            else
                return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Every point may move and the offset is never adjusted.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Only the tag point moves here; drags of any other point do nothing in this override,
            // as the base is not called.
            if (elementPoint == pTagControlPoint)
            {
                Point2D newLocation = this.EquipmentTagControlPoint;
                newLocation.Offset((Point2D)offset);
				// The offset is updated before the property is set, so a later
				// OnSizePositionChanged, which rebuilds the location from centre plus offset,
				// gives back the same place. Example: centre (1, 1) in, tag at (1, 1.375), drag
				// (0.25, 0) gives a tag at (1.25, 1.375) and an offset of (0.25, 0.375).
				pTagControlPointOffset.X = newLocation.X - BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = newLocation.Y - BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = newLocation;
            }
        }

		protected override void OnAddToDiagram(IxdaLio.CycadDOM.Document document)
		{
			base.OnAddToDiagram(document);
			// Points are added only while the collection is empty, so adding the element to a
			// diagram again does not add them twice.
			if (this.ConnectionPoints.Count == 0)
			{
				this.ConnectionPoints.Add(input1);
				this.ConnectionPoints.Add(output1);
				this.ConnectionPoints.Add(designpt);
			}
			Point2D center = this.BoundingRectangle.Center;
			// A tag not yet placed goes three quarters of the element height below the centre; a
			// placed one keeps its offset. For a 0.5 in element, Y is 0.375 in.
			if (this.pTagControlPointOffset == new Point2D())
				this.pTagControlPointOffset.Y = BoundingRectangle.Height / 2 * 1.5;
			// The location is the centre plus the offset, the same sum OnSizePositionChanged
			// makes.
			center.Offset(this.pTagControlPointOffset);
			this.pTagControlPointLocation = center;

			this.PositionConnectionPoints();
		}

		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);

			// A size still in pixels (not sized yet) is replaced by a 0.5 in square before the tag is placed.
			if (Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				// The Size setter is bypassed by writing base.Size directly, so this correction
				// raises no Size events.
				base.Size = new Size2D(new MeasurementUnit(0.5, MeasurementUnitType.Inches), new MeasurementUnit(0.5, MeasurementUnitType.Inches));
			}
			// The tag follows the element by adding the kept offset to the new centre: centre (2,
			// 3) in with offset (0, 0.375) puts it at (2, 3.375).
			Point2D location = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
			location.X = location.X + pTagControlPointOffset.X;
			location.Y = location.Y + pTagControlPointOffset.Y;
			this.pTagControlPointLocation = location;
		}

		/// <summary>
		/// position the internal connection points.
		/// </summary>
		private void PositionConnectionPoints()
		{
		}

		#endregion

		#region	Serialization
		//1.0.0.1 - heatloss = (EnergyRateAndUnit)archive.ReadObject(); only reads once
		//1.0.0.2 - heatloss = (EnergyLoss)archive.ReadObject();  fully reads heatloss object
		#endregion

		#region Callout details

		private eDesignMode designMode = eDesignMode.Design;

		[Category("Calculation"), Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get
            {
                return designMode;
            }
            // DesignMode raises no events and does not invalidate on change; it is still saved as
            // an int.
            set
            {
                if (designMode != value)
                {
                    designMode = value;
                }
            }
        }

        /// <summary>
        /// Defaults to MildSteel; it is saved as an int and its name is written by both spreadsheet
        /// exports.
        /// </summary>
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

		[Category("Vessel"), Description("Pump vessel materials of construction"), IxdaLio.CycadDOM.Hookable(true), IxdaLio.CycadDOM.Recordable(true), IxdaLio.CycadDOM.InvalidateOnChanged(true), CycadElement]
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
                    this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }
		/// <summary>
		/// componentsList starts empty and is neither archived nor cloned.
		/// </summary>
		private ArrayList componentsList = new ArrayList();

		private TemperatureAndUnit temperature = new TemperatureAndUnit();

		[Category("Operating Conditions"), IxdaLio.CycadDOM.Hookable(true), IxdaLio.CycadDOM.Recordable(true), IxdaLio.CycadDOM.InvalidateOnChanged(true), Description("Pump Temperature"), CycadElement]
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
                    this.RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					this.RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		private PressureAndUnit pressure = new PressureAndUnit();

		[Category("Operating Conditions"), Description("Pump Pressure"), IxdaLio.CycadDOM.Hookable(true), IxdaLio.CycadDOM.Recordable(true), IxdaLio.CycadDOM.InvalidateOnChanged(true), CycadElement]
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
					this.RaisePropertyChangingEvent("Pressure", true);
                    pressure = value;
                    this.RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}
        /// <summary>
        /// Isothermal by default; its enum name appears twice in the XML export, once in
        /// ParameterList and once in EnergyBalanceList.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;

        [Category("EnergyBalance"), CycadElement]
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
                    this.RaisePropertyChangingEvent("EnergyBalance");
                    energyBalance = value;
                    this.RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }
		private PowerAndUnit motorPower = new PowerAndUnit();

		private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();

		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();

		[Category("EnergyBalance"), CycadElement]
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
                    this.RaisePropertyChangingEvent("HeatTransferDuty");
                    heatTransferDuty = value;
                    this.RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();

        private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();

        [CycadElement]
		[Category("Calculation")]
		public	PumpSpeed Speed
		{
			get
			{
				return pumpSpeed;
			}
			set
			{
				if(pumpSpeed != value)
				{
					this.RaisePropertyChangingEvent("Pump Speed");
					pumpSpeed = value;
					this.RaisePropertyChangedEvent("Pump Speed");
				}
			}
		}
        #endregion

		#region	Declarations and properties

		private PumpSpeed pumpSpeed = new PumpSpeed();
		private MassBalanceStream mbStreamIn = new MassBalanceStream();
		private MassBalanceStream mbStreamOut = new MassBalanceStream();
		/// <summary>
		/// performance lives in memory only: no events, not archived and not cloned.
		/// </summary>
		private string performance = "";

		#endregion
		#region Properties
		/// <summary>
		/// The MBStreamIn and MBStreamOut setters store the value with no events or redraw;
		/// CloneInternals assigns the clones through them.
		/// </summary>
		public MassBalanceStream MBStreamIn
		{
			get
			{
				return mbStreamIn;
			}
			set
			{
				mbStreamIn = value;
			}
		}
		public MassBalanceStream MBStreamOut
		{
			get
			{
				return mbStreamOut;
			}
			set
			{
				mbStreamOut = value;
			}
		}

		public string Performance
		{
			get
			{
				return performance;
			}
			set
			{
                performance = value;
			}
		}
		#endregion

		#region Rendering

		/// <summary>
		/// Draws a triangle with its apex on the centre line at Top plus one fifth of the width,
		/// and its base from Left to Right at Bottom plus 1.25 fifths. A circle or ellipse over the
		/// bounding rectangle is then drawn on top. For an element 0.5 in wide, a fifth is 0.1 in,
		/// so the base lies at Bottom plus 0.125 in.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			//draw a pump outline - triangle followed bypump symbol - top right is output - left input
		 	// Aim is to take up as little space in the boundary as possible so that a large area for text can be placed 
			// on the unit 
			// Top left is the triangle - therefore, all shapes must be drawn within the squre side by a triangle normal
			// to the resultant input and output shapes.
			// The input and output points lie on the interior polygons of the boundary
			MeasurementUnit smallSideLength = new MeasurementUnit();
			// Only the width sets this length; the height of the element does not enter it.
			smallSideLength = (BoundingRectangle.Right - BoundingRectangle.Left) / 5;

			Point2D squareTopLeft = new Point2D();
			squareTopLeft.Y = this.BoundingRectangle.Top + smallSideLength;
			squareTopLeft.X = this.BoundingRectangle.Left + smallSideLength;

			Point2D squareTopright= new Point2D();
			squareTopright.Y = this.BoundingRectangle.Top + smallSideLength;
			squareTopright.X = this.BoundingRectangle.Right - smallSideLength;

			Point2D squareBottomLeft = new Point2D();
			squareBottomLeft.Y = this.BoundingRectangle.Bottom - smallSideLength;
			squareBottomLeft.X = this.BoundingRectangle.Left + smallSideLength;

			Point2D squareBottomRight = new Point2D();
			squareBottomRight.Y = this.BoundingRectangle.Bottom - smallSideLength;
			squareBottomRight.X = this.BoundingRectangle.Right - smallSideLength;

			Rectangle2D squareRect = new Rectangle2D(squareTopLeft.X , squareTopLeft.Y, squareTopright.X - squareTopLeft.X, squareBottomLeft.Y - squareTopLeft.Y);
			

			// Now do the polyspline for the shape and pump symbol

			// The triangle first
			Point2D startPoint = new Point2D();
			Point2D endPoint = new Point2D();
			
			startPoint.X = this.BoundingRectangle.Center.X;
			startPoint.Y = squareTopLeft.Y;
			
			endPoint.X = this.BoundingRectangle.Left;
			endPoint.Y = this.BoundingRectangle.Bottom +(smallSideLength *1.25);

			
			Line triangleTwo = new Line(startPoint, endPoint);

			startPoint.X = this.BoundingRectangle.Left;
			startPoint.Y = this.BoundingRectangle.Bottom + (smallSideLength *1.25);

			endPoint.X = this.BoundingRectangle.Right;
			endPoint.Y = this.BoundingRectangle.Bottom +(smallSideLength *1.25);

			Line triangleThree = new Line(startPoint, endPoint);

			startPoint.X = this.BoundingRectangle.Right;
			startPoint.Y = this.BoundingRectangle.Bottom +(smallSideLength *1.25);


			endPoint.X = this.BoundingRectangle.Center.X;
			endPoint.Y = squareTopLeft.Y;

			Line triangleOne = new Line(startPoint, endPoint);

			// Each line starts where the one before ends, so the three make a closed outline: apex
			// to left base, across to right base, then back to the apex.
			Polyspline trianglePolyspline = new Polyspline();
			trianglePolyspline.AddToTail(triangleTwo);
			trianglePolyspline.AddToTail(triangleThree);
			trianglePolyspline.AddToTail(triangleOne);

			IxdaLio.CycadDOM.Rendering.DrawGeometryPrimitive(engine, trianglePolyspline);

			// Now the pump symbol which is an arc

			startPoint.X = this.BoundingRectangle.Left;
			startPoint.Y = this.BoundingRectangle.Bottom;

			endPoint.X = this.BoundingRectangle.Center.X;
			endPoint.Y = this.BoundingRectangle.Center.Y;
			Line pumpEyeLine = new Line(startPoint, endPoint);

			Polyspline pumpPolyspline = new Polyspline();
			// A full 0 to 360 degree arc over the bounding rectangle: a circle for a square
			// element, an ellipse otherwise.
			Arc pumpArc = new Arc(BoundingRectangle, 0, 360.0f);
			pumpPolyspline.AddToTail(pumpArc);

			// Fill the inside of the pump, then draw its outline
			IxdaLio.CycadDOM.Rendering.FillGeometryPrimitive(engine, pumpPolyspline);
			// The circle is drawn after the triangle, so it is painted over the part of the
			// triangle it covers.
			IxdaLio.CycadDOM.Rendering.DrawGeometryPrimitive(engine, pumpPolyspline);
		}



		/// <summary>
		/// The tag is drawn only when it is neither empty nor a single space; a tag of two spaces
		/// is still drawn.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
			//Label position - write in the pins position
			if (equipmentTag != "" && equipmentTag != " ")
			{
				RotateTag(engine);
			}
		}

		/// <summary>
		/// Draws equipmentTag centred on the tag point with a fresh style copying the element's
		/// font name, size and style; the style and the font are disposed when done. The graphics
		/// state is saved before the transform and outline weight are changed and restored
		/// afterwards, so neither carries into later drawing.
		/// </summary>
		private void RotateTag(IRenderEngine engine)
		{
			/*Text Properties*/
			using (IxdaLio.CycadDOM.Style textStyle = new IxdaLio.CycadDOM.Style())
			{
				textStyle.TextProperties.VerticalAlignment = VerticalAlignment.Center;
				textStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
				textStyle.OutlineProperties.Weight = IxdaLio.CycadDOM.LineWeight.Thin;
				using (System.Drawing.Font tagFont = new System.Drawing.Font(Style.TextProperties.Font.Name, 
					Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
				{
					textStyle.TextProperties.Font = tagFont;
					engine.Graphics.SetStyle(textStyle);
					IxdaLio.CycadDOM.IRenderGraphics contextGraphics = engine.Graphics;

					ParagraphText tag = new ParagraphText("", Rectangle2D.Empty);
					tag.Text = equipmentTag;
					// The box is centred on the tag point: a tag 0.4 in wide and 0.1 in high at
					// (1, 1.375) gets a box from (0.8, 1.325), 0.4 by 0.1.
					Size2D tagExtent = IxdaLio.CycadDOM.Rendering.MeasureString(engine, equipmentTag);
					//Location could be moved to labelPoint
					tag.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - tagExtent.Width / 2,
						EquipmentTagControlPoint.Y - tagExtent.Height / 2, tagExtent.Width, tagExtent.Height);
					// A zero-degree rotation about the tag's centre leaves the text where it is;
					// any other angle would turn it about that centre.
					Angle myAngle = new Angle(0, AngleUnitType.DecimalDegrees);
					IRenderGraphicsState restoreState = engine.Graphics.SaveState();
					//Draw Tag
					TransformOperationQueue rotateOrder = new TransformOperationQueue();
					//get the center of the textblock
					Point2D tagRenderPoint = new Point2D();
					if (tag != null)
					{
						tagRenderPoint = CoordinateConverter.WorldToPage(this, tag.BoundingRectangle.Center);
					}
					if (tag == null)	// No name to write
					{
						return;
					}
					// The transform works in page units, which is why the tag centre was converted
					// from world to page coordinates before building it.
					rotateOrder.Enqueue(new TransformRotate(myAngle, tagRenderPoint));
					contextGraphics.Transform = rotateOrder.GetCompositeMatrix(contextGraphics.UnitType);
					contextGraphics.OutlineProperties.Weight = new IxdaLio.CycadDOM.LineWeight
						(new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.5, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Point));
					// The text and its box are both converted to page coordinates to match that
					// transform; the text is filled and the box outlined at 0.5 pt.
					CoordinateConverter.WorldToPage(this, tag).RenderFill(contextGraphics);
					CoordinateConverter.WorldToPage(this, tag.BoundingRectangle).RenderOutline(contextGraphics);
					contextGraphics.RestoreState(restoreState);
				}
			}
		}

#endregion

		#region Calculations
		/// <summary>
		/// Returns the last element on the output side whose ToString has BatchReactor as its
		/// second dot-separated part, or null if none does. Elements that are not IProcessUnit are
		/// skipped, and the loop keeps going after a match, so with two such reactors the later one
		/// wins.
		/// </summary>
		private Element GetConnectedUnit()
		{
			SimpleElementCollection connections = new SimpleElementCollection();
			connections = GetConnectedElements(ConnectionFlow.OutputFlow, false);

			Element element = null;

			for (int i = 0; i < connections.Count; i++)
			{
				if (connections[i] is IProcessUnit)
				{
					String strClass = ((IProcessUnit)connections[i]).ToString();
					string[] classSplit = new string[] { "", "" };
					classSplit = strClass.Split(new char[] { '.' });
					if (classSplit[1] == "BatchReactor")
					{
						element = connections[i];
					}
				}
			}
			return element;
		}

		#endregion
		#region XML
		/// <summary>
		/// Appends a ParameterList element to node holding the tag, type, temperature, pressure and
		/// energy balance. A nested EnergyBalanceList with heat duty, heat loss and shaft work
		/// follows, then the reactions and pump speed. Elements come from node.OwnerDocument
		/// because XmlNode.AppendChild rejects nodes made by another document; node must not be the
		/// XmlDocument itself, whose OwnerDocument is null.
		/// </summary>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			XmlElement nodeUnitParameters = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml cycad = new CycadXml();

			cycad.AppendXmlNode(nodeUnitParameters,"EquipmentTag", equipmentTag);
			cycad.AppendXmlNode(nodeUnitParameters, "Type", processType);
			cycad.AppendXmlParameterNode(nodeUnitParameters, "Temperature", temperature.Temperature, temperature.Unit);
			cycad.AppendXmlParameterNode(nodeUnitParameters, "Pressure", pressure.Pressure, pressure.Unit);
			cycad.AppendXmlParameterNode(nodeUnitParameters, "Energy Balance", energyBalance.ToString(), "");

			XmlElement nodeEnergyBalance = nodeUnitParameters.OwnerDocument.CreateElement("EnergyBalanceList");
			cycad = new CycadXml();
			cycad.AppendXmlParameterNode(nodeEnergyBalance, "Energy Balance", energyBalance.ToString(), "");

			cycad.AppendXmlParameterNode(nodeEnergyBalance, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);

			// These new EnergyLoss and Shaftwork instances only supply the writer methods; the
			// pump's own heatloss and shaftWork are passed in as the data.
			EnergyLoss eloss = new EnergyLoss();
			eloss.XmlHeatLoss(heatloss, nodeEnergyBalance);

			Shaftwork shaftwork = new Shaftwork();
			shaftwork.XmlShaftwork(shaftWork, nodeEnergyBalance);

			// The energy-balance list is attached before the reactions and speed are written, so
			// it precedes them inside ParameterList.
			nodeUnitParameters.AppendChild(nodeEnergyBalance);
			reactionExtList.XmlWriteReactions(nodeUnitParameters);
			pumpSpeed.XmlWritePumpSpeed(nodeUnitParameters);
			node.AppendChild(nodeUnitParameters);
		}
		#endregion

		#region Excel export
		/// <summary>
		/// Fills one spreadsheet row from col + 1 onward and returns row unchanged, leaving row
		/// advancing to the caller. With col 0: type in 1, nothing in 2, temperature 3, pressure 4,
		/// volume 5, design volume 6, materials 7, mass in 8, mass out 9, out minus in 10, heat
		/// duty 11.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int currCol = col;
			int currRow = row;
			currCol++;
			// An empty equipment type is replaced by processType and kept in the field, so the
			// fallback also shows in the property grid and is saved with the element.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			shv.Cells[currRow, currCol].Text = equipmentType;
			currCol++;
			currCol++;

			shv.Cells[currRow, currCol].Text = Temperature.Temperature + ", " + Temperature.Unit;
			currCol++;
			shv.Cells[currRow, currCol].Text = Pressure.Pressure + ", " + Pressure.Unit;
			currCol++;
			shv.Cells[currRow, currCol].Text = VolumeToUnit();
			currCol++;
			shv.Cells[currRow, currCol].Text = VolumeDesignToUnit();
			currCol++;
			shv.Cells[currRow, currCol].Text = materialsOfConstruction.ToString();

			// The three mass cells hold numbers shown to 4 decimal places; the last is out minus
			// in, so 10.5 in and 10.2 out give -0.3.
			double inFlow = 0;
			double outFlow = 0;
			NumberCellType numberType = new NumberCellType();
			numberType.DecimalPlaces = 4;

			currCol++;
			inFlow = MassToUnit();
			shv.Cells[currRow, currCol].Value = MassToUnit();
			shv.Cells[currRow, currCol].CellType = numberType;
			currCol++;
			outFlow = MassFromUnit();
			shv.Cells[currRow, currCol].Value = outFlow;
			shv.Cells[currRow, currCol].CellType = numberType;
			currCol++;
			shv.Cells[currRow, currCol].Value = outFlow - inFlow;
			shv.Cells[currRow, currCol].CellType = numberType;
			currCol++;
			shv.Cells[currRow, currCol].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
			return currRow;
		}

		/// <summary>
		/// Each of these helpers makes a new MassAndEnergyFlowsProcessUnit and hands it this pump;
		/// the flows, volumes and unit text come from that class.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit massAndEnergyFlowsProcessUnit = new MassAndEnergyFlowsProcessUnit();
			return massAndEnergyFlowsProcessUnit.MassToUnit((IxdaLio.CycadDOM.Custom2DElement)this);
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit massAndEnergyFlowsProcessUnit = new MassAndEnergyFlowsProcessUnit();
			return massAndEnergyFlowsProcessUnit.MassFromUnit(this);
		}

		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit massAndEnergyFlowsProcessUnit = new MassAndEnergyFlowsProcessUnit();
			int decimalPoints = 2;
			// The format string becomes {0:f2}, so a volume of 3.14159 is written as 3.14 followed
			// by a comma, a space and the unit.
			string fmt = "{0:f" + decimalPoints.ToString() + "}";
			double value = massAndEnergyFlowsProcessUnit.VolumeToUnit(this);
			string unit = massAndEnergyFlowsProcessUnit.ProcessStreamVolumeUnits();
			string returnvalue = String.Format(fmt, value) + ", " + unit;
			return returnvalue;
		}
		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit massAndEnergyFlowsProcessUnit = new MassAndEnergyFlowsProcessUnit();
			int decimalPoints = 2;
			string fmt = "{0:f" + decimalPoints.ToString() + "}";
			double value = massAndEnergyFlowsProcessUnit.VolumeDesignToUnit(this);
			string unit = massAndEnergyFlowsProcessUnit.ProcessStreamVolumeUnits();
			string returnvalue = String.Format(fmt, value) + ", " + unit;
			return returnvalue;
		}


		#endregion

		#region Process Design Criteria
		/// <summary>
		/// Writes labels in column 1 and values in columns 3 and 4 below row, then the reactions,
		/// and returns the row after the block. With row 5: Equipment heading 7, type 8, count 9,
		/// materials 10, Operating Conditions heading 11, temperature 12, pressure 13, Mass Balance
		/// heading 14. Columns 3 and 4 of rows 5 to 15 are right-aligned, and the reactions start
		/// from 15.
		/// </summary>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			int currentRow = 0;
			currentRow = row;

			currentRow++;			//Process Unit name
			currentRow++;			//Number of Process Units
			pdc.Cells[currentRow, 1].Font = new Font("Segoe UI", 8f, FontStyle.Underline);
			pdc.Cells[currentRow, 1].Text = "Equipment";
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Type";
			// The same fallback as in EquipmentList, again stored into equipmentType.
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			pdc.Cells[currentRow, 3].Text = equipmentType;
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Number of units";
			pdc.Cells[currentRow, 3].Text = numberOf.ToString();
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Materials Of Construction";
			pdc.Cells[currentRow, 3].Text = materialsOfConstruction.ToString();

			currentRow++;			//Operating Conditions
			pdc.Cells[currentRow, 1].Font = new Font("Segoe UI", 8f, FontStyle.Underline);
			pdc.Cells[currentRow, 1].Text = "Operating Conditions";
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Temperature";
			pdc.Cells[currentRow, 3].Text = temperature.Temperature;
			pdc.Cells[currentRow, 4].Text = temperature.Unit;
			currentRow++;
			pdc.Cells[currentRow, 1].Text = "Pressure";
			pdc.Cells[currentRow, 3].Text = pressure.Pressure;
			pdc.Cells[currentRow, 4].Text = pressure.Unit;

			currentRow++;			//Mass Balance
			pdc.Cells[currentRow, 1].Font = new Font("Segoe UI", 8f, FontStyle.Underline);
			pdc.Cells[currentRow, 1].Text = "Mass Balance";
			currentRow++;

			for (int i = row; i <= currentRow; i++)
			{
				pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
				pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
			}

			// Reaction data
			ArrayList reaction = new ArrayList();
			foreach (Reaction rnc in reactionExtList.ReactionList)
			{
				reaction.Add(rnc);
			}


			// WriteReactionsPDC starts from the row after the Mass Balance heading and returns the
			// row it reached; one more row is then skipped for the energy balance.
			currentRow = reactionExtList.WriteReactionsPDC(currentRow, pdc, reactionExtList.ReactionList);

			currentRow++;			//Energy Balance

			return currentRow;
		}
		#endregion

		#region Messaging
		/// <summary>
		/// In-place text editing is refused; Text can still be set through its property.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}
		/// <summary>
		/// When a stream plugs into a point named Charge In or Charge Out, its outline turns medium
		/// orchid and, if it is a ProcessStream, its description is set to that name; points with
		/// other names leave the stream as it was.
		/// </summary>
		protected override void OnConnectedToPlugPoint(IxdaLio.CycadDOM.ConnectionPoint connectionPoint,
			IxdaLio.CycadDOM.PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
			//Get the owner & set the colour
			if (plugPoint != null)
			{
				if (connectionPoint.Name == "Charge In")
				{
					plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
					if (plugPoint.Owner is ProcessStream)
						((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "Charge In";
				}
				if (connectionPoint.Name == "Charge Out")
				{
					plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
					if (plugPoint.Owner is ProcessStream)
						((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "Charge Out";
				}
			}
		}

		protected override void OnDisconnectedFromPlugPoint(IxdaLio.CycadDOM.ConnectionPoint connectionPoint,
			IxdaLio.CycadDOM.PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
			// Every disconnection turns the owner's outline black whatever the point's name, while
			// the stream description is cleared only for the two charge points.
			plugPoint.Owner.Style.OutlineProperties.Color = Color.Black;
			if (connectionPoint.Name == "Charge In" || connectionPoint.Name == "Charge Out")
			{
				if (plugPoint.Owner is ProcessStream)
					((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "";
			}
		}

		#endregion
	#endregion
	}

}
