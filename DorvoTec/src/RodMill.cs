/*
 * Models a rod mill as a process-flow diagram element. It holds mill geometry, operating
 * conditions, energy balance, reactions and breakage settings, and reports them to a spreadsheet
 * row and to XML. Most property setters store the value in a private field and raise changing and
 * changed events around the write, so the host can track the change and redraw.
 * SerializeObjectInfo and DeserializeObjectInfo handle the same fields in one fixed order, and
 * version checks let older archives skip fields they never held; CloneInternals copies most of
 * that state into a duplicate. The equipment tag has its own control point whose location is kept
 * as an offset from the bounding-box centre: OnAddToDiagram sets the offset,
 * MoveElementPointCallback updates it and OnSizePositionChanged reapplies it. DrawShape draws
 * either a plain labelled block or a mill outline scaled from the bounding rectangle.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// The attributes register the class as a process-unit element and attach the element type
	/// converter. The interfaces let other code treat it as a mill, a reactor, a holder of design
	/// points and a holder of gradation curves.
	/// </summary>
	[Serializable]
	[CycadElementAttribute("Process Unit")]
	[CustomElementType("RodMill", "Sam Developer", "Cycad Mineral Processing Library")]
	[Description("RodMill")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class RodMill : Custom2DElement, IMill, IGradationCurves, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IEvaporationRate
	{
		 /// <summary>
		 /// Both defaults are written to the archive as ints, so renumbering either enum changes
		 /// how saved files read back.
		 /// </summary>
		 eReactorModel reactorModel = eReactorModel.Conversion;
		 eEnergyBalance energyBalance = eEnergyBalance.Isothermal;

		 /// <summary>
		 /// When true, DrawShape draws a filled, labelled rectangle instead of the mill outline.
		 /// </summary>
		 bool drawAsBlock;

		 string undoableProperty;

		 Reaction reactionSingle;

		 /// <summary>
		 /// Only the public constructor creates this collection. After loading it stays null unless
		 /// the archive held at least one design point.
		 /// </summary>
		 ConnectionPointCollection designPoints;
		 #region ConnectionPoints
		 /// <summary>
		 /// These are the inlet on the west side, the outlet on the east and the design point on
		 /// the south. OnAddToDiagram adds all three to ConnectionPoints, but only when that
		 /// collection is still empty.
		 /// </summary>
		 ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.West, "Inlet");
		ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.East, "Outlet");
		DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.South, "Design Point");


		#endregion

		 //Tag Control Point

		 ControlPoint pTagControlPoint;
		 /// <summary>
		 /// This is the tag position relative to the bounding-box centre. OnSizePositionChanged
		 /// adds it back to the centre, so the tag keeps its place beside the symbol when the unit
		 /// is moved or resized.
		 /// </summary>
		 Point2D pTagControlPointOffset;
		 /// <summary>
		 /// This is false only for a unit made with the public constructor that has not yet been
		 /// added to a diagram. The loading constructor sets it true, so a loaded tag is not moved
		 /// to the default spot.
		 /// </summary>
		 bool tagPlaced = false;

		 bool active = true;
		 /// <summary>
		 /// These are fixed labels shown in the property grid for the editor-backed Parameters and
		 /// Reactions properties.
		 /// </summary>
		 string parameters = "Parameters";
		 string reactions = "Reactions";
		 ArrayList reactionList = new ArrayList();
		 ReactionExtList reactionExtList = new ReactionExtList();
		 PowerAndUnit motorPower = new PowerAndUnit();
		 VolumeAndUnit volume = new VolumeAndUnit();
		 TemperatureAndUnit temperature = new TemperatureAndUnit();
		 PressureAndUnit pressure = new PressureAndUnit();
		 HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
		 EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
		 eMillingModel millingModel = eMillingModel.None;
		 EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		 EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		 eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.CarbonSteel;
		 EnergyLoss heatloss = new EnergyLoss();
		 Shaftwork shaftWork = new Shaftwork();
		 MassAndUnit millload = new MassAndUnit();
		 LengthAndUnit balldiameter = new LengthAndUnit();
		 LengthAndUnit milllength = new LengthAndUnit();
		 LengthAndUnit milldiameter = new LengthAndUnit();
		 DegreeAndUnit liftangle = new DegreeAndUnit();
		 /// <summary>
		 /// The mill geometry and charge values are written after the breakage data. They are read
		 /// only from archives newer than 2.0.0.8.
		 /// </summary>
		 ValueAndPercentage chargefilling = new ValueAndPercentage();
		 ValueAndPercentage ballsfilling = new ValueAndPercentage();
		 ValueAndPercentage interstitialfilling = new ValueAndPercentage();
		 ValueAndPercentage criticalspeed = new ValueAndPercentage();
		 ValueAndPercentage powerlosses = new ValueAndPercentage();
		 DensityAndUnit balldensity = new DensityAndUnit();
		 IxdaLio.CycadDOM.Style style = new IxdaLio.CycadDOM.Style();

		 /// <summary>
		 /// The ID is -1 until assigned. Its setter raises no events and does not redraw.
		 /// </summary>
		 int processUnitID = -1; //serialize
         /// <summary>
         /// This value is serialized, but the ProcessType getter overwrites it from ToString every
         /// time it is read.
         /// </summary>
         string processType = "";  //serialize
         string equipmentTag = ""; //serialize
         string equipmentDescription = ""; //serialize
         string equipmentType = "";
		 eDesignMode designMode = eDesignMode.DefineOutlet;
		 /// <summary>
		 /// The tag starts half an inch from the page origin on each axis. It stays there until
		 /// OnAddToDiagram or OnSizePositionChanged places it from the centre.
		 /// </summary>
		 Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inches);
		 int numberOf = 1;
		 public RodMill()
		 {
			 // The public constructor gives the outline a 0.75 mm line weight and creates the
			 // design-point collection. The loading constructor does neither.
			 MeasurementUnit mu = new MeasurementUnit(0.75, MeasurementUnitType.Millimeters);
			 Style.OutlineProperties.Weight = new LineWeight(mu);
			 designPoints = new ConnectionPointCollection(this);
		 }

		 #region Serialization


		 /// <summary>
		 /// This constructor is used when loading from an archive. It marks the tag as placed, so
		 /// OnAddToDiagram keeps the loaded tag location instead of computing a default one.
		 /// </summary>
		 [Description("Constructor.")]
		 protected RodMill(StructuredDeserializationArchive archive)
			 : base(archive)
		 { tagPlaced = true; }

		 [Description("Serializes the object info part for the element.")]
		 protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		 {
			 int i = 0;
			 // The base element data is written first, ahead of this class's version marker, and
			 // DeserializeObjectInfo reads it back in the same position.
			 base.SerializeObjectInfo(archive);

			 // DeserializeObjectInfo compares against the version written here. Every field below
			 // is written unconditionally and in this order, which is the archive format. A new
			 // field therefore has to be appended at the end, with a higher written version, and
			 // read in DeserializeObjectInfo under a check against the previous version.
			 archive.WriteVersion(2, 0, 0, 10);
			 archive.WriteObject(reactionExtList);
			 archive.WriteObject(volume);
			 archive.WriteObject(temperature);
			 archive.WriteObject(pressure);
			 // The enums are stored as ints and restored by casting the int back.
			 archive.Write((int)energyBalance);
			 archive.Write((int)reactorModel);
			 archive.Write((int)designMode);
			 archive.Write((int)processUnitID);
			 archive.Write(equipmentTag);
			 archive.Write(equipmentDescription);
			 archive.Write(processType);

			 archive.WriteObject(heatTransferCoefficient);
			 archive.WriteObject(heatTransferDuty);
			 archive.WriteObject(evaporationRate);
			 archive.Write((int)materialsOfConstruction);
            // A count is always written, zero when the collection is null, so the reader always
            // finds a count at this position.
            if (designPoints == null)
             {
                 archive.Write(0);
             }
             else
            {
                 archive.Write(designPoints.Count);
             for (i = 0; i < designPoints.Count; i++)
             {
                  // Each item is cast to DesignPoint. A connection point of another type in the
                  // collection would throw an InvalidCastException here.
                  archive.WriteObject((DesignPoint)designPoints[i]);
             }
             }
                 // The single south design point is written after the collection and separately
                 // from it. DeserializeObjectInfo reads it back last.
                 archive.WriteObject(designpt);
                
			 // Only the tag location is stored. The offset is rebuilt from it when the archive is
			 // read.
			 DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);

			 archive.Write((int)millingModel);
			 archive.WriteObject(heatloss);
			 archive.WriteObject(shaftWork);
			 archive.Write(numberOf);
			 archive.Write(drawAsBlock);
			 archive.Write(equipmentType);
			 
			 // The layout is a count followed by each function, then the overall function. The
			 // reader expects the same count-then-items layout.
			 archive.Write((int)breakageFunctions.Count);
			 for (i = 0; i < breakageFunctions.Count; i++)
			 {
			 	archive.WriteObject(breakageFunctions[i]);
			 }
			 archive.WriteObject(breakageOverall);
			 archive.WriteObject(millload);
			 archive.Write(active);

			 archive.WriteObject(balldiameter);
			 archive.WriteObject(milllength);
			 archive.WriteObject(milldiameter);
			 archive.WriteObject(liftangle);
			 archive.WriteObject(chargefilling);
			 archive.WriteObject(ballsfilling);
			 archive.WriteObject(interstitialfilling);
			 archive.WriteObject(criticalspeed);
			 archive.WriteObject(powerlosses);
			 archive.WriteObject(balldensity);
			 archive.WriteObject(gradationCurves);
		 }

		 [Description("Deserializes the object info part for the element.")]
		 protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		 {
			 int i = 0;
			 base.DeserializeObjectInfo(archive);

			 int thisVersion = archive.ReadVersion(2, 0, 0, 10);
			 //if <2.0 old way
			 if (thisVersion < DottedVersion.BuildVersion(2, 0, 0, 0))
			 {
				 // Archives before 2.0 hold a plain count followed by Reaction objects. These are
				 // appended to the list already created by the field initializer.
				 int count = archive.ReadInt32();
				 for (int a = 0; a < count; a++)
				 {
					 // Because of the as cast, an object of another type is added to the list as
					 // null.
					 reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
				 }
			 }
			 else
			 {
				 reactionExtList = archive.ReadObject() as ReactionExtList;
			 }
			 volume = archive.ReadObject() as VolumeAndUnit;
			 if (thisVersion < DottedVersion.BuildVersion(1, 0, 0, 2))
			 {
				 motorPower = archive.ReadObject() as PowerAndUnit;
			 }
			 temperature = archive.ReadObject() as TemperatureAndUnit;
			 pressure = archive.ReadObject() as PressureAndUnit;
			 energyBalance = (eEnergyBalance)archive.ReadInt32();
			 reactorModel = (eReactorModel)archive.ReadInt32();
			 designMode = (eDesignMode)archive.ReadInt32();
			 processUnitID = archive.ReadInt32();
			 equipmentTag = archive.ReadString();
			 equipmentDescription = archive.ReadString();
			 processType = archive.ReadString();
			 heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
			 heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			 evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
			 materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

             int conpntcount = 0;
             if (thisVersion!=DottedVersion.BuildVersion(1, 0, 0, 1))
             {
                 conpntcount = archive.ReadInt32();
                 // The collection is created only when there is something to add. With a zero
                 // count and no collection it stays null.
                 if (designPoints == null && conpntcount > 0)
                 {
                                       designPoints = new ConnectionPointCollection(this);
                 }

                 if (designPoints != null)
                 {
                     for (i = 0; i < conpntcount; i++)
                     {
                         // Each read overwrites designpt. The last value left here is then
                         // replaced by the single design point read after the loop.
                         designpt = archive.ReadObject() as DesignPoint;

                         if (designPoints != null)
                         {
                             designPoints.Add(designpt);
                         }
                     }
                 }
             }
             // This read matches the separate write of designpt after the collection, and it runs
             // for every version.
             designpt = archive.ReadObject() as DesignPoint;
             pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
             // The tag's offset is not written: it is taken back from the place read, from the
             // centre OnSizePositionChanged places the tag from.
             pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
             millingModel = (eMillingModel)archive.ReadInt32();
			 if (thisVersion == DottedVersion.BuildVersion(1, 0, 0, 1))
			 {
				 heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			 }
			 else if (thisVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
			 {
				 heatloss = archive.ReadObject() as EnergyLoss;
				 shaftWork = archive.ReadObject() as Shaftwork;
			 }
			// From here on, each field exists only in archives newer than the version named. This
			// matches the order in which the fields were appended to SerializeObjectInfo.
			if (thisVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				numberOf = archive.ReadInt32();
			}
			if (thisVersion > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				drawAsBlock = archive.ReadBoolean();
			}
			if (thisVersion > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				equipmentType = archive.ReadString();
			}
			if (thisVersion > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				// Loaded functions are appended to the existing list, which starts empty when the
				// list comes from the field initializer.
				int breakageFunctionsCount = archive.ReadInt32();
				for (i = 0; i < breakageFunctionsCount; i++)
				{
					breakageFunctions.Add(archive.ReadObject() as BreakageAndSelectionFunction);
				}
				breakageOverall = archive.ReadObject() as BreakageAndSelectionFunction;
			}
			
			if (thisVersion > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				millload = archive.ReadObject() as MassAndUnit;
			}
			if (thisVersion > DottedVersion.BuildVersion(1, 0, 0, 7))
			{
				active = archive.ReadBoolean();
			}

			if (thisVersion > DottedVersion.BuildVersion(2, 0, 0, 8))
			{
				balldiameter = archive.ReadObject() as LengthAndUnit;
				milllength = archive.ReadObject() as LengthAndUnit;
				milldiameter = archive.ReadObject() as LengthAndUnit;
				liftangle = archive.ReadObject() as DegreeAndUnit;
				chargefilling = archive.ReadObject() as ValueAndPercentage;
				ballsfilling = archive.ReadObject() as ValueAndPercentage;
				interstitialfilling = archive.ReadObject() as ValueAndPercentage;
				criticalspeed = archive.ReadObject() as ValueAndPercentage;
				powerlosses = archive.ReadObject() as ValueAndPercentage;
				balldensity = archive.ReadObject() as DensityAndUnit;
			}
			if (thisVersion > DottedVersion.BuildVersion(2, 0, 0, 9))
			{
				gradationCurves = archive.ReadObject() as GradationCurves;
			}
		

		 }


		 /// <summary>
		 /// Copies unit data into a shallow copy. Reactions, volume, temperature, pressure,
		 /// style and gradation curves are cloned. Most other reference-typed values are assigned, so the copy shares
		 /// those objects with this instance. breakageFunctions clones only the ArrayList itself,
		 /// so both mills share the same function objects.
		 /// </summary>
		 protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		 {
			 // Clone is called on each cloned value below, so none of those fields may be null
			 // here. A property set to null, or a load that produced null through an as cast,
			 // makes cloning throw.
			 base.CloneInternals(shallowCopy, resetNontransferableData);

			 // If the copy is not a RodMill, only the base data is copied. Fields not assigned
			 // below, such as numberOf, active, drawAsBlock, processUnitID, evaporationRate,
			 // shaftWork, designPoints and designpt, keep whatever the shallow copy already holds.
			 if (!(shallowCopy is RodMill))
				 return;
			 //V2.0.0 onwards
			 (shallowCopy as RodMill).ReactionList = (ReactionExtList)this.ReactionList.Clone();
			 (shallowCopy as RodMill).Volume = (VolumeAndUnit)this.Volume.Clone();
			 (shallowCopy as RodMill).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			 (shallowCopy as RodMill).Pressure = (PressureAndUnit)this.Pressure.Clone();
			 (shallowCopy as RodMill).EnergyBalance = this.energyBalance;
			 (shallowCopy as RodMill).reactorModel = this.reactorModel;
			 (shallowCopy as RodMill).designMode = this.designMode;
			 (shallowCopy as RodMill).equipmentTag = this.equipmentTag;
			 (shallowCopy as RodMill).equipmentDescription = this.equipmentDescription;
			 (shallowCopy as RodMill).ProcessType = this.processType;

			 (shallowCopy as RodMill).heatTransferCoefficient = (HeatTransferAndUnit)heatTransferCoefficient.Clone();
			 (shallowCopy as RodMill).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
			 (shallowCopy as RodMill).Style =  (Style)(this.Style.Clone());
			 (shallowCopy as RodMill).millingModel = this.millingModel;
			 (shallowCopy as RodMill).heatloss = (EnergyLoss)this.heatloss.Clone();
			 (shallowCopy as RodMill).equipmentType = this.equipmentType;
			 (shallowCopy as RodMill).pTagControlPointLocation = this.pTagControlPointLocation;
			 (shallowCopy as RodMill).pTagControlPointOffset = this.pTagControlPointOffset;
			 (shallowCopy as RodMill).tagPlaced = this.tagPlaced;
			 (shallowCopy as RodMill).breakageFunctions = new ArrayList();
			 // Each breakage function is cloned into a fresh list, so the copy's functions are
			 // separate objects from this mill's.
			 foreach (BreakageAndSelectionFunction function in this.breakageFunctions)
				 (shallowCopy as RodMill).breakageFunctions.Add(function.Clone());
			 (shallowCopy as RodMill).breakageOverall = (BreakageAndSelectionFunction)this.breakageOverall.Clone();
			 (shallowCopy as RodMill).gradationCurves = (GradationCurves)this.gradationCurves.Clone();
			 (shallowCopy as RodMill).millload = (MassAndUnit)this.millload.Clone();

			 (shallowCopy as RodMill).balldiameter = (LengthAndUnit)this.balldiameter.Clone();
			 (shallowCopy as RodMill).milllength = (LengthAndUnit)this.milllength.Clone();
			 (shallowCopy as RodMill).milldiameter = (LengthAndUnit)this.milldiameter.Clone();
			 (shallowCopy as RodMill).liftangle = (DegreeAndUnit)this.liftangle.Clone();
			 (shallowCopy as RodMill).chargefilling = (ValueAndPercentage)this.chargefilling.Clone();
			 (shallowCopy as RodMill).ballsfilling = (ValueAndPercentage)this.ballsfilling.Clone();
			 (shallowCopy as RodMill).interstitialfilling = (ValueAndPercentage)this.interstitialfilling.Clone();
			 (shallowCopy as RodMill).criticalspeed = (ValueAndPercentage)this.criticalspeed.Clone();
			 (shallowCopy as RodMill).powerlosses = (ValueAndPercentage)this.powerlosses.Clone();
			 (shallowCopy as RodMill).balldensity = (DensityAndUnit)this.balldensity.Clone();
		 }

		 #endregion

		#region from Custom2DElement.cs

		/// <summary>
		/// Both names are hidden from the grid and return a fixed string rather than a per-instance
		/// value.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName { get { return "RodMill"; } }

		[Browsable(false)]
		public override string Description { get { return "RodMill"; } }

		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		public new string Text
		{
			get { return base.Text; }
			set
			{
				// Setting the same text does nothing, so there is no redraw and no event. Visible,
				// Size, Opacity and PinPoint below follow the same changing, write, invalidate,
				// changed sequence.
				if (base.Text != value)
				{
					RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					Invalidate();
					RaisePropertyChangedEvent("Text", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
		public bool DrawAsBlock
		{
			get { return drawAsBlock; }
			set
			{
				if (drawAsBlock != value)
				{
					RaisePropertyChangingEvent("Draw As Block");
					drawAsBlock = value;
					Invalidate();
					RaisePropertyChangedEvent("Draw As Block");
				}
			}
		}

		[InvalidateOnChanged(true)]
		[Category("Custom Properties")]
		[Description("Gets or sets the NonUndoableProperty's value.")]
		public string UndoableProperty
		{
			get { return undoableProperty; }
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

		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		public new bool Visible
		{
			get { return base.Visible; }
			set
			{
				if (base.Visible != value)
				{
					RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					Invalidate();
					RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Style")]
		[CycadElement]
		public new IxdaLio.CycadDOM.Style Style
		{
			get { return base.Style; }
			set
			{
				if (this.Style != value)
				{
					RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					Invalidate();
					RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
		public new Size2D Size
		{
			get { return base.Size; }
			set
			{
				if (base.Size != value)
				{
					RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					Invalidate();
					RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Opacity")]
		[CycadElement]
		public new float Opacity
		{
			get { return base.Opacity; }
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

		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement]
		public new ElementPinPoint PinPoint
		{
			get { return base.PinPoint; }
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

		[Category("Process Unit")]
		[Description("Connection points for the connection of input and output streams to the unit")]
		[CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			// This collection is read-only here. OnAddToDiagram fills it.
			get { return base.ConnectionPoints; }
		}

		#endregion
		#region additional properties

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
				// Unlike most setters in this class, this one raises both events even when the
				// value is unchanged, and it does not redraw.
				this.RaisePropertyChangingEvent("NumberOf", false);
				this.numberOf = value;
				this.RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		[Browsable(false)]
        public ConnectionPointCollection DesignPoints
        {
            get
            {
                return designPoints;
            }
            // The setter replaces the reference without raising events. SerializeObjectInfo writes
            // whatever collection is held at the time.
            set
            {
                if (designPoints != value)
                {
                    designPoints = value;
                }
            }
        }

        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get
            {
                return designpt;
            }
            set
            {
                // Replacing the design point after the unit is on a diagram does not update
                // ConnectionPoints, which still holds the object that OnAddToDiagram added.
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }

        /// <summary>
        /// OnAddToDiagram hands this list to the design point, so both share one ArrayList. A list
        /// set later through the setter reaches the design point only on the next add.
        /// </summary>
        ArrayList componentsList = new ArrayList();
		[Browsable(false)]
		public ArrayList ComponentsList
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

		ArrayList selectedList = new ArrayList();
		[Browsable(false)]
		public ArrayList SelectedList
		{
			get { if (selectedList != null) return selectedList; else return null; }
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
				if (active != value)
				{
					RaisePropertyChangingEvent("Active");
					active = value;
					RaisePropertyChangedEvent("Active");
				}
			}
		}

		[Category("Process Unit")]
		[ReadOnly(true)]
		[Description("The ProcessUnitID value, which is set automatically")]
		[CycadElement]
		public int ProcessUnitID
		{
			get { return processUnitID; }
			set
			{
				if (processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}

        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            get
            {
                // ProcessType is derived from ToString() and is never the stored value. It takes
                // the second dot-separated segment, so a value like "DorvoTec.RodMill"
                // yields "RodMill". The getter also overwrites the backing field, and it throws if
                // ToString() contains no dot.
                string s = ToString();
                string[] result = new string[] { "", "" };
                result = s.Split('.');
                processType = result[1];
                return processType;
            }
            // A value set here stays in the field, where XmlProcessUnit and EquipmentList read it,
            // until the getter next overwrites it.
            set
            {
                if (processType != value)
                {
                    processType = value;
                }
            }
        }

        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            get { return equipmentTag; }
            set
            {
                // A tag change redraws the unit, so DrawText shows the new tag at the tag control
                // point. No property events are raised.
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    this.Invalidate();
                }
            }
        }

        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
            get { return equipmentDescription; }
            set
            {
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    this.Invalidate();
                }
            }
        }

        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            get { return equipmentType; }
            set
            {
                if (equipmentType != value)
                {
                    equipmentType = value;
                    this.Invalidate();
                }
            }
        }

        [Category("Reactions")]
        [Description("The type of reactor model to be used.")]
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

		[ReadOnly(true)]
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get { return pTagControlPointLocation; }
			set
			{
				//set the control point position in page coordinates.
				Point2D newValue = value;
				// The position is stored as given and the offset is not updated.
				// MoveElementPointCallback updates the offset before it calls this setter, but a
				// direct set keeps the old offset, and OnSizePositionChanged later places the tag
				// from that offset.
				if (pTagControlPointLocation != newValue)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = newValue;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection tmpControlPoints = base.BuildControlPoints();
			// The tag control point is created once and reused on rebuilds, and added to every
			// returned collection.
			if (pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			tmpControlPoints.Add(pTagControlPoint);
			return tmpControlPoints;
		}

		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// Callback support is claimed only for the tag point, so the location and move
			// callbacks below handle it. Other points go to the base.
			if (elementPoint == pTagControlPoint)
			{
				return true;
			}
			return base.GetElementPointCallbackSupported(elementPoint);
		}

		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return this.pTagControlPointLocation;
			}
			return base.GetElementPointLocationCallback(elementPoint);
		}

		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			// Every move is accepted and the proposed offset is left as it is, for the tag point
			// and for any other element point.
			return true;
		}

		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			// Only the tag point is handled. Moves of any other point are neither applied here nor
			// passed to the base.
			if (elementPoint == pTagControlPoint)
			{
				// Get the location property value in page coordinates (include offset).
				Point2D newPT = this.EquipmentTagControlPoint;
				// Example: with the centre at (3, 4) and the tag at (3, 4.75) dragged by (0.5,
				// 0.25), the tag goes to (3.5, 5) and the stored offset becomes (0.5, 1).
				newPT.Offset((Point2D)offset);

				// Remember the new offset; the offset will be maintained if element is resized/moved.
				pTagControlPointOffset.X = newPT.X - this.BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = newPT.Y - this.BoundingRectangle.Center.Y;
				// Update the location property in page coordinates.
				this.EquipmentTagControlPoint = newPT;
			}
		}

		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);
			// The design point gets this unit's components list on every add, so both refer to the
			// same ArrayList.
			designpt.ComponentsList = componentsList;
			// The points are added only once. A unit whose collection already holds points keeps
			// them and gets no duplicates.
			if (ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(designpt);
			}
			// A re-added or loaded unit keeps its tag where it is; the offset is taken from it.
			if (tagPlaced)
			{
				pTagControlPointOffset.X = pTagControlPointLocation.X - this.BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = pTagControlPointLocation.Y - this.BoundingRectangle.Center.Y;
				return;
			}
			// From here on the unit counts as placed. Only the Y offset is set below, so the X
			// offset keeps whatever value it already had.
			tagPlaced = true;
			Point2D newPT = this.BoundingRectangle.Center;
			// Pushes the tag below the symbol by 1.5 half-heights, i.e. 0.75 of the height from
			// the centre. For a 2 in tall unit that is 1.5 in below the centre. The Y offset
			// is set, not added.
			pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;
			newPT.Offset(pTagControlPointOffset);
			pTagControlPointLocation = newPT;
		}

		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);
			// A size still in pixels is treated as unset and replaced by a 2 in by 2 in
			// default.
			if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(2, MeasurementUnitType.Inches), new MeasurementUnit(2, MeasurementUnitType.Inches));
			}

			// The tag is placed from the bounding-box centre plus the offset, as the move callback
			// measures it.
			Point2D TagPt = this.BoundingRectangle.Center;
			TagPt.X += pTagControlPointOffset.X;
			TagPt.Y += pTagControlPointOffset.Y;
			pTagControlPointLocation = TagPt;

			PositionConnectionPoints();
		}

		private void PositionConnectionPoints()
		{
		}

		#endregion
		#region additional cs stuff here

		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		 public eDesignMode DesignMode
		 {
			 get
			 {
				 return designMode;
			 }

			 set
			 {
				 // The mode changes without events or a redraw. It is written to the archive as an
				 // int.
				 if (designMode != value)
				 {
					 designMode = value;
				 }
			 }
		 }

		[Category("Energy Balance")]
		[CycadElement]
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
					 RaisePropertyChangingEvent("Heat Loss");
					 heatloss = value;
					 RaisePropertyChangedEvent("Heat Loss");
				 }
			 }
		 }

		[Category("Energy Balance")]
		[CycadElement]
		 [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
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
					 RaisePropertyChangingEvent("Shaft Work");
					 shaftWork = value;
					 RaisePropertyChangedEvent("Shaft Work");
				 }
			 }
		 }

		[XmlIgnore] //this will not get serialized as it is on the Dialog
		[Category("Calculation")]
		[Description("Reactions Property Editor")]
		[Hookable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions
		{
			// This is a fixed label. The grid shows it and the attached editor does the editing,
			// so the string itself carries no reaction data.
			get { return reactions; }
		}

		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			// The getter returns the field as it is, null included.
			get { if (reactionExtList != null) return reactionExtList; else return null; }
			set
			{
				if (reactionExtList != value)
				{
					RaisePropertyChangingEvent("Reactions", true);
					reactionExtList = value;
					RaisePropertyChangedEvent("Reactions", true);
				}
			}
		}

		ArrayList breakageFunctions = new ArrayList();
		[Browsable(false)]
		public ArrayList BreakageFunctions
		{
			get { if (breakageFunctions != null) return breakageFunctions; else return null; }
			set
			{
				if (breakageFunctions != value)
				{
					RaisePropertyChangingEvent("Breakage Functions", true);
					breakageFunctions = value;
					RaisePropertyChangedEvent("Breakage Functions", true);
				}
			}
		}

		 BreakageAndSelectionFunction breakageOverall = new BreakageAndSelectionFunction();
		[Browsable(false)]
		public BreakageAndSelectionFunction BreakageOverall
		 {
			 get { if (breakageOverall != null) return breakageOverall; else return null; }
			 set
			 {
				 if (breakageOverall != value)
				 {
					 RaisePropertyChangingEvent("Breakage Overall", true);
					 breakageOverall = value;
					 RaisePropertyChangedEvent("Breakage Overall", true);
				 }
			 }
		 }

		GradationCurves gradationCurves = new GradationCurves();
		[Browsable(false)]
		public GradationCurves GradationCurves
		{
			get { return gradationCurves; }
			set
			{
				if (gradationCurves != value)
				{
					RaisePropertyChangingEvent("GradationCurves");
					gradationCurves = value;
					RaisePropertyChangedEvent("GradationCurves");
				}
			}
		}

		 [XmlIgnore] //this will not get serialized as it is on the Dialog
		 [Category("Calculation")]
		 [Description("Edit parameters.")]
		 [Hookable(true)]
		 [InvalidateOnChanged(true)]
		 [MergableProperty(false)]
		 [CycadElement]
		 [Editor(typeof(UIMineralProcessParameterEventEditor), typeof(UITypeEditor))]
		 public string Parameters
		 {
			 get { return parameters; }
			 set { parameters = value; }
		 }

		 [Category("Calculation")]
		 [Description("Choose the model type for the calculation of the thickener.")]
		[CycadElement]
		 public eMillingModel Model
		 {
			 // The milling model decides which breakage data XmlProcessUnit exports: the
			 // per-component functions, the overall function, or the LynchCategory parameter set.
			 get { return this.millingModel; }
			 set
			 {
				 if (this.millingModel != value)
				 {
					 this.RaisePropertyChangingEvent("Model");
					 this.millingModel = value;
					 this.RaisePropertyChangedEvent("Model");
				 }
			 }
		 }

		 #region IMill
		 eMillingModel IMill.MillingModel { get { return millingModel; } }
		 /// <summary>
		 /// The getter packs the current functions and the overall function with
		 /// BreakageAndSelectionList.Of. The setter copies the incoming functions into a new
		 /// ArrayList but keeps the incoming overall object itself, and it raises none of the
		 /// events that BreakageFunctions raises.
		 /// </summary>
		 BreakageAndSelectionList IMill.BreakageList { get { return BreakageAndSelectionList.Of(breakageFunctions, breakageOverall); } set { breakageFunctions = new ArrayList(value.BreakageFunctions); breakageOverall = value.BreakageOverall; } }
		 #endregion


		[Category("Mill Parameters")]
        [Description("Set the load of the mill in tonnage of solids excluding media such as balls.")]
        [CycadElement]
        public MassAndUnit MillLoad
		 {
			 get
			 {
				 return millload;
			 }

			 set
			 {
				 if (millload != value)
				 {
					 RaisePropertyChangingEvent("Mill Load");
					 millload = value;
					 RaisePropertyChangedEvent("Mill Load");
				 }
			 }
		 }

		[Category("Mill Parameters")]
		[Description("Set the average ball diameter in mm.")]
		[CycadElement]
		public LengthAndUnit BallDiameter
		{
			get
			{
				return balldiameter;
			}

			set
			{
				if (balldiameter != value)
				{
					RaisePropertyChangingEvent("Ball Diameter");
					balldiameter = value;
					RaisePropertyChangedEvent("Ball Diameter");
				}
			}
		}

		[Category("Mill Parameters")]
		[Description("Set the effective mill length in meters.")]
		[CycadElement]
		public LengthAndUnit MillLength
		{
			get
			{
				return milllength;
			}

			set
			{
				if (milllength != value)
				{
					RaisePropertyChangingEvent("Mill Length");
					milllength = value;
					RaisePropertyChangedEvent("Mill Length");
				}
			}
		}

		[Category("Mill Parameters")]
		[Description("Set the effective mill diameter (inside the lifters) in meters.")]
		[CycadElement]
		public LengthAndUnit MillDiameter
		{
			get
			{
				return milldiameter;
			}

			set
			{
				if (milldiameter != value)
				{
					RaisePropertyChangingEvent("Mill Diameter");
					milldiameter = value;
					RaisePropertyChangedEvent("Mill Diameter");
				}
			}
		}

		[Category("Mill Parameters")]
		[Description("Set the mill lift angle in degrees.")]
		[CycadElement]
		public DegreeAndUnit LiftAngle
		{
			get
			{
				return liftangle;
			}

			set
			{
				if (liftangle != value)
				{
					RaisePropertyChangingEvent("Lift Angle");
					liftangle = value;
					RaisePropertyChangedEvent("Lift Angle");
				}
			}
		}

		[Category("Mill Parameters")]
		[Description("Set the charge filling as a percentage.")]
		[CycadElement]
		public ValueAndPercentage ChargeFilling
		{
			get
			{
				return chargefilling;
			}

			set
			{
				if (chargefilling != value)
				{
					RaisePropertyChangingEvent("Charge Filling");
					chargefilling = value;
					RaisePropertyChangedEvent("Charge Filling");
				}
			}
		}

        [Category("Mill Parameters")]
        [Description("Set the balls filling as a percentage.")]
        [CycadElement]
        public ValueAndPercentage BallsFillings
        {
            get
            {
                return ballsfilling;
            }

            set
            {
                if (ballsfilling != value)
                {
                    RaisePropertyChangingEvent("Balls Fillings");
                    ballsfilling = value;
                    RaisePropertyChangedEvent("Balls Fillings");
                }
            }
        }

        [Category("Mill Parameters")]
        [Description("Set the interstitial slurry filling as a percentage.")]
        [CycadElement]
        public ValueAndPercentage InterstitialFilling
        {
            get
            {
                return interstitialfilling;
            }

            set
            {
                if (interstitialfilling != value)
                {
                    RaisePropertyChangingEvent("Interstitial Filling");
                    interstitialfilling = value;
                    RaisePropertyChangedEvent("Interstitial Filling");
                }
            }
        }

        [Category("Mill Parameters")]
        [Description("Set the percentage of critical speed for the mill.")]
        [CycadElement]
        public ValueAndPercentage CriticalSpeed
        {
            get
            {
                return criticalspeed;
            }

            set
            {
                if (criticalspeed != value)
                {
                    RaisePropertyChangingEvent("Critical Speed");
                    criticalspeed = value;
                    RaisePropertyChangedEvent("Crititcal Speed");
                }
            }
        }

        [Category("Mill Parameters")]
        [Description("Set the power losses of the mill as a percentage of the gross mill power.")]
        [CycadElement]
        public ValueAndPercentage Powerlosses
        {
            get
            {
                return powerlosses;
            }

            set
            {
                if (powerlosses != value)
                {
                    RaisePropertyChangingEvent("Power Losses");
                    powerlosses = value;
                    RaisePropertyChangedEvent("Power Losses");
                }
            }
        }

		[Category("Mill Parameters")]
		[Description("Set the ball density.")]
		[CycadElement]
		public DensityAndUnit BallDensity
		 {
			 get
			 {
				 return balldensity;
			 }

			 set
			 {
				 if (balldensity != value)
				 {
					 RaisePropertyChangingEvent("Ball Density");
					 balldensity = value;
					 RaisePropertyChangedEvent("Ball Density");
				 }
			 }
		 }

		[Category("Calculation")]
    	[Description("RodMill Volume")]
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
				 if (volume != value)
				 {
					 RaisePropertyChangingEvent("Volume", true);
					 volume = value;
					 RaisePropertyChangedEvent("Volume", true);
				 }
			 }
		 }

		[Category("Vessel")]
    	[Description("RodMill vessel materials of construction")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get { return this.materialsOfConstruction; }
			set
			{
				if (this.materialsOfConstruction != value)
				{
					this.RaisePropertyChangingEvent("Material", true);
					this.materialsOfConstruction = value;
					this.RaisePropertyChangedEvent("Material", true);
				}
			}
		}

		[Category("Operating Conditions")]
    	[Description("RodMill Temperature")]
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

		[Category("Operating Conditions")]
    	[Description("RodMill Pressure")]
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

		 [Category("Energy Balance")]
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
					 RaisePropertyChangingEvent("Energy Balance");
					 energyBalance = value;
					 RaisePropertyChangedEvent("Energy Balance");
				 }
			 }
		 }

		[Category("Calculation")]
		 [Description("Set the rate of evaporation of solution from the mill.")]
		[CycadElement]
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
					 RaisePropertyChangingEvent("Evaporation Rate");
					 evaporationRate = value;
					 RaisePropertyChangedEvent("Evaporation Rate");
				 }
			 }
		 }

		[Category("Energy Balance")]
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
					 RaisePropertyChangingEvent("Heat Transfer Duty");
					 heatTransferDuty = value;
					 RaisePropertyChangedEvent("Heat Transfer Duty");
				 }
			 }
		 }

		[Browsable(false)]
		public Reaction ReactionSingle
		{
			get { return reactionSingle; }
			set { reactionSingle = value; }
		}

		 #endregion

		#region from Custom2DElement.DrawShape.cs

		 #region Custom2D Element Overrides

		 protected override void DrawShape(IRenderEngine engine)
		 {
			 // In block mode the bounding rectangle is filled, outlined and labelled with Text,
			 // and nothing else is drawn.
			 if (drawAsBlock)
			 {
				 Rectangle2D r = BoundingRectangle;

				 Rendering.FillGeometryPrimitive(engine, r);
				 Rendering.DrawGeometryPrimitive(engine, r);

				 Rendering.DrawString(engine, Text, BoundingRectangle);
				 return;
			 }
			 //MEASUREMENTS
			 Point2D P1 = new Point2D();	//top left
			 P1.Y = BoundingRectangle.Top;
			 P1.X = BoundingRectangle.Left;
			 Point2D P2 = new Point2D();		//top right
			 P2.Y = BoundingRectangle.Top;
			 P2.X = BoundingRectangle.Right;
			 Point2D P3 = new Point2D();	//bottom left
			 P3.Y = BoundingRectangle.Bottom;
			 P3.X = BoundingRectangle.Left;
			 Point2D P4 = new Point2D();		//bottom right
			 P4.Y = BoundingRectangle.Bottom;
			 P4.X = BoundingRectangle.Right;
			 Point2D P5 = new Point2D();		//middle right
			 P5.Y = BoundingRectangle.Center.Y;
			 P5.X = BoundingRectangle.Right;
			 Point2D P6 = new Point2D();		//middle left
			 P6.Y = BoundingRectangle.Center.Y;
			 P6.X = BoundingRectangle.Left;
			 // All sizes come from the bounding box: endrectlength is 20% of the width,
			 // endrectheight is 20% of the height and endrectwidth is 5% of the width. For a 2 in
			 // by 2 in unit they are 0.4 in, 0.4 in and 0.1 in.
			 MeasurementUnit endrectlength = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.2;
			 MeasurementUnit endrectheight = (BoundingRectangle.Bottom - BoundingRectangle.Top) * 0.2;
			 MeasurementUnit endrectwidth = ((BoundingRectangle.Right - BoundingRectangle.Left) * 0.05);

			 //left end square
			 Rectangle2D r1 = new Rectangle2D(P6.X, (P6.Y - (endrectlength / 2)), endrectwidth, endrectlength);
			 Rendering.FillRectangle(engine, r1);
			 Rendering.DrawRectangle(engine, r1);
			 //right end square
			 Rectangle2D r2 = new Rectangle2D(P5.X - endrectwidth, P5.Y - (endrectlength / 2), endrectwidth, endrectlength);
			 Rendering.FillRectangle(engine, r2);
			 Rendering.DrawRectangle(engine, r2);

			 //mill body outline
			 Point2D start = new Point2D();
			 // The seven lines start at the top of the right end square and rise to the top edge,
			 // inset two end widths from the corner. They run along the top, drop to the top of
			 // the left square, then continue from the bottom of the left square down to the
			 // bottom edge, along it, and back up to the right square.
			 Point2D end = new Point2D();
			 start.Y = P5.Y - endrectlength / 2;
			 start.X = P5.X - endrectwidth;
			 end.Y = P2.Y;
			 end.X = P2.X - 2 * endrectwidth;
			 Line l1 = new Line(start, end);
			 start.Y = P2.Y;
			 start.X = P2.X - 2 * endrectwidth;
			 end.Y = P1.Y;
			 end.X = P1.X + 2 * endrectwidth;
			 Line l2 = new Line(start, end);
			 start.Y = P1.Y;
			 start.X = P1.X + 2 * endrectwidth;
			 end.Y = P6.Y - endrectlength / 2;
			 end.X = P6.X + endrectwidth;
			 Line l3 = new Line(start, end);
			 start.Y = P6.Y + endrectlength / 2;
			 start.X = P6.X + endrectwidth;
			 end.Y = P3.Y;
			 end.X = P3.X + 2 * endrectwidth;
			 Line l4 = new Line(start, end);
			 start.Y = P3.Y;
			 start.X = P3.X + 2 * endrectwidth;
			 end.Y = P3.Y;
			 end.X = P4.X - 2 * endrectwidth;
			 Line l5 = new Line(start, end);
			 start.Y = P3.Y;
			 start.X = P4.X - 2 * endrectwidth;
			 end.Y = P5.Y + endrectlength / 2;
			 end.X = P5.X - endrectwidth;
			 Line l6 = new Line(start, end);
			 start.Y = P5.Y + endrectlength / 2;
			 start.X = P5.X - endrectwidth;
			 end.Y = P5.Y - endrectlength / 2;
			 end.X = P5.X - endrectwidth;
			 Line l7 = new Line(start, end);

			 // l7 closes the figure along the inner edge of the right end square. The closed
			 // outline is then filled and drawn.
			 Polyspline s = new Polyspline();
			 s.AddToTail(l1);
			 s.AddToTail(l2);
			 s.AddToTail(l3);
			 s.AddToTail(l4);
			 s.AddToTail(l5);
			 s.AddToTail(l6);
			 s.CloseFigure(l7);
			 Rendering.FillGeometryPrimitive(engine, s);
			 Rendering.DrawGeometryPrimitive(engine, s);


			 //right end entry rectangle
			 Rectangle2D r3 = new Rectangle2D(P5.X - 3 * endrectwidth, P2.Y - endrectwidth, endrectwidth, endrectheight * 5 + 2 * endrectwidth);

			 // The entry rectangle sits three end widths in from the right edge and is one end
			 // width wide. Since five endrectheights make the full height, it runs from one end
			 // width above the top edge to one below the bottom. For the 2 in unit it is 0.1 in
			 // wide and 2.2 in tall, starting 0.3 in from the right edge.
			 Rendering.FillRectangle(engine, r3);
			 Rendering.DrawRectangle(engine, r3);
		 }

		 protected override void DrawText(IRenderEngine engine)
		 {
			 base.DrawText(engine);

			 // The tag is drawn only when it is neither empty nor a single space.
			 if (equipmentTag != "" && equipmentTag != " ")
				RotateTag(engine);
		 }

		 private void RotateTag(IRenderEngine engine)
		 {
			 // A temporary style sets top-left text alignment and a thin outline, with a font
			 // copied from the unit's own style. The using blocks dispose both the style and the
			 // font after drawing.
			 using (Style a = new Style())
			 {
				 a.TextProperties.VerticalAlignment = IxdaLio.CycadDOM.VerticalAlignment.Top;
				 a.TextProperties.HorizontalAlignment = StringAlignment.Near;
				 a.OutlineProperties.Weight = LineWeight.Thin;
				{
					using (Font Font1 = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
					{
						a.TextProperties.Font = Font1;
						engine.Graphics.SetStyle(a);
						IRenderGraphics g = engine.Graphics;
						ParagraphText TextBlock = new ParagraphText("", Rectangle2D.Empty);
							
						TextBlock.Text = equipmentTag;
						Size2D sizeOfSampleText = (Size2D)Rendering.MeasureString(engine, equipmentTag);
						// The text box is the measured size of the tag, centred on the tag control
						// point.
						TextBlock.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - sizeOfSampleText.Width / 2,
								EquipmentTagControlPoint.Y - sizeOfSampleText.Height / 2,
								sizeOfSampleText.Width, sizeOfSampleText.Height);

						// The rotation angle is zero, so the transform leaves the text unrotated
						// about its page-space centre. The graphics state is saved first and
						// restored at the end, so the transform and the 0.5 mm outline weight do
						// not carry over to later drawing.
						Angle hum = new Angle(0);
						IRenderGraphicsState savedState;

						savedState = g.SaveState();
						TransformOperationQueue queue = new TransformOperationQueue();
						Point2D rotateCenter = new Point2D();
						if (TextBlock != null)
						{
							rotateCenter = CoordinateConverter.WorldToPage(this, TextBlock.BoundingRectangle.Center);
						}
						if (TextBlock != null)
						{
							queue.Enqueue(new TransformRotate(hum, rotateCenter));
							g.Transform = queue.GetCompositeMatrix(g.UnitType);
							g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(.5, MeasurementUnitType.Millimeters)); ;
							// The text block and its box are both converted from world to page
							// coordinates before rendering. The text is filled and its box is
							// drawn as a frame.
							CoordinateConverter.WorldToPage(this, TextBlock).RenderFill(g);
							CoordinateConverter.WorldToPage(this, TextBlock.BoundingRectangle).RenderOutline(g);
						}

						g.RestoreState(savedState);
						}
					}
			 }
		 }

		 public override bool CanEditText()
		 {
			 // Returning false turns off in-place text editing for this element. Text is changed
			 // only through the property.
			 return false;
		 }

		 #endregion
		 #endregion

		#region //from MineralProcessingUnit.cs

		 /// <summary>
		 /// The method writes one spreadsheet row starting to the right of col. With col 0: type
		 /// goes in column 1, column 2 is skipped, then temperature 3, pressure 4, volume in 5,
		 /// design volume 6, material 7, mass in 8, mass out 9, difference 10 and heat duty 11. It
		 /// returns the row it was given, unchanged.
		 /// </summary>
		 public int EquipmentList(int row, int col, SheetView shv)
		 {
			 int c = col;
			 int r = row;
			 c += 1;
			 // An empty equipment type is replaced, and stays replaced, by the stored processType
			 // field. That field may itself still be empty if the ProcessType getter has not run.
			 if (equipmentType == "")
			 {
				 equipmentType = processType;
			 }
			 shv.Cells[r, c].Text = equipmentType;
			 c += 1;
			 // Two increments leave one column empty between the type and the temperature.
			 c += 1;

			 // Temperature and pressure are written as the value, a comma and the unit name.
			 shv.Cells[r, c].Text = Temperature.Temperature.ToString() + ", " + Temperature.Unit.ToString();
			 c += 1;
			 shv.Cells[r, c].Text = Pressure.Pressure.ToString() + ", " + Pressure.Unit.ToString();
			 c += 1;
			 shv.Cells[r, c].Text = this.VolumeToUnit();
			 c += 1;
			 shv.Cells[r, c].Text = this.VolumeDesignToUnit();
			 c += 1;
			 shv.Cells[r, c].Text = MaterialsOfConstruction.ToString();
			 // The mass cells show four decimal places, and the difference is out minus in. For 10
			 // in and 9.5 out the last cell shows -0.5000.
			 double mass1 = 0;
			 double mass2 = 0;
			 NumberCellType mf = new NumberCellType();
			 mf.DecimalPlaces = 4;

			 c += 1;
			 mass1 = MassToUnit();
			 shv.Cells[r, c].Value = MassToUnit();
			 shv.Cells[r, c].CellType = mf;
			 c += 1;
			 mass2 = MassFromUnit();
			 shv.Cells[r, c].Value = mass2;
			 shv.Cells[r, c].CellType = mf;
			 c += 1;
			 shv.Cells[r, c].Value = mass2 - mass1;
			 shv.Cells[r, c].CellType = mf;
			 c += 1;
			 shv.Cells[r, c].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
			 return r;
		 }

		 private double MassToUnit()
		 {
			 // Each helper builds a new MassAndEnergyFlowsProcessUnit and passes this unit to it.
			 // Nothing is cached between calls.
			 MassAndEnergyFlowsProcessUnit MEFU = new MassAndEnergyFlowsProcessUnit();
			 double massTotal = MEFU.MassToUnit(this);
			 return massTotal;
		 }

		 private double MassFromUnit()
		 {
			 MassAndEnergyFlowsProcessUnit MEFU = new MassAndEnergyFlowsProcessUnit();
			 double massTotal = MEFU.MassFromUnit(this);
			 return massTotal;
		 }
		 private string VolumeToUnit()
		 {
			 MassAndEnergyFlowsProcessUnit MEFU = new MassAndEnergyFlowsProcessUnit();
			 int digit = 2;
			 // The format string becomes "{0:f2}", so a volume of 3.14159 with cubic-metre units
			 // is written as "3.14, " followed by the unit text.
			 string digs = "{0:f" + digit.ToString() + "}";
			 double volumeTotal = MEFU.VolumeToUnit(this);
			 string stramVolumeUnits = MEFU.ProcessStreamVolumeUnits();
			 string vtotal = String.Format(digs, volumeTotal);
			 return vtotal + ", " + stramVolumeUnits;
		 }
		 private string VolumeDesignToUnit()
		 {
			 MassAndEnergyFlowsProcessUnit MEFU = new MassAndEnergyFlowsProcessUnit();
			 int digit = 2;
			 string digs = "{0:f" + digit.ToString() + "}";
			 double volumeTotal = MEFU.VolumeDesignToUnit(this);
			 string stramVolumeUnits = MEFU.ProcessStreamVolumeUnits();
			 string vtotal = String.Format(digs, volumeTotal);
			 return vtotal + ", " + stramVolumeUnits;
		 }

		 public int ProcessDesignCriteria(int Row, SheetView pdc)
		 {
			 // Nothing is written to the sheet; the method only returns the next row index.
			 int r = Row;
			 return r + 1;
		 }

		 #endregion

		#region Mass and Energy Flows Implementation
		#region XML

		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// All elements are created from the target node's owner document, so they can be
			// appended to that node.
			XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml xE = new CycadXml();
			xE.AppendXmlNode(parameterList, "EquipmentTag", equipmentTag);
			// Type comes from the processType field, not the ProcessType getter. It is empty
			// unless the getter or setter has run or an archive supplied a value.
			xE.AppendXmlNode(parameterList, "Type", processType);
			xE.AppendXmlParameterNode(parameterList, "Volume", this.Volume.Volume, this.Volume.Unit);
			xE.AppendXmlParameterNode(parameterList, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
			xE.AppendXmlParameterNode(parameterList, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
			xE.AppendXmlParameterNode(parameterList, "Energy Balance", this.energyBalance.ToString());
			xE.AppendXmlParameterNode(parameterList, "Milling Model", this.millingModel.ToString());
			new EvaporationRateAndUnit().XmlWriteEvaporation(this.evaporationRate, parameterList);
			XmlElement equipmentParameterList = node.OwnerDocument.CreateElement("EquipmentParameterList");

			xE.AppendXmlParameterNode(equipmentParameterList, "Mill Load", this.millload.Mass, this.millload.Unit);
			xE.AppendXmlParameterNode(equipmentParameterList, "Diameter", this.milldiameter.Length, this.milldiameter.Unit);
			xE.AppendXmlParameterNode(equipmentParameterList, "Length", this.milllength.Length, this.milllength.Unit);
			xE.AppendXmlParameterNode(equipmentParameterList, "Critical Speed", this.criticalspeed.Percentage, this.criticalspeed.Unit);
			xE.AppendXmlParameterNode(equipmentParameterList, "Lift Angle", this.liftangle.Degree, this.liftangle.Unit);
			xE.AppendXmlParameterNode(equipmentParameterList, "Makeup Ball Size", this.balldiameter.Length, this.balldiameter.Unit);
			xE.AppendXmlParameterNode(equipmentParameterList, "Ball Density", this.balldensity.Density, this.balldensity.Unit);
			xE.AppendXmlParameterNode(equipmentParameterList, "Charge Filling", this.chargefilling.Percentage, this.chargefilling.Unit);
			xE.AppendXmlParameterNode(equipmentParameterList, "Balls Filling", this.ballsfilling.Percentage, this.ballsfilling.Unit);
			xE.AppendXmlParameterNode(equipmentParameterList, "Interstitial Filling", this.interstitialfilling.Percentage, this.interstitialfilling.Unit);
			xE.AppendXmlParameterNode(equipmentParameterList, "Power Losses", this.powerlosses.Percentage, this.powerlosses.Unit);

			// EquipmentParameterList and EnergyBalanceList are nested inside ParameterList. The
			// energy balance also appears at the top level of ParameterList.
			parameterList.AppendChild(equipmentParameterList);

			XmlElement energyList = node.OwnerDocument.CreateElement("EnergyBalanceList");
			CycadXml y = new CycadXml();
			y.AppendXmlParameterNode(energyList, "Energy Balance", this.energyBalance.ToString());
			y.AppendXmlParameterNode(energyList, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
			new EnergyLoss().XmlHeatLoss(this.heatloss, energyList);
			new Shaftwork().XmlShaftwork(this.shaftWork, energyList);
			parameterList.AppendChild(energyList);




			int i=0;
			XmlElement breakageParameterList = parameterList.OwnerDocument.CreateElement("BreakageParameterList");
			// The breakage list is appended only for these three models. For any other model, None
			// included, no BreakageParameterList is written.
			if (this.millingModel == eMillingModel.Individual)
			{
				for (i = 0; i < breakageFunctions.Count; i++)
				{
					// One Component node is written per function, named by its component, and each
					// carries the same seven parameters.
					XmlNode n = xE.AppendXmlNodeName(breakageParameterList, "Component", ((BreakageAndSelectionFunction)breakageFunctions[i]).Component);
					xE.AppendXmlParameterNode(n, "Function", ((BreakageAndSelectionFunction)breakageFunctions[i]).FunctionName.ToString());
					xE.AppendXmlParameterNode(n, "S1", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterS.ToString());
					xE.AppendXmlParameterNode(n, "alpha", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterAlpha.ToString());
					xE.AppendXmlParameterNode(n, "K", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterK.ToString());
					xE.AppendXmlParameterNode(n, "n1", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterN1.ToString());
					xE.AppendXmlParameterNode(n, "n2", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterN2.ToString());
					xE.AppendXmlParameterNode(n, "Minimum Size", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterMinimumSize.ToString());
				}
				parameterList.AppendChild(breakageParameterList);
			}
			else if (this.millingModel == eMillingModel.Overall)
			{
				XmlNode n = xE.AppendXmlNodeName(breakageParameterList, "Component", "Overall");
				xE.AppendXmlParameterNode(n, "Function", breakageOverall.FunctionName.ToString());
				xE.AppendXmlParameterNode(n, "S1", breakageOverall.ParameterS.ToString());
				xE.AppendXmlParameterNode(n, "alpha", breakageOverall.ParameterAlpha.ToString());
				xE.AppendXmlParameterNode(n, "K", breakageOverall.ParameterK.ToString());
				xE.AppendXmlParameterNode(n, "n1", breakageOverall.ParameterN1.ToString());
				xE.AppendXmlParameterNode(n, "n2", breakageOverall.ParameterN2.ToString());
				xE.AppendXmlParameterNode(n, "Minimum Size", breakageOverall.ParameterMinimumSize.ToString());

				parameterList.AppendChild(breakageParameterList);
			}
			else if (this.millingModel == eMillingModel.LynchCategory)
			{
				// LynchCategory also uses a node named Overall, but it carries a different
				// parameter set from the Overall model.
				XmlNode n = xE.AppendXmlNodeName(breakageParameterList, "Component", "Overall");
				xE.AppendXmlParameterNode(n, "alpha01", breakageOverall.ParameterAlpha01.ToString());
				xE.AppendXmlParameterNode(n, "alpha02", breakageOverall.ParameterAlpha02.ToString());
				xE.AppendXmlParameterNode(n, "alpha11", breakageOverall.ParameterAlpha11.ToString());
				xE.AppendXmlParameterNode(n, "alpha12", breakageOverall.ParameterAlpha12.ToString());
				xE.AppendXmlParameterNode(n, "alpha2", breakageOverall.ParameterAlpha2.ToString());
				xE.AppendXmlParameterNode(n, "dcrit", breakageOverall.ParameterDcrit.ToString());
				xE.AppendXmlParameterNode(n, "beta00", breakageOverall.ParameterBeta00.ToString());
				xE.AppendXmlParameterNode(n, "beta01", breakageOverall.ParameterBeta01.ToString());
				xE.AppendXmlParameterNode(n, "beta1", breakageOverall.ParameterBeta1.ToString());
				xE.AppendXmlParameterNode(n, "beta2", breakageOverall.ParameterBeta2.ToString());
				parameterList.AppendChild(breakageParameterList);
			}
			// Reactions are added last, and then the whole list is attached to the node passed in.
			reactionExtList.XmlWriteReactions(parameterList);
			node.AppendChild(parameterList);
		}

		#endregion
		#endregion

	}
}
