/*
 * Represents a semi-autogenous grinding mill as a drawable process unit on a flow diagram. It
 * holds the mill's operating data: volume, temperature, pressure, energy balance, breakage and
 * selection functions, mill load, reactions and gradation curves. It draws either a plain block or
 * a drum symbol with an equipment tag label. The same data is written to and read from a versioned
 * archive, exported as an XML parameter list, and written as one worksheet row. The tag label's
 * position is kept as an offset from the bounding-rectangle centre. OnAddToDiagram, the tag-point
 * move callback, OnSizePositionChanged and deserialization all keep that offset and the stored
 * label location in step. SerializeObjectInfo and DeserializeObjectInfo must handle fields in the
 * same order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;

#region Using directives

using System.ComponentModel;
using System.Collections.Generic;

#endregion

namespace DorvoTec
{
	/// <summary>
	/// SAG (Semi-autogenous grinding) Mill Element code file.
	/// </summary>
	[CustomElementType("SAGMill", "Jordan", "Cycad Mineral Processing Library")]
	[Description("SAGMill")]
	[CycadElement("Process Unit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    [Serializable]
	public class SAGMill : Custom2DElement, IMill, IGradationCurves, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IEvaporationRate
	{
		#region Fields

		/// <summary>
		/// Set and read only through ReactionSingle; SerializeObjectInfo doesn't write it and
		/// CloneInternals doesn't copy it.
		/// </summary>
		private Reaction reactionSingle;
		/// <summary>
		/// Created by the constructor and owned by this element. It is archived as a count followed
		/// by each item cast to DesignPoint, and deserialization appends the read points to it.
		/// </summary>
		private ConnectionPointCollection designPoints;
		/// <summary>
		/// Created on the first BuildControlPoints call and then reused. The element-point
		/// callbacks compare against it by reference to tell the tag handle from the base class's
		/// handles.
		/// </summary>
		private ControlPoint pTagControlPoint;
		/// <summary>
		/// Distance of the tag label from the bounding-rectangle centre. OnSizePositionChanged
		/// re-places the label at centre plus this offset, so it must be updated whenever the label
		/// location is set directly.
		/// </summary>
		private Point2D pTagControlPointOffset;
		/// <summary>
		/// Once true, OnAddToDiagram keeps the current label location and only recomputes the
		/// offset from it. While false, the first add places the label below the centre and sets
		/// this flag.
		/// </summary>
		private bool tagPlaced = false;
		private bool active = true;
		/// <summary>
		/// Label text returned by the Parameters property. It is neither archived nor cloned.
		/// </summary>
		private string parameters = "Parameters";
		/// <summary>
		/// Per-component breakage entries, archived as the version 6 block. XmlProcessUnit and
		/// CloneInternals cast every entry to BreakageAndSelectionFunction, so the list must hold
		/// only that type or null.
		/// </summary>
		private ArrayList breakageFunctions = new ArrayList();
		/// <summary>
		/// Single breakage set used when the milling model is Continuous; XmlProcessUnit exports it
		/// as component "Overall".
		/// </summary>
		private BreakageAndSelectionFunction breakageOverall = new BreakageAndSelectionFunction();
		private GradationCurves gradationCurves = new GradationCurves();
		/// <summary>
		/// Text returned by the read-only Reactions property.
		/// </summary>
		private string reactions = "Reactions";
		private ArrayList reactionList = new ArrayList();
		private ReactionExtList reactionExtList = new ReactionExtList();
		private ArrayList componentsList = new ArrayList();
		private ArrayList selectedList = new ArrayList();
		/// <summary>
		/// SerializeObjectInfo never writes this; it is only filled when reading archives older
		/// than 1.0.0.2.
		/// </summary>
		private PowerAndUnit motorPower = new PowerAndUnit();
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		/// <summary>
		/// Written and read as an Int32, so the numeric values of the enum members define what
		/// saved files mean.
		/// </summary>
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
		private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
		private eReactorModel reactorModel = eReactorModel.Conversion;
		private eMillingModel millingModel = eMillingModel.Simple;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.CarbonSteel;
		/// <summary>
		/// Exposed as HeatLoss; written in every archive and read from archives newer than 1.0.0.1.
		/// </summary>
		private EnergyLoss heatloss = new EnergyLoss();
		private Shaftwork shaftWork = new Shaftwork();
		/// <summary>
		/// Archived as the version 7 block and exported under EquipmentParameterList as "Mill
		/// Load".
		/// </summary>
		private MassAndUnit millload = new MassAndUnit();
		private Style style = new Style();
		/// <summary>
		/// The inlet, the outlet and designpt become the element's connection points in
		/// OnAddToDiagram, but only when the collection is still empty.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.MiddleLeft, "Inlet");
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.MiddleRight, "Outlet");
		/// <summary>
		/// Replaced by deserialization and handed the components list in OnAddToDiagram, so the
		/// instance added as a connection point may not be the one built here.
		/// </summary>
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.MiddleCenter, "Design Point");
		/// <summary>
		/// Stays -1 until something sets ProcessUnitID.
		/// </summary>
		private int processUnitID = -1;
		private string processType = "";
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = "";
		private eDesignMode designMode = eDesignMode.Input;
		/// <summary>
		/// Placeholder location that OnAddToDiagram replaces on the first add of a new unit.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Millimeters);
		/// <summary>
		/// Archived as the version 3 block; older archives keep 1.
		/// </summary>
		private int numberOf = 1;

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public SAGMill()
			: base()
		{
			// A new mill gets a 0.75-point outline. Elements built through the deserializing
			// constructor skip this line and rely on the archived style.
			MeasurementUnit linewt = new MeasurementUnit(
				0.75, MeasurementUnitType.Points);
			this.Style.OutlineProperties.Weight = new LineWeight(linewt);

			// Elements built through the deserializing constructor skip this line, so
			// DeserializeObjectInfo creates the collection when the archive holds at least one
			// design point.
			designPoints = new ConnectionPointCollection(this); 
		}

        #region Serialization

        /// (Overridden) -- See Element.SerializeObjectInfo.
        [Description("Constructor.")]
		protected SAGMill (StructuredDeserializationArchive archive)
			: base(archive)
		{
			// A loaded element already has an archived label location, so OnAddToDiagram must keep
			// it rather than re-placing it below the centre.
			tagPlaced = true;
		}

        /// (Overridden) -- See Element.SerializeObjectInfo.
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// The base data comes first, and DeserializeObjectInfo reads in exactly this order.
			// Any new field must be appended at the end, with a higher version written and a
			// matching version-guarded read.
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(2, 0, 0, 9);

			// Serialize version 2 data first.
			archive.WriteObject(reactionExtList);
			archive.WriteObject(volume);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			// Enums go out as their integer values, and DeserializeObjectInfo casts them back in
			// the same order: energy balance, reactor model, design mode.
			archive.Write((Int32)energyBalance);
			archive.Write((Int32)reactorModel);
			archive.Write((Int32)designMode);

			// The identity and text fields are read back positionally, so their order here is part
			// of the file format.
			archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
            archive.Write(processType);
			archive.WriteObject(heatTransferCoefficient);
			archive.WriteObject(heatTransferDuty);
            archive.WriteObject(evaporationRate);
            archive.Write((Int32)materialsOfConstruction);

            // When there is no collection a zero count is still written, so the reader always
            // finds a count field in a current archive.
            if (designPoints != null) 
			{
				archive.Write(designPoints.Count);
				for(int i=0; i< designPoints.Count; i++)
					archive.WriteObject((DesignPoint)designPoints[i]);
			} 
			else 
				archive.Write(0);

			// The single designpt is written after the collection, and the reader loads it into
			// designpt after the collection loop.
			archive.WriteObject(designpt);
			
			// Only the absolute label location is stored; the reader rebuilds the offset from it
			// and the bounding-rectangle centre.
			DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);

			archive.Write((Int32)millingModel);
			archive.WriteObject(heatloss);
			archive.WriteObject(shaftWork);

			//Version 3 data 
			archive.Write(numberOf);

			//Version 4 data
			archive.Write(drawAsBlock);

			//Version 5 data
			archive.Write(equipmentType);

			//Version 6 data
			archive.Write(breakageFunctions.Count);
            // One object per entry, read back in the same order and appended to the list.
            for (int i = 0; i < breakageFunctions.Count; i++)
                archive.WriteObject(breakageFunctions[i]);

            // Written even when the model isn't Continuous, so the overall set survives model
            // switches.
            archive.WriteObject(breakageOverall);

			//Version 7 data
			archive.WriteObject(millload);

			//Version 8 data
		    archive.Write(active);

			//Version 9 data
			archive.WriteObject(gradationCurves);
        }

        /// (Overridden) -- See Element.DeserializeObjectInfo.
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			// Base data is read first, matching the write order in SerializeObjectInfo.
			base.DeserializeObjectInfo(archive);

			// The returned value is the archive's stored version, compared below with
			// DottedVersion values.
			int version = archive.ReadVersion(2, 0, 0, 9);

			if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
			{
				int c = archive.ReadInt32();

				for( int j=0; j<c; j++)
				{
					// The as-cast yields null for an object of another type, and that null is
					// still added to the list.
					reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
				} 
			}
			else
			{
				// Replaces the default list; if the stored object is of another type the field
				// becomes null.
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}

			// Each as-cast below leaves its field null when the archived object has a different
			// type.
			volume = archive.ReadObject() as VolumeAndUnit;

            // Deserialize Version 1 data.
			if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
			{
                motorPower = archive.ReadObject() as PowerAndUnit;
			}
			
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			// The integers are cast straight back to the enums, so a value with no matching member
			// is kept as a bare number.
			energyBalance = (eEnergyBalance) archive.ReadInt32();
			reactorModel = (eReactorModel) archive.ReadInt32();
			designMode = (eDesignMode) archive.ReadInt32();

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
				// The collection is created only when there is something to add, which covers
				// elements built without the normal constructor.
				if ((designPoints == null) && (count > 0))
				{
					designPoints = new ConnectionPointCollection(this); 
				}
			
				if (designPoints != null)
				{
					for (int i=0; i < count; i++) 
					{
						// Each point read is also left in designpt, but the read after the loop
						// overwrites it.
						designpt = archive.ReadObject() as DesignPoint;
						if (designPoints != null) 
							designPoints.Add(designpt);
					}
				}
			}

			// Present in every version and read after any design point collection.
			designpt = archive.ReadObject() as DesignPoint;
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);

			// Every version stores the milling model right after the label location.
			millingModel = (eMillingModel) archive.ReadInt32();

			if (version == DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}
			else if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.heatloss = archive.ReadObject() as EnergyLoss;
				this.shaftWork = archive.ReadObject() as Shaftwork;
			}

            //Version 3 
			if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				numberOf = archive.ReadInt32 ();
			}

            //Version 4 data
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				// Older archives leave drawAsBlock false, so they draw the drum symbol.
				drawAsBlock = archive.ReadBoolean();
			}

            //Version 5 data
			if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				equipmentType = archive.ReadString();
			}

            //Version 6 data
			if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				// A count followed by that many functions, appended to the empty list from the
				// field initializer. The as-cast stores null for any entry of another type.
				int count2 = archive.ReadInt32();
                for (int i = 0; i < count2; i++)
				    breakageFunctions.Add(archive.ReadObject() as BreakageAndSelectionFunction);
                
                breakageOverall = archive.ReadObject() as BreakageAndSelectionFunction;
			}

            //**Version 7 data**
            if (version > DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                millload = archive.ReadObject() as MassAndUnit;
            }

            //**Version 8 data**
            if (version > DottedVersion.BuildVersion(1, 0, 0, 7))
            {
                this.active = archive.ReadBoolean();
            }

            //**Version 9 data**
            if (version > DottedVersion.BuildVersion(2, 0, 0, 8))
            {
                gradationCurves = archive.ReadObject() as GradationCurves;
            }

        }



        #endregion


        /// <summary>
        /// Runs after the base copy. Unit-bearing objects are given their own Clone, while enums
        /// and strings are assigned directly. Fields not assigned here keep whatever value the
        /// shallow copy already holds.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// resetNontransferableData is only passed on to the base class; nothing below depends
			// on it.
			base.CloneInternals (shallowCopy, resetNontransferableData);

			// For any other target type, only the base copy is made.
			if (!(shallowCopy is SAGMill))
				return;

			(shallowCopy as SAGMill).ReactionList = ReactionList.Clone() as ReactionExtList;
			(shallowCopy as SAGMill).Volume = Volume.Clone() as VolumeAndUnit;
			(shallowCopy as SAGMill).Temperature = Temperature.Clone() as TemperatureAndUnit;
			(shallowCopy as SAGMill).Pressure = Pressure.Clone() as PressureAndUnit;
			(shallowCopy as SAGMill).EnergyBalance = energyBalance;
			(shallowCopy as SAGMill).reactorModel = reactorModel;
			(shallowCopy as SAGMill).designMode = designMode;
			(shallowCopy as SAGMill).equipmentTag = equipmentTag;
			(shallowCopy as SAGMill).equipmentDescription = equipmentDescription;
            (shallowCopy as SAGMill).ProcessType = processType;
			(shallowCopy as SAGMill).heatTransferCoefficient = heatTransferCoefficient.Clone() as HeatTransferAndUnit;
			(shallowCopy as SAGMill).heatTransferDuty = heatTransferDuty.Clone() as EnergyRateAndUnit;
			(shallowCopy as SAGMill).Style = (Style)this.Style.Clone();
			(shallowCopy as SAGMill).millingModel = millingModel;
			(shallowCopy as SAGMill).heatloss = heatloss.Clone() as EnergyLoss;
			(shallowCopy as SAGMill).equipmentType = equipmentType;
			(shallowCopy as SAGMill).pTagControlPointLocation = pTagControlPointLocation;
			(shallowCopy as SAGMill).pTagControlPointOffset = pTagControlPointOffset;
			(shallowCopy as SAGMill).tagPlaced = tagPlaced;
            (shallowCopy as SAGMill).breakageFunctions = new ArrayList();
            // The copy gets its own new list, so later edits to either list don't affect the
            // other; null entries stay null.
            foreach (BreakageAndSelectionFunction f in this.breakageFunctions)
                (shallowCopy as SAGMill).breakageFunctions.Add(f == null ? null : f.Clone());
            (shallowCopy as SAGMill).breakageOverall = breakageOverall.Clone() as BreakageAndSelectionFunction;
            (shallowCopy as SAGMill).gradationCurves = (GradationCurves)gradationCurves.Clone();
		}

		#region Properties


        #region BaseObject Properties

        /// (Overridden) -- See BaseObject.FriendlyTypeName.
        [Browsable(false)]
		public override string FriendlyTypeName
		{
			// Fixed text, independent of the element's state.
			get { return "SAGMill"; }
		}

        /// (Overridden) -- See BaseObject.Description.
        [Browsable(false)]
		public override string Description
		{
			get { return "SAGMill"; }
		}

		/// <summary>
		/// Hides the base property so it can be hooked and recorded; events and a redraw happen
		/// only when the text actually changes.
		/// </summary>
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Category("Appearance")]
		[MergableProperty(false)]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public new string Text 
		{
			// Drawn inside the rectangle by DrawShape when DrawAsBlock is true.
			get{ return base.Text; }
			set
			{
				// Setting the same text does nothing, so no change event or redraw follows.
				if(base.Text  != value)
				{
					RaisePropertyChangingEvent("Text", false);
					base.Text  = value;
					Invalidate();
					RaisePropertyChangedEvent("Text", false);
				}
			}
		}

		/// <summary>
		/// DrawShape switches between the plain block and the mill symbol on this value.
		/// </summary>
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[Category("Appearance")]
		[CycadElement]
		public bool DrawAsBlock 
		{
			get{ return drawAsBlock; }
			set
			{
				if(drawAsBlock  != value)
				{
					// The property name in the events is "Draw As Block", not the member name.
					RaisePropertyChangingEvent("Draw As Block");
					drawAsBlock  = value;
					Invalidate();
					RaisePropertyChangedEvent("Draw As Block");
				}
			}
		}


		/// <summary>
		/// Archived as the version 4 block and read only from archives newer than 1.0.0.3.
		/// </summary>
		private bool drawAsBlock;

		#region UndoableProperty

		/// <summary>
		/// Gets or sets the NonUndoableProperty's value.
		/// </summary>
		[Category("Custom Properties"), 
		Description("Gets or sets the NonUndoableProperty's value.")]
		[InvalidateOnChanged(true)]
		public string UndoableProperty
		{
			// Raises change events but is neither archived nor cloned.
			get{ return undoableProperty; }
			set
			{
				// Assigning the same string is ignored, so no events are raised.
				if(undoableProperty != value)
				{
					RaisePropertyChangingEvent("UndoableProperty", false);
					undoableProperty = value;
					RaisePropertyChangedEvent("UndoableProperty", false);
				}
			}
		}
		private string undoableProperty;

		#endregion

		/// <summary>
		/// Gets or sets the Visible state of this object.
		/// </summary>
		[Description("Visibility")]
		[Category("Appearance")]
		[MergableProperty(false)]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public new bool Visible 
		{
			// Same pattern as Text: events and a redraw only when the visibility actually changes.
			get{ return base.Visible; }
			set
			{
				if(base.Visible  != value)
				{
					RaisePropertyChangingEvent("Visible", false);
					base.Visible  = value;
					Invalidate();
					RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		[Description("Style")]
		[Category("Appearance")]
		[CycadElement]
		public new Style Style
		{
			// The getter and setter both delegate to the base style. CloneInternals gives a copy
			// its own cloned style through this setter.
			get{ return base.Style; }
			set
			{
				// Compares with the current base style using !=, so assigning the same instance
				// raises nothing.
				if(this.Style != value)
				{
					RaisePropertyChangingEvent("Style", true);
					base.Style  = value;
					Invalidate();
					RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		[Description("Size")]
		[Category("Appearance")]
		[CycadElement]
		public new Size2D Size
		{
			// Hides the base Size for attributes and events. OnSizePositionChanged replaces a
			// pixel-based size with 2 by 2 inches.
			get{ return base.Size; }
			set
			{
				if(base.Size  != value)
				{
					RaisePropertyChangingEvent("Size", false);
					base.Size  = value;
					Invalidate();
					RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		[Description("Opacity")]
		[Category("Appearance")]
		[CycadElement]
		public new float Opacity 
		{
			// Events and a redraw only on an actual change of opacity.
			get{ return base.Opacity; }
			set
			{
				if(base.Opacity  != value)
				{
					RaisePropertyChangingEvent("Opacity", false);
					base.Opacity  = value;
					Invalidate();
					RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}

		[Description("Pinpoint")]
		[Category("Appearance")]
		[CycadElement]
		public new ElementPinPoint PinPoint 
		{
			// The event name is "Pinpoint", while the member is PinPoint.
			get{ return base.PinPoint; }
			set
			{
				if(base.PinPoint != value)
				{
					RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint  = value;
					Invalidate();
					RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

		[Description("Connection points for the connection of input and output streams to the unit")]
		[Category("Process Unit")]
		[CycadElement]
		public new ConnectionPointCollection ConnectionPoints 
		{
			// Read-only view of the base collection; OnAddToDiagram fills it with inlet, outlet
			// and design point when it is empty.
			get{ return base.ConnectionPoints; }
		}

		[ 
		CycadElement,
		Category("Process Unit"),
		Description("The number of pieces of equipment that is represented by this symbol.")
		]
		public int NumberOf
		{
			// Archived as the version 3 block and shown as the count of equipment pieces.
			get{ return numberOf; }
			set
			{
				// Unlike most setters here, events are raised even when the value is unchanged,
				// and any integer, including zero or a negative value, is stored as given.
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		[Browsable(false)]
		public ConnectionPointCollection DesignPoints
		{
			// No events are raised, and the collection isn't archived through this setter's
			// caller, only through SerializeObjectInfo.
			get{ return designPoints; }
			set
			{
				if(designPoints != value)
				{
					designPoints = value;
				}
			}
		}

		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			// Same field that deserialization fills and OnAddToDiagram adds as a connection point.
			get{ return designpt; }
			set
			{
				if(designpt != value)
				{
					designpt = value;
				}
			}
		}

        [Browsable(false)]
		public ArrayList ComponentsList 
		{ 
			// OnAddToDiagram hands this list to designpt; no events are raised on set.
			get{ return componentsList; }
			set{ componentsList = value; }
		}

        [Browsable(false)]
		public ArrayList SelectedList 
		{
			// Returns the field as is, including when it is null.
			get
			{ 
				if (selectedList != null)
					return selectedList; 
				return null; 
			}
			set
			{
				if(selectedList != value)
				{
					// Raises "Selected" events around the swap, and only when a different list is
					// assigned.
					RaisePropertyChangingEvent("Selected", true);
					selectedList = value;
					RaisePropertyChangedEvent("Selected", true);
				}
			}
		}
        

		/// <summary>
		/// When true, the element may be calculated
		/// </summary>
		[Category("Calculation")]		
		[Description("Set whether the unit is to be calculated.")]
		[CycadElement]
		public bool Active
		{
			// Archived as the version 8 block.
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

        #endregion

         #region ProcessUnit Properties

		[CycadElement()]
		[Category("Process Unit")]
		[Description("The ProcessUnitID value, which is set automatically")]
		[ReadOnly(true)]
		public int ProcessUnitID
		{
			// Read-only in the property grid; the setter raises no events.
			get { return processUnitID; }
			set
			{
				if (processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}

		[CycadElement()]
		[Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        public string ProcessType
        {
            get
            {
                // The type name is taken from ToString() split on '.', so ToString() must contain
                // at least one dot. For example, "DorvoTec.SAGMill" gives "SAGMill".
                // This also overwrites processType, so the value that was set is replaced on every
                // read.
                string str = this.ToString();
                string[] words = new string[2] { "", "" };
                words = str.Split('.');
                // Only the second dot-separated part is kept, so "A.B.C" yields "B".
                processType = words[1];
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

		[CycadElement()]
		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentTag
		{
			// The tag is drawn by DrawText, so a change forces a redraw; no change events are
			// raised.
			get { return equipmentTag; }
			set
			{
				if (equipmentTag != value)
				{
					equipmentTag = value;
                    this.Invalidate();
				}
			}
		}

		[CycadElement()]
		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentDescription
		{
			// A redraw follows a change, but nothing in this element draws the description.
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
	
		[CycadElement()]
		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentType
		{
			// EquipmentList fills this from processType when it is empty and keeps that value.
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

		#endregion
         
        #region IReactor Properties

		[Category("Reactions")]
		[Description("The type of reactor model to be used.")]
		public eReactorModel ReactorModel
		{
			// Archived and cloned, but its setter raises no events.
			get { return reactorModel; }
			set
			{
				if (reactorModel != value)
				{
					reactorModel = value;
				}
			}
		}

        #endregion

		[ReadOnly(true)]
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			// World location of the tag label that RotateTag centres the text on.
			get{return pTagControlPointLocation;}
			set
			{
				// The setter leaves pTagControlPointOffset alone, so callers that move the label
				// update the offset first, as MoveElementPointCallback does. Otherwise the next
				// size or position change would move the label back.
				Point2D newloc = value;

				if (pTagControlPointLocation != newloc)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					
					// The location change is bracketed by size-position events in addition to the
					// property events.
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = newloc;
					RaiseSizePositionChangedEvent();

					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		#endregion

		#region Rendering and Routing Functions
		protected override ControlPointCollection BuildControlPoints()
		{
			// Adds the tag handle to whatever handles the base class builds.
			ControlPointCollection coll = base.BuildControlPoints();

			//select point
			if (this.pTagControlPoint == null)
			{
				// The tag label's control point is created once and then reused; every rebuilt
				// collection gets it.
				this.pTagControlPoint = new ControlPoint(ElementPointPositionType.PointInDrawing, Point2DExtended.Empty);
				// Yellow marks the tag handle apart from the other handles.
				this.pTagControlPoint.FillColor = Color.Yellow;
			}
			// The same instance is added to every rebuilt collection, so reference comparisons in
			// the callbacks keep working.
			coll.Add(pTagControlPoint);

			return coll;
		}

		public override bool GetElementPointCallbackSupported(
			ElementPoint elementPoint)
		{
			// Only the tag handle is answered here; all others go to the base class.
			if (elementPoint == this.pTagControlPoint)
				return true;

			return base.GetElementPointCallbackSupported (elementPoint);
		}

		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			// The tag handle's location is the stored label location, not a point derived from the
			// rectangle.
			if (elementPoint == this.pTagControlPoint)
			{
                //return location directly
				return pTagControlPointLocation;
			}

			// Every other handle is located by the base class.
			return base.GetElementPointLocationCallback (elementPoint);
		}

		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, 
			ref Size2D offset, bool allowAdjustingOffset)
		{
			// Every handle may move by the requested offset, which is never adjusted.
			return true;
		}

		public override void MoveElementPointCallback(ElementPoint elementPoint, 
			Size2D offset)
		{
			// Only the tag handle is moved here; for any other handle this method does nothing.
			if (elementPoint == this.pTagControlPoint)
			{
				//move directly
				Point2D newPos = this.EquipmentTagControlPoint; 
				// For example, a label at (30, 40) moved by (5, -2) goes to (35, 38). With the
				// centre at (20, 20), the new offset is (15, 18).
				newPos.Offset((Point2D)offset);

				//Update the offset from the center.
				this.pTagControlPointOffset.X = 
					newPos.X - this.BoundingRectangle.Center.X;
				this.pTagControlPointOffset.Y = 
					newPos.Y - this.BoundingRectangle.Center.Y;

				// Setting the location after the offset keeps both in step before any
				// size-position handler recomputes the label from the offset.
				this.EquipmentTagControlPoint = newPos;
			}
		}

		#endregion

		#region Event Handlers
		protected override void OnAddToDiagram(Document document)
		{
			// The base handling comes first, so the element is attached before its connection
			// points and label are set up.
			base.OnAddToDiagram (document);

			// The design point works on the same components list this element holds.
			designpt.ComponentsList = componentsList;
			
			// Points are added only to an empty collection, so re-adding an element, or loading
			// one that already has points, doesn't duplicate the inlet, outlet and design point.
			if (ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(this.input1);
				ConnectionPoints.Add(this.output1);
				ConnectionPoints.Add(designpt);
			}
			
			// A re-added or loaded unit keeps its label where it is; the offset is taken from it.
			if (tagPlaced)
			{
				this.pTagControlPointOffset.X = pTagControlPointLocation.X - this.BoundingRectangle.Center.X;
				this.pTagControlPointOffset.Y = pTagControlPointLocation.Y - this.BoundingRectangle.Center.Y;
				return;
			}
			// Set before placing the label, so later adds of this element take the keep-location
			// branch above.
			tagPlaced = true;

			//update the position and size for the label
			Point2D newPos = this.BoundingRectangle.Center;
			// This moves the label 0.75 of the element height below the centre. For example, a
			// height of 20 mm moves it down by 15 mm.
			this.pTagControlPointOffset.Y = this.BoundingRectangle.Height/2*1.5;

			// The X part of the offset is left as it already is, so only the vertical move comes
			// from the height.
			newPos.Offset(pTagControlPointOffset);

			// Stored without the property setter, so no change events are raised for this first
			// placement.
			this.pTagControlPointLocation = newPos;
		}

        /// <summary>
        /// Called when the size or position of this object has been changed.
        /// </summary>
        /// <param name="e">The event.</param>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            // Base processing comes first; the size check and the label move below rely on the
            // updated bounding rectangle.
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced by 2 by 2 inches. Setting Size raises another size
            // change and re-enters this handler, which then finds inches.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                this.Size = new Size2D(new MeasurementUnit(2, MeasurementUnitType.Inches),
                    new MeasurementUnit(2, MeasurementUnitType.Inches));
            }

			// The label is placed from the centre plus the stored offset, as OnAddToDiagram and
			// MoveElementPointCallback measure it.
			Point2D labelMove = this.BoundingRectangle.Center;


			labelMove.X = labelMove.X + pTagControlPointOffset.X;
			labelMove.Y = labelMove.Y + pTagControlPointOffset.Y;
			// For example, with the centre at (50, 30) and an offset of (0, 15), the label goes to
			// (50, 45).
			pTagControlPointLocation = labelMove;

            PositionConnectionPoints();
        }

		private void PositionConnectionPoints()
		{
		}

        #endregion

        #region Properties

        /// <summary>
        /// Mode of Calculation - Auto, Input, Calculated or Computed
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            // Archived and cloned, but its setter raises no events.
            get { return designMode; }
            set
            {
                if (designMode != value)
                {
                    designMode = value;
                }
            }
        }

        #region IHeatable Properties

        /// <summary>
        /// The heat loss from or the heat gained by the unit from the environment in watts or active calories
        /// </summary>
        [Category("Energy Balance")]
        [CycadElement()]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            get
            {
                // The archived, cloned and exported heat loss, written into EnergyBalanceList by
                // XmlProcessUnit.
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

        #endregion

        #region IShaftwork Properties

        /// <summary>
        /// The shaft work done on or by the unit in a stirred system
        /// </summary>
        [Category("Energy Balance")]
        [CycadElement()]
        [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        public Shaftwork ShaftWork
        {
            get
            {
                // Archived alongside the heat loss and written into EnergyBalanceList by
                // XmlProcessUnit.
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

        #endregion

        #region IReactor Properties

        /// <summary>
        /// A list of the constituant reactions in the equipment
        /// </summary>
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [XmlIgnore]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor)),
        Hookable(true), InvalidateOnChanged(true),
        MergableProperty(false),
        CycadElement()]
        public string Reactions
        {
            get
            {
                // Always returns the stored label "Reactions".
                return reactions;
            }
        }

        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                if (reactionExtList != null)
                    return reactionExtList;
                else
                    return null;
            }
            set
            {
                if (reactionExtList != value)
                {
                    // Swapping in a different list raises "Reactions" change events; editing the
                    // returned list directly raises none.
                    RaisePropertyChangingEvent("Reactions", true);
                    reactionExtList = value;
                    RaisePropertyChangedEvent("Reactions", true);
                }
            }
        }

        #endregion

        [Browsable(false)]
        public ArrayList BreakageFunctions
        {
            get
            {
                // Both branches return the field itself, null included.
                if (breakageFunctions != null)
                    return breakageFunctions;
                else
                    return null;
            }
            set
            {
                if (breakageFunctions != value)
                {
                    // Only replacing the whole list raises events; adding to or removing from the
                    // returned list doesn't.
                    RaisePropertyChangingEvent("Breakage Functions", true);
                    breakageFunctions = value;
                    RaisePropertyChangedEvent("Breakage Functions", true);
                }
            }
        }

        [Browsable(false)]
        public BreakageAndSelectionFunction BreakageOverall
        {
            get
            {
                // Returns the field, which may be null after reading an archive holding another
                // object type.
                if (breakageOverall != null)
                    return breakageOverall;
                else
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
            // Archived as the version 9 block and cloned with its own Clone.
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

        #region IMineralProcessParameter Properties

        /// <summary>
        /// A list of the input parameters for the process model
        /// </summary>
        [Category("Calculation")]
        [Description("Edit parameters.")]
        [XmlIgnore]
        [Editor(typeof(UIMineralProcessParameterEventEditor), typeof(UITypeEditor)),
        Hookable(true), InvalidateOnChanged(true),
        MergableProperty(false),
        CycadElement()]
        public string Parameters
        {
            // The setter stores any value without events, and the value isn't archived.
            get { return parameters; }
            set
            {
                this.parameters = value;
            }
        }

        /// <summary>
        /// The model picks which breakage data XmlProcessUnit exports. Batch exports per-component
        /// entries, Continuous exports the overall set, and any other value exports none.
        /// </summary>
        [Category("Calculation")]
        [Description("Choose the model type for the calculation of the thickener.")]
        [CycadElement()]
        public eMillingModel Model
        {
            get
            {
                return millingModel;
            }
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
        /// The interface view reads the same milling model that the Model property edits.
        /// </summary>
        eMillingModel IMill.MillingModel { get { return millingModel; } }
        /// <summary>
        /// The getter wraps the current list and overall set. The setter copies the functions into
        /// a new ArrayList, so later changes to value's own collection don't reach this element;
        /// the overall set is kept by reference.
        /// </summary>
        BreakageAndSelectionList IMill.BreakageList { get { return BreakageAndSelectionList.Of(breakageFunctions, breakageOverall); } set { breakageFunctions = new ArrayList(value.BreakageFunctions); breakageOverall = value.BreakageOverall; } }
        #endregion

		[Category("Calculation")]
		[Description("Set the load of the mill in tonnage of solids excluding media such as balls.")]
		[CycadElement()]
		public MassAndUnit MillLoad
		{
			get
			{
				// Archived as the version 7 block; its setter raises "Mill Load" events only on a
				// change.
				return this.millload;
			}
			set
			{
				if (this.millload != value)
				{
					RaisePropertyChangingEvent("Mill Load");
					this.millload = value;
					RaisePropertyChangedEvent("Mill Load");
				}
			}
		}

		#endregion

		#region IUnitSAGMill Members

		/// <summary>
		/// The volume of the SAG Mill.
		/// </summary>
		[
		Category("Calculation"),
		Description("SAGMill Volume"),
		Hookable(true), Recordable(true), InvalidateOnChanged(true),
		CycadElement
		]
		public VolumeAndUnit Volume
		{
			// Exported as "Volume" with its unit, and cloned with its own Clone.
			get{ return volume; }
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
		/// The Materials Of Construction for the shell of the vessel
		/// </summary>
		[Category("Vessel"), Description("SAGMill vessel materials of construction"),
		Hookable(true), Recordable(true), InvalidateOnChanged(true),
		CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			// Archived as an Int32 and written into the worksheet by EquipmentList.
			get{ return materialsOfConstruction; }
			set
			{
				if (materialsOfConstruction != value)
				{
					RaisePropertyChangingEvent("Material", true);
					materialsOfConstruction = value;
					RaisePropertyChangedEvent("Material", true);
				}
			}
		}

		/// <summary>
		/// The temperature of the SAG Mill.
		/// </summary>
		[
		Category("Operating Conditions"),
		Description("SAGMill Temperature"),
		Hookable(true), Recordable(true), InvalidateOnChanged(true),
		CycadElement
		]
		public TemperatureAndUnit Temperature
		{
			// EquipmentList writes the value and its unit into one cell.
			get{ return temperature; }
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
		/// The pressure of the SAG Mill.
		/// </summary>
		[
		Category("Operating Conditions"),
		Description("SAGMill Pressure"),
		Hookable(true), Recordable(true), InvalidateOnChanged(true),
		CycadElement
		]
		public PressureAndUnit Pressure
		{
			// EquipmentList writes the value and its unit into one cell.
			get{ return pressure; }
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
		/// Energy balance control. 
		/// </summary>
		[Category("Energy Balance"),
		CycadElement()]
		public eEnergyBalance EnergyBalance
		{
			// Exported twice, once in the parameter list and once in EnergyBalanceList.
			get { return energyBalance; }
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

        /// <summary>
        /// The Evapouration rate of the SAG Mill.
        /// </summary>
        [
        Category("Calculation"),
        Description("Set the rate of evaporation of solution from the mill."),
        CycadElement
        ]
        public EvaporationRateAndUnit EvaporationRate
        {
            // Archived and exported, but CloneInternals doesn't assign it.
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
		/// The heat transfer duty of the SAG Mill.
		/// </summary>
		[
		Category("Energy Balance"),
		CycadElement()
		]
		public EnergyRateAndUnit HeatTransferDuty
		{
			// Exported as "Heat Duty" and written into the last worksheet column.
			get{ return heatTransferDuty; }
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

		#endregion


		#region IReactor Members

		[Browsable(false)]
		public Reaction ReactionSingle
		{
			// Plain storage: no events, no archiving, no cloning.
			get {return reactionSingle;}
			set
			{
				reactionSingle = value;
			}
		}

		#endregion


        #endregion

        #region Rendering Functions

		/// <summary>
		/// DrawAsBlock picks the shape: a plain filled rectangle with Text, or the mill symbol
		/// built from the bounding rectangle.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			if(this.drawAsBlock)
			{
				// Fill before outline, so the outline stays visible over the fill.
				Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
				Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);
				Rendering.DrawString(engine, this.Text, 
					this.BoundingRectangle); 
			}
			else
			{
				// These names don't match their positions. Top is the top-left corner, Right the
				// top-right, Left the bottom-left, Bottom the bottom-right, and center the
				// midpoint of the left edge.
				Point2D center=new Point2D();
				Point2D Right=new Point2D();
				Point2D Left=new Point2D();
				Point2D Top=new Point2D();
				Point2D Bottom=new Point2D();

				Top.Y=BoundingRectangle.Top;
				Top.X=BoundingRectangle.Left;
				Right.Y=BoundingRectangle.Top;
				Right.X=BoundingRectangle.Right;
				Left.Y=BoundingRectangle.Bottom;
				Left.X=BoundingRectangle.Left;
				Bottom.Y=BoundingRectangle.Bottom;
				Bottom.X=BoundingRectangle.Right;
				center.Y=BoundingRectangle.Center.Y;
				center.X=BoundingRectangle.Left;

				MeasurementUnit length=new MeasurementUnit();
				MeasurementUnit height=new MeasurementUnit();
				MeasurementUnit width=new MeasurementUnit();
				// length and width are fractions of the rectangle's width, and height of its
				// height. For example, a 100 by 60 element gives length 20, height 12 and width 5.
				length=(BoundingRectangle.Right-BoundingRectangle.Left)*0.2;
				height=(BoundingRectangle.Bottom-BoundingRectangle.Top)*0.2;
				width=(BoundingRectangle.Right-BoundingRectangle.Left)*0.05;

				//rendering power train
				Rectangle2D  PowerTrain_1=new Rectangle2D(center.X,center.Y-length/2,width,length);
				// The left power train starts at the left edge, is width wide and length tall, and
				// is centred vertically.
				Rendering.FillRectangle(engine, PowerTrain_1);
				Rendering.DrawRectangle(engine,PowerTrain_1);

				//rendering power train
				Rectangle2D  PowerTrain_2=new Rectangle2D(Right.X-width,center.Y-length/2,width,length);
				Rendering.FillRectangle(engine, PowerTrain_2);
				Rendering.DrawRectangle(engine,PowerTrain_2);

				//rendering mill shell(drum)
				Point2D p1=new Point2D();
				Point2D p2=new Point2D();

				// Seven lines trace the drum. For a 100 by 60 element at the origin: (95,20) to
				// (90,0), across the top to (10,0), down to (5,20), then from (5,40) to (10,60),
				// along the bottom to (90,60), up to (95,40), and back to (95,20).
				p1.Y=center.Y-length/2; p1.X=Right.X-width;
				p2.Y=Right.Y; p2.X=Right.X-2d*width;
				Line line1=new Line(p1,p2);

				p1.Y=Right.Y; p1.X=Right.X-2*width;
				p2.Y=Top.Y; p2.X=Left.X+2*width;
				Line line2=new Line(p1,p2);

				p1.Y=Top.Y; p1.X=Left.X+2*width;
				p2.Y=center.Y-length/2; p2.X=center.X+width;
				Line line3=new Line(p1,p2);

				p1.Y=center.Y+length/2; p1.X=center.X+width;
				p2.Y=Left.Y; p2.X=Left.X+2*width;
				Line line4=new Line(p1,p2);

				p1.Y=Left.Y; p1.X=Left.X+2*width;
				p2.Y=Left.Y; p2.X=Right.X-2*width;
				Line line5=new Line(p1,p2);

				p1.Y=Left.Y; p1.X=Right.X-2*width;
				p2.Y=center.Y+length/2; p2.X=Right.X-width;
				Line line6=new Line(p1,p2);

				p1.Y=center.Y+length/2; p1.X=Right.X-width;
				p2.Y=center.Y-length/2; p2.X=Right.X-width;
				Line line7=new Line(p1,p2);

				// The lines are appended in order, and CloseFigure ends the outline with line7
				// along the inner side of the right power train.
				Polyspline drum = new Polyspline();
				drum.AddToTail(line1);
				drum.AddToTail(line2);
				drum.AddToTail(line3);
				drum.AddToTail(line4);
				drum.AddToTail(line5);
				drum.AddToTail(line6);
				drum.CloseFigure(line7);

				// The drum is filled and then outlined, over the power trains drawn before it.
				Rendering.FillGeometryPrimitive(engine,drum);
				Rendering.DrawGeometryPrimitive(engine,drum);

				//rendering mill shell support
                Rectangle2D SupportLeft = new Rectangle2D(Right.X - 3.0 * width, Right.Y - width, width, height * 5 + 2 * width);
                // The support sits three widths in from the right edge. Five times 0.2 of the
                // height is the full height, so it reaches one width past the top and bottom; at
                // 100 by 60 it runs from y = -5 to y = 65.
                Rendering.FillRectangle(engine, SupportLeft);
                Rendering.DrawRectangle(engine, SupportLeft);

			}
		}

        protected override void DrawText(IRenderEngine engine)
		{
			// The tag is drawn after the base text, and only when it is neither empty nor a single
			// space.
			base.DrawText (engine);
            if (equipmentTag != "" && equipmentTag != " ")
            {
			    RotateTag(engine);
            }
		}
		
		private void RotateTag(IRenderEngine engine)
		{
			// The temporary style is disposed at the end of the block, after the tag has been
			// drawn with it.
			using(Style tagStyle = new Style())
			{
				tagStyle.TextProperties.VerticalAlignment = VerticalAlignment.Near;
				tagStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
				tagStyle.OutlineProperties.Weight = LineWeight.Thin;

				// A new font with the element's font name, size and style, disposed after use.
				using(Font tagFont = new Font(Style.TextProperties.Font.Name,
						   Style.TextProperties.Font.Size,
						   Style.TextProperties.Font.Style))
				{
					tagStyle.TextProperties.Font = tagFont;
					engine.Graphics.SetStyle(tagStyle);

					IRenderGraphics graphics = engine.Graphics;
               
					ParagraphText theText = new ParagraphText("",Rectangle2D.Empty);
					theText.Text = equipmentTag;
					// The text box is as big as the measured string and centred on the tag control
					// point.
					Size2D stringSize = Rendering.MeasureString(engine, equipmentTag);
					theText.BoundingRectangle = new Rectangle2D(
						this.EquipmentTagControlPoint.X - stringSize.Width / 2,
						this.EquipmentTagControlPoint.Y - stringSize.Height/ 2,
						stringSize.Width, stringSize.Height);

					// A zero angle makes the rotation an identity, so the tag is drawn level.
					Angle angle = new Angle(0.0, AngleUnitType.Degrees);

					//save the state of the graphics context
					IRenderGraphicsState graphicsState = graphics.SaveState();

					//clear any existing transforms
					TransformOperationQueue transforms = 
						new TransformOperationQueue();

					// The rotation centre is the text box centre in page coordinates.
					Point2D center=new Point2D(0.0,0.0);
					if(theText != null)
						center = CoordinateConverter.WorldToPage(this, 
							theText.BoundingRectangle.Center);

					if(theText == null)
						return;

					// The only queued transform is the zero-degree rotation built above.
					transforms.Enqueue(new TransformRotate(angle, center));

					IRenderGraphics translateGraphics = graphics;

					// translateGraphics is the same graphics object, so this transform and the
					// line weight below change the shared context until RestoreState.
					translateGraphics.Transform = 
						transforms.GetCompositeMatrix(graphics.UnitType);

					// The box around the tag is outlined with a half-point line.
					translateGraphics.OutlineProperties.Weight = 
						new LineWeight(new MeasurementUnit(.5,
						MeasurementUnitType.Points));

					//need to convert coordinates
					CoordinateConverter.WorldToPage(this, theText).RenderFill(
						translateGraphics);

					// The outline box is converted to page coordinates just like the text, so both
					// line up.
					CoordinateConverter.WorldToPage(this, 
						theText.BoundingRectangle).RenderOutline(
						translateGraphics);

					// Restoring the saved state keeps the tag's transform and line weight from
					// affecting later drawing.
					translateGraphics.RestoreState(graphicsState);
					
				}
			}
		}
		#endregion

        #region XML Functions

        /// <summary>
        /// Creates an ParameterList XML element based on the process unit
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Every element is created through node.OwnerDocument, so node must belong to a
            // document.
            XmlElement parameterlist = node.OwnerDocument.CreateElement("ParameterList");

            CycadXml cyxml = new CycadXml();
            //Parameter List
            cyxml.AppendXmlNode(parameterlist, "EquipmentTag", equipmentTag);
            // Uses the processType field, not the property, so it holds whatever ProcessType last
            // computed or was set to, or what was loaded.
            cyxml.AppendXmlNode(parameterlist, "Type", processType);
            cyxml.AppendXmlParameterNode(parameterlist, "Volume", this.Volume.Volume, this.Volume.Unit);
            cyxml.AppendXmlParameterNode(parameterlist, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            cyxml.AppendXmlParameterNode(parameterlist, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
            // Enums are written by name, not by their archived integer value.
            cyxml.AppendXmlParameterNode(parameterlist, "Energy Balance", this.energyBalance.ToString(), "");
            cyxml.AppendXmlParameterNode(parameterlist, "Milling Model", this.millingModel.ToString(), "");

			// A fresh helper writes the evaporation data into the parameter list.
			new EvaporationRateAndUnit().XmlWriteEvaporation(evaporationRate, parameterlist);
			// Mill load goes into its own EquipmentParameterList child of the parameter list.
			XmlElement equipmentsettings = node.OwnerDocument.CreateElement("EquipmentParameterList");
			cyxml.AppendXmlParameterNode(equipmentsettings, "Mill Load", this.millload.Mass, this.millload.Unit);
			parameterlist.AppendChild(equipmentsettings);
			
			// Energy balance, heat duty, heat loss and shaft work are grouped in
			// EnergyBalanceList.
			XmlElement ebl = parameterlist.OwnerDocument.CreateElement("EnergyBalanceList");
			cyxml.AppendXmlParameterNode(ebl, "Energy Balance", this.energyBalance.ToString(), "");
			cyxml.AppendXmlParameterNode(ebl, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
			new EnergyLoss().XmlHeatLoss(heatloss, ebl);
			new Shaftwork().XmlShaftwork(shaftWork, ebl);
			parameterlist.AppendChild(ebl);

			//Breakage and Selection
            int x = 0;
            XmlElement settingsList = parameterlist.OwnerDocument.CreateElement("BreakageParameterList");
            
            // Batch writes one Component node per entry. Each entry is cast, so a null entry or
            // one of another type throws and stops the export before node is changed.
            if (this.millingModel == eMillingModel.Batch)
            {
                for (x = 0; x < this.breakageFunctions.Count; x++)
                {
                    XmlNode cNode = cyxml.AppendXmlNodeName(settingsList, "Component", ((BreakageAndSelectionFunction)breakageFunctions[x]).Component);
                    cyxml.AppendXmlParameterNode(cNode, "Function", ((BreakageAndSelectionFunction)breakageFunctions[x]).FunctionName.ToString(), "");
                    cyxml.AppendXmlParameterNode(cNode, "S1", ((BreakageAndSelectionFunction)breakageFunctions[x]).ParameterS.ToString(), "");
                    cyxml.AppendXmlParameterNode(cNode, "alpha", ((BreakageAndSelectionFunction)breakageFunctions[x]).ParameterAlpha.ToString(), "");
                    cyxml.AppendXmlParameterNode(cNode, "K", ((BreakageAndSelectionFunction)breakageFunctions[x]).ParameterK.ToString(), "");
                    cyxml.AppendXmlParameterNode(cNode, "n1", ((BreakageAndSelectionFunction)breakageFunctions[x]).ParameterN1.ToString(), "");
                    cyxml.AppendXmlParameterNode(cNode, "n2", ((BreakageAndSelectionFunction)breakageFunctions[x]).ParameterN2.ToString(), "");
                    cyxml.AppendXmlParameterNode(cNode, "Minimum Size", ((BreakageAndSelectionFunction)breakageFunctions[x]).ParameterMinimumSize.ToString(), "");
                }
                parameterlist.AppendChild(settingsList);
            }
            else if (this.millingModel == eMillingModel.Continuous)
            {
                // Continuous writes a single Component named "Overall" from breakageOverall.
                XmlNode cNode = cyxml.AppendXmlNodeName(settingsList, "Component", "Overall");
                cyxml.AppendXmlParameterNode(cNode, "Function", breakageOverall.FunctionName.ToString(), "");
                cyxml.AppendXmlParameterNode(cNode, "S1", breakageOverall.ParameterS.ToString(), "");
                cyxml.AppendXmlParameterNode(cNode, "alpha", breakageOverall.ParameterAlpha.ToString(), "");
                cyxml.AppendXmlParameterNode(cNode, "K", breakageOverall.ParameterK.ToString(), "");
                cyxml.AppendXmlParameterNode(cNode, "n1", breakageOverall.ParameterN1.ToString(), "");
                cyxml.AppendXmlParameterNode(cNode, "n2", breakageOverall.ParameterN2.ToString(), "");
                cyxml.AppendXmlParameterNode(cNode, "Minimum Size", breakageOverall.ParameterMinimumSize.ToString(), "");
                
                // With any other milling model, no BreakageParameterList is attached at all.
                parameterlist.AppendChild(settingsList);
            }


			 //Reactions
			reactionExtList.XmlWriteReactions(parameterlist);

            // ***this is the end of the parameter list
            node.AppendChild(parameterlist);
        }

		#endregion

		#region Additional process unit functions

		/// <summary>
		/// Writes the wash equipment row for the document worksheet.  
		/// </summary>
		/// <param name="row">Current row</param>
		/// <param name="col">Current column</param>
		/// <param name="shv">Active document sheet</param>
		/// <returns>Next open row in the worksheet</returns>
		public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
		{
            // Fills one row starting one column right of col. Column col+1 gets the type, col+2 is
            // skipped, and col+3 to col+11 get temperature, pressure, volume, design volume,
            // material, mass to, mass from, their difference and heat duty.
            int c1 = col;
            int row1 = row;

			//add equipment tag
			c1++;
            // An empty type is replaced by processType and stays stored in the element.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            shv.Cells[row1, c1].Text = equipmentType;
			c1++;
			c1++;
            shv.Cells[row1, c1].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;                
			c1++;
            shv.Cells[row1, c1].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
            c1++;
            shv.Cells[row1, c1].Text = this.VolumeToUnit();
            c1++;
            shv.Cells[row1, c1].Text = this.VolumeDesignToUnit();
			c1++;
            shv.Cells[row1, c1].Text = this.MaterialsOfConstruction.ToString();
            double massFromUnit = 0;
            double massToUnit = 0;
            FarPoint.Win.Spread.CellType.NumberCellType num4 =
                new FarPoint.Win.Spread.CellType.NumberCellType();
            // The three mass columns show four decimal places.
            num4.DecimalPlaces = 4;
            c1++;
            massToUnit = this.MassToUnit();
            shv.Cells[row1, c1].Value = this.MassToUnit();
            shv.Cells[row1, c1].CellType = num4;
            c1++;
            massFromUnit = this.MassFromUnit();
            shv.Cells[row1, c1].Value = massFromUnit;
            shv.Cells[row1, c1].CellType = num4;
            c1++;
            // Mass leaving minus mass entering; for example, 12.5 out and 10.0 in shows 2.5000.
            shv.Cells[row1, c1].Value = massFromUnit - massToUnit;
            shv.Cells[row1, c1].CellType = num4;
            c1++;
            shv.Cells[row1, c1].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

			// Returns the row it was given, unchanged.
			return row1;
		}

        private double MassToUnit()
        {
            // Each helper call builds a new flows calculator and passes this unit to it.
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
            return me.MassToUnit(this); 
        }

        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
            return me.MassFromUnit(this); 
        }

        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
            int decimals = 2;
            // Builds the format "{0:f2}", so 3.14159 becomes "3.14", followed by ", " and the
            // stream volume unit.
            string decs = "{0:f" + decimals.ToString() + "}";
            double volume = me.VolumeToUnit(this);
            string volUnits = me.ProcessStreamVolumeUnits();

            return String.Format(decs, volume) + ", " + volUnits;
        }

        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
            int decimals = 2;
            string decs = "{0:f" + decimals.ToString() + "}";
            // Same formatting as VolumeToUnit, applied to the design volume.
            double volume = me.VolumeDesignToUnit(this);
            string volUnits = me.ProcessStreamVolumeUnits();

            return String.Format(decs, volume) + ", " + volUnits;
        }
                
		/// <summary>
		/// Gets the next row of the Design Criteria Equipment List worksheet.  
		/// </summary>
		/// <param name="Row">Current row</param>
		/// <param name="pdc">Active document sheet</param>
		/// <returns>Next open row in the worksheet</returns>
        public int ProcessDesignCriteria(int Row, FarPoint.Win.Spread.SheetView pdc)
        {
			// Writes nothing to the sheet and returns the next row number.
			int r = Row;

            return r + 1;
        }

        public override bool CanEditText()
        {
            // Text editing on the diagram is turned off for this element.
            return false;
        }	
		#endregion	
			
    }

}
