/*
 * Defines a tank diagram element that draws an agitator and carries a column of up to twenty
 * output connection points. SerializeObjectInfo writes the output point count and the overflow
 * list after the base data, and DeserializeObjectInfo reads them back in the same order.
 * OnAddToDiagram creates one point for each slot below the current count and names the first one
 * "Overflow". PositionConnectionPoints then spaces those points down the height and hides the
 * unused slots, and it runs again after every size or position change. The outputPoints array is
 * what links point creation to point positioning.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;



namespace CycadProcessPFDLibrary
{
    [CustomElementType("TankOverflow", "Devon", "PFD Library")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    internal class TankOverflow : TankAgitated1
    {
        /// <summary>
        /// Upper bound checked by the NumberOfOutputPoints setter, and the end of the hiding loop
        /// in PositionConnectionPoints.
        /// </summary>
        private int maxNumberOutputPoints = 20;
        /// <summary>
        /// Number of output points currently laid out and shown. It is written to and read from the
        /// archive.
        /// </summary>
        private int numberOutputPoints = 5;


        /// <summary>
        /// Backing text for Parameters. SerializeObjectInfo never writes it and the property is
        /// marked XmlIgnore, so this value is not saved by either path.
        /// </summary>
        private string parameters = "Parameters";
        public ArrayList overFlowList = new ArrayList();
        /// <summary>
        /// Fixed at 20 slots to match maxNumberOutputPoints. NumberOfOutputPoints takes no count
        /// above 20 (nor below 1), so OnAddToDiagram and PositionConnectionPoints stay inside it.
        /// </summary>
        private ConnectionPoint[] outputPoints = new ConnectionPoint[20];


        /// <summary>
        /// Only instances built by this constructor get rectilinear routing set here. Instances
        /// built from an archive do not run this line.
        /// </summary>
        public TankOverflow()
        {
            Behavior.ConnectorRouting = ConnectorRouting.Rectilinear;
        }


        [Description("Constructor.")]
        protected TankOverflow(StructuredDeserializationArchive archive)
            : base(archive)
        {
            // All initialization are done in Base's constructor.
        }


        /// <summary>
        /// Adds no copying of its own, so only the base implementation runs for a clone.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }


        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);


            // This version marker must match the ReadVersion call in DeserializeObjectInfo.
            archive.WriteVersion(2, 0, 0, 7);


            archive.Write(numberOutputPoints);
            // The count goes before the items so the reader knows how many ReadObject calls to
            // make. An empty list writes 0 and no items.
            archive.Write(overFlowList.Count);
            for ( int i = 0; i < overFlowList.Count; i++)
            {
                archive.WriteObject(overFlowList[i]);
            }
        }


        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);


            // Read in the order SerializeObjectInfo writes: point count, list count, list items.
            archive.ReadVersion(2, 0, 0, 7);


            // Assigned straight to the field, so the setter's 1 to 20 check and its change events
            // do not apply to loaded values.
            numberOutputPoints = archive.ReadInt32();
            int count = archive.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Items are appended and the list is not cleared first, so any items already
                // present stay ahead of the loaded ones.
                overFlowList.Add(archive.ReadObject());
            }
        }


        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);

            // The vector agitator is drawn only when no picture image is set. With an image, only
            // the base drawing runs.
            if (this.ElePicture.Image == null)
            {
                this.DrawSymbol(engine);
            }

        }


        private void DrawSymbol(IRenderEngine engine)
        {
            double l = 1.0;
            double d = 1.0;
            // Agitator size comes from the box in inches, as half the width by 1.15 times the
            // height. For example, a 2 by 4 box gives a 1 by 4.6 agitator.
            l = this.BoundingRectangle.Width.Inch / 1.0;
            d = this.BoundingRectangle.Height.Inch / 1.0;


            this.Agitator.Size = new Size2D(new MeasurementUnit(0.5 * l, MeasurementUnitType.StandardLength), new MeasurementUnit(1.15 * d, MeasurementUnitType.StandardLength));


            Point2D position = new Point2D();


            position = Location;


            Point2D pt = new Point2D();
            // X offset is always zero. Y lifts the agitator by its extra height over the box plus
            // a tenth of the box height: for a box 4 high and an agitator 4.6 high, -(0.6) - 0.4 =
            // -1.0.
            pt.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
            pt.Y = -(Agitator.Height - BoundingRectangle.Height) - (BoundingRectangle.Bottom - BoundingRectangle.Top) * (0.1);
            // A deep cone bottom ignores the agitator height and lifts it by a fifth of the box
            // height, so a box 4 high gives -0.8.
            if( Bottom == eTankBottom.DeepCone)
            {
                pt.Y = -(BoundingRectangle.Bottom - BoundingRectangle.Top) * (0.2);  
            }
            position.Offset(pt);
            Agitator.Location = position;


            using (Style style = new Style())
            {
                Style.CopyValue(Agitator.Style);
                // The weight is set on the agitator's own style, so it is still in place after
                // this method returns.
                Agitator.Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));
                Agitator.Render(engine);
                Agitator.DrawTagText(engine);
            }
        }


        /// <summary>
        /// Draws an open-topped outline inset by a tenth of the width, plus a separate line across
        /// the full top. For width 10, the outline runs x 0 to 1 at top plus thick, down at x 1,
        /// across from 1 to 9 at the bottom, up at x 9, then out from 9 to 10.
        /// </summary>
        private void DrawShellLidFlatBottom(IRenderEngine engine)
        {

            // rectangle lid 


            Point2D LPl = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
            MeasurementUnit height = BoundingRectangle.Bottom - BoundingRectangle.Top;
            MeasurementUnit width = BoundingRectangle.Right - BoundingRectangle.Left;


            MeasurementUnit offset = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.1f;
            MeasurementUnit thick = new MeasurementUnit(0.05, MeasurementUnitType.StandardLength);


            Point2D ptTemp = new Point2D();
            Point2D pt1 = new Point2D();


            Polyspline pl = new Polyspline();


            Line lin = new Line();


            ptTemp.X = LPl.X;            ptTemp.Y = LPl.Y + thick;            pt1.X = LPl.X + offset;            pt1.Y = ptTemp.Y;
            lin = new Line(ptTemp, pt1);            pl.AddToTail(lin);


            ptTemp = pt1;            pt1.X = ptTemp.X;            pt1.Y = ptTemp.Y + height -  thick;
            lin = new Line(ptTemp, pt1);            pl.AddToTail(lin);


            ptTemp = pt1;            pt1.X = ptTemp.X + width - 2 * offset;            pt1.Y = ptTemp.Y ;
            lin = new Line(ptTemp, pt1);            pl.AddToTail(lin);


            ptTemp = pt1;            pt1.X = ptTemp.X;            pt1.Y = ptTemp.Y - height +  thick;
            lin = new Line(ptTemp, pt1);            pl.AddToTail(lin);


            ptTemp = pt1;            pt1.X = ptTemp.X + offset;            pt1.Y = ptTemp.Y;
            lin = new Line(ptTemp, pt1);            pl.AddToTail(lin);


            Rendering.DrawGeometryPrimitive(engine, pl);


            ptTemp.X = LPl.X;            ptTemp.Y = LPl.Y;            pt1.X = ptTemp.X + width;            pt1.Y = LPl.Y;
            lin = new Line(ptTemp, pt1);            Rendering.DrawGeometryPrimitive(engine, lin);


        }


        /// <summary>
        /// Points are created only for slots below the current count. Slots above it stay null, and
        /// PositionConnectionPoints switches the created points from Relative to Normalized
        /// positioning.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);
            // Create connection points
            for (int i = 0; i < numberOutputPoints; i++)
            {
                outputPoints[i] = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Relative);
                outputPoints[i].Name = "Output" + i.ToString();
            }
            // Renames slot 0, which PositionConnectionPoints places at the top edge, from Output0
            // to Overflow.
            outputPoints[0].Name = "Overflow";
            


            // Position the connection points
            PositionConnectionPoints();

        }


        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);
            if (Size.GetUnitType() == MeasurementUnitType.Relative)
            {
                Size.SetUnitType(MeasurementUnitType.StandardLength);
            }


            // Runs on every size or position change so the output offsets follow the new height.
            PositionConnectionPoints();

        }





        #region Public properties


        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement()]
        public EquipmentTagAndPosition AgitatorTagAndPosition
        {
            get { return Agitator.EquipmentTagAndPosition; }


            set
            {
                if (Agitator.EquipmentTagAndPosition != value)
                {
                    // Change events are raised under the name "EquipmentTagAndPosition", the same
                    // name used by the EquipmentTagAndPosition and AgitatorType setters.
                    RaisePropertyChangingEvent("EquipmentTagAndPosition");
                    Agitator.EquipmentTagAndPosition = value;
                    Invalidate();
                    RaisePropertyChangedEvent("EquipmentTagAndPosition");
                }
            }
        }


        [XmlIgnore]
        [Category("Calculation")]
        [Description("Edit split fractions.")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        [Editor(typeof(UIParameterEventEditor), typeof(UITypeEditor))]


        public String Parameters


        {
            get { return parameters; }
            set { parameters = value; }
        }




        public ArrayList OverFlowList
        {
            get { return overFlowList; }
            set { overFlowList = value; }
        }


        [Category("Process Unit")]
        [Description("Set number of output points.")]
        [CycadElement()]
        public int NumberOfOutputPoints
        {
            get { return numberOutputPoints; }
            set
            {
                // Values outside 1 to 20 throw, and an unchanged value raises no events. This
                // setter does not create or reposition points itself.
                if (value < 1 || value > maxNumberOutputPoints)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (numberOutputPoints != value)
                {
                    RaisePropertyChangingEvent("NumberOutputPoints");
                    numberOutputPoints = value;
                    Invalidate();
                    RaisePropertyChangedEvent("NumberOutputPoints");
                }
            }
        }


        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement()]
        public eAgitatorType AgitatorType
        {
            get { return Agitator.AgitationEquipment; }


            set
            {


                if (Agitator.AgitationEquipment != value)
                {
                    RaisePropertyChangingEvent("EquipmentTagAndPosition");
                    Agitator.AgitationEquipment = value;
                    Invalidate();
                    RaisePropertyChangedEvent("EquipmentTagAndPosition");
                }
            }
        }


        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement()]
        public EquipmentTagAndPosition EquipmentTagAndPosition
        {
            get { return base.EquipmentTagAndPosition; }


            set
            {
                // Applies the same change check and event sequence to the base tag.
                if (base.EquipmentTagAndPosition != value)
                {
                    RaisePropertyChangingEvent("EquipmentTagAndPosition");
                    base.EquipmentTagAndPosition = value;
                    Invalidate();
                    RaisePropertyChangedEvent("EquipmentTagAndPosition");
                }
            }
        }
        #endregion


        protected override void PositionConnectionPoints()
        {


            Point2DExtended pointExt;


          


            Point2D point = new Point2D();
            // Position the connection points
            point.X = new MeasurementUnit(0.0, MeasurementUnitType.StandardLength);
            point.Y = new MeasurementUnit(0.0, MeasurementUnitType.StandardLength);


            // The inlet is handled only when a point named Inlet exists. In block mode,
            // PositionConnectionPointsDrawAsABlock places it; otherwise it gets an absolute X
            // offset of minus 30 percent of the width, for example -3 for width 10.
            if (ConnectionPoints.Contains("Inlet"))
            {


                {
                    if (DrawAsBlock)
                    {
                        PositionConnectionPointsDrawAsABlock();
                    }
                    else
                    {
                        ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.Absolute;
                        point.X = -BoundingRectangle.Width * 0.30;
                        ConnectionPoints["Inlet"].Offset = new Point2DExtended(point);
                    }
                    
                }
            }


            // The points are spread evenly over the full height. With height 10 and 5 points,
            // deltaH is 2.5 and the offsets are -5, -2.5, 0, 2.5 and 5. A count of 1 uses a
            // divisor of 1, so the single point sits at the top edge.
            MeasurementUnit deltaH =
                BoundingRectangle.Height/(double)Math.Max(numberOutputPoints - 1, 1);


            // Resets X so the inlet offset set above does not carry over into the output points,
            // which all sit at X zero.
            point.X = new MeasurementUnit(0.0, MeasurementUnitType.StandardLength);
            point.Y = new MeasurementUnit(0.0, MeasurementUnitType.StandardLength);


            for (int i = 0; i < numberOutputPoints; i++)
            {
                point.Y = deltaH*i - BoundingRectangle.Height/2.0;
                pointExt = new Point2DExtended(point);
                
                // Skips slots that OnAddToDiagram never created, such as those above a count that
                // was raised after the element was added.
                if (outputPoints[i] != null)
                {
                    ((ElementPoint)outputPoints[i]).PositionType = ElementPointPositionType.Normalized;
                    ((ElementPoint)outputPoints[i]).Offset = pointExt;
                    (outputPoints[i]).SetVisibility(true);
                }
            }
            // Slots from the count up to 20 are hidden, not removed, so points beyond a lowered
            // count stay in the array.
            for (int i = numberOutputPoints; i < maxNumberOutputPoints; i++)
            {
                if (outputPoints[i] != null)
                {
                    (outputPoints[i]).SetVisibility(false);
                }
            }
        }


    }
}
