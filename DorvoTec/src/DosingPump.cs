/*
 * Models a dosing pump as a process-unit symbol on a diagram. It stores process values (motor
 * power, temperature, pressure, gearbox efficiency, energy balance, heat-transfer data,
 * construction material), keeps separate design, controller and data point collections, and
 * persists all of these through the structured archive in a fixed, version-gated order. It draws a
 * circle-and-base symbol with a movable equipment tag. The tag's position lives in two shared
 * fields, an offset from the bounding-rectangle centre and an absolute location, which
 * OnAddToDiagram, OnSizePositionChanged, MoveElementPointCallback and deserialization keep in
 * step. It also writes itself to an XML parameter list, an equipment-list spreadsheet row and the
 * process design criteria sheet.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Design;
using IxdaLio.Serialization;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	/// <summary>
	/// Exposes three point collections through the container interfaces, in addition to the base
	/// ConnectionPoints collection that OnAddToDiagram fills with the inlet, outlet and the three
	/// default single points.
	/// </summary>
	[Serializable, CustomElementType("DosingPump", "Alex Example", "Old Library"), System.ComponentModel.Description("Dosing Pump"),
	  CycadElement("Process Unit"),
	System.ComponentModel.TypeConverter(typeof(CycadElementTypeConverter))]	public class DosingPump : Custom2DElement, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer
	{
        #region internals

        /// <summary>
        /// The parameterless constructor creates this collection with one default design point.
        /// After loading from an archive it stays null if the stored count was zero, because the
        /// archive constructor does not create it.
        /// </summary>
        ConnectionPointCollection designPoints;
        /// <summary>
        /// Set up like designPoints: the parameterless constructor seeds it with controllerPoint,
        /// and loading recreates it only when the stored count is above zero.
        /// </summary>
        ConnectionPointCollection controllerPoints;
        /// <summary>
        /// Set up like designPoints: the parameterless constructor seeds it with datapt, and
        /// loading recreates it only when the stored count is above zero.
        /// </summary>
        ConnectionPointCollection dataPoints;

        bool active = true;
        ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Fixed label returned by the read-only Reactions property. The reaction data itself is in
        /// reactionExtList.
        /// </summary>
        string reactions ="Reactions";

        /// <summary>
        /// Cloned in CloneInternals rather than shared, so editing a pasted copy's power does not
        /// change the original. The same holds for the other value-and-unit fields below.
        /// </summary>
        PowerAndUnit motorPower = new PowerAndUnit();
        TemperatureAndUnit temperature = new TemperatureAndUnit();
        PressureAndUnit pressure = new PressureAndUnit();
        
        /// <summary>
        /// Serialized as its int value, so reordering the enum members would change the meaning of
        /// stored files. The same applies to designMode and materialsOfConstruction.
        /// </summary>
        eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
        EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
        
        eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        
         
        /// <summary>
        /// This list is not serialized, cloned or written anywhere in this class. It is reachable
        /// only through ComponentsList.
        /// </summary>
        ArrayList componentsList = new ArrayList();

        /// <summary>
        /// Added to the base ConnectionPoints on the first add to a diagram. DrawShape resets its
        /// position type and offset on every draw, so any offset set elsewhere is overwritten.
        /// </summary>
        ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.In, ElementPointPositionType.Left, "Inlet");
        /// <summary>
        /// Counterpart of input1 on the right side. DrawShape re-offsets it inward by one fifth of
        /// the width on every draw.
        /// </summary>
        ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Out, ElementPointPositionType.Right, "Outlet");
        /// <summary>
        /// The same instance goes into designPoints in the constructor and into ConnectionPoints in
        /// OnAddToDiagram. Deserialization replaces this field with a separately read object.
        /// </summary>
        DesignPoint designpt = new DesignPoint(ConnectionPointType.In, ElementPointPositionType.Top, "Design Point");
        /// <summary>
        /// Shared between controllerPoints and ConnectionPoints in the same way as designpt.
        /// </summary>
        ControllerPoint controllerPoint = new ControllerPoint(ConnectionPointType.In, ElementPointPositionType.Bottom, "Control Point");
        /// <summary>
        /// Shared between dataPoints and ConnectionPoints in the same way as designpt.
        /// </summary>
        DataPoint datapt = new DataPoint(ConnectionPointType.Out, ElementPointPositionType.Center, "Data Point");

		/// <summary>
		/// Stays -1 until something assigns it. XmlProcessUnit exports it from the connected batch
		/// reactor as the connected tank ID.
		/// </summary>
		int processUnitID = -1;
        /// <summary>
        /// Overwritten every time the ProcessType getter runs. Code that reads the field directly
        /// sees the value from the last get, set or load.
        /// </summary>
        string processType = "";
        string equipmentTag = "";
        string equipmentDescription = "";
        string equipmentType="";

        /// <summary>
        /// Holds the calculation mode. Changes raise no property events.
        /// </summary>
        eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Absolute position of the equipment tag in world coordinates. OnAddToDiagram replaces
        /// this starting value with centre plus offset.
        /// </summary>
        Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Millimeters); 
        /// <summary>
        /// Created once, in the first BuildControlPoints call, and then reused. The callbacks
        /// recognise the tag point by comparing references against this instance.
        /// </summary>
        ControlPoint pTagControlPoint = null; 
		/// <summary>
		/// Displacement of the tag from the bounding-rectangle centre. OnSizePositionChanged adds
		/// it to the current centre to rebuild pTagControlPointLocation, so this offset is what
		/// keeps the tag with the symbol.
		/// </summary>
		Point2D pTagControlPointOffset;
        int numberOf = 1;

        #endregion

		/// <summary>
		/// Builds a new pump for placing on a diagram. The archive constructor does not run this
		/// body, so loaded elements get their collections only from DeserializeObjectInfo.
		/// </summary>
		public DosingPump()
		{
			// A 0.5 point outline weight, applied to this element's own style.
			MeasurementUnit mu = new MeasurementUnit(0.5, MeasurementUnitType.Point);
			this.Style.OutlineProperties.Weight = new LineWeight(mu);
            designPoints = new ConnectionPointCollection(this);

            // The property returns the field assigned just above, so the check looks at the newly
            // created collection before the default point is added.
            if (this.DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }


            controllerPoints = new ConnectionPointCollection(this);

            if (this.ControllerPoints.Count == 0)
            {
                controllerPoints.Add(controllerPoint);
            }


            dataPoints = new ConnectionPointCollection(this);

            if (this.Datapoints.Count == 0)
            {
                dataPoints.Add(datapt);
            }
		}
        #region Serializable Members

        /// <summary>
        /// Constructor.
        /// </summary>
		[System.ComponentModel.Description("Constructor.")]
		protected DosingPump(StructuredDeserializationArchive archive)
		 : base(archive)
		{
		}

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <param name="archive">The archive.</param>
		[System.ComponentModel.Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// The base part is written first and must be read first. The version written next is
			// what DeserializeObjectInfo compares against to decide which trailing fields exist.
			base.SerializeObjectInfo(archive);
            archive.WriteVersion(2, 0, 0, 3);
            // The order from here to materialsOfConstruction must match the reads in
            // DeserializeObjectInfo field for field. Inserting or swapping a write without
            // changing the reader shifts every later value.
            archive.WriteObject(motorPower);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.WriteObject(gearboxEfficiency);
            archive.Write((int)energyBalance);
            archive.Write((int)this.designMode);
            archive.Write(processUnitID);
            // Strings are written from the fields, so processType is stored as last computed or
            // set, not freshly derived.
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(heatTransferDeltaT);
            archive.Write((int)materialsOfConstruction);

            // A null collection is written as a count of zero. The reader then leaves its
            // collection null, or unchanged if one exists, and reads no items.
            if (designPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(designPoints.Count);
                for (int i = 0; i < designPoints.Count; i++)
                {
                    // The cast throws if this collection holds any point that is not a
                    // DesignPoint. Every entry must be of the matching point type.
                    archive.WriteObject((DesignPoint)designPoints[i]);
                }
            }
            // The single design point is written again after the list. The reader assigns it to
            // designpt after reading the list entries.
            archive.WriteObject(designpt);

            if (dataPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                // Same count-then-items layout as the design points, followed by the single
                // datapt.
                archive.Write(dataPoints.Count);
                for (int i = 0; i < dataPoints.Count; i++)
                {
                    archive.WriteObject((DataPoint)dataPoints[i]);
                }
            }
            archive.WriteObject(datapt);

            if (controllerPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                // Same count-then-items layout, followed by the single controllerPoint.
                archive.Write(controllerPoints.Count);
                for (int i = 0; i < controllerPoints.Count; i++)
                {
                    archive.WriteObject((ControllerPoint)controllerPoints[i]);
                }
            }
            archive.WriteObject(controllerPoint);

            // Only the tag location is stored; the tag offset is not written and is taken back
            // from the location read, from the centre OnSizePositionChanged places it from.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.Write(numberOf);
            archive.Write(equipmentType);
            archive.Write(active); 
            archive.WriteObject(reactionExtList); 


		}

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <param name="archive">The archive.</param>
		[System.ComponentModel.Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
            // Returns the version stamped in the archive being read. Older archives stop after the
            // last field their version wrote.
            int v = archive.ReadVersion(2, 0, 0, 3);

            // The as casts yield null instead of throwing when the stored object is of another
            // type. A null here then reaches code such as CloneInternals and XmlProcessUnit, which
            // call members on these values.
            motorPower = archive.ReadObject() as PowerAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
            // Enums are read back from their stored int values, so the int written decides which
            // member is restored.
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();


            int count = 0;
            // Reads the count written by SerializeObjectInfo. The single & evaluates both
            // operands, with the same result as && here.
            count = archive.ReadInt32();
            // A collection is created only when the field is still null and at least one point is
            // stored. With a count of zero the property stays null after loading.
            if ((designPoints == null) & (count > 0))
            {
                designPoints = new ConnectionPointCollection(this);
            }
            if (designPoints != null)
            {
                for (int i = 0; i < count; i++)
                {
                    designpt = archive.ReadObject() as DesignPoint;
                    if (designPoints != null)
                    {
                        designPoints.Add(designpt);
                    }
                }
            }
            // Always read, even when the list count was zero, because the writer always emits the
            // single point after the list.
            designpt = archive.ReadObject() as DesignPoint;

            count = 0;
            count = archive.ReadInt32();
            // Same rule as for design points: a null field gets a collection only when the stored
            // count is positive.
            if ((dataPoints == null) & (count > 0))
            {
                dataPoints = new ConnectionPointCollection(this);
            }
            if (dataPoints != null)
            {
                for (int i = 0; i < count; i++)
                {
                    datapt = archive.ReadObject() as DataPoint;
                    if (dataPoints != null)
                    {
                        dataPoints.Add(datapt);
                    }
                }
            }
            datapt = archive.ReadObject() as DataPoint;
            count = 0;
            count = archive.ReadInt32();
            // Same rule as for design points, applied to controller points.
            if ((controllerPoints == null) & (count > 0))
            {
                controllerPoints = new ConnectionPointCollection(this);
            }
            if (controllerPoints != null)
            {
                for (int i = 0; i < count; i++)
                {
                    controllerPoint = archive.ReadObject() as ControllerPoint;
                    if (controllerPoints != null)
                    {
                        controllerPoints.Add(controllerPoint);
                    }
                }
            }
            controllerPoint = archive.ReadObject() as ControllerPoint;
            // The stored location is restored, and the offset is rebuilt from it and the bounding
            // rectangle's centre as it stands at this point. For example, location (60, 45) and
            // centre (50, 30) give an offset of (10, 15).
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            
            if (v > DottedVersion.BuildVersion(1, 0, 0, 0))
            {

                numberOf = archive.ReadInt32();
               
            }
           
            //type of equip - equipmentType, i.e. tank, mixer, drum
            if (v > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                equipmentType = archive.ReadString();
                    
            }
            
            if (v > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                active = archive.ReadBoolean();
            }




            if (v > DottedVersion.BuildVersion(2, 0, 0, 2))
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }
		}

        /// <summary>
        /// Calls into the CloneInternals methods to perform the clone operation.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// The base clone runs first. The early return below leaves a copy of any other type
			// with only the base data.
			base.CloneInternals(shallowCopy, resetNontransferableData);

            // Value-and-unit objects and the style are cloned so the copy owns them; strings and
            // enums are assigned directly. Fields not assigned here, such as numberOf, active,
            // processUnitID, materialsOfConstruction, the point collections and the reaction list,
            // keep whatever the shallow copy already holds. The tag location and offset are copied
            // so the copy keeps its tag placement.
            if (!(shallowCopy is DosingPump)) { return; }

            (shallowCopy as DosingPump).MotorPower = (PowerAndUnit)this.MotorPower.Clone();
            (shallowCopy as DosingPump).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
            (shallowCopy as DosingPump).Pressure = (PressureAndUnit)this.Pressure.Clone();
            (shallowCopy as DosingPump).GearboxEfficiency = (ValueAndPercentage)this.GearboxEfficiency.Clone();
            (shallowCopy as DosingPump).EnergyBalance = this.energyBalance;
            (shallowCopy as DosingPump).designMode = this.designMode;
            (shallowCopy as DosingPump).equipmentTag = this.equipmentTag;
            (shallowCopy as DosingPump).equipmentDescription = this.equipmentDescription;

            (shallowCopy as DosingPump).ProcessType = this.processType;
            (shallowCopy as DosingPump).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as DosingPump).heatTransferDeltaT = (TemperatureAndUnit)this.heatTransferDeltaT.Clone();
            (shallowCopy as DosingPump).Style = (Style)this.Style.Clone();

            (shallowCopy as DosingPump).EquipmentType = this.equipmentType;

            (shallowCopy as DosingPump).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as DosingPump).pTagControlPointOffset = pTagControlPointOffset;
		}

		#endregion

		#region Properties

        /// <summary>
        /// Gets the spec sheet friendly type name of this style.
        /// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string FriendlyTypeName
		{
			// A fixed string; it does not follow the runtime type of a subclass.
			get { return ("DosingPump"); }
		}

        /// <summary>
        /// Gets a description of this object.
        /// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string Description
		{
			get { return ("DosingPump"); }
		}

        #endregion

		#region Element Properties

        /// <summary>
        /// Visibility
        /// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Visibility")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[System.ComponentModel.MergableProperty(false)]
		[CycadElement]
		public new bool Visible
		{
			get
			{
                return base.Visible;
			}
			set
			{
                // The property overrides here share one pattern: act only on a real change, raise
                // the changing event, assign to the base, invalidate so the element repaints, then
                // raise the changed event. Setting the same value does nothing.
                if (base.Visible != value)
				{
					this.RaisePropertyChangingEvent("Visible", false);

                    base.Visible = value;

					this.Invalidate();

					this.RaisePropertyChangedEvent("Visible", false);
				}
			}
		}



        /// <summary>
        /// Gets/sets the style properties of this element
        /// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Style")]
        [CycadElement]
		public new Style Style
		{
			get
			{
				return base.Style;
			}
			set
			{
				// The comparison goes through the getter, which returns base.Style, so it tests
				// the same value the base holds.
				if (this.Style != value)
				{
					this.RaisePropertyChangingEvent("Style", true);

					base.Style = value;

					this.Invalidate();

					this.RaisePropertyChangedEvent("Style", true);
				}
			}
		}

        /// <summary>
        /// Set the layer to which this drawing element belongs.
        /// </summary>
		[System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
		public new ElementLayerCollection Layers
		{
			// Read-only pass-through; layer membership is changed through the returned collection.
			get
			{
                return base.Layers;                
			}
		}

        /// <summary>
        /// Size
        /// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Size")]
		[CycadElement]
		public new Size2D Size
		{
			get
			{
                return base.Size;

			}
			set
			{

                // Changes the base size. OnSizePositionChanged is what moves the tag to follow the
                // new centre.
                if (base.Size != value)
				{
					this.RaisePropertyChangingEvent("Size", false);

					base.Size = value;

					this.Invalidate();

					this.RaisePropertyChangedEvent("Size", false);
				}
			}
		}

        /// <summary>
        /// Opacity
        /// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Opacity")]
		[CycadElement]
		public new float Opacity
		{
			get
			{
				return base.Opacity;
			}
			set
			{
				// Compares floats exactly, so any change in value, however small, raises the
				// events.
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
        /// Pinpoint
        /// </summary>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("Pinpoint")]
		[CycadElement]
		public new IxdaLio.CycadDOM.ElementPinPoint PinPoint
		{
			get
			{
                return base.PinPoint;
			}
			set
			{
                // The event name passed is "Pinpoint", not the property's spelling PinPoint.
                if (base.PinPoint != value)
				{
					this.RaisePropertyChangingEvent("Pinpoint", false);

					base.PinPoint = value;

					this.Invalidate();

					this.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

        /// <summary>
        /// Connection points
        /// </summary>
		[System.ComponentModel.Category("Process Unit")]
		[System.ComponentModel.Description("Connection points for the connection of input and output streams to the unit")]
		[CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
                // Read-only. OnAddToDiagram fills it with the five points when it is empty.
                return base.ConnectionPoints;
                
            }
		}

        /// <summary>
        /// The number of pieces of equipment that is represented by this symbol.
        /// </summary>
        [CycadElement]
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return numberOf; }
            set
            {
                // Raises both events even when the value is unchanged, and accepts any int, zero
                // and negatives included.
                this.RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// Direct access to the design point
        /// </summary>
        /// <remarks>Use <see cref="ConnectionPoints"/> to get all connection points.</remarks>
        [System.ComponentModel.Browsable(false)]
        public DesignPoint DesignPoint
        {
            get { return this.designpt; }
            set
            {
                // Replaces only the field. The designPoints and ConnectionPoints collections still
                // hold the previous instance, and no events are raised.
                if (this.designpt != value)
                {
                    this.designpt = value; 
                }
            }
        }

        /// <summary>A collection of points for the structural design of this unit.</summary>
        [System.ComponentModel.Category("Process Unit")]
        [CycadElement]
        public ConnectionPointCollection DesignPoints
        {
            get { return this.designPoints; }
            set
            {
                // Accepts null. SerializeObjectInfo then writes a count of zero.
                if (this.designPoints != value)
                {
                    this.designPoints = value; 
                }
            }
        }

        /// <summary>A collection of points for the connection of the processUnit to an external control input/output signals.</summary>
        [System.ComponentModel.Category("Process Unit")]
        [CycadElement]
        public ConnectionPointCollection ControllerPoints
        {
            get { return this.controllerPoints; }
            set
            {
                // Replaces the collection without raising property events.
                if (this.controllerPoints != value)
                {
                    this.controllerPoints = value; 
                }
            }
        }

        /// <summary>Direct access to the controllerPoint</summary>
        /// <remarks>Use <see cref="ConnectionPoints"/> to get all connection points.</remarks>
        [System.ComponentModel.Browsable(false)]
        public ControllerPoint ControllerPoint
        {
            get { return this.controllerPoint; }
            set
            {
                // Like DesignPoint, this swaps only the field and leaves the collections holding
                // the old instance.
                if (this.controllerPoint != value)
                {
                    this.controllerPoint = value; 
                }
            }
        }

        /// <summary>
        /// A collection of points for the connection of a Cycad transmitter to a plant data access system.
        /// </summary>
        [System.ComponentModel.Category("Process Unit")]
        [CycadElement]
        public ConnectionPointCollection Datapoints
        {
            get { return this.dataPoints; }
            set
            {
                // Accepts null. SerializeObjectInfo writes a count of zero for it.
                if (this.dataPoints != value)
                {
                    this.dataPoints = value; 
                }
            }
        }

        /// <summary>
        /// Direct access to the dataPoint.
        /// </summary>
        /// <remarks>
        /// Use <see cref="ConnectionPoints"/> to get all connection points.
        /// </remarks>
        [System.ComponentModel.Browsable(false)]
        public DataPoint Datapoint
        {
            get { return this.datapt; }
            set
            {
                // Swaps only the field and leaves the collections unchanged.
                if (this.datapt != value)
                {
                    this.datapt = value; 
                }
            }
        }

        /// <summary>
        /// Hidden from the property grid. Assigning replaces the list reference outright.
        /// </summary>
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Browsable(false)]
        public ArrayList ComponentsList
        {
            get { return componentsList; }
            set { componentsList = value; }
        }

        /// <summary>
        /// Active
        /// </summary>
        [CycadElement]
        [System.ComponentModel.Category("Calculation")]
        [System.ComponentModel.Description("Set whether the unit is to be calculated.")]
        public bool Active
        {
            get { return active; }
            set
            {
                // Events are raised only on a real change.
                if (active != value)
                {
                    this.RaisePropertyChangingEvent("Active");

                    active = value;

                    this.RaisePropertyChangedEvent("Active");
                }
            }
        }

        /// <summary>
        /// Reactions
        /// </summary>
        [System.ComponentModel.Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Reactions
        {

            // Has no setter and returns the fixed "Reactions" label.
            get
            {
                return reactions;
            }
        }

        /// <summary>
        /// Stores the collection of Reaction objects associated with the unit.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                // Returns the field as it is, null included.
                if (this.reactionExtList != null) { return this.reactionExtList; }
                return null;
            }
            set
            {
                if (this.reactionExtList != value)
                {
                    this.RaisePropertyChangingEvent("ReactionList", true);

                    this.reactionExtList = value;

                    this.RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// ProcessUnitID
        /// </summary>
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Description("The ProcessUnitID value, which is set automatically")]
        [CycadElement]
        public int ProcessUnitID
        {           
            get { return processUnitID; }
            set
            {
                // No events are raised, matching the ReadOnly attribute; the value is meant to be
                // assigned by code.
                if (processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the process.
        /// </summary>
        /// <value>The type of the process.</value>
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            get
            {
                // ToString is expected to return a dotted, fully qualified type name; the second
                // segment is taken, so "DorvoTec.DosingPump" gives "DosingPump". A name
                // without a dot makes t1[1] throw.
                string ut = ToString();
                string[] t1 = new string[] { "", "" };
                t1 = ut.Split('.');
                processType = t1[1];
                return processType;
            }
            set
            {
                // The value stored here lasts only until the next get, which recomputes it from
                // ToString. Serialization, XmlProcessUnit and EquipmentList read the field, so
                // they see the last computed or set value.
                if (processType != value)
                {
                    processType = value;
                }
            }
        }

        /// <summary>
        /// Identifying reference to the equipment, tag #, inventory #
        /// </summary>
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("The equipment number or tag.")]
        [CycadElement]
        [System.ComponentModel.Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentTag
        {
            get { return equipmentTag; }
            set
            {
                // Invalidates so DrawText repaints the tag, which is drawn only when the tag is
                // neither empty nor a single space.
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Enter a description of the equipment
        /// </summary>
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("A description of the equipment.")]
        [CycadElement]
        [System.ComponentModel.Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentDescription
        {
            get { return equipmentDescription; }
            set
            {
                // Invalidates on change. The description is not drawn by DrawText, but it is
                // serialized and cloned.
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Type model, manufacturer's name
        /// </summary>
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [System.ComponentModel.Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentType
        {
            get { return equipmentType; }
            set
            {
                // Invalidates on change. EquipmentList fills this from processType when it is
                // empty.
                if (equipmentType != value)
                {
                    equipmentType = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Position of the TagControlPoint
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get { return pTagControlPointLocation; }
            set
            {
                Point2D location = value;
                // Changes only the absolute location; pTagControlPointOffset is left as it was. A
                // later OnSizePositionChanged therefore puts the tag back at centre plus the old
                // offset, unless the offset is updated first, as MoveElementPointCallback does.
                if (pTagControlPointLocation != location)
                {
                    this.RaisePropertyChangingEvent("pTagControlPoint");
                    this.RaiseSizePositionChangingEvent();

                    pTagControlPointLocation = location;

                    this.RaiseSizePositionChangedEvent();
                    this.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        #endregion

        #region Overrides

		/// <summary>
		/// Builds the control points.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			// The base points come first, with the tag handle appended to them.
			ControlPointCollection cpc = base.BuildControlPoints();

			// Created once and reused on later rebuilds. The callbacks depend on the collection
			// holding this same instance.
			if (pTagControlPoint == null)
			{
                // Uses an OutsideOffset position with an empty offset. Its on-screen location
                // comes from GetElementPointLocationCallback instead.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.OutsideOffset, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
			}
			cpc.Add(pTagControlPoint);

			return cpc;
		}

		/// <summary>
		/// Returns <see langword="true"/> if the element supports <see cref="GetElementPointLocationCallback"/> for the specified <see cref="ElementPoint"/> .
		/// </summary>
		/// <remarks>Override this method if <see cref="ElementPoint.PositionType"/> is equal to <see cref="ElementPointPositionType.Custom"/> for any ElementPoint's in this element. 
		/// The driver will call <see cref="GetElementPointLocationCallback"/> to retrieve the location of this ElementPoint.</remarks>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
            // Claims callback handling only for the tag handle; every other point goes to the
            // base.
            if (elementPoint == pTagControlPoint) { return true; }
            return base.GetElementPointCallbackSupported(elementPoint);
		}

        /// <summary>Called by the driver to get the location of a ElementPoint with <see cref="ElementPointPositionType.Custom"/> for its <see cref="ElementPoint.PositionType"/> .</summary>
        /// <remarks>Override <see cref="GetElementPointCallbackSupported"/> to return <see langword="true"/> for all <see cref="ElementPoint"/>'s that are supported by this callback.</remarks>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {

            Point2D center = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom);

            // The tag handle is reported at the stored absolute location. Every other point is
            // located by the base.
            if (elementPoint == pTagControlPoint) { return pTagControlPointLocation; }
            
            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>Allows every element point to be moved.</summary>
        /// <remarks>Override <see cref="GetElementPointCallbackSupported"/> to return <see langword="true"/> for all <see cref="ElementPoint"/>'s that are supported by this callback.</remarks>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset) { return true; }

        /// <summary>Called by the driver to move an element point by specified offset. The resulting position of the point should be assigned to point's internal location value.</summary>
        /// <remarks>Override <see cref="GetElementPointCallbackSupported"/> to return <see langword="true"/> for all <see cref="ElementPoint"/>'s that are supported by this callback.</remarks>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Only the tag handle is moved here; any other point passed in is left where it is.
            // Example: location (40, 50) dragged by (5, -3) becomes (45, 47). With the centre at
            // (30, 30), the offset becomes (15, 17).
            if (elementPoint == pTagControlPoint)
            {
                Point2D loc = this.EquipmentTagControlPoint;
                loc.Offset((Point2D)offset);
                // The offset is updated before the location is assigned, so a size or position
                // change raised by that assignment rebuilds the location from the new offset.
                this.pTagControlPointOffset.X = loc.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = loc.Y - this.BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = loc;
            }
        }


		 /// <summary>
        /// Called by the driver when the element is added to the page. Override this method to add additional operations/functionality.
        /// </summary>
        /// <param name="document">The document.</param>
        protected override void OnAddToDiagram(Document document)
		{
			// The base handles the add first. The setup below runs only while the base
			// ConnectionPoints collection is still empty, so an element that already has points
			// keeps its tag location.
			base.OnAddToDiagram(document);

			if (this.ConnectionPoints.Count == 0)
			{
				// Adds the points in this order: inlet, outlet, design, controller, data.
				// designpt, controllerPoint and datapt are the same instances already held in
				// their own collections.
				this.ConnectionPoints.Add(input1);
				this.ConnectionPoints.Add(output1);
				this.ConnectionPoints.Add(designpt);
				this.ConnectionPoints.Add(controllerPoint);
				this.ConnectionPoints.Add(datapt);

				Point2D pt = this.BoundingRectangle.Center;

				// Puts the tag below the centre by three quarters of the height; for a 20 mm tall
				// symbol that is 15 mm. Only the first add places it, and only when no offset
				// is stored (a pasted copy keeps its own).
				if (pTagControlPointOffset == new Point2D())
					pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;
				// Adds the offset to the centre. With the centre at (50, 40) and an offset of (0,
				// 15), the tag lands at (50, 55).
				pt.Offset(pTagControlPointOffset);
				pTagControlPointLocation = pt;
			}

			PositionConnectionPoints();
		}

        /// <summary>
        /// Raises the <see cref="Element.SizePositionChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnSizePositionChanged(EventArgs e)
		{
			// The base runs first, then the size check and the tag relocation.
			base.OnSizePositionChanged(e);


            // A size still in pixels (not sized yet) is replaced by a 1 by 1 inch size; setting
            // Size raises change events, which may re-enter this handler, but the unit check then
            // fails and stops the repeat.
            if(this.Size.GetUnitType()==MeasurementUnitType.Pixel)
            {
                this.Size = new Size2D(new IxdaLio.CycadDOM.Measurement.MeasurementUnit(1.0, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Inches), new IxdaLio.CycadDOM.Measurement.MeasurementUnit(1.0, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Inches)); 
            }


			// Rebuilds the tag location from the current centre and the stored offset, so the tag
			// follows moves and resizes. Moving the centre from (50, 40) to (70, 40) with an
			// offset of (0, 15) shifts the tag from (50, 55) to (70, 55).
			Point2D pt = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);

			pt.X = pt.X + pTagControlPointOffset.X;
			pt.Y = pt.Y + pTagControlPointOffset.Y;

			pTagControlPointLocation = pt;
		}

		private void PositionConnectionPoints()
		{
		}


        #endregion
        #region Properties and Methods
        /// <summary>
        /// Sets the design mode of the unit, design (pressures etc.) or default (according to system setup), etc.
        /// </summary>
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get { return designMode; }
            set
            {
                // Changes the field silently; no property events are raised.
                if (designMode != value)
                {
                    designMode = value;
                }
            }
        }

        /// <summary>
        /// Power
        /// </summary>
        [System.ComponentModel.Category("Vessel")]
        [System.ComponentModel.Description("DosingPump Motor Power")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [CycadElement]
        public PowerAndUnit MotorPower
        {
            get
            {
                return motorPower;
            }
            set
            {
                if (motorPower != value)
                {
                    // The events carry the name "Power", not "MotorPower", so listeners matching
                    // on names must use "Power".
                    this.RaisePropertyChangingEvent("Power", true);

                    motorPower = value;

                    this.RaisePropertyChangedEvent("Power", true);
                }
            }
        }

        /// <summary>
        /// Materials of construction
        /// </summary>
        [System.ComponentModel.Category("Vessel")]
        [System.ComponentModel.Description("DosingPump vessel materials of construction")]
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
                if (materialsOfConstruction != value)
                {
                    // Raises events named after the property on a real change only.
                    this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);

                    materialsOfConstruction = value;

                    this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }

        /// <summary>
        /// Temperature   
        /// </summary>
        [System.ComponentModel.Category("Vessel")]
        [System.ComponentModel.Description("DosingPump Temperature")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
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
                    // Events are named "Temperature" and raised only when the reference changes.
                    this.RaisePropertyChangingEvent("Temperature", true);

                    temperature = value;

                    this.RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        /// <summary>
        /// Pressure
        /// </summary>
        [System.ComponentModel.Category("Vessel")]
        [System.ComponentModel.Description("DosingPump Pressure")]
        [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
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
                    // Events are named "Pressure" and raised only when the reference changes.
                    this.RaisePropertyChangingEvent("Pressure", true);

                    pressure = value;

                    this.RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// Energy balance
        /// </summary>
        [System.ComponentModel.Category("Vessel")]
        [CycadElement]
        public eEnergyBalance EnergyBalance
        {
            get { return energyBalance; }
            set
            {
                if (energyBalance != value)
                {
                    // The single-argument event overload is used here, unlike the two-argument
                    // calls in the Vessel properties above.
                    this.RaisePropertyChangingEvent("EnergyBalance");

                    energyBalance = value;

                    this.RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// Heat transfer duty
        /// </summary>
        [System.ComponentModel.Category("HeatTransfer")]
        [CycadElement]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get { return heatTransferDuty; }
            set
            {
                if (heatTransferDuty != value)
                {
                    // Events are named "HeatTransferDuty" and raised only when the reference
                    // changes.
                    this.RaisePropertyChangingEvent("HeatTransferDuty");

                    heatTransferDuty = value;

                    this.RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// Temperature change across a unit
        /// </summary>
        [System.ComponentModel.Category("HeatTransfer")]
        [System.ComponentModel.Description("Change in temperature between inlet and outlet of heat transfer equipment")]
        [CycadElement]
        public TemperatureAndUnit HeatTransferDeltaT
        {
            get { return heatTransferDeltaT; }
            set
            {
                if (heatTransferDeltaT != value)
                {
                    // The event name contains spaces, "Heat Transfer DeltaT", so listeners must
                    // match that exact string.
                    this.RaisePropertyChangingEvent("Heat Transfer DeltaT");

                    heatTransferDeltaT = value;

                    this.RaisePropertyChangedEvent("Heat Transfer DeltaT");
                }
            }
        }

        /// <summary>
        /// Equipment motor/gearbox efficiency (%)
        /// </summary>
        [CycadElement]
        [System.ComponentModel.Category("Vessel")]
        [System.ComponentModel.Description("Efficiency of the motorgearbox for stirring")]
        public ValueAndPercentage GearboxEfficiency
        {
            get { return gearboxEfficiency; }
            set
            {
                if (gearboxEfficiency != value)
                {
                    // The event name is "Gearbox Efficiency", with a space.
                    this.RaisePropertyChangingEvent("Gearbox Efficiency");

                    gearboxEfficiency = value;

                    this.RaisePropertyChangedEvent("Gearbox Efficiency");
                }
            }
        }

        #endregion
        #region Draw methods

        /// <summary>
        /// Draws the element shape
        /// </summary>
        /// <param name="engine">An <see cref="IRenderEngine"/> to draw the shape into.</param>
        protected override void DrawShape(IRenderEngine engine)
        {
            #region settings up shape geometry
            //define one fifth of the width as the inset from the bounding rectangle
            MeasurementUnit MU;
            // The inset MU is one fifth of the bounding width; a 25 mm wide symbol gives 5 mm.
            // Every other dimension in the shape and the inlet and outlet offsets scale from it.
            MU = (MeasurementUnit)((this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 5.0);

            //define left hand corner of rectangle
            Point2D p1;
            p1 = new Point2D();
            // Y grows downward here: Top plus MU moves inside the box, while Bottom plus a
            // multiple of MU lies below it.
            p1.Y = this.BoundingRectangle.Top + MU;
            p1.X = this.BoundingRectangle.Left + MU;

            //define right hand corner of rectangle
            Point2D p2;
            p2 = new Point2D();
            p2.Y = this.BoundingRectangle.Top + MU;
            p2.X = this.BoundingRectangle.Right - MU;

            //define bottom left corner of rectangle
            Point2D p3;
            p3 = new Point2D();
            // The inner rectangle spans width minus 2×MU in both directions. For 25 mm by 25 mm
            // that is 15 mm by 15 mm, starting 5 mm in from the top left.
            p3.Y = this.BoundingRectangle.Bottom - MU;
            p3.X = this.BoundingRectangle.Left + MU;

            //define bottom right corner of rectangle
            Point2D p4;
            p4 = new Point2D();
            p4.Y = this.BoundingRectangle.Bottom - MU;
            p4.X = this.BoundingRectangle.Right - MU;

            //define rectangle
            Rectangle2D rectangle = new Rectangle2D(p1.X, p1.Y, (p2.X - p1.X), (p3.Y - p1.Y));

            //define the line used in the shape along the base
            Point2D pA;
            Point2D pZ;
            pA = new Point2D();
            pZ = new Point2D();
            // The first line runs from the inner rectangle's top at the horizontal centre down to
            // the left edge, 1.25×MU below the bounding box. With MU at 5 mm, that is 6.25 mm
            // below it, so the base extends past the bounding rectangle.
            pA.X = this.BoundingRectangle.Center.X;
            pA.Y = p1.Y;
            pZ.X = this.BoundingRectangle.Left;
            pZ.Y = this.BoundingRectangle.Bottom + MU * 1.25;
            Line line1 = new Line(pA, pZ);

            // The second line is the flat base, drawn along the same level from the left edge to
            // the right edge.
            pA.X = this.BoundingRectangle.Left;
            pA.Y = this.BoundingRectangle.Bottom + MU * 1.25;
            pZ.X = this.BoundingRectangle.Right;
            pZ.Y = this.BoundingRectangle.Bottom + MU * 1.25;
            Line line2 = new Line(pA, pZ);

            // The third line climbs from the right end of the base back to the starting apex,
            // closing the triangle-like outline.
            pA.X = this.BoundingRectangle.Right;
            pA.Y = this.BoundingRectangle.Bottom + MU * 1.25;
            pZ.X = this.BoundingRectangle.Center.X;
            pZ.Y = p1.Y;
            Line line3 = new Line(pA, pZ);

            Polyspline pD = new Polyspline();
            pD.AddToTail(line1);
            pD.AddToTail(line2);
            pD.AddToTail(line3);

            // The base outline is drawn before the circle. The filled circle drawn next then
            // covers the part of the outline inside it.
            Rendering.DrawGeometryPrimitive(engine, pD);

            Polyspline p5 = new Polyspline();
            // A full ellipse inscribed in the bounding rectangle, filled then outlined.
            Arc frontArc = new Arc(BoundingRectangle, 0, 360);
            p5.AddToTail(frontArc);

            Rendering.FillGeometryPrimitive(engine, p5);
            Rendering.DrawGeometryPrimitive(engine, p5);

            // A vertical line at the inner left edge, from the top of the box down to centre
            // height.
            pA.X = p1.X;
            pA.Y = this.BoundingRectangle.Top;
            pZ.X = p1.X;
            pZ.Y = this.BoundingRectangle.Center.Y;
            Line line4 = new Line(pA, pZ);

            //define the line used in the frontshape
            pA.X = p2.X;
            pA.Y = this.BoundingRectangle.Center.Y;
            pZ.X = p2.X;
            pZ.Y = this.BoundingRectangle.Top;
            Line line5 = new Line(pA, pZ);

            Polyspline pF = new Polyspline();
            pF.AddToTail(line4);
            // A half arc over the inner rectangle joins the two vertical lines into one open
            // U-shaped path inside the circle.
            Arc frontshapeArc = new Arc(rectangle, 180, -180);
            pF.AddToTail(frontshapeArc);
            pF.AddToTail(line5);

            Rendering.DrawGeometryPrimitive(engine, pF);




            #endregion settings

            #region Connection Points

            Point2D point;
            point = new Point2D();

            // Both points get a zero Y offset and an X offset of MU toward the centre, so with MU
            // at 5 mm they sit 5 mm inside the left and right edges. Recomputing on every draw
            // keeps them in place after a resize.
            if (input1 != null)
            {
                point.Y = new MeasurementUnit(0.0, MeasurementUnitType.Millimeters);
                point.X = new MeasurementUnit(0.0, MeasurementUnitType.Millimeters);
                point.X = point.X + MU;

                input1.PositionType=(ElementPointPositionType) ElementPointPositionType.Left;
                input1.Offset = new Point2DExtended(point);
            }
            if (output1 != null)
            {
                point.Y = new MeasurementUnit(0.0, MeasurementUnitType.Millimeters);
                point.X = new MeasurementUnit(0.0, MeasurementUnitType.Millimeters);
                // The negative X moves the outlet inward from the right edge by MU.
                point.X = point.X - MU;

                output1.PositionType = (ElementPointPositionType)ElementPointPositionType.Right;
                output1.Offset = new Point2DExtended(point);
            }

            #endregion
        }

        #endregion


        #region Text methods

        /// <summary>
        /// Overrides the draw text method
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            // A tag of "" or a single space draws nothing. Any other value, surrounding spaces
            // included, is drawn.
            if (this.equipmentTag != "" && this.equipmentTag != " ")
            {
                RotateTag(engine);

            }
        }

        private void RotateTag(IRenderEngine engine)
        {
            // A temporary style and a copy of the element's font are used for the tag, and both
            // are disposed on leaving the using blocks.
            using (Style cs1 = new Style())
            {
                cs1.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
                cs1.TextProperties.HorizontalAlignment = StringAlignment.Near;
                cs1.OutlineProperties.Weight = LineWeight.Thin;

                // The font is built from the element's text style name, size and style, so
                // changing the element's font changes the tag.
                using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    cs1.TextProperties.Font = font;

                    engine.Graphics.SetStyle(cs1);

                    IRenderGraphics g = engine.Graphics;

                    ParagraphText pt = new ParagraphText("", Rectangle2D.Empty);
                    pt.Text = EquipmentTag;
                    // The text box is centred on the tag location. For a tag at (50, 55) measuring
                    // 20 by 4, the box is placed at (40, 53) with size 20 by 4.
                    Size2D s = Rendering.MeasureString(engine, this.EquipmentTag);
                    pt.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - s.Width / 2.0, this.EquipmentTagControlPoint.Y - s.Height / 2.0, s.Width, s.Height);

                    // The angle is fixed at zero degrees, so the rotation leaves the tag upright.
                    Angle angle = new Angle(0.0, AngleUnitType.Degrees);

                    // The saved state is restored after drawing, so the transform and outline
                    // weight set below do not carry into later drawing.
                    IRenderGraphicsState graphicsState = g.SaveState();

                    //Build a  composite transformation matrix, using a queue
                    TransformOperationQueue queue = new TransformOperationQueue();

                    Point2D pt1 = new Point2D();
                    if (pt != null)
                    {
                        // The rotation centre is converted to page coordinates because the
                        // transform queue works in absolute page terms.
                        pt1 = CoordinateConverter.WorldToPage(this, pt.BoundingRectangle.Center);
                    }
                    if (pt == null) { return; }

                    // Rotate the view. Note that this is done in absolute coordinates, and as a result is independent of any transforms previously applied to the element.
                    queue.Enqueue(new TransformRotate(angle, pt1));


                    g.Transform = queue.GetCompositeMatrix(g.UnitType);
                    g.OutlineProperties.Weight = new LineWeight(new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.5, MeasurementUnitType.Point));
                    // Fills the text in page coordinates and then outlines its bounding box at 0.5
                    // point, so the tag is framed.
                    CoordinateConverter.WorldToPage(this, pt).RenderFill(g);
                    CoordinateConverter.WorldToPage(this, pt.BoundingRectangle).RenderOutline(g);
                    g.RestoreState(graphicsState);
                }
            }
		}
		#endregion

        /// <summary>Returns the batch reactor connected to the outlet of the dosing pump.</summary>
        private Element GetConnectedUnit()
        {
            SimpleElementCollection elements = new SimpleElementCollection();
            // Only elements on the outlet side are examined.
            elements = GetConnectedElements(ConnectionFlow.Outlet, false);
            Element processUnit = null;
            for (int i = 0; i < elements.Count; i++)
            {
                if (elements[i] is IProcessUnit)
                {
                    // The type is identified by the second dot-separated segment of ToString, as
                    // in ProcessType. The loop keeps going, so with several matches the last one
                    // is returned, and null is returned when none match.
                    if ((elements[i] as IProcessUnit).ToString().Split('.')[1] == "BatchReactor")
                    {
                        processUnit = elements[i];
                    }
                }
            }
            return processUnit;
        }

        #region Let unit write itself to xml doc for export to process
        /// <summary>Writes the dosing pump to an xml document for export to the host process.</summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // The cast passes null through when no batch reactor is connected. The tank ID below
            // is written only when one is found.
            BatchReactor batchReactor = (BatchReactor)GetConnectedUnit();
            // The parameter list is created from the node's owner document and filled before being
            // appended at the end.
            System.Xml.XmlElement element = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xml = new CycadXml();
            xml.AppendXmlNode(element, "EquipmentTag", this.equipmentTag);
            // Writes the processType field, so the type is whatever the last ProcessType get, set
            // or load left there.
            xml.AppendXmlNode(element, "Type", this.processType);
            xml.AppendXmlParameterNode(element, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            xml.AppendXmlParameterNode(element, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);

            xml.AppendXmlParameterNode(element, "Motor Power", this.MotorPower.Power, this.MotorPower.Unit);
            xml.AppendXmlParameterNode(element, "Gearbox Efficiency", this.GearboxEfficiency.Percentage, this.GearboxEfficiency.Unit);
            // The energy balance is exported as its enum member name, with an empty unit.
            xml.AppendXmlParameterNode(element, "Energy Balance", this.energyBalance.ToString(), "");
            if (batchReactor != null) { xml.AppendXmlParameterNode(element, "Connected Tank ID", batchReactor.ProcessUnitID.ToString(), ""); }
            // The reaction entries are written inside the same parameter list, after the scalar
            // parameters.
            this.reactionExtList.XmlWriteReactions(element);
            node.AppendChild(element);

        }

        #endregion
        #region EquipmentList to populate SpreadList
        /// <summary>
        /// Method to write DosingPump to EquipmentList
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="shv"></param>
        public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
        {
            // Columns are filled from col+1 onward, with col+2 left untouched. The order is: type,
            // temperature, pressure, volume, design volume, material, mass in, mass out,
            // difference, heat duty at col+11. The row is returned unchanged.
            int c = col;
            int r = row;
            c++;
            //if equipment type not set assign it to processType which is the proces symbols constructor name
            if (this.equipmentType == "") { this.equipmentType = this.processType; }
            shv.Cells[r, c].Text = this.equipmentType;
            c++;
            c++;
            shv.Cells[r, c].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
            c++;
            shv.Cells[r, c].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
            c++;
            shv.Cells[r, c].Text = VolumeToUnit();
            c++;
            shv.Cells[r, c].Text = VolumeDesignToUnit();
            c++;
            shv.Cells[r, c].Text = this.MaterialsOfConstruction.ToString();
            double mass = 0.0;
            double mfromunit = 0.0;
            NumberCellType type = new NumberCellType();
            // Mass cells are numeric with four decimal places, unlike the text cells before them.
            type.DecimalPlaces = 4;
            c++;
            mass = MassToUnit();
            shv.Cells[r, c].Value = MassToUnit();
            shv.Cells[r, c].CellType = type;
            c++;
            mfromunit = MassFromUnit();
            shv.Cells[r, c].Value = mfromunit;
            shv.Cells[r, c].CellType = type;
            c++;
            // Mass leaving minus mass entering. For example, 12.0 out and 12.5 in show as -0.5000.
            shv.Cells[r, c].Value = mfromunit - mass;
            shv.Cells[r, c].CellType = type;
            c++;
            // Written as value, space, unit, with no comma, unlike the temperature and pressure
            // cells.
            shv.Cells[r, c].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;
            return r;
        }
        /// <summary>
        /// Method to calculate mass into unit
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit MAEFPU = new MassAndEnergyFlowsProcessUnit();
            // A new calculator instance is created for every call and given this unit to evaluate.
            return MAEFPU.MassToUnit(this);
        }
        /// <summary>
        /// Method to calculate mass from unit
        /// </summary>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit MAEFPU = new MassAndEnergyFlowsProcessUnit();
            return MAEFPU.MassFromUnit(this);
        }
        /// <summary>
        /// Creates a formatted string and displays it in cell
        /// </summary>
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit MAEFPU = new MassAndEnergyFlowsProcessUnit();
            int rounded = 2;
            // Builds the format "{0:f2}", so 3.14159 becomes "3.14" followed by a comma, a space
            // and the stream volume units. The decimal separator follows the current culture.
            string display = "{0:f" + rounded.ToString() + "}";
            double vToUnit = MAEFPU.VolumeToUnit(this);
            string volumeUnits = MAEFPU.ProcessStreamVolumeUnits();
            return String.Format(display, vToUnit) + ", " + volumeUnits;
        }
        /// <summary>
        /// Creates a formatted string and displays it in cell
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit MAEFPU = new MassAndEnergyFlowsProcessUnit();
            int rounded = 2;
            string display = "{0:f" + rounded.ToString() + "}";
            // Same formatting as VolumeToUnit, applied to the design volume.
            double vToUnit = MAEFPU.VolumeDesignToUnit(this);
            string volumeUnits = MAEFPU.ProcessStreamVolumeUnits();
            return String.Format(display, vToUnit) + ", " + volumeUnits;
        }

        #endregion EquipmentList

        #region ProcessDesignCriteria Method
        /// <summary>
        /// Use to write Process Design Criteria in cells
        /// </summary>
        /// <param name="Row"></param>
        /// <param name="pdc"></param>
        public int ProcessDesignCriteria(int Row, FarPoint.Win.Spread.SheetView pdc)
        {
            int r = Row;
            //reaction
            System.Collections.ArrayList r1 = new System.Collections.ArrayList();
            foreach (Reaction r2 in this.reactionExtList.ReactionList)
            {
                r1.Add(r2);
            }

            // The reaction writer starts at the given row and returns a row number. One is added,
            // so a return of 14 makes this method return 15 for the next caller.
            r = this.reactionExtList.WriteReactionsPDC(r, pdc, this.reactionExtList.ReactionList);
            r = r + 1;

            return r;
        }

        #endregion

        #region Form design legacies

        /// <summary>
        /// Indicate that the element cannot edit it's own text.
        /// </summary>
        public override bool CanEditText()
        {
            // Returning false stops the element from editing its own text. The tag is changed
            // through the EquipmentTag property instead.
            return false;
        }


        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            // The base handles the connection first. Only points named "Charge In" or "Charge Out"
            // then recolour the connected owner and, for a process stream, set its description.
            // The points this class creates are named Inlet, Outlet, Design Point, Control Point
            // and Data Point.
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

            if (plugPoint != null) 
            {
                if (connectionPoint.Name == "Charge In")
                {
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
                    if (plugPoint.Owner is ProcessStream) { (plugPoint.Owner as ProcessStream).ProcessStreamDescription = "Charge In"; }
                }
                if (connectionPoint.Name == "Charge Out")
                {
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid; 
                    if (plugPoint.Owner is ProcessStream) { (plugPoint.Owner as ProcessStream).ProcessStreamDescription = "Charge Out"; }
                }
            }
        }

        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
            // On any disconnect, the owner's outline goes back to black, whatever colour it had.
            // Only a charge point also clears a process stream's description.
            plugPoint.Owner.Style.OutlineProperties.Color = Color.Black;
            if (connectionPoint.Name == "Charge In" || connectionPoint.Name == "Charge Out") 
            {
                if (plugPoint.Owner is ProcessStream) { (plugPoint.Owner as ProcessStream).ProcessStreamDescription = ""; }
            }

        }
        #endregion

	}
}
