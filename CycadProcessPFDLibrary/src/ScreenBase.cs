/*
 * Adds screen settings on top of the partition-curve separator: a calculation model choice and two
 * ValueAndPercentage values for oversize moisture and oversize solids fraction. They are archived
 * after the base data under their own version marker, deep cloned, and exported as extra entries
 * in the XML ParameterList. When added to a diagram, the connection point named Outlet becomes
 * Undersize and Separated becomes Oversize. The points are then placed by the virtual
 * PositionConnectionPoints, so a subclass override sees the new names.
 */
using System;
using System.ComponentModel;
using System.Xml;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Serialization;
using DorvoTec;

using Type = System.Type;
using IxdaLio.CycadDOM.Design;

namespace CycadProcessPFDLibrary
{
 #region ScreenBase : PartitionCurveBase , IScreen

 class ScreenBase : PartitionCurveBase, IScreen
 {
  #region Private Attributes -------------------------------------

  /// <summary>
  /// New screens start with the Simple model.
  /// </summary>
  private eScreenModel screenModel = eScreenModel.Simple;
  private ValueAndPercentage overSizeMoisture = new ValueAndPercentage();
  private ValueAndPercentage overSizeFraction = new ValueAndPercentage();

  #endregion
  #region Public & Protected Methods -----------------------------

  public ScreenBase()
  { }

  [Description("Constructor.")]
  protected ScreenBase(StructuredDeserializationArchive archive)
   : base(archive)
  { ; }

  [Description("Serializes the object info part for the element.")]
  protected
   override void SerializeObjectInfo(StructuredSerializationArchive archive)
  {
   // serialize members of base class
   base.SerializeObjectInfo(archive);

   // version section
   archive.WriteVersion(1, 0, 0, 1); // ScreenBase 2002-01-04
   // The enum is stored as its integer value and cast back on read, so changing the numeric values
   // of eScreenModel changes what stored archives mean.
   archive.Write((int)this.screenModel);
   archive.WriteObject(this.overSizeMoisture);
   archive.WriteObject(this.overSizeFraction);
  }

  [Description("Deserializes the object info part for the element.")]
  protected
   override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
  {
   base.DeserializeObjectInfo(archive);

   // Must use the same version numbers as WriteVersion above.
   archive.ReadVersion(1, 0, 0, 1); // ScreenBase

   this.screenModel = (eScreenModel)archive.ReadInt32();
   // An archived object of another type reads as null; XmlProcessUnit later dereferences both
   // values, so they are expected to be present.
   this.overSizeMoisture = archive.ReadObject() as ValueAndPercentage;
   this.overSizeFraction = archive.ReadObject() as ValueAndPercentage;
  }

  // OnChanged () not defined here; all transferable variables for Screen are IInvalidator

  protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
  {
   // Values are set through the properties, so the copy raises its own changing and changed
   // events. The two ValueAndPercentage values are cloned rather than shared, and the enum copies
   // by value.
   base.CloneInternals(shallowCopy, resetNontransferableData);

   if (!(shallowCopy is ScreenBase))
   {
    return;
   }

   ((ScreenBase)shallowCopy).Model = this.Model;
   ((ScreenBase)shallowCopy).MoistureInOversize = this.MoistureInOversize.Clone() as ValueAndPercentage;
   ((ScreenBase)shallowCopy).Oversize = this.Oversize.Clone() as ValueAndPercentage;
  }

  /// <summary>
  /// Events fire only when the new model differs from the current one.
  /// </summary>
  [
   Category("Calculation"),
   Description("Choose the model type for the calculation of the screen.")
  ]
  public virtual eScreenModel Model
  {
   get
   { return screenModel; }
   set
   {
    if (this.screenModel != value)
    {
     this.RaisePropertyChangingEvent("Model");

     screenModel = value;

     this.RaisePropertyChangedEvent("Model");
    }
   }
  }

  /// <summary>
  /// Change events use the name "Moisture", not the property name, so listeners filtering by name
  /// must match that string.
  /// </summary>
  [
   Category("Calculation"),
   Description("Set the moisture in the oversize stream.")
  ]
  public virtual ValueAndPercentage MoistureInOversize
  {
   get
   { return this.overSizeMoisture; }
   set
   {
    if (this.overSizeMoisture != value)
    {
     this.RaisePropertyChangingEvent("Moisture");

     this.overSizeMoisture = value;

     this.RaisePropertyChangedEvent("Moisture");
    }
   }
  }

  [
   Category("Calculation"),
   Description("Set the percentage of solids reporting to the oversize stream.")
  ]
  public virtual ValueAndPercentage Oversize
  {
   get
   { return this.overSizeFraction; }
   set
   {
    if (this.overSizeFraction != value)
    {
     this.RaisePropertyChangingEvent("Oversize");

     this.overSizeFraction = value;

     this.RaisePropertyChangedEvent("Oversize");
    }
   }
  }

  protected override void OnAddToDiagram(Document document)
  {
   // The base runs first so the connection points exist before they are renamed here.
   base.OnAddToDiagram(document);

   #region Add and position connection points

   if (ConnectionPoints.Contains("Outlet"))
   {
    ConnectionPoints["Outlet"].Name = "Undersize";
   }
   if (ConnectionPoints.Contains("Separated"))
   {
    ConnectionPoints["Separated"].Name = "Oversize";
   }

   // Runs after the renames so positioning sees the Undersize and Oversize names; the call is
   // virtual and dispatches to a subclass override when one exists.
   this.PositionConnectionPoints();

   #endregion
  } //OnAddToDiagram(Document document)

  #endregion
  #region XML

  public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
  {
   // The base writes its partition curve list first; these three parameters follow it in the same
   // ParameterList.
   base.XmlProcessUnit(node, doc);

   CycadXml xml = new CycadXml();

   XmlNode parameterList = node.SelectSingleNode("ParameterList");

   // The model is written as its enum member name rather than its integer value.
   xml.AppendXmlParameterNode(parameterList, "Screen Model", this.screenModel.ToString(), "");

   xml.AppendXmlParameterNode(parameterList, "Oversize Moisture",
    this.overSizeMoisture.Percentage, "");

   xml.AppendXmlParameterNode(parameterList, "Oversize Fraction",
    this.overSizeFraction.Percentage, "");
  }

  #endregion
 }
 #endregion
}
