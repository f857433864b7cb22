/*
 * Provides a diagram element for a falling-film evaporator process unit. It draws either a vessel
 * symbol with tubes and a band or, in block mode, a filled rectangle with text. It holds the
 * unit's operating and design parameters and the reactions, and writes them to an archive, to XML
 * and to spreadsheet rows. The constructor builds the heat-transfer and design point collections.
 * OnAddToDiagram adds every connection point, places the equipment tag and calls
 * PositionConnectionPoints. The tag is then kept at the element centre plus a stored offset by
 * OnSizePositionChanged, while MoveElementPointCallback changes that offset. SerializeObjectInfo
 * and DeserializeObjectInfo must write and read the same fields in the same order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;

using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
	/// <summary>
	/// Diagram element for a falling-film evaporator. It implements the process-unit, reactor,
	/// design-point, results, volume and evaporation-rate interfaces on top of Custom2DElement, and
	/// exposes its parameters as property-grid properties grouped by category.
	/// </summary>
	[TypeConverter(typeof(CycadElementTypeConverter))] 
	[Description("EvaporatorFallingFilm")]
	[CustomElementType("EvaporatorFallingFilm", "Alex", "Deprecated")]
  [CycadElement("Process Unit"), Serializable]
  public class EvaporatorFallingFilm : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IProcessUnitResultsExtended, IVolume, IEvaporationRate
  {    
    #region Instance Data    
    // drawing and appearance parameters
    bool drawAsBlock = false;
    /// <summary>
    /// Backing field for UndoableProperty. It is not serialized or copied in CloneInternals.
    /// </summary>
    private string undoableProperty;
    
    // general equiment identification and reporting parameters
    private bool active = true;
    /// <summary>
    /// Starts at -1 until a ProcessUnitID is assigned. The property setter stores the value without
    /// raising change events.
    /// </summary>
    private int processUnitID = -1;
    /// <summary>
    /// Overwritten by the ProcessType getter on each read, and used directly by EquipmentList and
    /// ProcessDesignCriteria when equipmentType is empty.
    /// </summary>
    private string processType = "";
    private string equipmentTag = "";
    private string equipmentDescription = "";
    private string equipmentType = "";

    // reaction parameters
    string reactions = "Reactions";
    /// <summary>
    /// Held for ReactionSingle only. It is neither serialized nor cloned.
    /// </summary>
    Reaction reactionSingle;
    ArrayList reactionList = new ArrayList();
    /// <summary>
    /// Holds the reactions that are serialized, cloned, written to XML and written to the design
    /// criteria sheet.
    /// </summary>
    ReactionExtList reactionExtList = new ReactionExtList(); 

    // flowsheet validation parameters
    ArrayList componentsList = new ArrayList();
    /// <summary>
    /// Exposed through SelectedList, whose setter raises change events named "Selected".
    /// </summary>
    ArrayList selectedList = new ArrayList();

    // temperature and pressure parameters
    VolumeAndUnit volume = new VolumeAndUnit();
    TemperatureAndUnit temperature = new TemperatureAndUnit();
    PressureAndUnit pressure = new PressureAndUnit();
    /// <summary>
    /// Written to the design criteria sheet as a percentage and unit.
    /// </summary>
    ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
    
    // mass and energy balance parameters
    eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
    /// <summary>
    /// Parsed in ProcessDesignCriteria. A value of zero, or one that cannot be parsed, leaves the
    /// evaporation rate row off the sheet.
    /// </summary>
    EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
    eEvaporatorModel evaporatorModel = eEvaporatorModel.EvaporationRate;
    eReactorModel reactorModel = eReactorModel.Extent;
    /// <summary>
    /// Written to XML and to the equipment list. It is neither serialized nor cloned, so a loaded
    /// element starts with a new default object here.
    /// </summary>
    EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();

    // design
    eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
    HeatTransfer heatTransfer = new HeatTransfer();
    TemperatureAndUnit boilingPointRise = new TemperatureAndUnit();
    EnergyLoss heatLoss = new EnergyLoss();
    /// <summary>
    /// Plain double that is serialized, cloned and written to XML as ToString(). Its default is 0.
    /// </summary>
    double steamEconomy;
    
    // connection points
    ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.South, "Inlet");
    /// <summary>
    /// The inlet, both outlets, the two heat-transfer points and the design point are added to
    /// ConnectionPoints in OnAddToDiagram. Only the inlet and the heat-transfer points get offsets
    /// in PositionConnectionPoints.
    /// </summary>
    ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.BottomRight, "Outlet");
    ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.North, "Vapour");
    HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.West, "Heat Transfer Inlet");
    HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Outlet, ElementPointPositionType.NorthEast, "Heat Transfer Outlet");
    /// <summary>
    /// Collection of the two heat-transfer points. It is null after a load whose archive recorded
    /// no heat-transfer points.
    /// </summary>
    ConnectionPointCollection heatTransferPoints;
    DesignPoint designpt = new DesignPoint(ConnectionPointType.Inlet, ElementPointPositionType.NorthWest, "Design Point");
    ConnectionPointCollection designPoints;
    
    // equipment number location
    ControlPoint pTagControlPoint;
    /// <summary>
    /// Location of the equipment tag. It is serialized, recomputed from the centre and offset on
    /// every size or position change, and used as the centre of the drawn tag.
    /// </summary>
    Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Distance);
    /// <summary>
    /// Offset of the tag from the element centre. It is not serialized: it is rebuilt from the
    /// location on load and updated when the tag handle is dragged.
    /// </summary>
    Point2D pTagControlPointOffset;

    // number of pieces of equipment that this icon symbolises
    int numberOf = 1;

    // Calculation mode
    eDesignMode designMode = eDesignMode.Design;

    #endregion Instance Data
    #region Construction

    /// <summary>
    /// Constructor.
    /// </summary>
    public EvaporatorFallingFilm()
    {
      // set default style
      MeasurementUnit weight = new MeasurementUnit(0.5, MeasurementUnitType.Point);
      // Sets a default outline weight of 0.5 point for the element's style.
      Style.OutlineProperties.Weight = new LineWeight(weight);
      // The collection has just been created, so the two heat-transfer points are added here. The
      // same point objects are also added to ConnectionPoints when the element is added to a
      // diagram.
      heatTransferPoints = new ConnectionPointCollection(this);
      // set default connection points
      if (heatTransferPoints.Count == 0)
      {
        // add connection points
        heatTransferPoints.Add(heatTransferPtIn);
        heatTransferPoints.Add(heatTransferPtOut);
      }

      // The design point goes into its own collection. DesignPoints is the property over the same
      // field.
      designPoints = new ConnectionPointCollection(this);
      if (DesignPoints.Count == 0)
      {
        // add connection points
        designPoints.Add(designpt);
      }

      // The boiling point rise is held as text. It starts at "0.0" so that XML and other consumers
      // see a number rather than an empty value.
      boilingPointRise.Temperature = "0.0";

    }

    #endregion Construction
    #region ICycadSerializable

    /// <summary>
    /// Constructor.
    /// </summary>
    protected EvaporatorFallingFilm(StructuredDeserializationArchive archive): base (archive)
    {
    }

    /// <summary>
    /// Serializes the object info part for the element.
    /// </summary>
    protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
    {
      base.SerializeObjectInfo(archive);
      // Writes the current archive version, 2.0.0.4. DeserializeObjectInfo compares against this
      // to decide which trailing fields are present, so any field appended after "active" needs a
      // newer version here and a read gated on that version.
      archive.WriteVersion(2, 0, 0, 4); 
      // From here on, each write must match a read in DeserializeObjectInfo in the same position.
      // Reordering either side shifts every later field.
      archive.WriteObject(reactionExtList);
      archive.WriteObject(volume);
      archive.WriteObject(temperature);
      archive.WriteObject(pressure);
      archive.WriteObject(volumeUtilisation);
      // The four enums are written as Int16 values in a fixed order: energy balance, evaporator
      // model, reactor model, design mode.
      archive.Write((Int16)energyBalance);
      archive.Write((Int16)evaporatorModel);
      archive.Write((Int16)reactorModel);
      archive.Write((Int16)designMode);
      archive.Write(processUnitID);
      archive.Write(equipmentTag);
      archive.Write(equipmentDescription);
      archive.Write(processType);
      archive.WriteObject(evaporationRate);
      archive.Write((Int16)materialsOfConstruction);
      // A null collection is written as a count of 0, so the reader creates no points and leaves
      // its own collection null.
      if (heatTransferPoints == null)
      {
        archive.Write((int)0);
      }
      else
      {
        // Each heat-transfer point is written as an object after its count. The cast expects every
        // item to be a HeatTransferPoint.
        archive.Write((int)heatTransferPoints.Count);
        for (int i = 0; i < heatTransferPoints.Count; i++)
        {
          HeatTransferPoint pt = (HeatTransferPoint)(heatTransferPoints[i]);
          archive.WriteObject(pt);
        }
      }

      if (designPoints == null)
      {
        archive.Write((int)0);
      }
      else
      {
        archive.Write((int)designPoints.Count);
        for (int i = 0; i < designPoints.Count; i++)
        {
          DesignPoint pt = (DesignPoint)(designPoints[i]);
          archive.WriteObject(pt);
        }
      }

      // The design point field is written again on its own after the collection. It is read back
      // separately into designpt.
      archive.WriteObject(designpt);
      // Only the tag location is stored. The offset is derived again when the archive is read.
      DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
      archive.WriteObject(heatLoss);
      archive.Write(steamEconomy);
      archive.WriteObject(heatTransfer);
      archive.WriteObject(boilingPointRise);
      archive.Write(numberOf);
      archive.Write(drawAsBlock);
      archive.Write(equipmentType);
      archive.Write(active);    
    }

    /// <summary>
    /// Deserializes the object info part for the element.
    /// </summary>
    protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
    {
      int n;

      base.DeserializeObjectInfo(archive);
      // The version read back decides the layout of the rest of the archive: the reaction format
      // below and the optional fields at the end.
      int version = archive.ReadVersion(2, 0, 0, 4);
      if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
      {
        n = archive.ReadInt32();
        for (int i = 0; i < n; i++)
        {
          Reaction reac = archive.ReadObject() as Reaction;
          reactionExtList.ReactionList.Add(reac);
        }
      }
      else
      {
        reactionExtList = archive.ReadObject() as ReactionExtList;
      }
      // These reads use "as", so an object of an unexpected type becomes null rather than
      // throwing.
      volume = archive.ReadObject() as VolumeAndUnit;
      temperature = archive.ReadObject() as TemperatureAndUnit;
      pressure = archive.ReadObject() as PressureAndUnit;
      volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
      energyBalance = (eEnergyBalance)(Int16)archive.ReadInt32();
      evaporatorModel = (eEvaporatorModel)(Int16)archive.ReadInt32();
      reactorModel = (eReactorModel)(Int16)archive.ReadInt32();
      designMode = (eDesignMode)(Int16)archive.ReadInt32();
      processUnitID = archive.ReadInt32();
      equipmentTag = archive.ReadString();
      equipmentDescription = archive.ReadString();
      processType = archive.ReadString();
      evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
      materialsOfConstruction = (eVesselMaterialsOfConstruction)(Int16)archive.ReadInt32();
      Int32 count = 0;
      count = archive.ReadInt32();
      // When loading, the collection fields are only set here, because the archive constructor
      // does not build them. A count of 0 leaves heatTransferPoints null, which
      // SerializeObjectInfo writes back as 0.
      if (heatTransferPoints == null && count > 0)
      {
        heatTransferPoints = new ConnectionPointCollection(this);
      }
      if (heatTransferPoints != null)
      {
        HeatTransferPoint templet = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.West);
        for (int i = 0; i < count; i++)
        {
          HeatTransferPoint pt = archive.ReadObject() as HeatTransferPoint;
          if (heatTransferPoints != null)
          {
            heatTransferPoints.Add(pt);
          }
        }
      }

      count = 0;
      count = archive.ReadInt32();
      // Same pattern as the heat-transfer points: a collection is created only when at least one
      // design point was saved.
      if (designPoints == null && count > 0)
      {
        designPoints = new ConnectionPointCollection(this);
      }
      if (designPoints != null)
      {
        for (int i = 0; i < count; i++)
        {
          DesignPoint pt = archive.ReadObject() as DesignPoint;
          if (designPoints != null)
          {
            designPoints.Add(pt);
          }
        }
      }

      designpt = archive.ReadObject() as DesignPoint;
      pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
      // The tag's offset is not written: it is taken back from the place read, from the
      // centre OnSizePositionChanged places it from.
      pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
      heatLoss = archive.ReadObject() as EnergyLoss;
      steamEconomy = archive.ReadDouble();
      heatTransfer = archive.ReadObject() as HeatTransfer;
      boilingPointRise = archive.ReadObject() as TemperatureAndUnit;
      if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
      {
        numberOf = archive.ReadInt32();
      }
      if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
      {
        drawAsBlock = archive.ReadBoolean();
      }
      if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
      {
        equipmentType = archive.ReadString();
      }
      if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
      {
        active = archive.ReadBoolean();
      }
    }

    #endregion ICycadSerializable
    #region BaseObject methods

    /// <summary>
    /// Copy all properties of the source element into this element.
    /// </summary>
    protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
    {
      // The base class copies its own state first. The cast then fails quietly and returns if the
      // copy is not an EvaporatorFallingFilm.
      base.CloneInternals(shallowCopy, resetNontransferableData);

      EvaporatorFallingFilm newElement = shallowCopy as EvaporatorFallingFilm;
      if (newElement == null)
      {
        return;
      }

      // Reference-typed parameters are cloned so that later edits to the copy do not change the
      // source. Fields not assigned below keep whatever the shallow copy already holds.
      newElement.reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
      newElement.Volume = (VolumeAndUnit)this.Volume.Clone();
      newElement.Temperature = (TemperatureAndUnit)this.Temperature.Clone();
      newElement.Pressure = (PressureAndUnit)this.Pressure.Clone();
      newElement.VolumeUtilisation = (ValueAndPercentage)this.VolumeUtilisation.Clone();
      // EnergyBalance and ProcessType are set through their properties, which compare values
      // first. The enums and strings after them are assigned to fields directly.
      newElement.EnergyBalance = this.energyBalance;
      newElement.evaporatorModel = this.evaporatorModel;
      newElement.reactorModel = this.reactorModel;
      newElement.designMode = this.designMode;
      newElement.equipmentTag = this.equipmentTag;
      newElement.equipmentDescription = this.equipmentDescription;
      newElement.ProcessType = this.processType;
      newElement.Style = (Style)this.Style.Clone();
      newElement.Size = this.Size;
      // HeatLoss, HeatTransfer and BoilingPointRise are cloned as well, so the copy and the
      // source do not share these objects afterwards.
      newElement.HeatLoss = (EnergyLoss)this.heatLoss.Clone();
      newElement.SteamEconomy = this.steamEconomy;
      newElement.HeatTransfer = (HeatTransfer)this.heatTransfer.Clone();
      newElement.BoilingPointRise = (TemperatureAndUnit)this.boilingPointRise.Clone();
      newElement.EquipmentType = this.equipmentType;
      // The tag location and offset are copied together, so that OnSizePositionChanged and
      // OnAddToDiagram place the copy's tag the same way relative to its centre.
      newElement.pTagControlPointLocation = this.pTagControlPointLocation;
      newElement.pTagControlPointOffset= this.pTagControlPointOffset;
    }

    [Browsable(false)]
    public override string FriendlyTypeName
    {
      get
      {
        return "EvaporatorFallingFilm";
      }
    }

    /// <summary>
    /// Description text.
    /// </summary>
    [Browsable(false)]
    public override string Description
    {
      get
      {
        return "EvaporatorFallingFilm";
      }
    }

    /// <summary>
    /// Text description that is drawn when the unit is drawn as a block.
    /// </summary>
    [Category("Appearance")]
    [Description("Text description that is drawn when the unit is drawn as a block.")]
    [InvalidateOnChanged(true), Recordable(true), Hookable(true), MergableProperty(false)]
    [CycadElement]
    public new string Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        // Changing and changed events bracket the assignment, with a repaint in between, and only
        // when the text actually differs. The same pattern is used by the Visible, Style, Size,
        // Opacity and PinPoint setters.
        if (this.Text != value)
        {
          this.RaisePropertyChangingEvent("Text", false);
          base.Text = value;
          this.Invalidate();
          this.RaisePropertyChangedEvent("Text", false);
        }
      }
    }

    [Category("Appearance"), CycadElement]
    [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
    public bool DrawAsBlock
    {
      get
      {
        return drawAsBlock;
      }
      set
      {
        // DrawShape branches on this flag, so a change triggers a repaint between the change
        // events.
        if (drawAsBlock != value)
        {
          RaisePropertyChangingEvent("DrawAsBlock");
          drawAsBlock = value;
          Invalidate();
          RaisePropertyChangedEvent("DrawAsBlock");
        }
      }
    }

    /// <summary>
    /// Non-Undoable Property for Example
    /// </summary>
    [Category("Custom Properties"), Description("Gets or sets the NonUndoableProperty's value.")]
    [InvalidateOnChanged(true)]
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

    /// <summary>
    /// Visible.
    /// </summary>
    [Category("Appearance"), CycadElement]
    [Description("Visibility")]
    [InvalidateOnChanged(true), Recordable(true), Hookable(true), MergableProperty(false)]
    public new bool Visible
    {
      get
      {
        return base.Visible;
      }
      set
      {
        if (this.Visible != value)
        {
          this.RaisePropertyChangingEvent("Visible", false);
          base.Visible = value;
          this.Invalidate();
          this.RaisePropertyChangedEvent("Visible", false);
        }
      }
    }

    /// <summary>
    /// The style used to draw the element.
    /// </summary>
    [Category("Appearance"), CycadElement]
    [Description("Style")]
    public new Style Style
    {
      get
      {
        return base.Style;
      }
      set
      {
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
    /// The layers that the element belongs to.
    /// </summary>
    [Category("Appearance"), CycadElement]
    [Description("Set the layer to which this drawing element belongs.")]
    public new ElementLayerCollection Layers
    {
      get
      {
        return base.Layers;
      }
    }

    /// <summary>
    /// The size of the element return the actual size of the element.
    /// </summary>
		[Category("Appearance")]
    [Description("Size"), CycadElement]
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
          RaisePropertyChangingEvent("Size", true);
          base.Size = value;
          Invalidate();
          RaisePropertyChangedEvent("Size", true);
        }
      }
    }
    

    /// <summary>
    /// The opacity of the element from 0 to 1.
    /// </summary>
    [Category("Appearance"), CycadElement]
    [Description("Opacity")]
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
          this.RaisePropertyChangingEvent("Opacity", false);
          base.Opacity = value;
          Invalidate();
          this.RaisePropertyChangedEvent("Opacity", false);
        }
      }
    }

    /// <summary>
    /// The element pin point.
    /// </summary>
    [Category("Appearance"), CycadElement]
    [Description("Pinpoint")]
    public new ElementPinPoint PinPoint
    {
      get
      {
        return base.PinPoint;
      }
      set
      {
        if (this.PinPoint != value)
        {
          this.RaisePropertyChangingEvent("Pinpoint", false);
          base.PinPoint = value;
          this.Invalidate();
          this.RaisePropertyChangedEvent("Pinpoint", false);
        }
      }
    }

    #endregion BaseObject methods
    #region Properties

    /// <summary>
    /// HeatTransferSpecificationPropertyObject, specifies the heat transfer type in addition to the duty of the unit.
    /// </summary>
    [Category("EnergyBalance")]
    [CycadElement, Description("Set the values for the heat transfer equipment for this unit.")]
    public HeatTransfer HeatTransfer
    {
      get
      {
        return heatTransfer;
      }
      set
      {
        // The assignment raises no change events. Model, ReactorModel, DesignMode, ProcessUnitID,
        // DesignPoint and DesignPoints setters behave the same way.
        if (heatTransfer != value)
        {
          heatTransfer = value;
        }
      }
    }

    /// <summary>
    /// Heat Loss parameter
    /// </summary>
    [Category("EnergyBalance"), CycadElement]
    public EnergyLoss HeatLoss
    {
      get
      {
        return heatLoss;
      }
      set
      {
        if (heatLoss != value)
        {
          RaisePropertyChangingEvent("HeatLoss");
          heatLoss = value;
          RaisePropertyChangedEvent("HeatLoss");
        }
      }
    }

    /// <summary>
    /// SteamEconomy Parameter
    /// </summary>
    [Category("Calculation"), CycadElement]
    [Description("The amount of water evaporated per ton of steam provided. This is used to calculate the steam supply to the evaporator.")]
    public double SteamEconomy
    {
      get
      {
        return steamEconomy;
      }
      set
      {
        if (steamEconomy != value)
        {
          // Events for this property carry the name "Steam Efficiency", not the property name.
          // Listeners matching on the name must use that string.
          RaisePropertyChangingEvent("Steam Efficiency");
          steamEconomy = value;
          RaisePropertyChangedEvent("Steam Efficiency");
        }
      }
    }

    /// <summary>
    /// Boiling Point Rise property above that of pure water
    /// </summary>
    [Category("Calculation"), CycadElement]
    [Description("The increase of the boiling point of the solution above that of pure water due to salts in solution.")]
    public TemperatureAndUnit BoilingPointRise
    {
      get
      {
        return boilingPointRise;
      }
      set
      {
        if (boilingPointRise != value)
        {
          // The event name here is "Boiling Point Rise", with spaces.
          RaisePropertyChangingEvent("Boiling Point Rise");
          boilingPointRise = value;
          RaisePropertyChangedEvent("Boiling Point Rise");
        }
      }
    }

    /// <summary>
    /// Represents the value of the components list.
    /// </summary>
    [Category("Process Unit"), Browsable(false)]
    public ArrayList ComponentsList
    {
      get
      {
        return componentsList;
      }
      set
      {
        // This same list is handed to the design point in OnAddToDiagram.
        componentsList = value;
      }
    }

    /// <summary>
    /// Represents the value of the selected list in the combo box.
    /// </summary>
    [Browsable(false)]
    public ArrayList SelectedList
    {
      get
      {
        // Returns the field as it stands, which is null only if null was assigned.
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
    /// Active setting
    /// </summary>
    [Category("Calculation"), Description("Set whether the unit is to be calculated."), CycadElement]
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

    /// <summary>
    /// Set the process unit ID
    /// </summary>
    [Category("Process Unit"), Description("The ProcessUnitID value, which is set automatically"), CycadElement]
    [ReadOnly(true)]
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
    /// Set the process type in the Process Unit property.
    /// </summary>
    [Category("Process Unit"), Description("Gets or sets the Process Type."), CycadElement]
    public string ProcessType
    {
      get
      {
        // Derives the type name from the second dot-separated part of ToString() and stores it in
        // the field on every read. For "DorvoTec.EvaporatorFallingFilm" this gives
        // "EvaporatorFallingFilm". A value set through the setter is replaced the next time the
        // getter runs.
        string s1 = this.ToString();
        string[] words = { "", "" };
        words = s1.Split('.');
        this.processType = words[1];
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
    /// Set the connection points that are supported by this element. 
    /// </summary>
    [Category("Process Unit"), Description("Sets the values for the Connection Points."), CycadElement]
    [InvalidateOnChanged(true)]
    public new ConnectionPointCollection ConnectionPoints
    {
      get
      {
        return base.ConnectionPoints;
      }
    }

    /// <summary>
    /// Gets or sets the equipment tag name or number.
    /// </summary>
    [Category("Process Unit"), Description("The equipment number or tag."), CycadElement]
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
          // DrawText draws the tag, so a change repaints. No change events are raised for the tag,
          // the description or the type.
          equipmentTag = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets the equipment description.
    /// </summary>
    [Category("Process Unit"), Description("A description of the equipment."), CycadElement]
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

    /// <summary>
    /// The type, model or additional name of the equipment
    /// </summary>
    [Category("Process Unit"), Description("The type, model or additional name of the equipment."), CycadElement]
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
    /// The type of evaporator model to use in sizing and costing.
    /// </summary>
    [Category("Calculation"), Description("The type of evaporator model to be used."), CycadElement]
    public eEvaporatorModel Model
    {
    	get
    	{
    		return evaporatorModel;
    	}
    	set
    	{
    		if (evaporatorModel != value)
    		{
    			evaporatorModel = value;
    		}
    	}
    }

    /// <summary>
    /// The type of reactor model to use in sizing and costing.
    /// </summary>
    [Category("Calculation"), Description("The type of reactor model to be used.")]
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
    /// Gets or sets the equipment tag position.
    /// </summary>
    [Category("Process Unit"), Description("Position of the TagControlPoint"), ReadOnly(true)]
    public Point2D EquipmentTagControlPoint
    {
      get
      {
        return this.pTagControlPointLocation;
      }
      set
      {
        Point2D newPosition = value;
        if (pTagControlPointLocation != newPosition)
        {
          // Wrapping the assignment in size-position events as well as property events lets the
          // framework treat a tag move like a geometry change of the element.
          RaisePropertyChangingEvent("pTagControlPoint");
          RaiseSizePositionChangingEvent();

          pTagControlPointLocation = newPosition;

          RaiseSizePositionChangedEvent();
          RaisePropertyChangedEvent("pTagControlPoint");
        }
      }
    }


    /// <summary> 
    /// See parent, This allows the addition of a control point to the element.
    /// </summary>
    protected override ControlPointCollection BuildControlPoints()
    {
      //  create and set control points records and default values
      ControlPointCollection arr = base.BuildControlPoints();
      // The tag control point is created only once. It is added to the collection on every
      // build, and later builds reuse the existing field.
      if (pTagControlPoint == null)
      {
        // The handle starts with no anchor position and an empty offset. Its location always comes
        // from GetElementPointLocationCallback.
        pTagControlPoint = new ControlPoint(ElementPointPositionType.None, Point2DExtended.Empty);
        pTagControlPoint.FillColor = Color.Yellow;
      }
      arr.Add(pTagControlPoint);
      return arr;
    }


    /// <summary>
    /// See parent, the tag control point is handled by this element.
    /// </summary>
    public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
    {
      // Claims the callbacks only for the tag handle. Every other element point falls through to
      // the base class.
      if (elementPoint == pTagControlPoint)
      {
        return true;
      }
      else
      {
        return base.GetElementPointCallbackSupported(elementPoint);
      }

    }

    /// <summary>
    /// See parent, returns the location of the tag control point.
    /// </summary>
    public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
    {
      Point2D loc = new Point2D(BoundingRectangle.Left, BoundingRectangle.Bottom);
      if (elementPoint == pTagControlPoint)
      {
        // The tag handle is reported at the stored tag location, not at a position derived from
        // the bounding rectangle.
        return pTagControlPointLocation;
      }
      else
      {
        return base.GetElementPointLocationCallback(elementPoint);
      }

    }

    /// <summary>
    /// See parent.
    /// </summary>
    public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
    {
      // Every element point is allowed to move, and the offset is never adjusted.
      return true;
    }

    /// <summary>
    /// Moves the tag control point and keeps its offset from the centre of the element.
    /// </summary>
    public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
    {
      // Only the tag handle is moved here. Other points are not passed on to the base class.
      if (elementPoint == this.pTagControlPoint)
      {
        Point2D loc = EquipmentTagControlPoint;
        loc.Offset(offset);

        // The offset is updated before the location is stored, so a later OnSizePositionChanged
        // rebuilds the same spot. With the centre at (1, 2) and the tag at (1, 3.875), a drag of
        // (0.5, 0) gives a location of (1.5, 3.875) and an offset of (0.5, 1.875).
        pTagControlPointOffset.X = loc.X - this.BoundingRectangle.Center.X;
        pTagControlPointOffset.Y = loc.Y - this.BoundingRectangle.Center.Y;
        EquipmentTagControlPoint = loc;
      }
    }

    /// <summary>
    /// See parent operations performed on being added to a diagram.
    /// This is used primarily to update from component dialog choices.
    /// </summary>
    protected override void OnAddToDiagram(Document document)
    {
      base.OnAddToDiagram(document);

      // The design point receives the element's current component list each time the element is
      // added to a diagram.
      this.designpt.ComponentsList = this.componentsList;

      // Connection points are added only when the element has none, so a re-add or a loaded
      // element with points does not get duplicates. The tag is placed only in this branch as
      // well.
      if (ConnectionPoints.Count == 0)
      {
        this.ConnectionPoints.Add(input1);
        this.ConnectionPoints.Add(output1);
        this.ConnectionPoints.Add(output2);
        this.ConnectionPoints.Add(heatTransferPtIn);
        this.ConnectionPoints.Add(heatTransferPtOut);
        this.ConnectionPoints.Add(designpt);

        /* Calculate the tag control point location based on the bounding rectangle. */
        Point2D center = BoundingRectangle.Center;
        // This puts the tag below the centre by 1.5 times half the height. For an element 2.5
        // high, the tag is placed 1.875 below the centre, which is 0.625 below the bottom edge.
        // Only the first add places it, and only when no offset is stored (a pasted copy keeps its own).
        if (pTagControlPointOffset == new Point2D())
          pTagControlPointOffset.Y = BoundingRectangle.Height / 2 * 1.5;
        center.Offset(pTagControlPointOffset);
        pTagControlPointLocation = center;
      }
      // A boiling point rise that has not been set before the element is added to the diagram
      // is defaulted to 0.0 here.
      if (string.IsNullOrEmpty(this.boilingPointRise.Temperature))
      {
        this.boilingPointRise.Temperature = "0.0";
      }

      // Runs on every add, so the inlet and heat-transfer offsets follow the size the element has
      // at that moment.
      this.PositionConnectionPoints();
    }

    /// <summary>
    /// See parent.
    /// </summary>
    protected override void OnSizePositionChanged(EventArgs e)
    {
      base.OnSizePositionChanged(e);

      // A size still in pixels (not sized yet) is replaced with a fixed 0.75 by 2.5 distance size. This
      // assigns to base.Size directly, so no change event is raised.
      if (Size.GetUnitType() == MeasurementUnitType.Pixel)
      {
        base.Size = new Size2D(new MeasurementUnit(0.750, MeasurementUnitType.Distance), new MeasurementUnit(2.5, MeasurementUnitType.Distance));
      }
      // Keeps the tag a fixed offset from the centre. With the centre at (2, 3) and an offset of
      // (0, 1.875), the tag sits at (2, 4.875). This runs after any default resize above, so it
      // uses the final bounding rectangle.
      Point2D center = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);

      center.X = center.X + pTagControlPointOffset.X;
      center.Y = center.Y + pTagControlPointOffset.Y;
      pTagControlPointLocation = center;


    }

    /// <summary>
    /// Number of items of equipment represented by this symbol
    /// </summary>
    [Category("Process Unit"), Description("The number of pieces of equipment that is represented by this symbol."), CycadElement]
    public int NumberOf
    {
      get
      {
        return numberOf;
      }
      set
      {
        // Raises change events even when the value does not change. No range check is made, so
        // zero or negative counts are stored as given.
        RaisePropertyChangingEvent("NumberOf", false);
        numberOf = value;
        RaisePropertyChangedEvent("NumberOf", false);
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
        if (designpt != value)
        {
          designpt = value;
        }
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
        if (designPoints != value)
        {
          designPoints = value;
        }
      }
    }

    /// <summary>
    /// Provides a sizing calculation versus a rating calculation
    /// </summary>
    [Category("Calculation"), Description("Sets the calculation mode.")]
    public eDesignMode DesignMode
    {
      get
      {
        return designMode;
      }
      set
      {
        if (designMode != value)
        {
          designMode = value;
        }
      }
    }
    
    #endregion Properties 
    #region Interface

    /// <summary>
    /// Reactions edit string
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [Category("Calculation")]
    [Description("Reactions Property Editor")]
    [InvalidateOnChanged(true), Hookable(true), MergableProperty(false)]
    [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
    [CycadElement]
    public string Reactions
    {
      get
      {
        return reactions;
      }
    }

    /// <summary>
    /// Reactions Property 
    /// </summary>
    [Browsable(false)]
    public ReactionExtList ReactionList
    {
      get
      {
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

    /// <summary>
    /// Volume Parameter
    /// </summary>
    [Category("Calculation"), Description("EvaporatorFallingFilm Volume"), CycadElement]
    [InvalidateOnChanged(true), Recordable(true), Hookable(true)]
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

    /// <summary>
    /// Vessel Materials of Construction Parameter
    /// </summary>
    [Category("Vessel"), Description("EvaporatorFallingFilm vessel materials of construction"), CycadElement]
    [InvalidateOnChanged(true), Recordable(true), Hookable(true)]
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
    /// Temperature Parameter
    /// </summary>
    [Category("Operating Conditions"), Description("EvaporatorFallingFilm Temperature"), CycadElement]
    [InvalidateOnChanged(true), Recordable(true), Hookable(true)]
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
    /// Pressure Parameter
    /// </summary>
    [Category("Operating Conditions"), Description("EvaporatorFallingFilm Pressure"), CycadElement]
    [InvalidateOnChanged(true), Recordable(true), Hookable(true)]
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
    /// Specify the mode of operation when carrying out an energy balance the evaporator. There are three modes
    /// Isothermal where the temperature and the boiling point rise are specified. Adiabatic where the
    /// the temperature and the heat flows are specified. Full where the temperature, the boiling point rise and
    /// the heat flows are specified. Isothermal should result in zero heat transfer. Adiabatic should result in
    /// an iteration over the temperature to achieve zero heat transfer.
    /// </summary>
    [Category("EnergyBalance"), CycadElement]
    public eEnergyBalance EnergyBalance
    {
      get
      {
        return this.energyBalance;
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
    /// Evaporation Rate Parameter
    /// </summary>
    [Category("Calculation"), CycadElement]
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

    /// <summary>
    /// Heat transfer rate specification.
    /// </summary>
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
          RaisePropertyChangingEvent("HeatTransferDuty");
          heatTransferDuty = value;
          RaisePropertyChangedEvent("HeatTransferDuty");
        }
      }
    }

    /// <summary>
    /// Set the volume utilisation, that percentage of the total volume that is in operation.
    /// </summary>
    [Category("Vessel"), Description("Percentage of the total volume that is active")]
    public ValueAndPercentage VolumeUtilisation
    {
      get
      {
        return volumeUtilisation;
      }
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

    /// <summary>
    /// Reactions Property 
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


    #endregion Interface
    #region Draw

    /// <summary>
    /// The predominant draw method that is called by the framework whenever the element is to be drawn.
    /// Renders the main body of the element, or a block with its text when drawn as a block.
    /// </summary>
    /// <param name="engine">IRenderEngine object which is created by the drawing. Includes the style parameters, with the graphics.</param>
    protected override void DrawShape(IRenderEngine engine)
    {
      if (drawAsBlock)
      {
        // Block mode fills and outlines the bounding rectangle, then centres the element's Text
        // inside it.
        Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
        Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);

        IRenderGraphics gx = engine.Graphics;
        Angle angle;
        angle = new Angle(0, AngleUnitType.Degree);
        // The graphics state is saved before the transform is set and restored before returning,
        // so the rotation does not leak into later drawing.
        IRenderGraphicsState state = gx.SaveState();
        TransformOperationQueue queue = new TransformOperationQueue();

        Point2D center = new Point2D();
        ParagraphText paragraphText = new ParagraphText(Text, Rectangle2D.Empty);
        if (paragraphText != null)
        {
          Size2D text = Rendering.MeasureString(engine, paragraphText.Text);
          Rectangle2D rectangleT = new Rectangle2D(
            BoundingRectangle.Center.X - text.Width / 2,
            BoundingRectangle.Center.Y - text.Height / 2,
            text.Width,
            text.Height);

          paragraphText.BoundingRectangle = BoundingRectangle;
          center = paragraphText.BoundingRectangle.Center;
          // A zero-degree rotation about the text centre, set as the graphics transform.
          queue.Enqueue(new TransformRotate(angle, center));
          gx.Transform = queue.GetCompositeMatrix(gx.UnitType);

          Point2D pagecenter = new Point2D();
          pagecenter.X = paragraphText.BoundingRectangle.Center.X;
          pagecenter.Y = paragraphText.BoundingRectangle.Center.Y;
          // The rectangle for the text has the element's full size and is centred on the
          // transformed centre point, so the paragraph wraps within the block.
          pagecenter = this.GetTransformedPoint(pagecenter);

          rectangleT = new Rectangle2D(
          pagecenter.X - BoundingRectangle.Width / 2,
          pagecenter.Y - BoundingRectangle.Height / 2,
          BoundingRectangle.Width,
          BoundingRectangle.Height);

          paragraphText.BoundingRectangle = rectangleT;

          // The paragraph is converted from world to page coordinates before it is filled onto the
          // graphics.
          CoordinateConverter.WorldToPage(this, paragraphText).RenderFill(gx);

        }

        gx.RestoreState(state);
        return;
      }

      else
      {


        double innerWidth = (double)((BoundingRectangle.Right - BoundingRectangle.Left) / 2);

        MeasurementUnit elip = new MeasurementUnit();
        // elip is one tenth of the height and sets the depth of the top and bottom arcs. For a
        // 0.75 by 2.5 element, elip is 0.25.
        elip = (BoundingRectangle.Bottom - BoundingRectangle.Top) / 10;
        MeasurementUnit width = new MeasurementUnit();
        width = BoundingRectangle.Width;
        MeasurementUnit height = new MeasurementUnit();
        height = BoundingRectangle.Height;
        Point2D pTopLeft = new Point2D();
        Point2D pTopRight = new Point2D();
        Point2D pBottomLeft = new Point2D();
        Point2D pBottomRight = new Point2D();

        pTopLeft.Y = BoundingRectangle.Top;
        // The vessel body is inset by 10% of the width on each side. For a width of 0.75, the body
        // runs 0.075 in from each edge and is 0.6 wide.
        pTopLeft.X = BoundingRectangle.Left + width * 0.1;
        pTopRight.Y = BoundingRectangle.Top;
        pTopRight.X = BoundingRectangle.Right - (width * 0.1);
        pBottomLeft.Y = BoundingRectangle.Bottom;
        pBottomLeft.X = BoundingRectangle.Left + width * 0.1;
        pBottomRight.Y = BoundingRectangle.Bottom;
        pBottomRight.X = BoundingRectangle.Right - (width * 0.1);


        Rectangle2D r1 = new Rectangle2D(pTopLeft.X, pTopLeft.Y, pTopRight.X - pTopLeft.X, pBottomLeft.Y - pTopLeft.Y);
        // r1b is the top band of height elip across the body, used for the top arc. r2 is the same
        // band at the bottom.
        Rectangle2D r1b = new Rectangle2D(pTopLeft.X, pTopLeft.Y, pTopRight.X - pTopLeft.X, elip);

        Rectangle2D r2 = new Rectangle2D(pBottomLeft.X, pBottomLeft.Y - elip, pTopRight.X - pTopLeft.X, elip);

        Point2D end1 = new Point2D();
        Point2D end2 = new Point2D();

        Polyspline polyspline = new Polyspline();

        // The top arc starts at 180 degrees and sweeps 180. The bottom arc starts at 0 and sweeps
        // 180. Together with the side lines they give the rounded vessel outline.
        Arc a1 = new Arc(r1b, 180, 180);
        end1.X = pTopRight.X;
        end1.Y = pTopRight.Y + elip;
        end2.X = pBottomRight.X;
        end2.Y = pBottomRight.Y - elip;
        Line l1 = new Line(end1, end2);
        Arc a2 = new Arc(r2, 0, 180);
        end1.X = pTopLeft.X;
        end1.Y = (pBottomLeft.Y) - elip;
        end2.X = pTopLeft.X;
        end2.Y = (pTopLeft.Y) + (elip / 2);
        // The left side runs from elip above the bottom up to half of elip below the top, where it
        // meets the start of the top arc.
        Line l2 = new Line(end1, end2);

        end1.X = pTopLeft.X;
        end1.Y = pTopLeft.Y + elip;
        end2.X = pTopRight.X;
        end2.Y = pTopRight.Y + elip;
        Line l3 = new Line(end1, end2);

        end1.X = pTopRight.X;
        end1.Y = pTopRight.Y + elip;
        end2.X = pBottomLeft.X;
        end2.Y = pBottomLeft.Y - elip;
        Line l4 = new Line(end1, end2);

        end1.X = pBottomLeft.X;
        end1.Y = pBottomLeft.Y - elip;
        end2.X = pBottomRight.X;
        end2.Y = pBottomRight.Y - elip;
        Line l5 = new Line(end1, end2);

        end1.X = pBottomRight.X;
        end1.Y = pBottomRight.Y - elip;
        end2.X = pTopLeft.X;
        end2.Y = pTopLeft.Y + elip;
        Line l6 = new Line(end1, end2);


        // Only a1, l1, a2 and l2 make up the filled outline, in that order, and CloseFigure joins
        // the last point back to the first.
        polyspline.AddToTail(a1);
        polyspline.AddToTail(l1);
        polyspline.AddToTail(a2);
        polyspline.AddToTail(l2);

        polyspline.CloseFigure(engine);

        Rendering.FillGeometryPrimitive(engine, polyspline);
        Rendering.DrawGeometryPrimitive(engine, polyspline);

        // Draws two horizontal lines across the body, elip below the top and elip above the
        // bottom. The tube lines below run between them.
        end1.X = pTopLeft.X;
        end1.Y = pTopLeft.Y + elip;
        end2.X = pTopRight.X;
        end2.Y = pTopRight.Y + elip;
        Rendering.DrawLine(engine, end1, end2);

        end1.X = pBottomLeft.X;
        end1.Y = pBottomLeft.Y - elip;
        end2.X = pBottomRight.X;
        end2.Y = pBottomRight.Y - elip;
        Rendering.DrawLine(engine, end1, end2);


        using (Style style = new Style())
        {
          MeasurementUnit weight = new MeasurementUnit(0.5, MeasurementUnitType.Point);
          style.OutlineProperties.Weight = new LineWeight(weight);
          engine.Graphics.SetStyle(style);
          MeasurementUnit pwidth = new MeasurementUnit();
          // Divides 80% of the width into 7 equal gaps and draws 6 vertical lines at the inner
          // divisions. For a width of 0.75, pwidth is about 0.0857, so the lines sit about 0.086
          // to 0.514 in from the left of the body.
          pwidth = BoundingRectangle.Width * 0.8 / 7;
          for (int i = 0; i < 6; i++)
          {
            end1.X = pTopLeft.X + pwidth * (i + 1);
            end1.Y = pTopLeft.Y + elip;
            end2.X = pBottomLeft.X + pwidth * (i + 1);
            end2.Y = pBottomRight.Y - elip;
            Rendering.DrawLine(engine, end1, end2);
          }
        }
        using (Style style = new Style())
        {
          MeasurementUnit weight = new MeasurementUnit(0.5, MeasurementUnitType.Point);
          style.OutlineProperties.Weight = new LineWeight(weight);
          engine.Graphics.SetStyle(style);
          // Builds a closed band just below the top line. It juts out 10% of the width on each
          // side and is 0.1·width + 0.1·height deep. For 0.75 by 2.5, it spans 0.075 outward and
          // from 0.25 to 0.575 below the top.
          end1.X = pTopLeft.X;
          end1.Y = pTopLeft.Y + elip;
          end2.X = pTopLeft.X - (width * 0.1);
          end2.Y = pTopLeft.Y + elip + (width * 0.1);
          Line midleft1 = new Line(end1, end2);
          end1.X = pTopLeft.X - (width * 0.1);
          end1.Y = pTopLeft.Y + elip + (width * 0.1);
          end2.X = pTopLeft.X - (width * 0.1);
          end2.Y = pTopLeft.Y + elip + (height * 0.1);
          Line midleft2 = new Line(end1, end2);
          end1.X = pTopLeft.X - (width * 0.1);
          end1.Y = pTopLeft.Y + elip + (height * 0.1);
          end2.X = pTopLeft.X;
          end2.Y = pTopLeft.Y + elip + (width * 0.1) + (height * 0.1);
          Line midleft3 = new Line(end1, end2);

          end1.X = pTopLeft.X;
          end1.Y = pTopLeft.Y + elip + (width * 0.1) + (height * 0.1);
          end2.X = pTopRight.X;
          end2.Y = pTopLeft.Y + elip + (width * 0.1) + (height * 0.1);
          Line midmiddle = new Line(end1, end2);

          end1.X = pTopRight.X;
          end1.Y = pTopLeft.Y + elip + (width * 0.1) + (height * 0.1);
          end2.X = pTopRight.X + (width * 0.1);
          end2.Y = pTopLeft.Y + elip + (height * 0.1);
          Line midright1 = new Line(end1, end2);
          end1.X = pTopRight.X + (width * 0.1);
          end1.Y = pTopLeft.Y + elip + (height * 0.1);
          end2.X = pTopRight.X + (width * 0.1);
          end2.Y = pTopLeft.Y + elip + (width * 0.1);
          Line midright2 = new Line(end1, end2);
          end1.X = pTopRight.X + (width * 0.1);
          end1.Y = pTopLeft.Y + elip + (width * 0.1);
          end2.X = pTopRight.X;
          end2.Y = pTopLeft.Y + elip;
          Line midright3 = new Line(end1, end2);

          end1.X = pTopRight.X;
          end1.Y = pTopLeft.Y + elip;
          end2.X = pTopLeft.X;
          end2.Y = pTopLeft.Y + elip;
          Line midtop = new Line(end1, end2);

          Polyspline polyline = new Polyspline();

          polyline.AddToTail(midleft1);
          polyline.AddToTail(midleft2);
          polyline.AddToTail(midleft3);
          polyline.AddToTail(midmiddle);
          polyline.AddToTail(midright1);
          polyline.AddToTail(midright2);
          polyline.AddToTail(midright3);
          polyline.AddToTail(midtop);

          // The eight segments are closed into one figure, then filled and outlined with the 0.5
          // point style set above.
          polyline.CloseFigure(engine);

          Rendering.FillGeometryPrimitive(engine, polyline);
          Rendering.DrawGeometryPrimitive(engine, polyline);

        }
      }

    }

    /// <summary>
    /// See parent.
    /// </summary>
    protected override void DrawText(IRenderEngine engine)
    {
      // The tag is drawn only when it is neither empty nor a single space.
      if (equipmentTag != "" && equipmentTag != " ")
      {
        RotateTag(engine);
      }
    }

    /// <summary>
    /// Draws the equipment tag, with an outline, centred on the tag control point.
    /// </summary>
    private void RotateTag(IRenderEngine engine)
    {
      using (Style style = new Style())
      {
        // The tag is middle-aligned vertically and near-aligned horizontally, with a thin outline.
        style.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
        style.TextProperties.HorizontalAlignment = StringAlignment.Near;
        style.OutlineProperties.Weight = LineWeight.Thin;

        // The tag font copies the name, size and style of the element's own font. It is disposed
        // when drawing ends.
        using (Font fontBase = new Font(
          Style.TextProperties.Font.Name,
          Style.TextProperties.Font.Size,
          Style.TextProperties.Font.Style)
          )
        {
          style.TextProperties.Font = fontBase;
          engine.Graphics.SetStyle(style);
          IRenderGraphics master = engine.Graphics;
          ParagraphText obj;
          obj = new ParagraphText("", Rectangle2D.Empty);
          obj.Text = equipmentTag;
          Size2D text = Rendering.MeasureString(engine, equipmentTag);
          // The text box is centred on the tag control point. A tag 0.4 wide and 0.1 high at (2,
          // 4.875) spans x 1.8 to 2.2 and y 4.825 to 4.925.
          obj.BoundingRectangle = new Rectangle2D(
            EquipmentTagControlPoint.X - text.Width / 2,
            EquipmentTagControlPoint.Y - text.Height / 2,
            text.Width,
            text.Height);

          Angle angle;
          angle = new Angle(0, AngleUnitType.Degree);
          IRenderGraphicsState state = master.SaveState();
          TransformOperationQueue queue = new TransformOperationQueue();

          Point2D center = new Point2D();

          if (obj != null)
          {
            // The rotation centre is the text box centre converted to page coordinates, because
            // the transform works in page space.
            center = CoordinateConverter.WorldToPage(this, obj.BoundingRectangle.Center);
          }
          if (obj == null)
          {
            return;
          }
          queue.Enqueue(new TransformRotate(angle, center));

          master.Transform = queue.GetCompositeMatrix(master.UnitType);

          master.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));

          // Draws the tag text, then a rectangle outline around it at 0.5 point weight, before the
          // saved graphics state is restored.
          CoordinateConverter.WorldToPage(this, obj).RenderFill(master);
          CoordinateConverter.WorldToPage(this, obj.BoundingRectangle).RenderOutline(master);

          master.RestoreState(state);
          return;
        }

      }
    }

    /// <summary>
    /// See parent.
    /// </summary>
    protected override void OnSizePositionChanging(EventArgs e)
    {
      base.OnSizePositionChanging(e);
    }

    /// <summary>
    /// Sets connection point offsets from the current size. Within this class it is called only
    /// from OnAddToDiagram, so a later resize does not change these offsets here. The outlets and
    /// the design point keep their default offsets.
    /// </summary>
    private void PositionConnectionPoints()
    {
      MeasurementUnit width = new MeasurementUnit();
      width = BoundingRectangle.Width;

      Point2D offset = new Point2D();
      offset.X = new MeasurementUnit(0, MeasurementUnitType.Distance);
      offset.Y = new MeasurementUnit(0, MeasurementUnitType.Distance);
      Point2D offset5 = new Point2D();
      offset5.X = new MeasurementUnit(0, MeasurementUnitType.Distance);
      offset5.Y = new MeasurementUnit(0, MeasurementUnitType.Distance);
      Point2D offset6 = new Point2D();
      offset6.X = new MeasurementUnit(0, MeasurementUnitType.Distance);
      offset6.Y = new MeasurementUnit(0, MeasurementUnitType.Distance);
      MeasurementUnit height = new MeasurementUnit();
      height = BoundingRectangle.Height;



      if (input1 != null)
      {
        offset5.Y = new MeasurementUnit(0, MeasurementUnitType.Distance);
        offset5.X = new MeasurementUnit(0, MeasurementUnitType.Distance);
        // The inlet's Y offset from its South anchor is h/10 + 0.05w + 0.05h. For 0.75 by 2.5 this
        // is 0.25 + 0.0375 + 0.125 = 0.4125.
        offset5.Y = offset5.Y + (height / 10) + (width * 0.1 / 2) + (height * 0.1 / 2);

        input1.Offset = new Point2DExtended(offset5);

      }



      if (heatTransferPtIn != null)
      {
        offset5.Y = new MeasurementUnit(0, MeasurementUnitType.Distance);
        offset5.X = new MeasurementUnit(0, MeasurementUnitType.Distance);
        // The heat-transfer inlet moves by -h/5 in Y and +0.1w in X from its West anchor. For 0.75
        // by 2.5 this is (0.075, -0.5).
        offset5.Y = offset5.Y - (height / 5);
        offset5.X = offset5.X + (width * 0.1);

        heatTransferPtIn.Offset = new Point2DExtended(offset5);

      }

      if (heatTransferPtOut != null)
      {
        offset6.Y = new MeasurementUnit(0, MeasurementUnitType.Distance);
        offset6.X = new MeasurementUnit(0, MeasurementUnitType.Distance);
        // The heat-transfer outlet mirrors the inlet in X: (-0.1w, -h/5) from its NorthEast
        // anchor, which is (-0.075, -0.5) for 0.75 by 2.5.
        offset6.Y = offset6.Y - (height / 5);
        offset6.X = offset6.X - (width * 0.1);


        heatTransferPtOut.Offset = new Point2DExtended(offset6);

      }
    }

    #endregion Draw
    #region Collating

    /// <summary>
    /// Xml write and read of element properties that are special to this
    /// element
    /// </summary>
    public void XmlProcessUnit(XmlNode node, XmlDocument doc)
    {
      // Builds a ParameterList element in the node's own document and appends it to the node only
      // after all children are added. The doc argument is not used.
      XmlElement parameters = node.OwnerDocument.CreateElement("ParameterList");
      CycadXml cycadXml = new CycadXml();
      cycadXml.AppendXmlNode(parameters, "EquipmentTag", equipmentTag);
      cycadXml.AppendXmlParameterNode(parameters, "Model", evaporatorModel.ToString(), "");
      cycadXml.AppendXmlParameterUtilNode(parameters, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);

      cycadXml.AppendXmlParameterNode(parameters, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
      cycadXml.AppendXmlParameterNode(parameters, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
      cycadXml.AppendXmlParameterNode(parameters, "Energy Balance", this.energyBalance.ToString(), "");
      cycadXml.AppendXmlParameterNode(parameters, "Boiling Point Rise", this.boilingPointRise.Temperature, this.boilingPointRise.Unit);
      cycadXml.AppendXmlParameterNode(parameters, "Steam Economy", this.steamEconomy.ToString(), "");
      EvaporationRateAndUnit evaporationAndUnit = new EvaporationRateAndUnit();
      // The evaporation rate is written by a helper instance that takes the element's
      // evaporationRate as its argument.
      evaporationAndUnit.XmlWriteEvaporation(this.evaporationRate, parameters);

      // An EnergyBalanceList child holds the energy balance mode, which also appears in the main
      // list, together with the heat duty and the heat transfer data.
      XmlElement heatBalance = parameters.OwnerDocument.CreateElement("EnergyBalanceList");
      CycadXml cycadxmlEnergy = new CycadXml();

      cycadxmlEnergy.AppendXmlParameterNode(heatBalance, "Energy Balance", this.energyBalance.ToString(), "");
      cycadxmlEnergy.AppendXmlParameterNode(heatBalance, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
      HeatTransfer heatTransfer = new HeatTransfer();
      heatTransfer.XmlHeatTransfer(this.heatTransfer, heatBalance);

      EnergyLoss heatLossRate = new EnergyLoss();
      parameters.AppendChild(heatBalance);

      // The reactions are appended to the parameter list after the energy balance child.
      reactionExtList.XmlWriteReactions(parameters);

      node.AppendChild(parameters);

    }

    /// <summary>
    /// Writes one spreadsheet row starting at col + 1, in this order: type, volume, temperature,
    /// pressure, inlet-based volume, design volume, materials, mass in, mass out, mass difference
    /// and heat duty. That is 11 cells. It returns the row unchanged.
    /// </summary>
    public int EquipmentList(int row, int col, SheetView shv)
    {
      int column = col;
      int rw = row;
      column = column + 1;
      // An empty equipment type is filled from the processType field and stays set on the element
      // afterwards.
      if (equipmentType == "")
      {
        equipmentType = processType;
      }
      shv.Cells[rw, column].Text = equipmentType;

      column = column + 1;
      shv.Cells[rw, column].Text = Volume.Volume + ", " + Volume.Unit;

      column = column + 1;
      shv.Cells[rw, column].Text = Temperature.Temperature + ", " + Temperature.Unit;

      column = column + 1;
      shv.Cells[rw, column].Text = Pressure.Pressure + ", " + Pressure.Unit;

      column = column + 1;
      shv.Cells[rw, column].Text = this.VolumeToUnit();

      column = column + 1;
      shv.Cells[rw, column].Text = this.VolumeDesignToUnit();

      column = column + 1;
      shv.Cells[rw, column].Text = this.MaterialsOfConstruction.ToString();

      double valueMassIn = 0;
      double valueMassOut = 0;
      // The three mass cells use a numeric cell type with 4 decimal places, so they hold numbers
      // rather than text.
      NumberCellType num4 = new NumberCellType();
      num4.DecimalPlaces = 4;

      column = column + 1;
      valueMassIn = this.MassToUnit();
      shv.Cells[rw, column].Value = this.MassToUnit();
      shv.Cells[rw, column].CellType = num4;

      column = column + 1;
      valueMassOut = this.MassFromUnit();
      shv.Cells[rw, column].Value = valueMassOut;
      shv.Cells[rw, column].CellType = num4;

      column = column + 1;
      // The difference is mass out minus mass in. With 10 in and 8 out, it shows -2.0000.
      shv.Cells[rw, column].Value = valueMassOut - valueMassIn;
      shv.Cells[rw, column].CellType = num4;

      column = column + 1;
      // The heat duty is written as value and unit separated by a space, unlike the
      // comma-separated cells above.
      shv.Cells[rw, column].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

      return rw;
    }

    /// <summary>
    /// Calculate the mass in to the unit from the in connection arrow.
    /// </summary>
    private double MassToUnit()
    {
      // Mass and volume figures are computed by a new flows helper on each call, using this
      // element as input.
      MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
      return mass.MassToUnit(this);
    }

    /// <summary>
    /// Calculate the mass from the unit using the product material connection arrow.
    /// </summary>
    private double MassFromUnit()
    {
      MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
      return mass.MassFromUnit(this);
    }


    /// <summary>
    /// Calculate the volume at the design pressure and temperature, based on the inlet mass flow and 
    /// conveyed in the base units used in the stream data windows.
    /// </summary>
    private string VolumeToUnit()
    {
      MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
      int decimals = 2;
      // The format string becomes "{0:f2}", so 12.3456 is shown as 12.35 using the current
      // culture's decimal separator, followed by ", " and the units text.
      string tf = "{0:f" + decimals.ToString() + "}";
      double vol = mass.VolumeToUnit(this);
      string units = mass.ProcessStreamVolumeUnits();

      return String.Format(tf, vol) + ", " + units;

    }

    /// <summary>
    /// Calculate the volume at the design pressure and temperature, based on the inlet mass flow and 
    /// conveyed in the base units used in the stream data windows. Used for the purposes
    /// of setting the design volume as parnameters are not set at the time of design.
    /// </summary>
    private string VolumeDesignToUnit()
    {
      MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
      int decimals = 2;
      string tf = "{0:f" + decimals.ToString() + "}";
      double vol = mass.VolumeDesignToUnit(this);
      string units = mass.ProcessStreamVolumeUnits();

      return String.Format(tf, vol) + ", " + units;

    }


    /// <summary>
    /// Write to the process design criteria worksheet.
    /// </summary>
    public int ProcessDesignCriteria(int row, SheetView pdc)
    {
      // Despite its name, column holds the sheet row. Labels go in column 1, values in column 3
      // and units in column 4. Starting from row 10, the "Equipment" heading lands on row 12,
      // "Operating Conditions" on row 19 and "Mass Balance" on row 23.
      int column = 0;
      column = row;
      column = column + 1;
      column = column + 1;
      // Section headings use an underlined 8 point Segoe UI font.
      pdc.Cells[column, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
      pdc.Cells[column, 1].Text = "Equipment";

      column = column + 1;
      pdc.Cells[column, 1].Text = "Type";
      if (equipmentType == "")
      {
        equipmentType = processType;
      }
      pdc.Cells[column, 3].Text = equipmentType;

      column = column + 1;
      pdc.Cells[column, 1].Text = "Number of units";
      pdc.Cells[column, 3].Text = numberOf.ToString();

      column = column + 1;
      pdc.Cells[column, 1].Text = "Volume";
      pdc.Cells[column, 3].Text = Volume.Volume;
      pdc.Cells[column, 4].Text = Volume.Unit;

      column = column + 1;
      pdc.Cells[column, 1].Text = "Volume Utilisation";
      pdc.Cells[column, 3].Text = this.volumeUtilisation.Percentage;
      pdc.Cells[column, 4].Text = volumeUtilisation.Unit;

      column = column + 1;
      pdc.Cells[column, 1].Text = "Materials Of Construction";
      pdc.Cells[column, 3].Text = this.materialsOfConstruction.ToString();

      column = column + 1;
      column = column + 1;
      pdc.Cells[column, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
      pdc.Cells[column, 1].Text = "Operating Conditions";

      column = column + 1;
      pdc.Cells[column, 1].Text = "Temperature";
      pdc.Cells[column, 3].Text = Temperature.Temperature;
      pdc.Cells[column, 4].Text = Temperature.Unit;

      column = column + 1;
      pdc.Cells[column, 1].Text = "Pressure";
      pdc.Cells[column, 3].Text = Pressure.Pressure;
      pdc.Cells[column, 4].Text = Pressure.Unit;

      column = column + 1;
      column = column + 1;
      pdc.Cells[column, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
      pdc.Cells[column, 1].Text = "Mass Balance";

      double evaporation = 0;
      // A rate that fails to parse leaves evaporation at 0, so its row is omitted just as for a
      // zero rate.
      double.TryParse(evaporationRate.EvaporationRate, out evaporation);

      if (evaporation != 0)
      {
        column = column + 1;
        pdc.Cells[column, 1].Text = "Evaporation Rate";
        pdc.Cells[column, 3].Text = evaporationRate.EvaporationRate;
        pdc.Cells[column, 4].Text = evaporationRate.Unit;

      }
      // Right-aligns the value and unit columns for every row written so far, from the starting
      // row through the last one.
      for (int i = row; i <= column; i++)
      {
        pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
        pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
      }

      Reaction reactList = new Reaction();
      // Reactions continue from the current row. The method returns the row after them, so the
      // caller can start the next unit there.
      column = reactionExtList.WriteReactionsPDC(column, pdc, reactionExtList.ReactionList);

      column = column + 1;
      return column;
    }

    /// <summary>
    /// Do not allow text to be edited in egress as this will disable the  
    /// graphic fills.
    /// </summary>
    /// <returns></returns>
    public override bool CanEditText()
    {
      return false;
    }

    #endregion Collating
  }
}
