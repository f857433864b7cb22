/*
 * Keeps a list of per-component partition curves and one overall partition curve for a separator
 * element. It carries them through archive serialization, cloning and XML export.
 * SerializeObjectInfo and DeserializeObjectInfo must stay in step: base data, a version marker, a
 * curve count, that many curve objects, then the overall curve. XmlProcessUnit adds a
 * PartitionCurveList under the node's ParameterList. It writes one entry per listed curve, or a
 * single "Overall" entry built from the overall curve when the list is empty.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.ComponentModel;

using System.Xml;
using System.Xml.Serialization;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using DorvoTec;
using IxdaLio.Serialization;

namespace CycadProcessPFDLibrary
{
  #region PartitionCurveBase : SeparatorBase

  class PartitionCurveBase : SeparatorBase
  {
    #region Private Attributes -------------------------------------

    /// <summary>
    /// Entries are expected to be PartitionCurve objects, because XmlProcessUnit casts every entry
    /// to PartitionCurve.
    /// </summary>
    private ArrayList partitionCurves = new ArrayList();
    /// <summary>
    /// Used by XmlProcessUnit only when partitionCurves is empty; it is always archived and cloned
    /// alongside the list.
    /// </summary>
    private PartitionCurve partitionOverall = new PartitionCurve();
    /// <summary>
    /// Backing value for Parameters. SerializeObjectInfo does not write it, so it does not survive
    /// an archive round trip.
    /// </summary>
    private string parameters = "Parameters";

    #endregion
    #region Public & Protected Methods -----------------------------

    public PartitionCurveBase()
    { ;}

    /// <summary>
    /// Deserialization constructor; the archive is handed to the base, and the field initializers
    /// above have already run, so partitionCurves starts as an empty list.
    /// </summary>
    [Description("Constructor.")]
    protected PartitionCurveBase(StructuredDeserializationArchive archive) : base(archive)
    { }
   
    /// <summary>
    /// The write order here must exactly mirror DeserializeObjectInfo, or every later field is read
    /// from the wrong position.
    /// </summary>
    [Description("Serializes the object info part for the element.")]
    protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
    {
      // serialize members of base class
      base.SerializeObjectInfo(archive);

      // version section
      archive.WriteVersion(2, 0, 0, 7);  

      // The count goes first so the reader knows how many objects follow; with three curves the
      // archive holds 3, three curve objects, then the overall curve.
      archive.Write(partitionCurves.Count);
      for (int i = 0; i < partitionCurves.Count; ++i)
      {
        archive.WriteObject(partitionCurves[i]);
      }
 
      archive.WriteObject(partitionOverall);
    }

    [Description("Deserializes the object info part for the element.")]
    protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
    {
      base.DeserializeObjectInfo(archive);

      // Must name the same version numbers as WriteVersion in SerializeObjectInfo.
      archive.ReadVersion(2, 0, 0, 7);

      int count = archive.ReadInt32();
      for (int i = 0; i < count; ++i)
      {
          // Appends to the existing list; an archived object that is not a PartitionCurve becomes
          // a null entry through the as cast, which keeps later indexes aligned.
          partitionCurves.Add(archive.ReadObject() as PartitionCurve);
      }
    

      // Read after the list, matching the write order.
      partitionOverall = archive.ReadObject() as PartitionCurve;
    }

    protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
    {
      // Base state is copied first; the curves are then replaced with clones so the copy does not
      // share curve objects with this element.
      base.CloneInternals(shallowCopy, resetNontransferableData);

      // A copy of any other type keeps only what the base copied.
      if (!(shallowCopy is PartitionCurveBase))
      { return; }

      ArrayList curvesCopy = new ArrayList(this.partitionCurves.Count);
      // Null entries stay null, so the copy has the same count and indexes as the original.
      foreach (PartitionCurve curve in this.partitionCurves)
      { curvesCopy.Add(curve == null ? null : (PartitionCurve)curve.Clone()); }
      ((PartitionCurveBase)shallowCopy).PartitionCurves = curvesCopy;
      ((PartitionCurveBase)shallowCopy).PartitionOverall = (PartitionCurve)this.partitionOverall.Clone();

    }

    /// <summary>
    /// Edited through the attached type editor; the setter assigns directly and raises no change
    /// events, unlike the two curve properties below.
    /// </summary>
    [
      XmlIgnore,
      Category("Calculation"),
      Description("Edit parameters."),
      Hookable(true),
      InvalidateOnChanged(true),
      MergableProperty(false),
      CycadElement,
      Editor(typeof(UIMineralProcessParameterEventEditor), typeof(UITypeEditor))
    ]
    public string Parameters
    {
      get { return this.parameters; }
      set 
      {
        this.parameters = value;
      }
    }

    /// <summary>
    /// The setter compares by reference, so changing, adding or removing items inside the same list
    /// instance raises no events; only assigning a different list raises "Partition Curves"
    /// changing, then changed.
    /// </summary>
    [Browsable(false)]
    public ArrayList PartitionCurves
    {
        get
        {
            return this.partitionCurves == null ? null : this.partitionCurves;
        }
        set
        {
            if (this.partitionCurves != value)
            {
                this.RaisePropertyChangingEvent("Partition Curves", true);

                this.partitionCurves = value;

                this.RaisePropertyChangedEvent("Partition Curves", true);
            }
        }
    }

    /// <summary>
    /// Like PartitionCurves, events fire only when a different PartitionCurve instance is assigned,
    /// not when the current one is edited.
    /// </summary>
    [Browsable(false)]
    public PartitionCurve PartitionOverall
    {
        get
        {
            return this.partitionOverall == null ? null : this.partitionOverall;
        }
        set
        {
            if (this.partitionOverall != value)
            {
                this.RaisePropertyChangingEvent("Partition Overall", true);

                this.partitionOverall = value;

                this.RaisePropertyChangedEvent("Partition Overall", true);
            }
        }
    }

    protected override void OnAddToDiagram(Document document)
    {
        base.OnAddToDiagram(document);
    }

      #endregion

    #region XML

    public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
    {
        // The base unit data is written first; ParameterList is looked up only afterwards.
        base.XmlProcessUnit(node, doc);

        XmlNode parameterList = node.SelectSingleNode("ParameterList");

        CycadXml xml = new CycadXml();

        // Partition Info
        if (this.partitionCurves.Count > 0)
        {
            XmlElement xmlPartitionList = node.OwnerDocument.CreateElement("PartitionCurveList");

            for (int i = 0; i < this.partitionCurves.Count; ++i)
            {
                // Each curve yields a node carrying its component, state, name and variable, plus
                // two parameter children: parameter 1 as "d50" and parameter 2 as "Sharpness
                // Index".
                XmlNode partitionInfo = xml.AppendXmlPartitionCurveNode(xmlPartitionList,
                    ((PartitionCurve)this.partitionCurves[i]).Component,
                    ((PartitionCurve)this.partitionCurves[i]).State,
                    ((PartitionCurve)this.partitionCurves[i]).PartitionCurveName,
                    ((PartitionCurve)this.partitionCurves[i]).PartitionCurveVariable);

                xml.AppendXmlParameterNode(partitionInfo, "d50",
                ((PartitionCurve)this.partitionCurves[i]).PartitionCurveParameter1.ToString(), "");

                xml.AppendXmlParameterNode(partitionInfo, "Sharpness Index",
                ((PartitionCurve)this.partitionCurves[i]).PartitionCurveParameter2.ToString(), "");
            }

            parameterList.AppendChild(xmlPartitionList);
        }
        else 
        {
            // With no per-component curves, exactly one entry is written, using component
            // "Overall", an empty state and the overall curve's name, variable and two parameters.
            XmlElement xmlPartitionList = node.OwnerDocument.CreateElement("PartitionCurveList");

            XmlNode partitionInfo = xml.AppendXmlPartitionCurveNode(xmlPartitionList,
                    "Overall", "",
                    this.partitionOverall.PartitionCurveName,
                    this.partitionOverall.PartitionCurveVariable);
            xml.AppendXmlParameterNode(partitionInfo, "d50",
                this.partitionOverall.PartitionCurveParameter1.ToString(), "");

            xml.AppendXmlParameterNode(partitionInfo, "Sharpness Index",
                this.partitionOverall.PartitionCurveParameter2.ToString(), "");
            parameterList.AppendChild(xmlPartitionList);

        }       
    }


    #endregion
  }
  #endregion
}
