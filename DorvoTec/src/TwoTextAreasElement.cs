/*
 * Defines a rectangular chart element split by a horizontal divider into a title area above and a
 * details area below. The divider's height is stored untransformed and exposed through
 * TransversalLineControlPoint in transformed coordinates, with a yellow control point for dragging
 * it. DrawShape computes the top-area rectangle that DrawText and the control-point callbacks
 * later read, so they rely on an earlier draw. A drag first passes through
 * CanMoveElementPointCallback, which removes sideways motion and keeps the divider between the top
 * and bottom edges. MoveElementPointCallback then applies the offset through the property setter.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using System.Drawing;

namespace DorvoTec
{
  [CustomElementTypeAttribute("TwoTextAreasElement", "Dana" ,"Development")]
  [System.ComponentModel.Description("Two Text Areas Element")]
  [CycadElement("Diagram Element")]
  public class TwoTextAreasElement : Custom2DElement
  {

    /// <summary>
    /// Set by each DrawShape call; DrawText, GetElementPointLocationCallback and
    /// CanMoveElementPointCallback read the last value computed there.
    /// </summary>
    Rectangle2D topTextAreaRect;
    private string titleTextProperty = "Title goes here";
    /// <summary>
    /// Stored untransformed, in element coordinates; its Y is the divider's distance below the top.
    /// 1.25 inches, half the default 2.5 inch height, puts the divider at mid-height at first.
    /// </summary>
    private Point2D transversalLineControlPointLocation = new Point2D(0.0, 1.25, MeasurementUnitType.Inches);
    /// <summary>
    /// Created lazily by BuildControlPoints and matched by reference in the callbacks.
    /// </summary>
    private ControlPoint transversalLineControlPoint;

    public TwoTextAreasElement()
    {
	    // The default box is 2 inches wide by 2.5 inches high.
	    this.Width = new MeasurementUnit(2, MeasurementUnitType.Inches);
	    this.Height= new MeasurementUnit(2.5, MeasurementUnitType.Inches);
	    // Text fills the lower details area, while TitleText fills the upper area.
	    this.Text = "Details goes here";
    }



    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="archive">Archive to deserialize element from.</param>
    [System.ComponentModel.Description("Constructor.")]
    protected TwoTextAreasElement(StructuredDeserializationArchive archive)
	    :
	    base(archive)
      { }



    /// <summary>
    /// Serializes the object info part for the element.
    /// </summary>
    /// <param name="archive">Archive to serialize element to.</param>
    [System.ComponentModel.Description("Serializes the object info part for the element.")]
    protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
    {
      base.SerializeObjectInfo(archive);
      // The order is version, title, then divider point, and DeserializeObjectInfo reads them back
      // in the same order.
      archive.WriteVersion(2, 0, 0, 0);
      archive.Write(titleTextProperty);
     DomSerializationHelper.WritePoint2D(archive, transversalLineControlPointLocation);
    }



    /// <summary>
    /// Deserializes the object info part for the element.
    /// </summary>
    /// <param name="archive">The archive to deserialize element from.</param>
    [System.ComponentModel.Description("Deserializes the object info part for the element.")]
    protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive) 
    {
      base.DeserializeObjectInfo(archive);
      // Both values are read whatever version the archive holds.
      archive.ReadVersion(2, 0, 0, 0);
      titleTextProperty = archive.ReadString();
      transversalLineControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
    }



    [IxdaLio.CycadDOM.InvalidateOnChangedAttribute(true)]
    [System.ComponentModel.Category("Custom Properties")]
    [System.ComponentModel.Description("Get or set TitleText's value")]
    public string TitleText
    {
     get { return titleTextProperty; }
     set
     {
      // Change events fire only when the value really changes.
      if (titleTextProperty != value)
      {
       RaisePropertyChangingEvent("TitleText", false);
       titleTextProperty = value;
       RaisePropertyChangedEvent("TitleText", false);
      }
     }
    }



    [System.ComponentModel.Browsable(false)]
    public override string Description
    {
      get { return "Two Text Areas Element"; }
    }



    [System.ComponentModel.ReadOnly(true)]
    [System.ComponentModel.Category("Size and location")]
    [System.ComponentModel.Description("Shows the location of transversal line control point.")]
	public Point2D TransversalLineControlPoint
	{
	      get
	      {
		      // Maps the stored element-space point through the element's transform before
		      // returning it.
		      return GetTransformedPoint(transversalLineControlPointLocation);
	      }
	      set
	      {
		      // The incoming point is mapped back to element space before the comparison, so
		      // setting the value the getter returned changes nothing and raises no events.
		      Point2D newLocation = GetInvertedPoint(value);
		      if (transversalLineControlPointLocation != newLocation)
		            {
			            // The size and position events wrap the assignment, because DrawShape lays
			            // out both text areas from this point.
			            RaisePropertyChangingEvent("TransversalLineControlPoint");
			            RaiseSizePositionChangingEvent();
			            transversalLineControlPointLocation = newLocation;
			            RaiseSizePositionChangedEvent();
			            RaisePropertyChangedEvent("TransversalLineControlPoint");
		            }
	      }
	}



    protected override void DrawShape(IRenderEngine engine)
    {
      Rendering.FillRectangle(engine, BoundingRectangle);
      Rendering.DrawRectangle(engine, BoundingRectangle);
      Rectangle2D boundingRect = BoundingRectangle;
	  Point2D location = boundingRect.Location;
	  Point2D topRightLocation = new Point2D(boundingRect.Right, boundingRect.Top);
	  Point2D bottomLeftLocation = new Point2D(boundingRect.Left, boundingRect.Bottom);
	  Point2D bottomRightLocation = new Point2D(boundingRect.Right, boundingRect.Bottom);
	  // GetInvertedPoint undoes the getter's transform, so the top height is the divider's
	  // element-space Y, which is 1.25 of the 2.5 inches by default.
	  topTextAreaRect = new Rectangle2D(BoundingRectangle.Location.X, BoundingRectangle.Location.Y, this.Width, GetInvertedPoint(TransversalLineControlPoint).Y);
	  // The divider runs across the full width at that distance below the top edge.
	  Rendering.DrawLine(engine, 
      new Point2D(location.X, location.Y + GetInvertedPoint(TransversalLineControlPoint).Y),
      new Point2D(topRightLocation.X,location.Y + GetInvertedPoint(TransversalLineControlPoint).Y));
      // The details area takes the remaining height, for example 2.5 - 1.25 = 1.25 inches with the
      // defaults.
      Rectangle2D bottomTextAreaRect = new Rectangle2D(
	  			BoundingRectangle.Location.X,
				BoundingRectangle.Location.Y + topTextAreaRect.Height,
				this.Width,
				this.Height - topTextAreaRect.Height);
      Rendering.DrawString(engine,
      this.Text,
      bottomTextAreaRect);
    }

    protected override void DrawText(IRenderEngine engine)
    {
      // Builds a fresh style with top alignment and a font copied from the element style's name,
      // size and style. Both are disposed once the title is drawn.
      using (Style style = new Style())
      {
        style.TextProperties.VerticalAlignment = VerticalAlignment.Top;
        using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
        {
          style.TextProperties.Font = font;
          engine.Graphics.SetStyle(style);
          // Draws the title into the area computed by the latest DrawShape call.
          Rendering.DrawString(engine, titleTextProperty, topTextAreaRect);
        }
       }
     }

     protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
    {
      base.CloneInternals(shallowCopy, resetNontransferableData);
      // If the copy is not a TwoTextAreasElement, only the base clone work is done.
      TwoTextAreasElement twoTextAreasElement = shallowCopy as TwoTextAreasElement;
      if (twoTextAreasElement == null)
      {
        return;
      }
      twoTextAreasElement.titleTextProperty = titleTextProperty;
      // Cleared so that the copy's BuildControlPoints creates its own control point rather than
      // sharing this one.
      twoTextAreasElement.transversalLineControlPoint = null;
	  // Round-trips the transformed divider point back to element space for the copy.
	  twoTextAreasElement.transversalLineControlPointLocation = GetInvertedPoint(TransversalLineControlPoint);
    }

    protected override ControlPointCollection BuildControlPoints()
    {
      ControlPointCollection list = base.BuildControlPoints();
      // The control point is created only on the first call, and every call adds it to the
      // returned list.
      if (transversalLineControlPoint == null)
      {
        transversalLineControlPoint = new ControlPoint(ElementPointPositionType.LeftCenter, Point2DExtended.Empty);
        transversalLineControlPoint.FillColor = Color.Yellow;
	  }
      list.Add(transversalLineControlPoint);
      return list;
    }

    public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
    {
      // Only the divider point is claimed here; every other point goes to the base class.
      if (elementPoint == transversalLineControlPoint)
      {
        return true;
      }
      return base.GetElementPointCallbackSupported(elementPoint);
    }

    public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
    {
      if (elementPoint == transversalLineControlPoint)
      {
        // The point sits on the left edge at the divider's height and is then transformed like the
        // element.
        Point2D point = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top + topTextAreaRect.Height);
        point = GetTransformedPoint(point);
        return point;
      }
      return base.GetElementPointLocationCallback(elementPoint);
    }

    public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
    {
      // The work is done in element space: the offset is untransformed here and transformed back
      // before returning.
      offset = GetInvertedVector(offset);
      // A sideways component makes the move fail, or is dropped when adjusting is allowed, so the
      // divider only moves vertically.
      if (!offset.Width.IsEmpty)
      {
        if (!allowAdjustingOffset)
        {
          return false;
        }
        offset.Width = MeasurementUnit.Empty;
      }
      MeasurementUnit mu = MeasurementUnit.Empty;
      // mu is the divider's new distance from the top in page units: the current top-area height
      // plus the vertical offset.
      IMeasurementUnit current = (IMeasurementUnit) Page.WorldToPage(topTextAreaRect.Height);
      mu = new MeasurementUnit(current.Value, current.UnitType);
      mu += Page.WorldToPage(offset).Height;
      // Above the top edge, the move is shortened so the divider lands at 0. For example, a top
      // height of 1 inch with an offset of -1.5 gives mu -0.5, and the offset becomes -1.0.
      if (mu.Value < 0)
      {
        if (!allowAdjustingOffset)
        {
          return false;
        }
        offset.Height -= Page.PageToWorld(mu);
      }
      else
      {
        IMeasurementUnit page = (IMeasurementUnit) BoundingRectangle.Height;
        page = Page.WorldToPage(page);
        // Below the bottom edge, the excess is cut. For example, with height 2.5, top height 2 and
        // offset 1, mu is 3, so the offset shrinks by 0.5 to 0.5.
        if (mu > page)
        {
          if (!allowAdjustingOffset)
          {
            return false;
          }
          offset.Height -= Page.PageToWorld(mu - page);
        }
      }
      offset = GetTransformedVector(offset);
      return true;
    }

    public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
    {
      // Offsets the transformed location by the transformed offset that
      // CanMoveElementPointCallback returns; the setter then untransforms the point and raises the
      // change events.
      Point2D tmp = TransversalLineControlPoint;
      tmp.Offset(offset);
      TransversalLineControlPoint = tmp;
    }
  }
}
