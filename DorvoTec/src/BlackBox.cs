using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Serialization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
#pragma warning disable CA1416 // Platform compatibility

namespace DorvoTec
{
	/// <summary>
	/// Represents an example of a custom chart element.
	/// See the IxdaLio.CycadDOM.Element class for more information on developing custom elements.
	/// </summary>
    [CustomElementTypeAttribute("Process Unit", "Dana" ,"Old Library")]
    [Description("Black Box")]
    [CycadElement("Process Unit")]
    public class BlackBox : Custom2DElement
	{
	    ConnectionPoint input1;
	    ConnectionPoint output1;

	    private TextBlock textblock;
	    private string undoableProperty;
        /// <summary>
        /// This is a public field, so code can set it without going through ProcessUnitID. It keeps
        /// -1 when a loaded file predates version 2.0.0.1.
        /// </summary>
        public int processUnitID = -1;
        
	    public BlackBox()
	    {
                // The input point sits on the left edge with a +0.1 X offset. The output point
                // below mirrors it on the right with -0.1, and both have zero Y offset.
                Point2DExtended loc = new Point2DExtended(new Point2D() {X = new MeasurementUnit(0.1, MeasurementUnitType.WidthPercentage), Y = new MeasurementUnit(0, MeasurementUnitType.WidthPercentage)});
		input1 = new ConnectionPoint(ConnectionPointType.Undefined,ElementPointPositionType.Left, loc);
		this.ConnectionPoints.Add(input1);
		{
		  Point2DExtended stmLoc = new Point2DExtended(new Point2D() {X = new MeasurementUnit(-0.1, MeasurementUnitType.WidthPercentage), Y = new MeasurementUnit(0, MeasurementUnitType.WidthPercentage)});
		  output1 = new ConnectionPoint(ConnectionPointType.Undefined, ElementPointPositionType.Right, stmLoc);
		  this.ConnectionPoints.Add(output1);
		}
	    }



	    /// <summary>
	    /// Constructor.
	    /// </summary>
	    /// <param name="archive">Archive to deserialize element from.</param>
	    [Description("Constructor.")]
	    protected BlackBox(StructuredDeserializationArchive archive)
		    :
		    base(archive)
	    {
	    }



	    /// <summary>
	    /// Serializes the object info part for the element.
	    /// </summary>
	    /// <param name="archive">Archive to serialize element to.</param>
	    [Description("Serializes the object info part for the element.")]
	    protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
	    {
                base.SerializeObjectInfo(archive);
                // The order written here (version, text value, then ID) must match the reads in
                // DeserializeObjectInfo.
                archive.WriteVersion(2, 0, 0, 1);
                archive.Write(undoableProperty);
                archive.Write(processUnitID);
	    }



	    /// <summary>
	    /// Deserializes the object info part for the element.
	    /// </summary>
	    /// <param name="archive">The archive to deserialize element from.</param>
	    [Description("Deserializes the object info part for the element.")]
	    protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive) 
	    {
                base.DeserializeObjectInfo(archive);
                // ReadVersion returns the version stored in the archive, which the check below
                // compares against 2.0.0.1.
                int version = archive.ReadVersion(2, 0, 0, 1);
                // Files before 2.0.0.1 lack both values and keep their defaults.
                if (version >= DottedVersion.BuildVersion(2, 0, 0, 1))
                {
                    undoableProperty = archive.ReadString();
                    processUnitID = archive.ReadInt32();
                }
	    }



	    /// <summary>
	    /// Changing the FriendlyTypeName will break loading charts with this element.
	    /// </summary>
	    [Browsable(false)]
	    public override string FriendlyTypeName
	    {
		get { return "Black Box"; }
	    }



	    /// <summary>
	    /// Browsable is false, so this does not appear in the property grid; it returns the same
	    /// text as FriendlyTypeName.
	    /// </summary>
	    [Browsable(false)]
	    public override string Description
	    {
		get { return "Black Box"; }
	    }



	    /// <summary>
	    /// This is a plain reference with no change events, unlike UndoableProperty, and
	    /// SerializeObjectInfo does not write it.
	    /// </summary>
	    [Browsable(true)]
	    [Hookable(true)]
	    [Recordable(true)]
	    [Category("Name")]
	    public TextBlock Textblock
	    {
		get
		{
		    return textblock;
		}
		set
		{
		    textblock = value;
		}
	    }

	    /// <summary>
	    /// Gets or sets the NonUndoableProperty's value.
	    /// </summary>
	    [InvalidateOnChanged(true)]
	    [Category("Custom Properties")]
	    [Description("Gets or sets the NonUndoableProperty's value.")]
	    public string UndoableProperty
	    {
		get { return undoableProperty; }
		set
		{
		    // Events fire only when the value really changes, so setting the same string twice
		    // raises nothing.
		    if (undoableProperty != value)
		    {
			RaisePropertyChangingEvent("UndoableProperty", false);
			undoableProperty = value;
			RaisePropertyChangedEvent("UndoableProperty", false);
		    }
		}
	    }
	    
	    /// <summary>
	    /// ReadOnly blocks editing in the property grid, and the setter raises no change events,
	    /// unlike UndoableProperty.
	    /// </summary>
	    [Category("Custom Properties")]
	    [ReadOnly(true)]
	    [Description("Gets or sets the ProcessUnitID value.")]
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
	    
	    
	    protected override void DrawShape(IRenderEngine engine)
	    {
                // The ellipse and the rectangle share BoundingRectangle, so the ellipse is
                // inscribed in the frame.
                Rendering.DrawEllipse(engine, BoundingRectangle);
		Rendering.DrawRectangle(engine, BoundingRectangle);

		engine.Graphics.TextProperties.Color = Color.Red;
		// The text is laid out in red within FrameRectangle, for example "UndoableProperty: abc";
		// a null value formats as an empty string.
		ParagraphText paragraph = new ParagraphText(String.Format("UndoableProperty: {0}", UndoableProperty), this.FrameRectangle);
		paragraph.RenderFill(engine.Graphics);
	    }

	    protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
	    {
		base.CloneInternals(shallowCopy, resetNontransferableData);
	    }
	}
	
	    /// <summary>
	    /// Orders objects by EquipmentTag, or by EquipmentDescription when the tag is empty. Any
	    /// object that is not an IProcessUnit counts as an empty key.
	    /// </summary>
	    public class ProcessUnitCompare : IComparer
    {
	    int IComparer.Compare(Object x, Object y)
	    {
		    String x1 = "";
		    String y1 = "";
		    if (x is IProcessUnit)
		    {
			    x1 = ((IProcessUnit)x).EquipmentTag;
			    // Only a tag of exactly "" or a single space falls back; longer blank tags are
			    // compared as they are.
			    if(x1 == "" || x1 == " ")
			    {
				    x1 = ((IProcessUnit)x).EquipmentDescription;
			    }
		    }
		    if (y is IProcessUnit)
		    {
			    y1 = ((IProcessUnit)y).EquipmentTag;
			    if(y1 == "" || y1 == " ")
			    {
				    y1 = ((IProcessUnit)y).EquipmentDescription;
			    }
		    }

		    int returnVal= 0;
		    // Each slot records one position: the char comparison where both keys have a
		    // character, 1 where only x does, -1 where only y does, and 0 past both. Only the
		    // first 100 characters take part, so keys that agree up to there compare equal.
		    int[] res = new int[100];
		    for (int i = 0; i < res.Length; i++)
		    {
			    res[i] = 0;
		    }
		    for(int i = 0; i < res.Length;i++)
		    {
			    if(i < y1.Length && i < x1.Length) 
			    {
				    res[i] = x1[i].CompareTo(y1[i]);
			    }
			    else if(i < x1.Length && i >= y1.Length)
			    {
				    res[i] = 1;
			    }
			    else if(i < y1.Length && i >= x1.Length)
			    {
				    res[i] = -1;
			    }
		    }

		    returnVal = 0;
		    // The first nonzero slot decides. For example, "P1" against "P10" gives 0, 0, -1, so
		    // the result is -1 and "P1" sorts first.
		    for (int i = 0; i < res.Length; i++)
		    {
                    if(res[i] > 0)
                    {
                            // When the first difference falls on the shorter key's last character,
                            // the shorter key sorts first. So "B" against "AZ" returns -1, and the
                            // mirrored branch below makes "10" against "9" return 1.
                            if (i == x1.Length - 1 && y1.Length > x1.Length)
				{
                            returnVal = -1;
					break;
				}

                            returnVal = 1;
				break;
			    }
			    if(res[i] < 0)
			    {
                            if (i == y1.Length - 1 && x1.Length > y1.Length)
				{
				returnVal = 1;
					break;
				}
				returnVal = -1;
				    break;
			    }
		    }
		    return returnVal;
			    }
	    }
	
	    /// <summary>
	    /// Uses the same algorithm as ProcessUnitCompare, keyed by ProcessStreamTag. It falls back
	    /// to the text of ProcessStreamID when the tag is empty or "000".
	    /// </summary>
	    public class ProcessStreamCompare : IComparer
	    {
	    int IComparer.Compare(Object x, Object y)
	    {
		    String x1 = "";
		    String y1 = "";
		    if (x is IProcessStream)
		    {
			    x1 = ((IProcessStream)x).ProcessStreamTag;
			    if(x1 == "000" || x1 == "")
			    {
				    x1 = ((IProcessStream)x).ProcessStreamID.ToString();
			    }
		    }
		    if (y is IProcessStream)
		    {
			    y1 = ((IProcessStream)y).ProcessStreamTag;
			    if(y1 == "" || y1 == "000")
			    {
				    y1 = ((IProcessStream)y).ProcessStreamID.ToString();
			    }
		    }

		    int returnVal= 0;
		    int[] res = new int[100];
		    for (int i = 0; i < res.Length; i++)
		    {
			    res[i] = 0;
		    }
		    // Characters compare by character code. With IDs such as "19" and "100", the
		    // difference falls on the last character of "19", so "19" sorts before "100".
		    for(int i = 0; i < res.Length;i++)
		    {
			    if(i < y1.Length && i < x1.Length) 
			    {
				    res[i] = x1[i].CompareTo(y1[i]);
			    }
			    else if(i < x1.Length && i >= y1.Length)
			    {
				    res[i] = 1;
			    }
			    else if(i < y1.Length && i >= x1.Length)
			    {
				    res[i] = -1;
			    }
		    }

		    returnVal = 0;
		    for (int i = 0; i < res.Length; i++)
		    {
                    if(res[i] > 0)
                    {
                            if (i == x1.Length - 1 && y1.Length > x1.Length)
				{
                            returnVal = -1;
					break;
				}

                            returnVal = 1;
				break;
			    }
			    if(res[i] < 0)
			    {
                            if (i == y1.Length - 1 && x1.Length > y1.Length)
				{
				returnVal = 1;
					break;
				}
				returnVal = -1;
				    break;
			    }
		    }
		    return returnVal;
			    }
	    }
	
}
