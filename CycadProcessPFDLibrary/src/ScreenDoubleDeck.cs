/*
 * Models a double-deck screen element. It keeps moisture and solids-fraction values for the
 * top-deck and lower-deck products on top of the single-deck screen settings. The four values are
 * archived after the base data, cloned, and exported as XML parameters after the base's entries.
 * When no picture is assigned, the element draws its own symbol. On being added to a diagram it
 * gains a TopDeck outlet, and positioning renames Oversize to LowerDeck. The TopDeck and LowerDeck
 * points are placed at fixed fractions of the bounding rectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;

using System.Xml;

namespace CycadProcessPFDLibrary
{
  #region ScreenDoubleDeck : ScreenBase
  [
   CustomElementType("ScreenDoubleDeck", "Jordan", "PFD Library"),
   TypeConverter(typeof(CycadElementTypeConverter))
  ]
  class ScreenDoubleDeck : ScreenBase
  {

    #region Private Attributes -------------------------------------

    private ValueAndPercentage overTopSizeMoisture = new ValueAndPercentage() ;
    private ValueAndPercentage overTopSizeFraction = new ValueAndPercentage() ;
    private ValueAndPercentage overLowerSizeMoisture = new ValueAndPercentage() ;
    private ValueAndPercentage overLowerSizeFraction = new ValueAndPercentage() ;
    /// <summary>
    /// One instance per element; OnAddToDiagram adds it only when no point named TopDeck exists, so
    /// repeated adds or a loaded element that already has TopDeck do not duplicate it.
    /// </summary>
    private ConnectionPoint outputA = new ConnectionPoint( ConnectionPointType.Outlet,
     ElementPointPositionType.Automatic, "TopDeck");

    #endregion
    #region Public & Protected Methods -----------------------------

    /// <summary>
    /// The default symbol is 1.5 by 0.75 inches, which DrawSymbol and PositionConnectionPoints
    /// scale from.
    /// </summary>
    public ScreenDoubleDeck()
    {
     // Set the size of the element (IEC Symbol size)
     this.Size = new Size2D( new MeasurementUnit(1.5,MeasurementUnitType.Inch), 
      new MeasurementUnit(0.75, MeasurementUnitType.Inch));

     Behavior.Protection = Protection.Movable;
    }

    /// <summary>
    /// Field initializers still run before this constructor, so outputA exists even for elements
    /// loaded from an archive.
    /// </summary>
    [Description("Constructor.")]
    protected ScreenDoubleDeck(StructuredDeserializationArchive archive) : base(archive)
    { ; }

    /// <summary>
    /// The four values must be written in the same order DeserializeObjectInfo reads them.
    /// </summary>
    [Description("Serializes the object info part for the element.")]
    protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
    {
     // serialize members of base class
     base.SerializeObjectInfo(archive) ;

     // version section
     archive.WriteVersion(2, 0, 0, 8) ; // ScreenDoubleDeck 2000-08-15

     archive.WriteObject(this.overTopSizeMoisture);
     archive.WriteObject(this.overTopSizeFraction);
     archive.WriteObject(this.overLowerSizeMoisture);
     archive.WriteObject(this.overLowerSizeFraction);
    }

    [Description("Deserializes the object info part for the element.")]
    protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
    {
     base.DeserializeObjectInfo(archive) ;

     // Must use the same version numbers as WriteVersion above.
     archive.ReadVersion(2, 0, 0, 8) ; // ScreenDoubleDeck

     this.overTopSizeMoisture  = archive.ReadObject() as ValueAndPercentage;
     this.overTopSizeFraction  = archive.ReadObject() as ValueAndPercentage;
     this.overLowerSizeMoisture  = archive.ReadObject() as ValueAndPercentage;
     this.overLowerSizeFraction  = archive.ReadObject() as ValueAndPercentage;
    }

    // OnChanged () not defined here; all transferable variables for Screen are IInvalidator

    protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
    {
     base.CloneInternals(shallowCopy, resetNontransferableData) ;

     // shallowCopy must be a ScreenDoubleDeck, or this cast throws InvalidCastException.
     ScreenDoubleDeck copy = (ScreenDoubleDeck)shallowCopy ;
     // Fields are assigned directly, so the copy raises no change events for these four values,
     // unlike the base classes, which copy through their properties.
     copy.overTopSizeMoisture = CloneValue(this.overTopSizeMoisture) ;
     copy.overTopSizeFraction = CloneValue(this.overTopSizeFraction) ;
     copy.overLowerSizeMoisture = CloneValue(this.overLowerSizeMoisture) ;
     copy.overLowerSizeFraction = CloneValue(this.overLowerSizeFraction) ;
    }

    /// <summary>
    /// Null passes through as null; any other value is replaced by its own clone.
    /// </summary>
    private static ValueAndPercentage CloneValue(ValueAndPercentage value)
    {
     return value == null ? null : (ValueAndPercentage)value.Clone() ;
    }

    /// <summary>
    /// Change events use the name "TopMoisture".
    /// </summary>
    [
     Category("Calculation"),
     Description("Set the moisture in the top deck stream."),
     CycadElement,
    ]
    public ValueAndPercentage MoistureOfTopDeckProduct
    {
     get
     { return this.overTopSizeMoisture ; }
     set
     {
      if (this.overTopSizeMoisture != value)
      {
       this.RaisePropertyChangingEvent("TopMoisture") ;

       this.overTopSizeMoisture = value ;

       this.RaisePropertyChangedEvent("TopMoisture") ;
      }
     }
    }

    [
     Category("Calculation"),
     Description("Set the percentage of solids reporting to the top deck stream."),
     CycadElement,
    ]
    public ValueAndPercentage FractionToTopDeck
    {
     get
     { return this.overTopSizeFraction ; }
     set
     {
      if (this.overTopSizeFraction != value)
      {
       this.RaisePropertyChangingEvent("Oversize") ;

       this.overTopSizeFraction = value ;

       this.RaisePropertyChangedEvent("Oversize") ;
      }
     }
    }

    /// <summary>
    /// Change events use the name "LowerMoisture".
    /// </summary>
    [
     Category("Calculation"),
     Description("Set the moisture in the lower deck oversize stream."),
     CycadElement,
    ]
    public ValueAndPercentage MoistureOfLowerDeckProduct
    {
     get
     { return this.overLowerSizeMoisture ; }
     set
     {
      if (this.overLowerSizeMoisture != value)
      {
       this.RaisePropertyChangingEvent("LowerMoisture") ;

       this.overLowerSizeMoisture = value ;

       this.RaisePropertyChangedEvent("LowerMoisture") ;
      }
     }
    }

    [
     Category("Calculation"),
     Description("Set the percentage of solids reporting to the lower deck stream."),
     CycadElement,
    ]
    public ValueAndPercentage FractionToLowerDeck
    {
     get
     { return this.overLowerSizeFraction ; }
     set
     {
      if (this.overLowerSizeFraction != value)
      {
       this.RaisePropertyChangingEvent("Oversize") ;

       this.overLowerSizeFraction = value ;

       this.RaisePropertyChangedEvent("Oversize") ;
      }
     }
    }

    [
     Category("Calculation"),
     Description("Set the moisture in the oversize stream."),
     Browsable(false)
    ]
    public new ValueAndPercentage MoistureInOversize
    {
     set
     {
     }
    }

    [
     Category("Calculation"),
     Description("Set the percentage of solids reporting to the oversize stream."),
     Browsable(false)
    ]
    public new ValueAndPercentage Oversize
    {
     set
     {
     }
    }

    protected override void DrawShape(IRenderEngine engine)
    {
     // The base drawing happens first; the symbol is only drawn on top when the element has no
     // picture image.
     base.DrawShape(engine);

     if (this.ElePicture.Image == null)
     {
      this.DrawSymbol(engine);
     }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Draws a pentagon from the bounding rectangle (left L, top T, width w, height h): (L,T),
    /// (L+w,T), (L+w,T+0.4h), (L+0.667w,T+h), (L,T+0.4h). For the default 1.5 by 0.75 inch size,
    /// the bottom tip lands at 1.0 inch across and 0.75 inch down. It is filled and outlined, then
    /// a solid line at 0.4h and a dashed line at 0.2h are drawn across it.
    /// </summary>
    void DrawSymbol(IRenderEngine engine)
    {
     Point2D upperLeft = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Top);
     MeasurementUnit width = this.BoundingRectangle.Width;
     MeasurementUnit height = this.BoundingRectangle.Height;

     Point2D p0 = default(Point2D);
     Point2D p00 = default(Point2D);
     Point2D p01 = default(Point2D);
     Point2D p11 = default(Point2D);
     Point2D p1 = default(Point2D);
     Point2D p10 = default(Point2D);
     Point2D p20 = default(Point2D);

     p0.X = upperLeft.X;
     p0.Y = upperLeft.Y;
     p00.X = upperLeft.X + width;
     p00.Y = upperLeft.Y;
     p01.X = upperLeft.X + width;
     p01.Y = upperLeft.Y + height * 0.4;
     p11.X = upperLeft.X + width * 0.667;
     p11.Y = upperLeft.Y + height;
     p1.X = upperLeft.X;
     p1.Y = upperLeft.Y + height * 0.4;

     p10.X = upperLeft.X;
     p10.Y = upperLeft.Y + height * 0.2;
     p20.X = upperLeft.X + width;
     p20.Y = upperLeft.Y + height * 0.2;

     Line line = new Line(p0, p00);
     Line line1 = new Line(p00, p01);
     Line line2 = new Line(p01, p11);
     Line line3 = new Line(p11, p1);
     Line line4 = new Line(p1, p0);
     // Drawn separately from the outline so it can take its own solid dash style.
     Line line5 = new Line(p1, p01);

     Line line6 = new Line(p10, p20);

     Polyspline shape = new Polyspline();
     shape.AddToTail(line);
     shape.AddToTail(line1);
     shape.AddToTail(line2);
     shape.AddToTail(line3);
     shape.AddToTail(line4);
     shape.CloseFigure();
     // The outline is closed before filling so the five segments form one region.
     Rendering.FillGeometryPrimitive(engine, shape);
     Rendering.DrawGeometryPrimitive(engine, shape);

     // A temporary style carries the dash settings for the two inner lines and is disposed when
     // the block ends.
     using (Style linestype = new Style())
     {
      linestype.OutlineProperties = this.Style.OutlineProperties;
      linestype.OutlineProperties.DashStyle = LineDashStyle.Solid;
      engine.Graphics.SetStyle(linestype);
      Rendering.DrawGeometryPrimitive(engine, line5);

      linestype.OutlineProperties.DashStyle = LineDashStyle.LargeDash;
      engine.Graphics.SetStyle(linestype);
      Rendering.DrawGeometryPrimitive(engine, line6);
     }
    }

    protected override void OnAddToDiagram(Document document)
    {
     // The base renames Outlet to Undersize and Separated to Oversize, then positions the points
     // before TopDeck exists.
     base.OnAddToDiagram(document);

     #region Add and position connection points

     if (!ConnectionPoints.Contains("TopDeck"))
      ConnectionPoints.Add(this.outputA);

     base.ColorConnectionPoints();
     // Positioning again is what places the TopDeck point added just above.
     this.PositionConnectionPoints();

     #endregion
    } //OnAddToDiagram(Document document)

    /// <summary>
    /// Does nothing unless an Inlet point exists; block drawing hands off to
    /// PositionConnectionPointsDrawAsABlock.
    /// </summary>
    protected override void PositionConnectionPoints()
    {
     if (ConnectionPoints.Contains("Inlet"))
     {
      if (DrawAsBlock)
      {
       this.PositionConnectionPointsDrawAsABlock();
      }
      else // Draw as symbol
      {
       // One Point2D is reused across the branches below; each branch sets both X and Y before
       // using it.
       Point2D newPosition = new Point2D();
       if (this.ConnectionPoints.Contains("Inlet"))
       {
        newPosition.X = -(this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.0;
        newPosition.Y = this.BoundingRectangle.Top - this.BoundingRectangle.Top;
        ((ElementPoint)ConnectionPoints["Inlet"]).PositionType = ElementPointPositionType.Absolute;
        ((ElementPoint)ConnectionPoints["Inlet"]).Offset = newPosition;
       }
       if (this.ConnectionPoints.Contains("Outlet"))
       {
        // Bottom minus top is the height, so Undersize sits at the pentagon's bottom tip; for 1.5
        // by 0.75 inches that is offset (1.0, 0.75).
        newPosition.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.667;
        newPosition.Y = -(this.BoundingRectangle.Top - this.BoundingRectangle.Bottom) * 1.0;
        ((ElementPoint)ConnectionPoints["Outlet"]).PositionType = ElementPointPositionType.Absolute;
        ((ElementPoint)ConnectionPoints["Outlet"]).Offset = newPosition;
        // Renamed here as well, so the Undersize branch below also matches and sets the same
        // offset again.
        ConnectionPoints["Outlet"].Name = "Undersize";
       }
       if (this.ConnectionPoints.Contains("Undersize"))
       {
        newPosition.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.667;
        newPosition.Y = -(this.BoundingRectangle.Top - this.BoundingRectangle.Bottom) * 1.0;
        ((ElementPoint)ConnectionPoints["Undersize"]).PositionType = ElementPointPositionType.Absolute;
        ((ElementPoint)ConnectionPoints["Undersize"]).Offset = newPosition;
       }
       if (this.ConnectionPoints.Contains("TopDeck"))
       {
        newPosition.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.0;
        // TopDeck uses a Relative position with a Y of 0.1 of the height; for 0.75 inches that is
        // 0.075.
        newPosition.Y = -(this.BoundingRectangle.Top - this.BoundingRectangle.Bottom) * 0.1;
        ((ElementPoint)ConnectionPoints["TopDeck"]).PositionType = ElementPointPositionType.Relative;
        ((ElementPoint)ConnectionPoints["TopDeck"]).Offset = newPosition;
       }
       if (this.ConnectionPoints.Contains("Oversize"))
       {
        newPosition.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.0;
        // Oversize uses Y = 0.3 of the height (0.225 for 0.75 inches) and is renamed, so the
        // LowerDeck branch below then sets the same offset again.
        newPosition.Y = -(this.BoundingRectangle.Top - this.BoundingRectangle.Bottom) * 0.3;
        ((ElementPoint)ConnectionPoints["Oversize"]).PositionType = ElementPointPositionType.Relative;
        ((ElementPoint)ConnectionPoints["Oversize"]).Offset = newPosition;
        ConnectionPoints["Oversize"].Name = "LowerDeck";
       }
       if (this.ConnectionPoints.Contains("LowerDeck"))
       {
        newPosition.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.0;
        newPosition.Y = -(this.BoundingRectangle.Top - this.BoundingRectangle.Bottom) * 0.3;
        ((ElementPoint)ConnectionPoints["LowerDeck"]).PositionType = ElementPointPositionType.Relative;
        ((ElementPoint)ConnectionPoints["LowerDeck"]).Offset = newPosition;
       }
      }
     }  //if block
    }  //ConnectionPoints

    #endregion
    #region XML

    public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
    {
     // The base adds the partition curve list and the screen model, moisture and fraction first;
     // the four deck values are appended after them in the same ParameterList.
     base.XmlProcessUnit(node, doc);

     CycadXml xml = new CycadXml();

     XmlNode parameterList = node.SelectSingleNode("ParameterList");

     xml.AppendXmlParameterNode(parameterList, "TopDeck Moisture",
      this.overTopSizeMoisture.Percentage, "");

     xml.AppendXmlParameterNode(parameterList, "TopDeck Fraction",
      this.overTopSizeFraction.Percentage, "");

     xml.AppendXmlParameterNode(parameterList, "LowerDeck Moisture",
      this.overLowerSizeMoisture.Percentage, "");

     xml.AppendXmlParameterNode(parameterList, "LowerDeck Fraction",
      this.overLowerSizeFraction.Percentage, "");
    }

    #endregion
  } 
  #endregion
}
