/*
 * Represents a belt conveyor as a process unit on a flowsheet diagram. It holds the unit's
 * operating conditions, energy balance, equipment details and reactions, and saves and loads them
 * through a versioned archive whose field order must match in both directions. It draws the belt
 * outline with pulleys and rollers, plus an equipment tag on a draggable yellow handle. The tag's
 * offset from the element centre is shared state: OnAddToDiagram, OnSizePositionChanged,
 * MoveElementPointCallback and loading all keep the offset and the tag location in step. The
 * unit's data is also written out to XML and to spreadsheet reports.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using Point2D = IxdaLio.CycadDOM.Geometry2D.Point2D;
using Size2D = IxdaLio.CycadDOM.Geometry2D.Size2D;
using IMeasurementUnit = IxdaLio.CycadDOM.Measurement.IMeasurementUnit;
using IGeometryPrimitive = IxdaLio.CycadDOM.Geometry2D.IGeometryPrimitive;
using IGeometry1DPrimitive = IxdaLio.CycadDOM.Geometry2D.IGeometry1DPrimitive;
using StringAlignment = System.Drawing.StringAlignment;

namespace DorvoTec
{
	/// <summary>
	/// Registers the class as the custom element type "Conveyor". The element acts as a process
	/// unit and also carries separate collections of design, controller and data points.
	/// </summary>
	[CustomElementType("Conveyor", "Sample Author", "Old Library")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class Conveyor : Custom2DElement, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults
	{
		#region Constructors

		/// <summary>
		/// Sets a 0.5 mm outline. Each of the three point collections starts out holding its
		/// matching single default point, so a new element always has one design, one controller
		/// and one data point.
		/// </summary>
		public Conveyor()
		{
			MeasurementUnit width = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
			Style.OutlineProperties.Weight = new LineWeight(width);

			designPoints = new ConnectionPointCollection(this);
			if (DesignPoints.Count == 0) designPoints.Add(designpt);
			controllerPoints = new ConnectionPointCollection(this);
			if (ControllerPoints.Count == 0) controllerPoints.Add(controllerPoint);

			// The data point is created here rather than where its field is declared: an outflow
			// on the left side.
			datapt = new DataPoint(ConnectionPointType.Outflow, ElementPointPositionType.Left);
			dataPoints = new ConnectionPointCollection(this);
			if (Datapoints.Count == 0) dataPoints.Add(datapt);
		}

		/// <summary>
		/// Used when loading from an archive. The body does no setup, so the three point
		/// collections stay null here. This is why DeserializeObjectInfo checks each collection for
		/// null before filling it.
		/// </summary>
		[Description("Constructor.")]
		protected Conveyor(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		#endregion Constructors

		#region Serialization

		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			// The stamp written here is what the reader compares against to decide which trailing
			// fields exist. It equals the default passed to ReadVersion.
			archive.WriteVersion(2, 0, 0, 7);

			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.Write((Int16)energyBalance);
			archive.Write((Int16)designMode);
			archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			archive.Write(processType);
			archive.WriteObject(heatTransferDuty);
			archive.Write((Int16)materialsOfConstruction);
			archive.WriteObject(designpt);
			// Each collection is written as a count followed by its items, then the separately
			// held "current" point. A null collection writes a count of 0, so the reader's loop
			// reads no items.
			if (dataPoints == null)
				archive.Write(0);
			else
			{
				archive.Write(dataPoints.Count);
				for (int dataPointCtr = 0; dataPointCtr < dataPoints.Count; dataPointCtr++)
				{
					archive.WriteObject((DataPoint)dataPoints[dataPointCtr]);
				}
			}
			archive.WriteObject(datapt);
			if (controllerPoints == null)
				archive.Write(0);
			else
			{
				archive.Write(controllerPoints.Count);
				for (int dataPointCtr = 0; dataPointCtr < controllerPoints.Count; dataPointCtr++)
				{
					archive.WriteObject((ControllerPoint)controllerPoints[dataPointCtr]);
				}
			}
			archive.WriteObject(controllerPoint);

			#region Version 2.1.04
			// Fields from here down were appended over time; each has a guarded read at the same
			// position in DeserializeObjectInfo.
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
			#endregion Version 2.1.04
			#region Version 2.1.05
			archive.WriteObject(heatloss);
			#endregion Version 2.1.05

			#region Version 2.1.06
			archive.WriteObject(shaftWork);
			#endregion Version 2.1.06
			#region Version 2.1.07
			archive.Write(numberOf);
			#endregion Version 2.1.07
			#region Version 2.1.08
			archive.Write(equipmentType);
			#endregion Version 2.1.08
			#region Version 2.1.09
			archive.Write(active);
			#endregion Version 2.1.09
			#region Version 2.1.10
			archive.WriteObject(reactionExtList);
			#endregion
		}

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			// Returns the version stored in the file, which is compared using
			// DottedVersion.BuildVersion values.
			int version = archive.ReadVersion(2, 0, 0, 7);
			if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
				motorPower = archive.ReadObject() as PowerAndUnit;

			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;

			if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
				gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;

			energyBalance = (eEnergyBalance)archive.ReadInt32();
			designMode = (eDesignMode)archive.ReadInt32();
			processUnitID = archive.ReadInt32();
			equipmentTag = archive.ReadString();
			equipmentDescription = archive.ReadString();
			processType = archive.ReadString();
			heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
				heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
			materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
			int listCount = 0;
			if (version < DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				listCount = archive.ReadInt32();
				// A collection is created only if the file has items and none exists yet. With a
				// count of 0 and a null collection nothing is created and nothing is read.
				if (designPoints == null && listCount > 0)
					designPoints = new ConnectionPointCollection(this);

				if (designPoints != null)
				{
					for (int x = 0; x < listCount; x++)
					{
						// designpt ends up holding the last list item, but the single design point
						// read just after replaces it.
						designpt = archive.ReadObject() as DesignPoint;
						if (designPoints != null)
							designPoints.Add((ConnectionPoint)designpt);
					}
				}
			}
			// Present in every version. If no collection exists yet, as after the archive
			// constructor, a new one is made holding only this point. An existing collection does
			// not get it added.
			designpt =  archive.ReadObject() as DesignPoint;
			if (designPoints == null)
			{
				designPoints = new ConnectionPointCollection(this);
				designPoints.Add(designpt);
			}
			listCount = 0;
			listCount = archive.ReadInt32();
			// After the archive constructor, a file with zero data points leaves Datapoints null,
			// because the collection is only created when the count is above 0. The same holds for
			// controller points below.
			if (dataPoints == null && listCount > 0)
				dataPoints = new ConnectionPointCollection(this);
			if (dataPoints != null)
			{
				for (int x = 0; x < listCount; x++)
				{
					datapt = archive.ReadObject() as DataPoint;
					if (dataPoints != null)
						dataPoints.Add((ConnectionPoint)datapt);
				}
			}
			// datapt takes the separately written point, not the last list item.
			datapt = archive.ReadObject() as DataPoint;

			listCount = 0;
			listCount = archive.ReadInt32();
			if (controllerPoints == null && listCount > 0)
				controllerPoints = new ConnectionPointCollection(this);
			if (controllerPoints != null)
			{
				for (int x = 0; x < listCount; x++)
				{
					controllerPoint = archive.ReadObject() as ControllerPoint;
					if (controllerPoints != null)
						controllerPoints.Add((ConnectionPoint)controllerPoint);
				}
			}
			controllerPoint = archive.ReadObject() as ControllerPoint;

			#region Version 2.1.04
			// The stored tag location is read first, and the offset is then rebuilt from it
			// against the current bounding centre.
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places it from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			#endregion Version 2.1.04
			#region Version 2.1.05
			if (version == DottedVersion.BuildVersion(1, 0, 0, 1))
				heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			#endregion Version 2.1.05

			#region Version 1.0.0.2
			if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
				heatloss = archive.ReadObject() as EnergyLoss;
			#endregion Version 2.1.05

			#region Version 1.0.0.3
			if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
				shaftWork = archive.ReadObject() as Shaftwork;
			#endregion Version 1.0.0.3
			#region Version 1.0.0.4
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
				numberOf = archive.ReadInt32();
			#endregion Version 1.0.0.4
			#region Version 1.0.0.5
			if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
				equipmentType = archive.ReadString();
			#endregion Version 1.0.0.5
			#region Version 1.0.0.6
			if (version > DottedVersion.BuildVersion(1, 0, 0, 5))
				active = archive.ReadBoolean();
			#endregion Version 1.0.0.6
			#region Version 2.0.0.7
			if (version > DottedVersion.BuildVersion(2, 0, 0, 6))
				reactionExtList = archive.ReadObject() as ReactionExtList;
			#endregion
		}

		#endregion Serialization

		#region Cloning and Copying

		/// <summary>
		/// Temperature, pressure, style, heat duty and heat loss are cloned so the copy does not
		/// share those objects with the original. The tag location and offset are assigned
		/// directly rather than cloned.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// The base copies its own part first. A copy that is not a Conveyor gets nothing more.
			// If Temperature, Pressure, heat duty or heat loss is null, the Clone call throws
			// NullReferenceException. Point collections, NumberOf, Active, MaterialsOfConstruction
			// and the reaction list are not touched here.
			base.CloneInternals(shallowCopy, resetNontransferableData);
			if (!(shallowCopy is Conveyor))
				return;

			(shallowCopy as Conveyor).Temperature = (TemperatureAndUnit)Temperature.Clone();
			(shallowCopy as Conveyor).Pressure = (PressureAndUnit)this.Pressure.Clone();
			(shallowCopy as Conveyor).EnergyBalance = energyBalance;
			(shallowCopy as Conveyor).designMode = designMode;
			(shallowCopy as Conveyor).equipmentTag = equipmentTag;
			(shallowCopy as Conveyor).equipmentDescription = equipmentDescription;
			(shallowCopy as Conveyor).ProcessType = processType;
			(shallowCopy as Conveyor).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
			(shallowCopy as Conveyor).Style = (Style)this.Style.Clone();
			(shallowCopy as Conveyor).EquipmentType = equipmentType;
			(shallowCopy as Conveyor).HeatLoss = (EnergyLoss)heatloss.Clone();

			#region Version 2.1.04
			(shallowCopy as Conveyor).pTagControlPointLocation = pTagControlPointLocation;
			(shallowCopy as Conveyor).pTagControlPointOffset = pTagControlPointOffset;
			#endregion Version 2.1.04
		}

		#endregion Cloning and Copying

		#region Properties

		#region Appearance

		/// <summary>
		/// FriendlyTypeName and Description both return the fixed text "Conveyor".
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName => "Conveyor";

		[Browsable(false)]
		public override string Description => "Conveyor";

		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[CycadElement]
		public new string Text
		{
			get { return base.Text; }

			set
			{
				if (base.Text != value)
				{
					this.RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Text", false);
				}
			}
		}

		bool drawAsBlock;

		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
		public bool DrawAsBlock
		{
			// Changing the flag invalidates the element so it is redrawn.
			get { return drawAsBlock; }
			set {
				if (drawAsBlock != value)
				{
					this.RaisePropertyChangingEvent("DrawAsBlock");
					drawAsBlock = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("DrawAsBlock");
				}
			}
		}

		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[CycadElement]
		public new bool Visible
		{
			get { return base.Visible; }

			set
			{
				if (base.Visible != value)
				{
					this.RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		[Category("Appearance")]
		[Description("Style")]
		[CycadElement]
		public new Style Style
		{
			get { return base.Style; }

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

		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		public new ElementLayerCollection Layers => base.Layers;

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
					this.RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Size", false);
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
					this.RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Opacity", false);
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
					this.RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

		#endregion Appearance

		#region Process Unit

		/// <summary>
		/// Exposes the base collection in the "Process Unit" category. OnAddToDiagram fills it with
		/// the inlet, the outlet and the design point when it is empty.
		/// </summary>
		[CycadElement]
		[Description("Sets the values for the Connection Points.")]
		[Category("Process Unit")]
		[InvalidateOnChanged(true)]
		public new ConnectionPointCollection ConnectionPoints => base.ConnectionPoints;

		/// <summary>
		/// Defaults to 1. The setter raises both events on every assignment, even an unchanged one,
		/// and accepts zero or negative values. ProcessDesignCriteria prints it as "Number of
		/// units".
		/// </summary>
		int numberOf = 1;

		[CycadElement]
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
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
		/// A centre inflow point. The same object is added to designPoints in the constructor and
		/// to ConnectionPoints in OnAddToDiagram, so it is shared by both collections.
		/// </summary>
		DesignPoint designpt = new DesignPoint(ConnectionPointType.Inflow, ElementPointPositionType.Center, "Design Point");
		/// <summary>
		/// The setter replaces only the field. Collections that already hold the earlier point keep
		/// it.
		/// </summary>
		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get { return designpt; }
			set
			{
				if (designpt != value)
					designpt = value;
			}
		}

		/// <summary>
		/// Set in the public constructor. After the archive constructor it stays null until
		/// DeserializeObjectInfo creates it.
		/// </summary>
		ConnectionPointCollection designPoints;

		[Category("Process Unit")]
		[CycadElement]
		public ConnectionPointCollection DesignPoints
		{
			get { return designPoints; }
			set
			{
				if (designPoints != value)
					designPoints = value;
			}
		}

		ConnectionPointCollection controllerPoints;
		[Category("Process Unit")]
		[CycadElement]
		public ConnectionPointCollection ControllerPoints
		{
			get { return controllerPoints; }
			set
			{
				if (controllerPoints != value)
					controllerPoints = value;
			}
		}

		/// <summary>
		/// A right-side inflow point, held alone and also as the first entry of controllerPoints.
		/// </summary>
		ControllerPoint controllerPoint = new ControllerPoint(ConnectionPointType.Inflow, ElementPointPositionType.Right, "Control Point");

		[Browsable(false)]
		public ControllerPoint ControllerPoint
		{
			get { return controllerPoint; }
			set
			{
				if (controllerPoint != value)
					controllerPoint = value;
			}
		}

		/// <summary>
		/// Like designPoints, this is null after the archive constructor until loading creates it.
		/// </summary>
		ConnectionPointCollection dataPoints;

		[Category("Process Unit")]
		[CycadElement]
		public ConnectionPointCollection Datapoints
		{
			get { return dataPoints; }
			set
			{
				if (dataPoints != value)
					dataPoints = value;
			}
		}

		DataPoint datapt;

		[Browsable(false)]
		public DataPoint Datapoint
		{
			get { return datapt; }
			set
			{
				if (datapt != value)
					datapt = value;
			}
		}

		#region EnergyBalance

		EnergyLoss heatloss = new EnergyLoss();
		Shaftwork shaftWork = new Shaftwork();

		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyLoss HeatLoss
		{
			get { return heatloss; }
			set
			{
				if (heatloss != value)
				{
					this.RaisePropertyChangingEvent("HeatLoss");
					heatloss = value;
					this.RaisePropertyChangedEvent("HeatLoss");
				}
			}
		}

		[Category("EnergyBalance")]
		[CycadElement]
		[Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
		public Shaftwork ShaftWork
		{
			get { return shaftWork; }
			set
			{
				if (shaftWork != value)
				{
					RaisePropertyChangingEvent("ShaftWork");
					shaftWork = value;
					RaisePropertyChangedEvent("ShaftWork");
				}
			}
		}

		#endregion EnergyBalance

		/// <summary>
		/// Not serialized or cloned here, and the setter accepts null.
		/// </summary>
		ArrayList componentsList = new ArrayList();
		[Category("Process Unit")]
		[Browsable(false)]
		public ArrayList ComponentsList
		{
			get { return componentsList; }
			set { componentsList = value; }
		}

		bool active = true;
		[Description("Set whether the unit is to be calculated.")]
		[CycadElement]
		[Category("Calculation")]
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
		/// The value is always the fixed string "Reactions". The property exists to give the grid a
		/// row that opens UIReactionEventEditor.
		/// </summary>
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions => reactions;

		ReactionExtList reactionExtList = new ReactionExtList();
		string reactions = "Reactions";

		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			// Returns the field as it is, which may be null after loading an archive whose stored
			// object does not cast to ReactionExtList.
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
					RaisePropertyChangingEvent("ReactionList", true);
					reactionExtList = value;
					RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}


		#endregion Process Unit

		#endregion Properties

		#region Unit Properties

		/// <summary>
		/// Stays -1 until something assigns an ID. The setter raises no events. A connected unit's
		/// ID appears in XmlProcessUnit output as "Connected Tank ID".
		/// </summary>
		int processUnitID = -1;
		[Category("Process Unit")]
		[ReadOnly(true)]
		[Description("The ProcessUnitID value, which is set automatically")]
		[CycadElement]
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

		/// <summary>
		/// The getter overwrites this field on every read, so a value set through the setter lasts
		/// only until the next get. XmlProcessUnit, EquipmentList, ProcessDesignCriteria and
		/// SerializeObjectInfo read the field directly, so they see "" unless the getter or setter
		/// has run.
		/// </summary>
		string processType = "";
		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType
		{
			get
			{
				// The type name is derived from the dotted string returned by ToString, taking the
				// second token. For example, "DorvoTec.Conveyor" gives "Conveyor". A
				// string with no dot throws IndexOutOfRangeException.
				string studpn = ToString();
				string[] tokens = { "", "" };
				tokens = studpn.Split('.');
				processType = tokens[1];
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
		/// DrawText draws the tag only when this is neither "" nor a single space. The setter
		/// invalidates but raises no property events.
		/// </summary>
		string equipmentTag = "";
		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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

		string equipmentDescription = "";
		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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

		string equipmentType = "";
		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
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
		/// A placeholder position in page units. OnAddToDiagram, OnSizePositionChanged and loading
		/// replace it with centre plus offset.
		/// </summary>
		Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Page);

		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		[ReadOnly(true)]
		public Point2D EquipmentTagControlPoint
		{
			get { return pTagControlPointLocation; }
			set
			{
				Point2D newTagControlPoint = value;
				if (pTagControlPointLocation != newTagControlPoint)
				{
					this.RaisePropertyChangingEvent("pTagControlPoint");
					this.RaiseSizePositionChangingEvent();
					pTagControlPointLocation = newTagControlPoint;
					this.RaiseSizePositionChangedEvent();
					this.RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		#endregion Unit Properties

		#region Version 2.1.04 and 2.1.05

		/// <summary>
		/// The yellow tag handle, created once and then reused on every rebuild. The offset is the
		/// tag location minus the bounding centre; a zero offset is read by OnAddToDiagram as "not
		/// yet placed".
		/// </summary>
		ControlPoint pTagControlPoint;
		Point2D pTagControlPointOffset;

		/// <summary>
		/// The handle is created with position None and an empty point, so its location comes only
		/// from GetElementPointLocationCallback.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			var controlPoints = base.BuildControlPoints();
			if (pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.None, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			controlPoints.Add(pTagControlPoint);
			return controlPoints;
		}

		/// <summary>
		/// Only the tag handle claims callback support here; all other points go to the base.
		/// </summary>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
				return true;
			return base.GetElementPointCallbackSupported(elementPoint);
		}

		/// <summary>
		/// The handle is drawn at the stored tag location, not at a place computed from the bounds.
		/// </summary>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			Point2D topLeft = new Point2D(BoundingRectangle.Left, BoundingRectangle.Bottom);
			if (elementPoint == pTagControlPoint)
				return pTagControlPointLocation;
			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Allows every element point to move, and leaves the offset unchanged.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true;
		}

		/// <summary>
		/// Adds the drag to the tag location and stores the new offset from the centre. Example:
		/// with centre (2, 0.125), tag (2, 0.3125) and a drag of (0.5, 0), the tag moves to (2.5,
		/// 0.3125) and the offset becomes (0.5, 0.1875).
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D newPosition = EquipmentTagControlPoint;
				newPosition.Offset((Point2D)offset);
				pTagControlPointOffset.X = newPosition.X - BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = newPosition.Y - BoundingRectangle.Center.Y;
				EquipmentTagControlPoint = newPosition;
			}
		}

		#endregion Version 2.1.04 and 2.1.05

		#region Version 2.1.07

		/// <summary>
		/// The inlet sits at the top left and the outlet at the right. OnAddToDiagram adds both
		/// when the element has no connection points yet.
		/// </summary>
		ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Inflow, ElementPointPositionType.TopLeft, "Inlet");
		ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Outflow, ElementPointPositionType.Right, "Outlet");
		ConnectionPoint glandsealwater = new ConnectionPoint(ConnectionPointType.Inflow, ElementPointPositionType.BottomLeft, "Gland Seal Water");

		protected override void OnAddToDiagram(Document document)
		{
			// The connection points are added only when the collection is empty, so a loaded
			// element that already has points is not given duplicates.
			base.OnAddToDiagram(document);

			if (ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(designpt);
			}

			Point2D tempControlPoint = BoundingRectangle.Center;
			// Moves the tag below the centre by 0.75 of the height. With a height of 0.25 page
			// this is 0.1875. A placed tag keeps its offset.
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y = BoundingRectangle.Height / 2d * 1.5d;
			// The tag is placed at the centre plus the offset, then the inlet is repositioned.
			tempControlPoint.Offset(pTagControlPointOffset);
			pTagControlPointLocation = tempControlPoint;
			PositionConnectionPoints();
		}

		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);
			// An element not sized yet (size in pixels) gets a default size of 4 by 0.25 page units.
			if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(4d, MeasurementUnitType.Page), new MeasurementUnit(0.25d, MeasurementUnitType.Page));
			}
			// The tag follows the element by keeping a constant offset from the centre. Example:
			// if the centre moves from (2, 1) to (3, 1) with offset (0, 0.1875), the tag moves to
			// (3, 1.1875).
			Point2D tempControlPoint = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
			tempControlPoint.X += pTagControlPointOffset.X;
			tempControlPoint.Y += pTagControlPointOffset.Y;
			pTagControlPointLocation = tempControlPoint;
		}

		#region Move connection points

		/// <summary>
		/// Shifts only the inlet, right by half the element height and not at all vertically.
		/// Example: a height of 0.25 page units gives an offset of (0.125, 0).
		/// </summary>
		void PositionConnectionPoints()
		{
			var Height = new MeasurementUnit();
			Height = BoundingRectangle.Height;
			var Offset = new Point2D();
			Offset.X = new MeasurementUnit(0d, MeasurementUnitType.Page);
			Offset.Y = new MeasurementUnit(0d, MeasurementUnitType.Page);

			if (input1 != null)
			{
				Offset.X += Height / 2;

				input1.Offset = new Point2DExtended(Offset);
			}
		}

		#endregion
		#endregion Version 2.1.07

		#region Version 2.1.08

		#region Properties

		#region Process Unit

		/// <summary>
		/// Defaults to Design. The setter raises no property events.
		/// </summary>
		eDesignMode designMode = eDesignMode.Design;

		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		[CycadElement]
		public eDesignMode DesignMode
		{
			get { return designMode; }
			set
			{
				if (designMode != value)
					designMode = value;
			}
		}

		#endregion Process Unit

		#region Vessel

		/// <summary>
		/// Defaults to MildSteel and is written to both spreadsheet reports.
		/// </summary>
		eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

		[Category("Vessel")]
		[Description("Conveyor vessel materials of construction")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get { return materialsOfConstruction; }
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

		#endregion Vessel

		#region Operating Conditions

		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();

		[Category("Operating Conditions")]
		[Description("Conveyor Temperature")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public TemperatureAndUnit Temperature
		{
			get { return temperature; }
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

		[Category("Operating Conditions")]
		[Description("Conveyor Pressure")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public PressureAndUnit Pressure
		{
			get { return pressure; }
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

		#endregion Operating Conditions

		#region EnergyBalance

		/// <summary>
		/// motorPower, gearboxEfficiency and heatTransferDeltaT are only filled when loading files
		/// older than 1.0.0.3. SerializeObjectInfo does not write them.
		/// </summary>
		PowerAndUnit motorPower = new PowerAndUnit();
		eEnergyBalance energyBalance = eEnergyBalance.Isothermal;

		[Category("EnergyBalance")]
		[CycadElement]
		public eEnergyBalance EnergyBalance
		{
			get { return energyBalance; }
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

		ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();

		/// <summary>
		/// Written to the archive, cloned, and reported as "Heat Duty" and in the last
		/// EquipmentList column.
		/// </summary>
		EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();

		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyRateAndUnit HeatTransferDuty
		{
			get { return heatTransferDuty; }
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

		EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();

		TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();

		#endregion EnergyBalance

		#endregion Properties

		#endregion Version 2.1.08

		#region Drawing

		/// <summary>
		/// Builds a closed belt outline from two end half-circles and four straight segments, then
		/// fills and strokes it with the element style. It then draws the end pulleys and the idler
		/// rollers with a thinner outline. Every size scales with the bounding height and width.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			#region Measurements
			Point2D topLeft = new Point2D(base.BoundingRectangle.Left, BoundingRectangle.Top);
			Point2D topRight = new Point2D(base.BoundingRectangle.Right, BoundingRectangle.Top);
			MeasurementUnit width = BoundingRectangle.Width;
			MeasurementUnit height = BoundingRectangle.Height;
			MeasurementUnit rollerwidth = new MeasurementUnit();
			MeasurementUnit bodywidth = new MeasurementUnit();
			Point2D pulleylt = new Point2D();
			Point2D pulleyrt = new Point2D();
			Point2D pulleyrtb = new Point2D();
			Point2D pulleyt = new Point2D();
			Point2D pulleyrb = new Point2D();
			Point2D pulleylb = new Point2D();
			Point2D pulleylef = new Point2D();
			Point2D pulleylbl = new Point2D();
			#endregion Measurements

			#region Body
			// Each end takes 2.5 heights. Example: width 4 and height 0.25 give rollerwidth 0.625
			// and bodywidth 2.75.
			rollerwidth = height * 2.5;
			bodywidth = width - 2 * rollerwidth;
			// These constants are fractions of the height or the width. pulleyDepth is where the
			// lower return run sits: 0.575 × 0.25 = 0.14375 below the top.
			double pulleyInset = 0.5;
			double pulleyDepth = 0.575;

			double radius = 0.675;
			double ratio = 0.325;
			double roller = 0.3;
			double pulleyratio = 0.8;
			double pulleyheight = 0.585;

			pulleylt.X = topLeft.X + height * pulleyInset;
			pulleylt.Y = topLeft.Y;
			pulleyt.X = topLeft.X + width * ratio;
			pulleyt.Y = topLeft.Y;
			pulleyrt.X = topRight.X - height * pulleyInset;
			pulleyrt.Y = topLeft.Y;
			pulleyrtb.X = topLeft.X + width * radius;
			pulleyrtb.Y = topLeft.Y;

			pulleyrb.X = topRight.X - height * pulleyInset;
			pulleyrb.Y = topLeft.Y + height;

			pulleylb.X = topRight.X - rollerwidth;
			pulleylb.Y = topLeft.Y + height * pulleyDepth;

			pulleylef.X = topLeft.X + rollerwidth;
			pulleylef.Y = topLeft.Y + height * pulleyDepth;

			pulleylbl.X = topLeft.X + height * pulleyInset;
			pulleylbl.Y = topLeft.Y + height;


			// The lower return path runs from the bottom right, up to the return run, across it,
			// and back down to the bottom left.
			Line myHoriZontalLinelt = new Line(pulleylt, pulleyrt);
			Line myVerticalLinelb = new Line(pulleyrb, pulleylb);
			Line myHoriZontalLinert = new Line(pulleylb, pulleylef);
			Line myVerticalLinert = new Line(pulleylef, pulleylbl);

			// The end circles are squares one height on a side, set against the left and right
			// edges.
			Rectangle2D myOvalLeft = new Rectangle2D(
					BoundingRectangle.Left,
					BoundingRectangle.Top,
					height, height);
			new Arc(myOvalLeft, 0, 360);

			// The inner pulley is 80% of the end circle, centred in it. With a height of 0.25 the
			// inset is 0.025 and the diameter 0.2.
			Arc myArcE = new Arc(
						new Rectangle2D(
						BoundingRectangle.Left + (height * (1 - pulleyratio) / 2),
						BoundingRectangle.Top + (height * (1 - pulleyratio) / 2),
						height * pulleyratio, height * pulleyratio),
						0, 360);

			Rectangle2D myOvalRight = new Rectangle2D(
					BoundingRectangle.Right - height,
					BoundingRectangle.Top,
					height, height);
			new Arc(myOvalRight, 0, 360);

			Arc myArcF = new Arc(new Rectangle2D(
									BoundingRectangle.Right + (height * (1 - pulleyratio) / 2) - height,
									BoundingRectangle.Top + (height * (1 - pulleyratio) / 2),
									height * pulleyratio, height * pulleyratio),
														0, 360);

			// The left return roller has a diameter of 0.3 heights (0.075), its top at 0.585
			// heights (0.14625) and its left edge one rollerwidth in from the left.
			Arc myArcD = new Arc(new Rectangle2D(
				 BoundingRectangle.Left + rollerwidth,
				 BoundingRectangle.Top + (height * pulleyheight),
				 height * roller, height * roller), 0, 360);

			// Mirrors the left roller: its left edge is set back by rollerwidth plus its own
			// diameter from the right edge.
			Arc myArcC = new Arc(new Rectangle2D(
				 BoundingRectangle.Right - rollerwidth - height * roller,
				 BoundingRectangle.Top + height * pulleyheight,
				 height * roller, height * roller),
						 90, 360);

			// Subtracting 3/20 of the height, which is half the roller's 0.3-height diameter,
			// centres this roller on half the width.
			Arc myArcCT = new Arc(
				new Rectangle2D(
				BoundingRectangle.Left + width * pulleyInset - height * 3 / 20,
				BoundingRectangle.Top + height * pulleyheight,
				height * roller, height * roller),
						90, 360);
			Arc myArcA = new Arc(myOvalLeft, 90, 180);
			Arc myArcB = new Arc(myOvalRight, 270, 180);
			Polyspline myPolyspline = new Polyspline();
			// The append order traces the outline in one direction: the left end, the top run, the
			// right end, then the return path back to the left. CloseFigure joins the last point
			// to the first.
			myPolyspline.AddToTail(myArcA);
			myPolyspline.AddToTail(myHoriZontalLinelt);
			myPolyspline.AddToTail(myArcB);
			myPolyspline.AddToTail(myVerticalLinelb);
			myPolyspline.AddToTail(myHoriZontalLinert);
			myPolyspline.AddToTail(myVerticalLinert);
			myPolyspline.CloseFigure(engine);

			// Filling before drawing keeps the outline on top of the fill.
			Rendering.FillGeometryPrimitive(engine, myPolyspline);
			Rendering.DrawGeometryPrimitive(engine, myPolyspline);
			#endregion Body

			#region Pulleys

			// The roller style is disposed at the end of the block. Its 0.35 mm outline is thinner
			// than the body's 0.5 mm.
			using (var rollerstyle = new Style())
			{
				MeasurementUnit rw = new MeasurementUnit(0.35, MeasurementUnitType.Millimeter);
				rollerstyle.OutlineProperties.Weight = new LineWeight(rw);
				engine.Graphics.SetStyle(rollerstyle);

				Rendering.FillGeometryPrimitive(engine, myArcE);
				Rendering.DrawGeometryPrimitive(engine, myArcE);

				Rendering.FillGeometryPrimitive(engine, myArcF);
				Rendering.DrawGeometryPrimitive(engine, myArcF);

				Rendering.FillGeometryPrimitive(engine, myArcD);
				Rendering.DrawGeometryPrimitive(engine, myArcD);

				Rendering.FillGeometryPrimitive(engine, myArcC);
				Rendering.DrawGeometryPrimitive(engine, myArcC);

				// The middle roller is drawn only when bodywidth exceeds 2 × rollerwidth, which
				// means a width above 10 heights. Example: with a height of 0.25 that needs a
				// width over 2.5, so the default width of 4 draws it.
				if (bodywidth > 2 * rollerwidth)
				{
					Rendering.FillGeometryPrimitive(engine, myArcCT);
					Rendering.DrawGeometryPrimitive(engine, myArcCT);
				}
			}
			#endregion Pulleys
		}
		#endregion Drawing

		#region Text

		protected override void DrawText(IRenderEngine engine)
		{
			// Only the equipment tag is drawn here. The element's Text is not drawn by this
			// method.
			if (equipmentTag != "" && equipmentTag != " ")
			{
				RotateTag(engine);
			}
		}

		#region Rotate Text

		/// <summary>
		/// Draws the tag in a box centred on the tag location, using the element's font name, size
		/// and style. The rotation angle is 0 degrees, so the text stays upright; a different angle
		/// would turn it about the box centre.
		/// </summary>
		private void RotateTag(IRenderEngine engine)
		{
			using (var writer = new Style())
			{

				writer.TextProperties.VerticalAlignment = VerticalAlignment.Top;
				writer.TextProperties.HorizontalAlignment = StringAlignment.Near;
				LineWeight wt = LineWeight.Thin;
				writer.OutlineProperties.Weight = wt;

				using (var font = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
				{
					writer.TextProperties.Font = font;

					engine.Graphics.SetStyle(writer);

					var myGraphics = engine.Graphics;
					var block = new ParagraphText("", Rectangle2D.Empty);
					block.Text = equipmentTag;
					Size2D txtextsize = Rendering.MeasureString(engine, equipmentTag);

					// The box is centred on the tag point. Example: a tag measuring 0.6 by 0.15 at
					// (2, 0.3125) gets its corner at (1.7, 0.2375).
					block.BoundingRectangle = new Rectangle2D((EquipmentTagControlPoint.X - txtextsize.Width / 2),
													   (EquipmentTagControlPoint.Y - txtextsize.Height / 2),
													   txtextsize.Width, txtextsize.Height);

					Angle angle1 = new Angle(0, AngleUnitType.Degree);

					// Saving and restoring the graphics state keeps this transform and outline
					// weight from affecting later drawing.
					var state = myGraphics.SaveState();

					TransformOperationQueue rotateQueue = new TransformOperationQueue();
					Point2D CppCentrePointm = new Point2D();
					if (block != null)
					{
						// The rotation centre is converted to page coordinates, matching the unit
						// type used to build the composite matrix.
						CppCentrePointm = CoordinateConverter.WorldToPage(this, block.BoundingRectangle.Center);
					}
					if (block != null)
					{
						rotateQueue.Enqueue(new TransformRotate(angle1, CppCentrePointm));
					}
					myGraphics.Transform = rotateQueue.GetCompositeMatrix(myGraphics.UnitType);


					myGraphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
					CoordinateConverter.WorldToPage(this, block).RenderFill(myGraphics);
					CoordinateConverter.WorldToPage(this, block.BoundingRectangle).RenderOutline(myGraphics);

					myGraphics.RestoreState(state);
				}
			}
		}

		#endregion Rotate Text

		#endregion Text

		#region Reports

		/// <summary>
		/// Looks through inflow neighbours and returns the last IProcessUnit whose second dotted
		/// ToString token is "BatchReactor", or null if there is none. A neighbour whose ToString
		/// has no dot throws IndexOutOfRangeException.
		/// </summary>
		private Element GetConnectedUnit()
		{
			SimpleElementCollection connectedElements = new SimpleElementCollection();
			connectedElements = GetConnectedElements(ConnectionFlow.Inflow, false);
			Element connectedUnit = null;
			for (int x = 0; x < connectedElements.Count; x++)
			{
				if (connectedElements[x] is IProcessUnit)
				{
					string[] tokens = { "", "" };
					tokens = ((IProcessUnit)connectedElements[x]).ToString().Split('.');
					if (tokens[1] == "BatchReactor")
						connectedUnit = connectedElements[x];
				}
			}
			return connectedUnit;
		}

		/// <summary>
		/// Builds a ParameterList node holding the tag, type, temperature, pressure, an optional
		/// connected tank ID and the energy balance. A nested EnergyBalanceList holds the balance,
		/// heat duty, heat loss and shaft work, and the reactions follow. Everything is appended to
		/// node only at the end.
		/// </summary>
		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// Casting a null result is allowed, so with no connected batch reactor the tank ID
			// entry is simply left out.
			BatchReactor batchReactor = (BatchReactor)GetConnectedUnit();
			XmlElement parentNode = node.OwnerDocument.CreateElement("ParameterList");

			CycadXml myXml = new CycadXml();

			myXml.AppendXmlNode(parentNode, "EquipmentTag", this.equipmentTag);
			myXml.AppendXmlNode(parentNode, "Type", this.processType);

			myXml.AppendXmlParameterNode(parentNode, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
			myXml.AppendXmlParameterNode(parentNode, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);

			if (batchReactor != null)
			{
				myXml.AppendXmlParameterNode(parentNode, "Connected Tank ID", batchReactor.ProcessUnitID.ToString(), "");
			}

			myXml.AppendXmlParameterNode(parentNode, "Energy Balance", this.energyBalance.ToString(), "");

			XmlElement energyBalanceNode = parentNode.OwnerDocument.CreateElement("EnergyBalanceList");
			CycadXml myEnergyBalanceXml = new CycadXml();

			myEnergyBalanceXml.AppendXmlParameterNode(energyBalanceNode, "Energy Balance", this.energyBalance.ToString(), "");

			myEnergyBalanceXml.AppendXmlParameterNode(energyBalanceNode, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);

			// A new EnergyLoss instance only does the writing; the data written is this unit's
			// heatloss. The same applies to Shaftwork below.
			EnergyLoss tmpHeatloss = new EnergyLoss();
			tmpHeatloss.XmlHeatLoss(this.heatloss, energyBalanceNode);

			Shaftwork mySaftwork = new Shaftwork();
			mySaftwork.XmlShaftwork(shaftWork, energyBalanceNode);

			parentNode.AppendChild(energyBalanceNode);
			this.reactionExtList.XmlWriteReactions(parentNode);
			node.AppendChild(parentNode);
		}

		/// <summary>
		/// Fills one row starting at col + 1 and returns row unchanged. Columns: type (col+1),
		/// col+2 left empty, temperature (col+3), pressure, volume, design volume, material, mass
		/// to, mass from, their difference, and heat duty (col+11). An empty equipmentType is
		/// permanently replaced with processType.
		/// </summary>
		public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
		{
			int ctr = col;
			int rowend = row;
			ctr++;
			if (equipmentType == "")
				equipmentType = processType;
			shv.Cells[rowend, ctr].Text = this.equipmentType;
			ctr++;
			ctr++;// for the number of vessels
			shv.Cells[rowend, ctr].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
			ctr++;
			shv.Cells[rowend, ctr].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			ctr++;
			shv.Cells[rowend, ctr].Text = this.VolumeToUnit();
			ctr++;
			shv.Cells[rowend, ctr].Text = this.VolumeDesignToUnit();
			ctr++;
			shv.Cells[rowend, ctr].Text = this.MaterialsOfConstruction.ToString();

			double myMassFrom = 0;
			double myMassTo = 0;
			FarPoint.Win.Spread.CellType.NumberCellType nCell = new FarPoint.Win.Spread.CellType.NumberCellType();
			nCell.DecimalPlaces = 4;

			ctr++;
			myMassTo = MassToUnit();// use this call as it clears out the mass balance
			shv.Cells[rowend, ctr].Value = MassToUnit();
			shv.Cells[rowend, ctr].CellType = nCell;

			ctr++;
			myMassFrom = MassFromUnit();
			shv.Cells[rowend, ctr].Value = myMassFrom;
			shv.Cells[rowend, ctr].CellType = nCell;

			ctr++;
			// The difference is mass out minus mass in, using the values already read.
			shv.Cells[rowend, ctr].Value = myMassFrom - myMassTo;
			shv.Cells[rowend, ctr].CellType = nCell;

			ctr++;
			shv.Cells[rowend, ctr].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

			return rowend;
		}

		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit ctc = new MassAndEnergyFlowsProcessUnit();
			return ctc.MassToUnit((Custom2DElement)this);
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit ctc = new MassAndEnergyFlowsProcessUnit();
			return ctc.MassFromUnit(this);
		}

		/// <summary>
		/// Formats the volume to two decimals followed by ", " and the unit; for example 3.14159
		/// becomes "3.14, " plus the unit text. VolumeDesignToUnit does the same with the design
		/// volume.
		/// </summary>
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit bc = new MassAndEnergyFlowsProcessUnit();
			int decim = 2;
			var format = "{0:f" + decim.ToString() + "}";
			double myVolume = bc.VolumeToUnit(this);
			string myVunit = bc.ProcessStreamVolumeUnits();
			var myvol = string.Format(format, myVolume) + ", " + myVunit;
			return myvol;
		}

		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit bc = new MassAndEnergyFlowsProcessUnit();
			int decim = 2;
			var format = "{0:f" + decim.ToString() + "}";
			double myVolume = bc.VolumeDesignToUnit(this);
			string myVunit = bc.ProcessStreamVolumeUnits();
			var myvol = string.Format(format, myVolume) + ", " + myVunit;
			return myvol;
		}

		/// <summary>
		/// Writes a block from row + 2: "Equipment" with type, number and material; "Operating
		/// Conditions" at row + 7 with temperature and pressure; and "Mass Balance" at row + 11. It
		/// right-aligns columns 3 and 4 from row to row + 12, then lists reactions from row + 12.
		/// It returns the row after the reactions.
		/// </summary>
		public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
		{
			int rowend = 0;
			rowend = row;
			rowend++;//blank line
			rowend++;
			pdc.Cells[rowend, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[rowend, 1].Text = "Equipment";

			rowend++;
			pdc.Cells[rowend, 1].Text = "Type";
			// As in EquipmentList, an empty type is replaced by processType and keeps that value
			// afterwards.
			if (equipmentType == "")
				equipmentType = processType;
			pdc.Cells[rowend, 3].Text = equipmentType;

			rowend++;
			pdc.Cells[rowend, 1].Text = "Number of units";
			pdc.Cells[rowend, 3].Text = numberOf.ToString();

			rowend++;
			pdc.Cells[rowend, 1].Text = "Materials Of Construction";
			pdc.Cells[rowend, 3].Text = materialsOfConstruction.ToString();

			rowend++;
			rowend++;
			pdc.Cells[rowend, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[rowend, 1].Text = "Operating Conditions";
			rowend++;
			pdc.Cells[rowend, 1].Text = "Temperature";
			pdc.Cells[rowend, 3].Text = this.Temperature.Temperature;
			pdc.Cells[rowend, 4].Text = this.Temperature.Unit;
			rowend++;
			pdc.Cells[rowend, 1].Text = "Pressure";
			pdc.Cells[rowend, 3].Text = this.Pressure.Pressure;
			pdc.Cells[rowend, 4].Text = this.Pressure.Unit;

			rowend++;
			rowend++;
			pdc.Cells[rowend, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[rowend, 1].Text = "Mass Balance";
			rowend++;

			for (int x = row; x <= rowend; x++)
			{
				pdc.Cells[x, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
				pdc.Cells[x, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
			}

			ArrayList reactionsComp = new ArrayList();
			// Iterating the reaction list throws NullReferenceException if reactionExtList is
			// null.
			foreach (Reaction reaction in reactionExtList.ReactionList)
			{
				reactionsComp.Add(reaction);
			}

			rowend = this.reactionExtList.WriteReactionsPDC(rowend, pdc, this.reactionExtList.ReactionList);

			rowend++;

			return rowend;
		}

		#endregion Reports

		#region Element Behaviour
		/// <summary>
		/// Returning false stops the element's text from being edited in place.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}

		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

			// A null plug point is ignored. For a connection point named "Charge In" or "Charge
			// Out", the connected owner's outline turns MediumOrchid, and a ProcessStream owner
			// gets that name as its description.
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

		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);

			// Resets the owner's outline to black for every connection point. Only the charge
			// names also clear the stream description. There is no null check here, so plugPoint
			// must not be null.
			plugPoint.Owner.Style.OutlineProperties.Color = Color.Black;
			if (connectionPoint.Name == "Charge In" || connectionPoint.Name == "Charge Out")
			{
				if (plugPoint.Owner is ProcessStream)
					((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "";
			}
		}
		#endregion

	}
}
