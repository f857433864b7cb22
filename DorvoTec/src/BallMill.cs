/*
 * Models a ball mill as a process unit on a flowsheet drawing. It holds mill geometry, operating
 * conditions, breakage and selection settings, reactions and energy balance data, and draws itself
 * either as a labelled block or as a mill symbol with a movable equipment tag. SerializeObjectInfo
 * writes the fields in one fixed order under a dotted version, and DeserializeObjectInfo reads
 * them back with version checks so that older files stop where their writer stopped. The tag's
 * offset from the bounding box centre is the shared state that OnAddToDiagram,
 * MoveElementPointCallback and OnSizePositionChanged keep and that DrawText uses. XmlProcessUnit
 * exports the settings as XML for calculation, and EquipmentList fills one spreadsheet row from
 * them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Design;

using FarPoint.Win.Spread;

namespace DorvoTec
{
	/// <summary>
	/// Registers the mill with the element library under the listed custom type, category and type
	/// converter. The base class Custom2DElement supplies the drawing, control point and
	/// serialization hooks that the overrides below plug into.
	/// </summary>
	[Serializable]
    [CustomElementType("BallMill", "Jordan", "Cycad Mineral Processing Library")]
	[Description("BallMill")]
	[CycadElement("Process Unit")]
	[TypeConverter(typeof(CycadElementTypeConverter))]

	public class BallMill : Custom2DElement, IMill, IGradationCurves, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IEvaporationRate
    
    {
		private bool drawAsBlock = false;

		private bool active = true;

		/// <summary>
		/// Kept only in memory: SerializeObjectInfo does not write it and CloneInternals does not
		/// copy it.
		/// </summary>
		private string undoableProperty;

		/// <summary>
		/// Fixed label returned by the Parameters property so its grid row has text for the
		/// attached editor. It is neither saved nor cloned.
		/// </summary>
		private string parameters = "Parameters";
        /// <summary>
        /// Per-component breakage entries. CloneInternals and XmlProcessUnit cast every entry to
        /// BreakageAndSelectionFunction, so anything else put in this list makes those methods
        /// throw. XmlProcessUnit writes them only when the milling model is ComponentSpecific.
        /// </summary>
        private ArrayList breakageFunctions = new ArrayList();
        /// <summary>
        /// Single breakage parameter set that XmlProcessUnit writes for the Overall and Petty2018
        /// milling models.
        /// </summary>
        private BreakageAndSelectionFunction breakageOverall = new BreakageAndSelectionFunction();
        private GradationCurves gradationCurves = new GradationCurves();
		/// <summary>
		/// Selects which BreakageParameterList XmlProcessUnit writes; Simple, the default, writes
		/// none.
		/// </summary>
		private eMillingModel millingModel = eMillingModel.Simple;

        /// <summary>
        /// Exposed through ReactionSingle only. It is not saved, cloned or written to XML.
        /// </summary>
        private Reaction reactionSingle;
        

 
        /// <summary>
        /// Fixed label returned by the Reactions property for its grid row; the reactions
        /// themselves are held in reactionExtList.
        /// </summary>
        private string reactions = "Reactions";
		private ArrayList reactionList = new ArrayList();
		private ReactionExtList reactionExtList = new ReactionExtList();
        
        

        /// <summary>
        /// Passed to the design point in OnAddToDiagram. Replacing it later through ComponentsList
        /// does not reach a design point that was already given the earlier list.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
		private ArrayList selectedList = new ArrayList();




        private PowerAndUnit motorPower = new PowerAndUnit();

		private MassAndUnit millload = new MassAndUnit();

        /// <summary>
        /// Written by every format version and exported in ParameterList with its unit.
        /// </summary>
        private VolumeAndUnit volume = new VolumeAndUnit();

		private LengthAndUnit balldiameter = new LengthAndUnit();
		private LengthAndUnit milllength = new LengthAndUnit();
		private LengthAndUnit milldiameter = new LengthAndUnit();
        /// <summary>
        /// Exported to XML and to the equipment list row as its value followed by its unit.
        /// </summary>
        private TemperatureAndUnit temperature = new TemperatureAndUnit();

		private PressureAndUnit pressure = new PressureAndUnit();

		/// <summary>
		/// Isothermal until changed. The enum is stored as its int value, so renumbering its
		/// members changes what saved files load as.
		/// </summary>
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;

        /// <summary>
        /// Saved and cloned, but not exported by XmlProcessUnit or EquipmentList.
        /// </summary>
        private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();

		private DegreeAndUnit liftangle = new DegreeAndUnit();

		private ValueAndPercentage chargefilling = new ValueAndPercentage();

		private ValueAndPercentage ballsfilling = new ValueAndPercentage();

		private ValueAndPercentage interstitialfilling = new ValueAndPercentage();

		private ValueAndPercentage criticalspeed = new ValueAndPercentage();

		private ValueAndPercentage powerlosses = new ValueAndPercentage();

        private DensityAndUnit balldensity = new DensityAndUnit();

        /// <summary>
        /// Passed to the EvaporationRateAndUnit helper in XmlProcessUnit rather than written field
        /// by field.
        /// </summary>
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();

		private eReactorModel reactorModel = eReactorModel.DesignSpecification;

		private Style style = new Style();

        /// <summary>
        /// Exported as Heat Duty in EnergyBalanceList and shown in the last column of the equipment
        /// list row.
        /// </summary>
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		/// <summary>
		/// Read only from files saved at exactly version 1.0.0.1. Later formats keep heat loss in
		/// the heatloss EnergyLoss object, which the HeatLoss property exposes.
		/// </summary>
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();

		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

		/// <summary>
		/// Both stream points are created with the instance but join ConnectionPoints only when
		/// OnAddToDiagram finds that collection empty.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.LeftCenter, "Inlet");
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.RightCenter, "Outlet");
        /// <summary>
        /// Also receives the component list in OnAddToDiagram. DeserializeObjectInfo replaces it
        /// with the standalone design point read from the file.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.BottomCenter, "Design Point");
        private EnergyLoss heatloss = new EnergyLoss();
        private Shaftwork shaftWork = new Shaftwork();
		/// <summary>
		/// The public constructor creates this collection. A unit rebuilt from an archive starts
		/// with it null, and DeserializeObjectInfo creates it only when the stored count is above
		/// zero.
		/// </summary>
		private ConnectionPointCollection designPoints = null;
		/// <summary>
		/// Stays -1 until something assigns it through ProcessUnitID.
		/// </summary>
		private int processUnitID = -1;
		/// <summary>
		/// Refreshed each time the ProcessType getter runs. XmlProcessUnit and EquipmentList read
		/// this field directly, so they see whatever value was stored last.
		/// </summary>
		private string processType = "";
		private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private eDesignMode designMode = eDesignMode.Calculate;
		/// <summary>
		/// Element-local position of the tag. It starts at (0.5, 0.5) mm until OnAddToDiagram or
		/// OnSizePositionChanged recomputes it from pTagControlPointOffset.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Millimeter);
		/// <summary>
		/// Created lazily by BuildControlPoints. The callbacks below recognise the tag handle by
		/// comparing references with this field.
		/// </summary>
		private ControlPoint pTagControlPoint;
		/// <summary>
		/// Offset of the tag from the bounding box centre. OnAddToDiagram treats an all-zero offset
		/// as a tag that has never been placed.
		/// </summary>
		private Point2D pTagControlPointOffset = new Point2D();
		private int numberOf = 1;

		/// <summary>
		/// Sets an outline weight of 0.75 relative to the drawing scale and creates the design
		/// point collection. The archive constructor does neither, so loaded units rely on
		/// DeserializeObjectInfo and the saved style.
		/// </summary>
		public BallMill()
		{
			MeasurementUnit weight = new MeasurementUnit(0.75, MeasurementUnitType.RelativeToCurrentDrawingScale);

			this.Style.OutlineProperties.Weight = new LineWeight(weight);

			designPoints = new ConnectionPointCollection(this);
		}

		#region Element Information Properties

		#endregion

		#region Serialization

		/// <summary>
		/// Runs the field initializers but not the body of the public constructor, so designPoints
		/// starts null here. DeserializeObjectInfo fills the fields.
		/// </summary>
		[Description("Constructor.")]
		protected BallMill(StructuredDeserializationArchive archive) : base(archive)
		{
		}

		/// <summary>
		/// Writes after the base element data in a fixed sequence. Objects go through WriteObject,
		/// enums as their int values and strings as plain strings, and DeserializeObjectInfo must
		/// read the same types in the same order.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			// Bumping this version means adding a matching "version >" branch in
			// DeserializeObjectInfo; fields are only ever appended at the end so older files keep
			// reading correctly.
			archive.WriteVersion(2, 0, 0, 10);

			archive.WriteObject(reactionExtList);
            archive.WriteObject(volume);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.Write((int)energyBalance);
			archive.Write((int)reactorModel);
            archive.Write((int)designMode);
			// The ID, tag, description and process type are all written in every version, so the
			// reader takes them without a version check.
			archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			archive.Write(processType);
            archive.WriteObject(heatTransferCoefficient);
            archive.WriteObject(heatTransferDuty);
			archive.WriteObject(evaporationRate);
			archive.Write((int)materialsOfConstruction);

			// A zero count is written for a null collection so the reader always finds an integer
			// here.
			if (designPoints == null)
			{
				archive.Write((int)0);
			}
			else
			{
				archive.Write(designPoints.Count);
				for (int i = 0; i < designPoints.Count; i++)
				{
					archive.WriteObject((DesignPoint)designPoints[i]);
				}
			}
			// The standalone design point is written even when it also appears in the list above,
			// because the reader always consumes one design point here.
			archive.WriteObject(this.designpt);
            archive.WritePoint2D(pTagControlPointLocation);
			// The milling model has been written by every version, right after the tag location.
			archive.Write((int)millingModel);
			archive.WriteObject(heatloss);
			archive.WriteObject(shaftWork);
			archive.Write(numberOf);
			archive.Write(drawAsBlock);
			archive.Write(equipmentType);
			// The count goes first so the reader knows how many breakage objects follow before
			// breakageOverall.
			archive.Write(breakageFunctions.Count);
            for (int i = 0; i < breakageFunctions.Count; i++)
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
		    // The gradation curves are the newest field and the reason the written version is
		    // 2.0.0.10.
		    archive.WriteObject(gradationCurves);


        }

		/// <summary>
		/// Every field added after the first format sits behind a version test. A file from an
		/// older version stops where its writer stopped, and the remaining fields keep their
		/// constructed values.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			// The version passed to ReadVersion is the current format; the returned version is the
			// one the file was saved with, and every later branch keys on it. Reads must stay in
			// the same order as the writes in SerializeObjectInfo.
			int version = archive.ReadVersion(2, 0, 0, 10);
			if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
			{
				int index = archive.ReadInt32();
				for (int x = 0; x < index; x++)
                        reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
			}
			else
			{
                    reactionExtList = archive.ReadObject() as ReactionExtList;
            }
			volume = archive.ReadObject() as VolumeAndUnit; 
			if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
			{
			motorPower = archive.ReadObject() as PowerAndUnit;
			}
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			// Each enum is cast straight from the stored int, so a value with no matching member
			// still loads as that number.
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

            int count = 0;

			if (version != DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				count = archive.ReadInt32();
				// The collection is only created when there is something to add; a null collection
				// with a zero count is left null.
				if (designPoints == null && count > 0)
				{
					designPoints = new ConnectionPointCollection(this);
				}
				if (designPoints != null)
				{
					for (int i = 0; i < count; i++)
					{
						// Each list entry also overwrites designpt, but the standalone design
						// point read just after the loop replaces it, so designpt ends as that
						// last object.
						designpt = archive.ReadObject() as DesignPoint;
                        if(designPoints != null)
    						designPoints.Add(designpt);
					}
				}
			}
			// This read happens for every version and sets the design point that OnAddToDiagram
			// wires into ConnectionPoints.
			designpt = archive.ReadObject() as DesignPoint;
			pTagControlPointLocation = archive.ReadPoint2D();
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			// The milling model has been present in every version, so it is read without a check.
			millingModel = (eMillingModel)archive.ReadInt32();


            
			if (version == DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				heatLoss = archive.ReadObject() as EnergyRateAndUnit;
				

            }
			if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				heatloss = archive.ReadObject() as EnergyLoss;
				shaftWork = archive.ReadObject() as Shaftwork;
				

            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				numberOf = archive.ReadInt32();
				
			}

			//	drawAsBlock = false is the original way the unit was drawn in Cycad. Block Flow devince is now one of the two drawing types
			// in Cycad (other is Detailed PFD and unit ops are drawn with symbols). If in Block Flow, then the unit must be drawn as a block
			// while if in Detailed PFD it is drawn as a symbol.
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				drawAsBlock = archive.ReadBoolean();
				
			}

			if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				equipmentType = archive.ReadString();
			}

            // The breakage functions are appended to the existing list, so this assumes the
            // constructed instance starts with an empty list.
            if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
					// The count is followed by exactly that many breakage objects and then the
					// overall function, matching the write order.
					int count2 = archive.ReadInt32();
						for (int x = 0; x < count2; x++)
						{
							breakageFunctions.Add(archive.ReadObject() as BreakageAndSelectionFunction);
						}
					 
				breakageOverall = archive.ReadObject() as BreakageAndSelectionFunction;
			}

			// Present from 1.0.0.7.
			if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
			{
				millload = archive.ReadObject() as MassAndUnit;
			}

			if (version > DottedVersion.BuildVersion(1, 0, 0, 7))
			{
				active = archive.ReadBoolean();
			}

			if (version > DottedVersion.BuildVersion(2, 0, 0, 8))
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

			if (version > DottedVersion.BuildVersion(2, 0, 0, 9))
			{
				gradationCurves = archive.ReadObject() as GradationCurves;
			}
    }

		#endregion

		/// <summary>
		/// Runs the base clone first and then fills in the mill's own fields. Value objects are
		/// passed through their Clone methods, enums and strings are assigned directly, and fields
		/// not assigned here are left as the base clone set them.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// Assignments made through properties, such as ReactionList, Volume, Temperature,
			// Pressure, EnergyBalance and Style, raise the copy's change events when the value
			// differs. Direct field assignments raise none.
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// The base class may hand over a copy of another type; only a BallMill has these
			// fields to copy.
			if (!(shallowCopy is BallMill))
			{
				return;
			}

			
			(shallowCopy as BallMill).ReactionList = (ReactionExtList)this.ReactionList.Clone();
			
			
			(shallowCopy as BallMill).Volume = (VolumeAndUnit)Volume.Clone();
            (shallowCopy as BallMill).Temperature = (TemperatureAndUnit)Temperature.Clone();
			(shallowCopy as BallMill).Pressure = (PressureAndUnit)Pressure.Clone();
			(shallowCopy as BallMill).EnergyBalance = this.energyBalance;
			(shallowCopy as BallMill).reactorModel = this.reactorModel;
            (shallowCopy as BallMill).designMode = this.designMode;
			(shallowCopy as BallMill).equipmentTag = this.equipmentTag;
            (shallowCopy as BallMill).equipmentDescription = this.equipmentDescription;
			(shallowCopy as BallMill).ProcessType = this.processType;
			(shallowCopy as BallMill).heatTransferCoefficient = (HeatTransferAndUnit)this.heatTransferCoefficient.Clone();
            (shallowCopy as BallMill).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			(shallowCopy as BallMill).Style = (Style)this.Style.Clone();
			(shallowCopy as BallMill).millingModel = this.millingModel;
			(shallowCopy as BallMill).heatloss = (EnergyLoss)this.heatloss.Clone();
			(shallowCopy as BallMill).equipmentType = this.equipmentType;
			(shallowCopy as BallMill).pTagControlPointLocation = this.pTagControlPointLocation;
			(shallowCopy as BallMill).pTagControlPointOffset = this.pTagControlPointOffset;
			(shallowCopy as BallMill).breakageFunctions = new ArrayList();
			// The copy receives a new ArrayList, so adding or removing entries on one unit does
			// not change the other's list; each entry is filled through its own Clone.
			foreach (BreakageAndSelectionFunction function in this.breakageFunctions)
				(shallowCopy as BallMill).breakageFunctions.Add(function.Clone());
			(shallowCopy as BallMill).breakageOverall = (BreakageAndSelectionFunction)this.breakageOverall.Clone();
			(shallowCopy as BallMill).gradationCurves = (GradationCurves)this.gradationCurves.Clone();
			(shallowCopy as BallMill).millload = (MassAndUnit)this.millload.Clone();
			(shallowCopy as BallMill).balldiameter = (LengthAndUnit)this.balldiameter.Clone(); 
			(shallowCopy as BallMill).milllength = (LengthAndUnit)this.milllength.Clone(); 
			(shallowCopy as BallMill).milldiameter = (LengthAndUnit)this.milldiameter.Clone(); 
			(shallowCopy as BallMill).liftangle = (DegreeAndUnit)this.liftangle.Clone(); 
			(shallowCopy as BallMill).chargefilling = (ValueAndPercentage)this.chargefilling.Clone(); 
			(shallowCopy as BallMill).ballsfilling = (ValueAndPercentage)this.ballsfilling.Clone(); 
			(shallowCopy as BallMill).interstitialfilling = (ValueAndPercentage)this.interstitialfilling.Clone(); 
			(shallowCopy as BallMill).criticalspeed = (ValueAndPercentage)this.criticalspeed.Clone(); 
			(shallowCopy as BallMill).powerlosses = (ValueAndPercentage)this.powerlosses.Clone(); 
			(shallowCopy as BallMill).balldensity = (DensityAndUnit)this.balldensity.Clone(); 

            
        }

		/// <summary>
		/// The friendly type name and the description are fixed strings, unlike ProcessType, which
		/// is derived from ToString().
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get { return "BallMill"; }
		}

		[Browsable(false)]
		public override string Description
		{
			get { return "BallMill"; }
		}

		#region Element Properties

		/// <summary>
		/// Hides the base Text so the property carries these grid attributes. The setter acts only
		/// on a change, raising the changing event, assigning and redrawing, and then raising the
		/// changed event. Most of the appearance properties below follow this same order.
		/// </summary>
		[Category("Appearance"),
		Description("Text description that is drawn when the unit is drawn as a block."),
		Hookable(true),
		Recordable(true), InvalidateOnChanged(true), MergableProperty(false),
		CycadElement
		]
		public new string Text
		{
			get { return base.Text; }
			set
			{
				if (base.Text != value)
				{
					RaisePropertyChangingEvent ("Text", false);
					base.Text = value;
					Invalidate();
					RaisePropertyChangedEvent ("Text", false);
				}
			}
		}

		/// <summary>
		/// DrawShape draws the filled rectangle and this Text only while DrawAsBlock is true;
		/// otherwise Text is not drawn there.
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
					RaisePropertyChangingEvent ("Draw As Block");
					drawAsBlock = value;
					Invalidate();
					RaisePropertyChangedEvent ("Draw As Block");
				}
			}
		}

		/// <summary>
		/// Raises change events like the other setters but does not call Invalidate, so no redraw
		/// follows a change.
		/// </summary>
		[Category("Custom Properties"),
		Description("Gets or sets the NonUndoableProperty's value."),
		InvalidateOnChanged(true)]
		public string UndoableProperty
		{
			get { return undoableProperty; }
			set
			{
				if (undoableProperty != value)
				{
					RaisePropertyChangingEvent ("UndoableProperty", false);
					undoableProperty = value;
					RaisePropertyChangedEvent ("UndoableProperty", false);
				}
			}
		}
        /// <summary>
        /// Hidden again only to carry the grid attributes; the value itself stays in the base
        /// element.
        /// </summary>
        [Category("Appearance"),
		Description("Visibility"),
		Hookable(true),
		Recordable(true), InvalidateOnChanged(true), MergableProperty(false),
		CycadElement
		]
		public new bool Visible
		{
			get { return base.Visible; }
			set
			{
				if (base.Visible != value)
				{
					RaisePropertyChangingEvent ("Visible", false);
					base.Visible = value;
					Invalidate();
					RaisePropertyChangedEvent ("Visible", false);
				}
			}
		}

		/// <summary>
		/// Compares against the current base style and raises events with true as the second
		/// argument, as the reaction and volume setters do.
		/// </summary>
		[Category("Appearance"), Description("Style"), CycadElement]
		public new Style Style
		{
			get { return base.Style; }
			set
			{
				if (this.Style != value)
				{
					RaisePropertyChangingEvent ("Style", true);
					base.Style = value;
					Invalidate();
					RaisePropertyChangedEvent ("Style", true);
				}
			}
		}

		/// <summary>
		/// OnSizePositionChanged writes base.Size directly, so that replacement does not pass
		/// through this setter or its events.
		/// </summary>
		[Category("Appearance"), Description("Size"), CycadElement]
		public new Size2D Size
		{
			get { return base.Size; }
			set
			{
				if (base.Size != value)
				{
					RaisePropertyChangingEvent ("Size", false);
					base.Size= value;
					Invalidate();
					RaisePropertyChangedEvent ("Size", false);
				}
			}
		}
		[Category("Appearance"), Description("Opacity"), CycadElement]
		public new float Opacity
		{
			get { return base.Opacity; }
			set
			{
				if (base.Opacity != value)
				{
					RaisePropertyChangingEvent ("Opacity", false);
					base.Opacity = value;
					Invalidate();
					RaisePropertyChangedEvent ("Opacity", false);
				}
			}
		}
		/// <summary>
		/// The getter casts base.PinPoint to ElementPinPoint, so a base pin point of another type
		/// makes the cast throw an InvalidCastException.
		/// </summary>
		[Category("Appearance"), Description("Pinpoint")]
        [CycadElement]
        public new ElementPinPoint PinPoint
        {
            get { return (ElementPinPoint)base.PinPoint; }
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
		/// <summary>
		/// Read-only view of the base collection, to which OnAddToDiagram adds the inlet, the
		/// outlet and the design point.
		/// </summary>
		[Category("Process Unit"), Description("Connection points for the connection of input and output streams to the unit"), CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			get { return base.ConnectionPoints; }
		}

		/// <summary>
		/// Unlike most setters here, this one raises both events even when the value does not
		/// change, and it does not redraw.
		/// </summary>
		[CycadElement]
		[Category("Process Unit"), Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get { return numberOf; }
			set
			{
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}
        
		/// <summary>
		/// Neither this setter nor DesignPoint's raises events, so replacing either goes unseen by
		/// change listeners.
		/// </summary>
		[Browsable(false)]
		public ConnectionPointCollection DesignPoints
		{
			get { return designPoints; }
			set { if (this.designPoints != value) designPoints = value; }
		}
		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get { return designpt; }
			set { if (this.designpt != value) designpt = value; }
		}

		/// <summary>
		/// Replaces only the reference held here; a design point that received the previous list in
		/// OnAddToDiagram keeps that one.
		/// </summary>
		[Browsable(false)]
		public ArrayList ComponentsList
		{
			get { return componentsList; }
			set { componentsList = value; }
		}
		/// <summary>
		/// Both branches of the getter return the field, so the result is null exactly when the
		/// field is null.
		/// </summary>
		[Browsable(false)]
		public ArrayList SelectedList
		{
			get
			{
				if(selectedList != null)
				return selectedList;

				return null;
			}
			set
			{
				if (this.selectedList != value)
				{
					RaisePropertyChangingEvent ("Selected", true);
					selectedList = value;
					RaisePropertyChangedEvent ("Selected", true);
				}
			}
		} 
		
		#region Mininerals

		/// <summary>
		/// Saved from format 1.0.0.8. The flag is only stored and exposed here.
		/// </summary>
		[Description("Set whether the unit is to be calculated."), CycadElement, Category("Calculation")]
		public bool Active
		{
			get { return active; }
			set
			{
				if (this.active != value)
				{
					RaisePropertyChangingEvent ("Active");
					active = value;
					RaisePropertyChangedEvent ("Active");
				}
			}
		}

		/// <summary>
		/// Read-only in the grid, but code can still set it. The setter raises no events.
		/// </summary>
		[CycadElement]
		[Category("Process Unit"), ReadOnly(true),
		Description("The ProcessUnitID value, which is set automatically")]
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
			
		[CycadElement]
        [Category("Process Unit"), Description("Gets or sets the Process Type.")]
        public string ProcessType
        {
            get
            {
                // The process type is taken from the second dot-separated part of ToString(), for
                // example "DorvoTec.BallMill" gives "BallMill"; a name with no dot
                // throws an IndexOutOfRangeException. The getter also overwrites the stored value,
                // so the setter's value is lost at the next read.
                string name = this.ToString();
                string[] type = new string[2] { "", "" };
                type = name.Split('.');
                processType = type[1];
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
		/// A change triggers a redraw so that DrawText shows the new tag, but it raises no property
		/// events and so is not recorded as an undoable change.
		/// </summary>
		[CycadElement]
		[Category("Process Unit"),
		Description("The equipment number or tag."),
		EditorAttribute(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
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

		/// <summary>
		/// Same pattern as EquipmentTag: a redraw on change with no events. The description is
		/// saved and cloned but not drawn.
		/// </summary>
		[CycadElement]
		[Category("Process Unit"),
		Description("A description of the equipment."),
		EditorAttribute(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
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

		/// <summary>
		/// EquipmentList fills this with the process type when it is empty, so the value can change
		/// without this setter running.
		/// </summary>
		[CycadElement]
		[Category("Process Unit"),
		Description("The type, model or additional name of the equipment."),
		EditorAttribute(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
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
		/// No CycadElement attribute and no events. It is saved and cloned, but XmlProcessUnit does
		/// not export it.
		/// </summary>
		[Category("Reactions"),
		Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
		{
			get { return reactorModel; }
			set
			{
				if (reactorModel != value)
				{
					reactorModel = value;
				}
			}
		}
        [ReadOnly(true)]
        [Category("Process Unit"),
        Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            // The stored location is in element-local coordinates; the getter transforms it to
            // world coordinates and the setter inverts back, so callers always work in world
            // space.
            get { return GetTransformedPoint(pTagControlPointLocation); }
            // Both the property events and the size-position events bracket the change, and only
            // when the inverted point differs from the stored one.
            set
            {
                Point2D new_pTagControlPointLocation = GetInvertedPoint(value);

                if (pTagControlPointLocation != new_pTagControlPointLocation)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();

                    pTagControlPointLocation = new_pTagControlPointLocation;

                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        /// <summary>
        /// Adds the yellow tag handle to the base class's control points.
        /// GetElementPointCallbackSupported and GetElementPointLocationCallback below answer for
        /// this handle so that its position comes from pTagControlPointLocation.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection controlPoints = base.BuildControlPoints();

            // The tag control point is created once and reused, so rebuilding control points does
            // not add a second yellow handle.
            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Free, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);
            return controlPoints;
        }
        /// <summary>
        /// Claims callback support for the tag handle and leaves every other point to the base
        /// class.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                return true;
            }

            return base.GetElementPointCallbackSupported(elementPoint);
        }
        /// <summary>
        /// Returns the stored location in the element's own coordinates, whereas
        /// EquipmentTagControlPoint returns it transformed to world coordinates.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                return pTagControlPointLocation;
            }

            return base.GetElementPointLocationCallback(elementPoint);
        }
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {

            // Every point is reported as movable, including ones the base class would normally
            // refuse.
            return true;
        }
        /// <summary>
        /// Only the tag handle is moved here; for any other point this override does nothing and
        /// does not call the base class.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == pTagControlPoint)
            {
                // The drag is applied in world coordinates: the transformed tag point is shifted
                // by the offset and written back through the property, which inverts it. A tag at
                // (30, 40) dragged by (5, -2) ends at (35, 38).
                Point2D pt = EquipmentTagControlPoint;
                pt.Offset(offset);

                // The offset from the bounding box centre is kept so OnSizePositionChanged can
                // place the tag again after the unit moves.
                pTagControlPointOffset.X = pt.X - BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = pt.Y - BoundingRectangle.Center.Y;

                EquipmentTagControlPoint = pt;
            }
        }

        /// <summary>
        /// Runs when the unit is placed on a diagram. It wires the design point to the component
        /// list, adds the connection points the first time, and then puts the tag at the centre
        /// plus the stored offset.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

			

            // The design point gets the list held at this moment, before it is added to
            // ConnectionPoints.
            this.designpt.ComponentsList = componentsList;

            // Connection points are added only on the first placement; a unit loaded from a file
            // or already on a diagram keeps its existing ones, avoiding duplicates.
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(this.designpt);
            }

            Point2D point = BoundingRectangle.Center;
            // A tag not yet placed starts 1.5 half-heights below the centre; a 20 mm high unit
            // moves the tag 15 mm. A placed tag keeps its offset.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = BoundingRectangle.Height / 2 * 1.5;

            // The tag lands at the centre plus the offset; with the default 15 mm offset on a 20
            // mm unit centred at (50, 50), it sits at (50, 65).
            point.Offset(pTagControlPointOffset);
            pTagControlPointLocation = point;
        }

        #endregion
        /// <summary>
        /// Runs after every size or position change. It resets a pixel-sized unit to two inches
        /// square and then moves the tag so that it keeps the same offset from the new bounding box
        /// centre.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced by a 2 inch square; base.Size is set directly, bypassing
            // the change events raised by the Size property.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(new MeasurementUnit(2, MeasurementUnitType.Inches), new MeasurementUnit(2, MeasurementUnitType.Inches));
            }

            // The tag is placed relative to the bounding box centre, as MoveElementPointCallback
            // and OnAddToDiagram measure it.
            Point2D tagLoc = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);

            // With the centre moved to (120, 80) and an offset of (0, 15), the tag is placed at
            // (120, 95).
            tagLoc.X += pTagControlPointOffset.X;
            tagLoc.Y += pTagControlPointOffset.Y;

            pTagControlPointLocation = tagLoc;
            PositionConnectionPoints();
        }
        private void PositionConnectionPoints()
        {
            
        }
        
        /// <summary>
        /// Stored and cloned without events, and not exported by XmlProcessUnit.
        /// </summary>
        [Category("Calculation"), Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get { return designMode; }
            set
            {
                if (designMode != value)
                {
                    designMode = value;
                }
            }
        }

        [Category("Energy Balance"), CycadElement, Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            get { return heatloss; }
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

        [Category("Energy Balance"), CycadElement, Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        public Shaftwork ShaftWork
        {
            get { return shaftWork; }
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
		/// <summary>
		/// Always returns the fixed label; edits go through the attached reaction editor, and the
		/// reactions themselves are reached through ReactionList.
		/// </summary>
		[Category("Calculation"), Description("Reactions Property Editor"),
		Hookable(true), XmlIgnore, InvalidateOnChanged(true), MergableProperty(false), CycadElement,
		EditorAttribute(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]


        public string Reactions
        {
            get { return reactions; }
        }
        /// <summary>
        /// Both getter branches return the field. The setter raises the same "Reactions" events
        /// that CloneInternals triggers on the copy.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                if (reactionExtList != null)
                    return reactionExtList;

                return null;
            }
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
        /// <summary>
        /// The setter replaces the list reference, so later changes to the caller's list show up in
        /// this unit too.
        /// </summary>
        [Browsable(false)]
        public ArrayList BreakageFunctions
        {
            get
            {
                if (breakageFunctions != null)
                    return breakageFunctions;

                return null;
            }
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

        /// <summary>
        /// Both getter branches return the field. XmlProcessUnit reads this object whenever the
        /// model is Overall or Petty2018.
        /// </summary>
        [Browsable(false)]
        public BreakageAndSelectionFunction BreakageOverall
        {
            get
            {
                if (breakageOverall != null)
                    return breakageOverall;

                return null;
            }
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

        /// <summary>
        /// The setter only replaces the label text. It raises no events, and the value is not
        /// saved.
        /// </summary>
        [Category("Calculation"),
        Description("Edit parameters."),
        Hookable(true), XmlIgnore, InvalidateOnChanged(true), MergableProperty(false), CycadElement,
        EditorAttribute(typeof(UIMineralProcessParameterEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Parameters
        {
            get { return parameters; }
            set
            {
                parameters = value;
            }
        }

        /// <summary>
        /// Decides in XmlProcessUnit whether the component list, the overall Function/S1/alpha set,
        /// the Petty2018 set or no breakage block is written.
        /// </summary>
        [Category("Calculation"), Description("Choose the model type for the calculation of the ball."), CycadElement]
        public eMillingModel Model
        {

            get { return millingModel; }
            set
            {
                if (millingModel != value)
                {
                    RaisePropertyChangingEvent("Model");
                    millingModel = value;
                    RaisePropertyChangedEvent("Model");
                }
            }

        }

        #region IMill
        /// <summary>
        /// The explicit IMill members expose the model read-only and pack the breakage data into
        /// one BreakageAndSelectionList. Setting BreakageList copies value.BreakageFunctions into a
        /// new ArrayList and takes value.BreakageOverall as is, without raising change events.
        /// </summary>
        eMillingModel IMill.MillingModel { get { return millingModel; } }
        BreakageAndSelectionList IMill.BreakageList { get { return BreakageAndSelectionList.Of(breakageFunctions, breakageOverall); } set { breakageFunctions = new ArrayList(value.BreakageFunctions); breakageOverall = value.BreakageOverall; } }
        #endregion

        /// <summary>
        /// Exported as Mill Load with its unit in EquipmentParameterList.
        /// </summary>
        [Category("Mill Parameters"), Description("Set the load of the mill in tonnage of solids excluding media such as balls."), CycadElement]
        public MassAndUnit MillLoad
        {
            get { return millload; }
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

        /// <summary>
        /// Each mill parameter property from here to BallDensity raises the changing and changed
        /// events around the assignment when the new value differs, and none of them redraws.
        /// XmlProcessUnit writes each one into EquipmentParameterList.
        /// </summary>
        [Category("Mill Parameters"), Description("Set the average ball diameter in mm."), CycadElement]
        public LengthAndUnit BallDiameter
        {
            get { return balldiameter; }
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

        /// <summary>
        /// Exported under the label Length, while MillDiameter is exported as Diameter and
        /// BallDiameter as Makeup Ball Size.
        /// </summary>
        [Category("Mill Parameters"), Description("Set the effective mill length in meters."), CycadElement]
        public LengthAndUnit MillLength
        {
            get { return milllength; }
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

        [Category("Mill Parameters"), Description("Set the effective mill diameter (inside the lifters) in meters."), CycadElement]
        public LengthAndUnit MillDiameter
        {
            get { return milldiameter; }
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

        [Category("Mill Parameters"), Description("Set the mill lift angle in degrees."), CycadElement]
        public DegreeAndUnit LiftAngle
        {
            get { return liftangle; }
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

        [Category("Mill Parameters"), Description("Set the charge filling as a percentage."), CycadElement]
        public ValueAndPercentage ChargeFilling
        {
            get { return chargefilling; }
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
        
        /// <summary>
        /// Exported as Balls Filling, without the trailing s of the property name.
        /// </summary>
        [Category("Mill Parameters"), Description("Set the balls filling as a percentage."), CycadElement]
        public ValueAndPercentage BallsFillings
        {
            get { return ballsfilling; }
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

        [Category("Mill Parameters"), Description("Set the interstitial slurry filling as a percentage."), CycadElement]
        public ValueAndPercentage InterstitialFilling
        {
            get { return interstitialfilling; }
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

        /// <summary>
        /// The Percentage part of this value is what XmlProcessUnit exports.
        /// </summary>
        [Category("Mill Parameters"), Description("Set the percentage of critical speed for the mill."), CycadElement]
        public ValueAndPercentage CriticalSpeed
        {
            get { return criticalspeed; }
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
        
        /// <summary>
        /// Exported as Power Losses using its Percentage and Unit.
        /// </summary>
        [Category("Mill Parameters"), Description("Set the power losses of the mill as a percentage of the gross mill power."), CycadElement]
        public ValueAndPercentage Powerlosses
        {
            get { return powerlosses; }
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

        [Category("Mill Parameters"), Description("Set the ball density."), CycadElement]
        public DensityAndUnit BallDensity
        {
            get { return balldensity; }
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
        /// <summary>
        /// XmlProcessUnit exports this stored volume, while EquipmentList shows volumes calculated
        /// by MassAndEnergyFlowsProcessUnit.
        /// </summary>
        [Category("Calculation"), Description("BallMill Volume"),
        Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public VolumeAndUnit Volume
        {
            get { return volume; }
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



        /// <summary>
        /// Written as an int in the archive and as the enum name in EquipmentList.
        /// </summary>
        [Category("Vessel"), Description("BallMill vessel materials of construction"),
		Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get { return materialsOfConstruction; }
			set
			{
				if (materialsOfConstruction != value)
				{
					RaisePropertyChangingEvent ("Material", true);
					materialsOfConstruction = value;
					RaisePropertyChangedEvent ("Material", true);
				}
			}
		}



        /// <summary>
        /// Exported to XML as its value and unit, and shown in the equipment row as "value, unit".
        /// </summary>
        [Category("Operating Conditions"), Description("BallMill Temperature"),
		Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public TemperatureAndUnit Temperature
        {
            get { return temperature; }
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
		/// Shown in the equipment row in the same "value, unit" form as temperature.
		/// </summary>
		[Category("Operating Conditions"), Description("BallMill Pressure"),
		Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
        public PressureAndUnit Pressure
        {
            get { return pressure; }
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
        /// Exported twice by XmlProcessUnit, once in ParameterList and once in EnergyBalanceList.
        /// </summary>
        [Category("Energy Balance"), CycadElement]
		public eEnergyBalance EnergyBalance
		{
			get { return energyBalance; }
			set
			{
				if (energyBalance != value)
				{
					RaisePropertyChangingEvent ("Energy Balance");
					energyBalance = value;
					RaisePropertyChangedEvent ("Energy Balance");
				}
			}
		}
        
        /// <summary>
        /// Saved from every version, but CloneInternals does not copy it.
        /// </summary>
        [Category("Calculation"), Description("Set the rate of evaporation of solution from the mill."), CycadElement]
        public EvaporationRateAndUnit EvaporationRate
        {
            get { return evaporationRate; }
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
        /// <summary>
        /// Cloned, saved and exported; EquipmentList shows it with a space rather than a comma
        /// before the unit.
        /// </summary>
        [Category("Energy Balance"), CycadElement]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get { return heatTransferDuty; }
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
        
        /// <summary>
        /// A plain field accessor without events.
        /// </summary>
        [Browsable(false)]
		public Reaction ReactionSingle
		{
			get { return reactionSingle; }
			set { reactionSingle = value; }
		}
        #endregion

        /// <summary>
        /// Draws either the filled block with its text or the mill symbol built from lines whose
        /// sizes are fractions of the bounding box.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
		{
			// Block mode draws a filled rectangle with the Text property inside; otherwise the
			// mill symbol is drawn from lines scaled to the bounding box.
			if (drawAsBlock)
			{
				//FILL THE RECTANGLE
				Rendering.FillGeometryPrimitive (engine, BoundingRectangle);

				// DRAW THE RECTANGLE
				Rendering.DrawGeometryPrimitive (engine, BoundingRectangle);


				Rendering.DrawString (engine, Text, BoundingRectangle);

			} // End block flow diagram if statement

			else
		{
			// middleBottom and middleUp are the left and right ends of the Top edge, and middleTop
			// and middleDown those of the Bottom edge. The lines below use them in that sense.
			Point2D middleBottom = new Point2D();
			middleBottom.Y = BoundingRectangle.Top;
			middleBottom.X = BoundingRectangle.Left;

			Point2D middleUp = new Point2D();
			middleUp.Y = BoundingRectangle.Top;
			middleUp.X = BoundingRectangle.Right;

			Point2D middleTop = new Point2D();
			middleTop.Y = BoundingRectangle.Bottom;
			middleTop.X = BoundingRectangle.Left;

			Point2D middleDown = new Point2D();
			middleDown.Y = BoundingRectangle.Bottom;
			middleDown.X = BoundingRectangle.Right;

			// center1 is the midpoint of the right edge and center2 the midpoint of the left edge;
			// the end caps are centred on them.
			Point2D center1 = new Point2D();
			center1.Y = BoundingRectangle.Center.Y; 
			center1.X = BoundingRectangle.Right;

			Point2D center2 = new Point2D();
			center2.Y = BoundingRectangle.Center.Y; 
			center2.X = BoundingRectangle.Left;

			// The symbol proportions come from the box: end caps are 20% of the width tall and 5%
			// wide, so a 100 by 50 box gives 20 by 5 caps and a 5 by 5 *... height of 5 * 0.2 * 50
			// plus 10 for the drive bar.
			MeasurementUnit length1 = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.2;

			// length2 is 20% of the box height and is used only for the drive bar's height; a box
			// 50 high gives 10.
			MeasurementUnit length2 = (BoundingRectangle.Bottom - BoundingRectangle.Top) * 0.2;

			// width1 is 5% of the box width. The body is inset by twice this at the top and
			// bottom, so a box spanning 0 to 100 gives a body edge from 10 to 90.
			MeasurementUnit width1 = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.05;

			// Left end cap, centred vertically on the left edge.
			Rectangle2D l1 = new Rectangle2D(center2.X, center2.Y - length1 / 2, width1, length1);

            Rendering.FillRectangle(engine, l1);
			
			Rendering.DrawRectangle(engine, l1);

			// Right end cap, inset by its own width so it sits inside the right edge.
			Rectangle2D l2 = new Rectangle2D(center1.X - width1, center1.Y - length1 / 2, width1, length1);

			Rendering.FillRectangle(engine, l2);
			
			Rendering.DrawRectangle(engine, l2);

			Point2D p1 = new Point2D();
			Point2D p2 = new Point2D();

			// e1 starts at the right cap's inner upper corner, at x = Right minus width1 and
			// length1 / 2 above the centre, and climbs to the top edge two widths in from the
			// right.
			p1.Y = center1.Y - length1 / 2;
			p1.X = center1.X - width1;
			p2.Y = middleUp.Y;
			p2.X = middleUp.X - 2 * width1;

			// The body outline runs from the right cap to the top edge, across, down to the left
			// cap, along the bottom and back to the right cap; the order matters because each line
			// must start where the previous one ended for the polyspline to close.
			Line e1 = new Line(p1,p2);

			p1.Y = middleUp.Y;
			p1.X = middleUp.X - 2 * width1;
			p2.Y = middleBottom.Y;
			p2.X = middleBottom.X + 2 * width1;

			Line e2 = new Line(p1, p2);

			p1.Y = middleBottom.Y;
			p1.X = middleBottom.X + 2 * width1;
			p2.Y = center2.Y - length1 / 2;
			p2.X = center2.X + width1;

			Line e3 = new Line(p1, p2);

			// e4 starts at the left cap's inner lower corner and runs to the bottom edge two
			// widths in from the left, mirroring e3 below the centre.
			p2.Y = center2.Y + length1 / 2;
			p2.X = center2.X + width1;
			p1.Y = middleTop.Y;
			p1.X = middleTop.X + 2 * width1;

			Line e4 = new Line(p2, p1);

			p2.Y = middleTop.Y;
			p2.X = middleTop.X + 2 * width1;
			p1.Y = middleTop.Y;
			p1.X = middleDown.X - 2 * width1;

			Line e5 = new Line(p2, p1);

			// e6 runs from the bottom edge two widths in from the right back up to the right cap's
			// inner lower corner.
			p2.Y = middleTop.Y;
			p2.X = middleDown.X - 2 * width1;
			p1.Y = center1.Y + length1 / 2;
			p1.X = middleDown.X - width1;

			Line e6 = new Line(p2, p1);

			// e7 is the vertical inner face of the right cap, from its lower corner up to the
			// point where e1 began; in a 100 wide box it lies at x = 95.
			p2.Y = center1.Y + length1 / 2;
			p2.X = middleDown.X - width1;
			p1.Y = center1.Y - length1 / 2;
			p1.X = middleDown.X - width1;

			Line e7 = new Line(p2, p1);

			// BUILD THE MILL BODY POLYSPLINE
			Polyspline poly = new Polyspline();

			poly.AddToTail (e1);
			poly.AddToTail (e2);
			poly.AddToTail (e3);
			poly.AddToTail (e4);
			poly.AddToTail (e5);
			poly.AddToTail (e6);
			// CloseFigure joins the last line back to the first, so e7 must end at e1's start
			// point.
			poly.CloseFigure (e7);

			//FILL THE MILL BODY POLYSPLINE
			Rendering.FillGeometryPrimitive (engine, poly);

            Rendering.DrawGeometryPrimitive(engine, poly);
			
			// Vertical bar near the right end, one cap-width wide, spanning the top edge down by
			// five times 20% of the height plus two widths.
			Rectangle2D l3 = new Rectangle2D(center1.X - 3 * width1, middleUp.Y - width1, width1, 5 * length2 + 2 * width1);

			Rendering.FillRectangle(engine, l3);

			Rendering.DrawRectangle(engine, l3);
		
}

        }

        /// <summary>
        /// The base text is drawn first and the tag over it, so the tag is not hidden by the
        /// element's own text.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            base.DrawText(engine);
			// A blank or single-space tag is not drawn at all.
			if (equipmentTag != "" && equipmentTag != " ")
			{
				RotateTag(engine);
            }
        }

        /// <summary>
        /// Draws the equipment tag centred on its control point, using a temporary style and font
        /// that are disposed once the tag is drawn.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            // A separate style is used so the tag is always left and top aligned with a thin
            // outline, whatever the unit's own text alignment, while keeping its font.
            using (Style textStyle1 = new Style())
            {
                textStyle1.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                textStyle1.TextProperties.HorizontalAlignment = StringAlignment.Near;
                textStyle1.OutlineProperties.Weight = LineWeight.Thin;
                // The font copies the name, size and style of the unit's own text font, so
                // changing the unit's font also changes the tag.
                using (Font textFont1 = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {

                    textStyle1.TextProperties.Font = textFont1;

                    engine.Graphics.SetStyle(textStyle1);

                    IRenderGraphics graphics = engine.Graphics;

                    // Create a new TextBlock object for the equipment tag
                    TextBlock textCopy = new ParagraphText("", Rectangle2D.Empty);
                    // The text block is created empty and then given the tag text and, after
                    // measuring, its bounding rectangle.
                    textCopy.Text = equipmentTag;

                    // Measure it for bounding rectangle
                    Size2D size = Rendering.MeasureString(engine, equipmentTag);
                    // The tag box is centred on the tag control point using the measured text
                    // size.
                    textCopy.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - size.Width / 2,
                                                                EquipmentTagControlPoint.Y - size.Height / 2, size.Width, size.Height);

                    // The rotation is zero, so the transform leaves the tag unrotated while
                    // keeping the hook for an angle.
                    Angle angle = new Angle(0.0);

                    // Graphics state is saved before the transform and restored afterwards so the
                    // rotation and line weight do not leak into later drawing.
                    IRenderGraphicsState state = graphics.SaveState();

                    TransformOperationQueue transformOperations = new TransformOperationQueue();

                    Point2D point = new Point2D();

                    if (textCopy != null)
                    {
                        // The rotation centre is converted to page coordinates, the same space
                        // into which the text and its box are converted before rendering.
                        point = CoordinateConverter.WorldToPage(this, textCopy.BoundingRectangle.Center);
                    }

                    if (textCopy == null)
                        return;

                    // A single rotation is queued and turned into the graphics transform for the
                    // current unit type.
                    transformOperations.Enqueue(new TransformRotate(angle, point));
                    graphics.Transform = transformOperations.GetCompositeMatrix(graphics.UnitType);

                    // This replaces the thin weight from the temporary style, so the box around
                    // the tag is drawn at 0.5 relative to the drawing scale.
                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.RelativeToCurrentDrawingScale));
                    CoordinateConverter.WorldToPage(this, textCopy as IGeometryPrimitive).RenderFill(graphics);
                    // The fill call above renders the text, and this call draws the rectangle
                    // outline around it.
                    CoordinateConverter.WorldToPage(this, textCopy.BoundingRectangle).RenderOutline(graphics);

                    graphics.RestoreState(state);
                }
            }
        }

        #region Process Unit
        /// <summary>
        /// Writes the unit's settings into a ParameterList child of node, in a fixed order:
        /// identity and operating conditions, evaporation, EquipmentParameterList,
        /// EnergyBalanceList, an optional BreakageParameterList, and then the reactions.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // The whole parameter block is built and only attached to node at the end, so a
            // failure part way leaves node without a partial ParameterList.
            XmlElement parameters = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xml = new CycadXml();
            xml.AppendXmlNode(parameters, "EquipmentTag", equipmentTag);
            // Uses the processType field, not the ProcessType getter, so the text is whatever was
            // stored last.
            xml.AppendXmlNode(parameters, "Type", processType);
            // Numeric settings go in with their own units; enum settings go in as their names with
            // an empty unit.
            xml.AppendXmlParameterNode(parameters, "Volume", Volume.Volume, Volume.Unit);
            xml.AppendXmlParameterNode(parameters, "Temperature", Temperature.Temperature, Temperature.Unit);
            xml.AppendXmlParameterNode(parameters, "Pressure", Pressure.Pressure, Pressure.Unit);
            xml.AppendXmlParameterNode(parameters, "Energy Balance", energyBalance.ToString(), "");
			xml.AppendXmlParameterNode(parameters, "Milling Model", millingModel.ToString(), "");
             
            // Evaporation is written by a helper on a new instance, with the unit's own
            // evaporation rate passed in.
            new EvaporationRateAndUnit().XmlWriteEvaporation(evaporationRate, parameters);

            
				// Each equipment value is written with its own unit, and the group is attached
				// under ParameterList once all eleven are in.
				XmlElement equipmentparameters = node.OwnerDocument.CreateElement("EquipmentParameterList");
			xml.AppendXmlParameterNode(equipmentparameters, "Mill Load", millload.Mass, millload.Unit);
			xml.AppendXmlParameterNode(equipmentparameters, "Diameter", milldiameter.Length, milldiameter.Unit);
			xml.AppendXmlParameterNode(equipmentparameters, "Length", milllength.Length, milllength.Unit);
			xml.AppendXmlParameterNode(equipmentparameters, "Critical Speed", criticalspeed.Percentage, criticalspeed.Unit);
			xml.AppendXmlParameterNode(equipmentparameters, "Lift Angle", liftangle.Degree, liftangle.Unit);
			xml.AppendXmlParameterNode(equipmentparameters, "Makeup Ball Size", balldiameter.Length, balldiameter.Unit);
			xml.AppendXmlParameterNode(equipmentparameters, "Ball Density", balldensity.Density, balldensity.Unit);
			xml.AppendXmlParameterNode(equipmentparameters, "Charge Filling", chargefilling.Percentage, chargefilling.Unit);
			xml.AppendXmlParameterNode(equipmentparameters, "Balls Filling", ballsfilling.Percentage, ballsfilling.Unit);
			xml.AppendXmlParameterNode(equipmentparameters, "Interstitial Filling", interstitialfilling.Percentage, interstitialfilling.Unit);
			xml.AppendXmlParameterNode(equipmentparameters, "Power Losses", powerlosses.Percentage, powerlosses.Unit);
			parameters.AppendChild(equipmentparameters);

			
			// Created from the same owner document as node, since parameters belongs to it.
			XmlElement ebalance = parameters.OwnerDocument.CreateElement("EnergyBalanceList");
			// balance is never used; all energy balance nodes are written through xml.
			CycadXml balance = new CycadXml();
			xml.AppendXmlParameterNode(ebalance, "Energy Balance", energyBalance.ToString(), "");
			xml.AppendXmlParameterNode(ebalance, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
			// Like evaporation, heat loss and shaft work are written by helpers on new instances
			// that append into ebalance.
			new EnergyLoss().XmlHeatLoss(heatloss, ebalance);
			new Shaftwork().XmlShaftwork(shaftWork, ebalance); 
			
			parameters.AppendChild(ebalance);

			
			int pc = 0;
			// Which breakage block is written depends on the milling model; for Simple no
			// BreakageParameterList is attached.
			XmlElement breakPara = parameters.OwnerDocument.CreateElement("BreakageParameterList");
			// Component-specific mode writes one Component node per breakage function, each list
			// entry cast to BreakageAndSelectionFunction; the Overall and Petty2018 modes both
			// write a single node named "Overall" but with different parameter sets.
			if (millingModel == eMillingModel.ComponentSpecific)
            {
                // Three breakage functions give three Component nodes, each named by its entry's
                // Component value; an empty list still attaches an empty BreakageParameterList.
                for (pc = 0; pc < breakageFunctions.Count; pc++)
                {

					XmlNode compnode = xml.AppendXmlNodeName(breakPara, "Component", ((BreakageAndSelectionFunction)breakageFunctions[pc]).Component);
                    xml.AppendXmlParameterNode(compnode, "Function", ((BreakageAndSelectionFunction)breakageFunctions[pc]).FunctionName.ToString(), "");
                    xml.AppendXmlParameterNode(compnode, "S1", ((BreakageAndSelectionFunction)breakageFunctions[pc]).ParameterS.ToString(), "");
                    xml.AppendXmlParameterNode(compnode, "alpha", ((BreakageAndSelectionFunction)breakageFunctions[pc]).ParameterAlpha.ToString(), "");
                    xml.AppendXmlParameterNode(compnode, "K", ((BreakageAndSelectionFunction)breakageFunctions[pc]).ParameterK.ToString(), "");
                    xml.AppendXmlParameterNode(compnode, "n1", ((BreakageAndSelectionFunction)breakageFunctions[pc]).ParameterN1.ToString(), "");
                    xml.AppendXmlParameterNode(compnode, "n2", ((BreakageAndSelectionFunction)breakageFunctions[pc]).ParameterN2.ToString(), "");
                    xml.AppendXmlParameterNode(compnode, "Minimum Size", ((BreakageAndSelectionFunction)breakageFunctions[pc]).ParameterMinimumSize.ToString(), "");
                    

                }
			parameters.AppendChild(breakPara);
            }
			else if (millingModel == eMillingModel.Overall)
			{
				// Overall writes the same seven parameters as each component entry, under the
				// single name Overall.
				XmlNode compnode = xml.AppendXmlNodeName(breakPara, "Component", "Overall");
				xml.AppendXmlParameterNode(compnode, "Function", breakageOverall.FunctionName.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "S1", breakageOverall.ParameterS.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "alpha", breakageOverall.ParameterAlpha.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "K", breakageOverall.ParameterK.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "n1", breakageOverall.ParameterN1.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "n2", breakageOverall.ParameterN2.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "Minimum Size", breakageOverall.ParameterMinimumSize.ToString(), "");
				parameters.AppendChild(breakPara);
			}
			else if (millingModel == eMillingModel.Petty2018)
			{
				// Petty2018 writes ten alpha, beta and dcrit parameters and no function name.
				XmlNode compnode = xml.AppendXmlNodeName(breakPara, "Component", "Overall");
				xml.AppendXmlParameterNode(compnode, "alpha01", breakageOverall.ParameterAlpha01.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "alpha02", breakageOverall.ParameterAlpha02.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "alpha11", breakageOverall.ParameterAlpha11.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "alpha12", breakageOverall.ParameterAlpha12.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "alpha2", breakageOverall.ParameterAlpha2.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "dcrit", breakageOverall.ParameterDcrit.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "beta00", breakageOverall.ParameterBeta00.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "beta01", breakageOverall.ParameterBeta01.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "beta1", breakageOverall.ParameterBeta1.ToString(), "");
				xml.AppendXmlParameterNode(compnode, "beta2", breakageOverall.ParameterBeta2.ToString(), "");
				parameters.AppendChild(breakPara);
			}

			// Reactions are appended after the breakage block, so the calculation sees them last
			// within ParameterList.
			reactionExtList.XmlWriteReactions(parameters);
            node.AppendChild(parameters);

        }
        #endregion

        #region Process Design Criteria
        /// <summary>
        /// Fills one row starting one column right of col. With col 0 the columns are 1 type, 3
        /// temperature, 4 pressure, 5 volume, 6 design volume, 7 material, 8 mass to, 9 mass from,
        /// 10 their difference and 11 heat duty.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            int r = row;
            int c = col;

            // The first column at col is left for the caller; this row starts one column to the
            // right, and a second column is skipped before temperature.
            c++;
            // An empty equipment type is permanently replaced by the process type, so the next
            // save stores it.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            shv.Cells[r, c].Text = equipmentType;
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
            shv.Cells[r, c].Text = MaterialsOfConstruction.ToString();

            // Create Q error
            double massFrom = 0;
            double massTo = 0;

            // One number cell type with four decimal places is shared by the three mass columns.
            FarPoint.Win.Spread.CellType.NumberCellType labelNumberCell1 = new FarPoint.Win.Spread.CellType.NumberCellType();
            labelNumberCell1.DecimalPlaces = 4;

            c++;
            massTo = MassToUnit();
            // MassToUnit is computed a second time here instead of reusing massTo.
            shv.Cells[r, c].Value = MassToUnit();
            shv.Cells[r, c].CellType = labelNumberCell1;

            c++;
            massFrom = MassFromUnit();
            shv.Cells[r, c].Value = massFrom;
            shv.Cells[r, c].CellType = labelNumberCell1;

            c++;
            // The balance column is massFrom minus massTo, so 12.0 from the unit and 12.5 to it
            // shows -0.5, and a balanced unit shows 0.
            shv.Cells[r, c].Value = massFrom - massTo;
            shv.Cells[r, c].CellType = labelNumberCell1;

            c++;
            shv.Cells[r, c].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

            

            // The row is returned unchanged because the equipment list fills a single row per
            // unit.
            return r;
        }
        /// <summary>
        /// Each call makes a new MassAndEnergyFlowsProcessUnit and passes this unit in, so no
        /// helper state carries over between calls.
        /// </summary>
        private double MassToUnit()
        {
            return new MassAndEnergyFlowsProcessUnit().MassToUnit(this);
        }
        private double MassFromUnit()
        {
            return new MassAndEnergyFlowsProcessUnit().MassFromUnit(this);
        }
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit energy = new MassAndEnergyFlowsProcessUnit();

            int roundto = 2;
            // The format string is built from the rounding, giving "{0:f2}" so 3.14159 prints as
            // "3.14".
            string format = "{0:f" + roundto + "}";
            double val = energy.VolumeToUnit(this);
            string units = energy.ProcessStreamVolumeUnits();
            string ret = string.Format(format, val) + ", " + units;
            return ret;
        }
        /// <summary>
        /// Same formatting as VolumeToUnit, with two decimals and the process stream volume units,
        /// applied to the design volume.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit energy = new MassAndEnergyFlowsProcessUnit();

            int roundto = 2;
            string format = "{0:f" + roundto + "}";
            double val = energy.VolumeDesignToUnit(this);
            string units = energy.ProcessStreamVolumeUnits();
            string ret = string.Format(format, val) + ", " + units;
            return ret;
        }
        /// <summary>
        /// Writes nothing to the sheet and only moves to the next row, so a call with Row 5 returns
        /// 6.
        /// </summary>
        public int ProcessDesignCriteria(int Row, SheetView pdc)
        {
            int row = Row;


            row++;


            return row;
        }
        #endregion

        #region CanEdit

        public override bool CanEditText()
        {
            // Returning false keeps the block text from being edited in place on the drawing; it
            // is set through the Text property instead.
            return false;
        }

        #endregion
    }
}
