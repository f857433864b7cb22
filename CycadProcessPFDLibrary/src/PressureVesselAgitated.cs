/*
 * Draws an agitated pressure vessel by deriving from PressureVessel and owning a separate Agitator
 * element. That agitator is sized, placed and rendered inside the vessel's bounds whenever no
 * picture image is set. Serialization writes the agitator after the base data and reads it back in
 * the same order, and cloning gives each copy its own clone of the agitator. Size or position
 * changes and insertion into a diagram both recompute the connection point offsets from the
 * bounding rectangle, mirrored by flow direction. Three properties expose the vessel tag and the
 * agitator's tag and type, raising changing and changed notifications and invalidating the
 * element.
 */
using System;
using System.Linq;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using System.Drawing;
using System.ComponentModel;
using IxdaLio.Serialization;
using DorvoTec;
using IxdaLio.CycadDOM.Measurement;

namespace CycadProcessPFDLibrary
{
    [CustomElementType("PressureVesselAgitated", "Jamie", "PFD Library")]  
    [TypeConverter(typeof(CycadElementTypeConverter))]
    class PressureVesselAgitated : PressureVessel, IProcessUnit
    {          
        /// <summary>
        /// The embedded agitator is created with every instance, then replaced by the deserialized
        /// one in DeserializeObjectInfo or by a clone in CloneInternals.
        /// </summary>
        Agitator agitator = new Agitator();
        public PressureVesselAgitated()
        {
            // Only the vessel uses direct connector routing; the embedded agitator is given none.
            agitator.Behavior.ConnectorRouting = ConnectorRouting.None;
            Behavior.ConnectorRouting = ConnectorRouting.Direct;
        }

        #region Custom serialization
        [Description("Constructor.")]
        protected PressureVesselAgitated(StructuredDeserializationArchive archive) : base(archive) { }

        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);
            // The version marker is written after the base data and before the agitator, and
            // DeserializeObjectInfo reads the same version at the same point, so the two methods
            // must change together.
            archive.WriteVersion(2, 0, 0, 7);
            archive.WriteObject(agitator);
        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            archive.ReadVersion(2, 0, 0, 7);
            // The agitator read here replaces the one built by the field initializer.
            agitator = archive.ReadObject() as Agitator;
        }
        #endregion
         
        #region BaseObject override

        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
            // Only a copy of this type gets the agitator field set, and it receives a clone of
            // this agitator instead of this instance's own agitator object.
            if (shallowCopy is PressureVesselAgitated)
            {               
                (shallowCopy as PressureVesselAgitated).agitator = (Agitator)(agitator.Clone());               
            }
        }

        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);
            // The base shape is drawn first, and the agitator symbol is added on top only when no
            // picture image is assigned.
            if (this.ElePicture.Image == null)
            {
                DrawSymbol(engine);
            }
        }

        /// <summary>
        /// Scales and positions the agitator from the current bounding rectangle on every draw, so
        /// its size and location always follow the vessel's.
        /// </summary>
        protected void DrawSymbol(IRenderEngine engine)
        {
            double ratiow = 1, ratioh = 1;
            // Dividing by 1 leaves the width and height in inches unchanged, so the agitator is
            // 0.5 of the width and 1.15 of the height; a 2 x 1 inch vessel gives an agitator size
            // of 1.0 by 1.15.
            ratiow = BoundingRectangle.Width.Inch / 1;
            ratioh = BoundingRectangle.Height.Inch / 1;
            agitator.Size = new IxdaLio.CycadDOM.Geometry2D.Size2D(new MeasurementUnit(0.5 * ratiow), new MeasurementUnit(1.15 * ratioh));
            Point2D newPos = new Point2D();
            newPos = Location;
            // The X factor of 0.0 keeps the agitator at the vessel's X location. For Y, with a
            // bounding height of 1 and an agitator height of 1.15, the offset is -(1.15 - 1) -
            // 0.15 = -0.3.
            newPos.Offset(new Point2D() { X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.0, Y = -(agitator.Height - BoundingRectangle.Height) - (BoundingRectangle.Bottom - BoundingRectangle.Top) * 0.15  });
            agitator.Location = newPos;
            using (new Style())
            {
                // After CopyValue, the agitator's outline weight is set to 0.5 point, so that
                // weight applies whatever the copy brought. The tag text is drawn after Render, so
                // it lies over the symbol.
                Style.CopyValue(agitator.Style);
                agitator.Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));
                agitator.Render(engine);
                agitator.DrawTagText(engine);
            }
        }
        #endregion

        #region ISizePositionChange Member overrides

        /// <summary>
        /// A percentage-typed size is switched to Unit before the connection points are recomputed
        /// from BoundingRectangle.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            if (Size.GetUnitType() == MeasurementUnitType.Percentage)
                Size.SetUnitType(MeasurementUnitType.Unit);

            PositionConnectionPoints();
        }

        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // A size still in pixels (not sized yet) is replaced by a fixed 1 x 1 size on insert, so the ratios in
            // DrawSymbol and the connection offsets start from a known size.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
                Size = new IxdaLio.CycadDOM.Geometry2D.Size2D(new MeasurementUnit(1), new MeasurementUnit(1));

            // The points are placed only after the size has been fixed above, so their offsets
            // come from the final bounds.
            PositionConnectionPoints();

        }
        #endregion

        #region Connection/port members


        /// <summary>
        /// Sets each connection point's side type and offset as fractions of the bounding width;
        /// any point not present in ConnectionPoints is skipped.
        /// </summary>
        protected override void PositionConnectionPoints()
        {
            // Nothing is placed unless an "Inlet" point exists; without it the other points keep
            // their previous positions too.
            if (ConnectionPoints.Contains("Inlet"))
            {
                // Block drawing hands all placement to PositionConnectionPointsDrawAsABlock.
                if (DrawAsBlock == true)
                {
                    PositionConnectionPointsDrawAsABlock();
                }
                else
                {
                    // One Point2D is reused for every point, and each block sets both X and Y
                    // before assigning Offset.
                    Point2D newPos = new Point2D();
                    if (DirectionLR == eDirectionLR.LeftToRight)
                    {
                        if (ConnectionPoints.Contains("Inlet"))
                        {
                            // For a width of 2, Inlet gets X = -0.9, Inlet2 -0.7, Outlet about 0.9
                            // and Vent 0.7. Every Y factor is 0.0, so all Y offsets are zero.
                            newPos.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.45;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Top) * 0.0;
                            ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.WestSide;
                            ConnectionPoints["Inlet"].Offset = newPos;
                        }
                        if (ConnectionPoints.Contains("Inlet2"))
                        {
                            newPos.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.35;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Top) * 0.0;
                            ConnectionPoints["Inlet2"].PositionType = ElementPointPositionType.WestSide;
                            ConnectionPoints["Inlet2"].Offset = newPos;
                        }
                        if (ConnectionPoints.Contains("Outlet"))
                        {
                            newPos.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.44999999999999996;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.0;
                            // Outlet and Vent use WestSide like the inlets, and only the sign of X
                            // separates them.
                            ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.WestSide;
                            ConnectionPoints["Outlet"].Offset = newPos;
                        }
                        if (ConnectionPoints.Contains("Vent"))
                        {
                            newPos.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.35;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.0;
                            ConnectionPoints["Vent"].PositionType = ElementPointPositionType.WestSide;
                            ConnectionPoints["Vent"].Offset = newPos;
                        }
                        if (ConnectionPoints.Contains("Outlet2"))
                        {
                            newPos.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.0;
                            // Outlet2 and Gas In keep a zero offset and are told apart only by
                            // South and NorthSide.
                            ConnectionPoints["Outlet2"].PositionType = ElementPointPositionType.South;
                            ConnectionPoints["Outlet2"].Offset = newPos;
                        }
                        if (ConnectionPoints.Contains("Gas In"))
                        {
                            newPos.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.0;
                            ConnectionPoints["Gas In"].PositionType = ElementPointPositionType.NorthSide;
                            ConnectionPoints["Gas In"].Offset = newPos;
                        }
                    }
                    else
                    {
                        // Right to left mirrors the first four points by flipping the sign of X;
                        // for width 2, Inlet gets 0.9 and Outlet about -0.9.
                        if (ConnectionPoints.Contains("Inlet"))
                        {
                            newPos.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.45;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Top) * 0.0;
                            ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.WestSide;
                            ConnectionPoints["Inlet"].Offset = newPos;
                        }
                        if (ConnectionPoints.Contains("Inlet2"))
                        {
                            newPos.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.35;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Top) * 0.0;
                            ConnectionPoints["Inlet2"].PositionType = ElementPointPositionType.WestSide;
                            ConnectionPoints["Inlet2"].Offset = newPos;
                        }
                        if (ConnectionPoints.Contains("Outlet"))
                        {
                            newPos.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.44999999999999996;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.0;
                            ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.WestSide;
                            ConnectionPoints["Outlet"].Offset = newPos;
                        }
                        if (ConnectionPoints.Contains("Vent"))
                        {
                            newPos.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.35;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.0;
                            ConnectionPoints["Vent"].PositionType = ElementPointPositionType.WestSide;
                            ConnectionPoints["Vent"].Offset = newPos;
                        }
                        if (ConnectionPoints.Contains("Outlet2"))
                        {
                            newPos.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.0;
                            // In this direction Outlet2 and Gas In swap sides, taking NorthSide
                            // and South respectively.
                            ConnectionPoints["Outlet2"].PositionType = ElementPointPositionType.NorthSide;
                            ConnectionPoints["Outlet2"].Offset = newPos;
                        }
                        if (ConnectionPoints.Contains("Gas In"))
                        {
                            newPos.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                            newPos.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.0;
                            ConnectionPoints["Gas In"].PositionType = ElementPointPositionType.South;
                            ConnectionPoints["Gas In"].Offset = newPos;
                        }
                    }
                }
            }
        }
        #endregion
               
        /// <summary>
        /// This property hides the base member of the same name. The setter does nothing when the
        /// value is unchanged; otherwise it raises changing, stores the value on the base,
        /// invalidates, then raises changed.
        /// </summary>
        [CycadElementAttribute()]
        [CategoryAttribute("Process Unit"),
        DescriptionAttribute("The equipment number or tag.")]
        public EquipmentTagAndPosition EquipmentTagAndPosition
        {
            get
            {
                return base.EquipmentTagAndPosition;
            }
            set
            {
                if (base.EquipmentTagAndPosition != value)
                {
                    RaisePropertyChangingEvent("EquipmentTagAndPosition");
                    base.EquipmentTagAndPosition = value;
                    Invalidate();
                    RaisePropertyChangedEvent("EquipmentTagAndPosition");
                }
            }
        }

        /// <summary>
        /// The value lives on the embedded agitator rather than the vessel, and it is drawn by
        /// DrawTagText during DrawSymbol. The change notifications use the
        /// "EquipmentTagAndPosition" name.
        /// </summary>
        [CycadElementAttribute()]
        [CategoryAttribute("Process Unit"),
        DescriptionAttribute("The equipment number or tag.")]
        public EquipmentTagAndPosition AgitatorTagAndPosition
        {
            get
            {
                return agitator.EquipmentTagAndPosition;
            }
            set
            {
                if (agitator.EquipmentTagAndPosition != value)
                {
                    RaisePropertyChangingEvent("EquipmentTagAndPosition");                   
                    agitator.EquipmentTagAndPosition = value;
                    Invalidate();
                    RaisePropertyChangedEvent("EquipmentTagAndPosition");
                }
            }
        }

        /// <summary>
        /// Maps to the agitator's AgitationEquipment. An unchanged value raises no events; a new
        /// one is stored, followed by Invalidate so the symbol is redrawn with the new type.
        /// </summary>
        [CycadElementAttribute()]
        [CategoryAttribute("Process Unit"),
        DescriptionAttribute("The equipment number or tag.")]
        public eAgitatorType AgitatorType
        {
            get
            {
                return agitator.AgitationEquipment;
            }
            set
            {
                if (agitator.AgitationEquipment != value)
                {
                    RaisePropertyChangingEvent("EquipmentTagAndPosition");
                    agitator.AgitationEquipment = value;
                    Invalidate();
                    RaisePropertyChangedEvent("EquipmentTagAndPosition");
                }
            }
        }  

    }
}
