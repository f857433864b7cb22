using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;

namespace DorvoTec
{
    public class DataPoint : ConnectionPoint,IInlineSerialization, ICloneable
    {
        private eDataType dataType;
        private Guid objectId;
        private bool deserializing;
        private VariableValueAndUnit measurement = new VariableValueAndUnit();
        private ArrayList componentsList = new ArrayList();
        private ProcessComponent selectedComponent = new ProcessComponent();
        //Position along routing line
        private UnitPercentage relativeDistanceFromStart = new UnitPercentage(35);
        /// <summary>
        /// name is not passed to the base constructor; defaultsProperties sets Name to Data Point.
        /// </summary>
        public DataPoint(ElementRoutingLine owner, ConnectionPointType type, ElementPointPositionType position, string name)
            : base(type, position)
        {
            Owner = owner;
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public DataPoint(ConnectionPointType type, ElementPointPositionType position)
            : base(type, position)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public DataPoint(ConnectionPointType type, ElementPointPositionType position, Point2DExtended offset)
            : base(type, position, offset)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public DataPoint(ConnectionPointType type, ElementPointPositionType position, string name)
            : base(type, position, name)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public DataPoint(ConnectionPointType type, ElementPointPositionType position, Point2DExtended offset, string name)
            : base(type, position, offset, name)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        /// <summary>
        /// Leaves objectId and the defaults unset; Deserialize restores the stored fields.
        /// </summary>
        protected DataPoint(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }
        public override void Serialize(StructuredSerializationArchive archive)
        {
            base.Serialize(archive);
            archive.WriteVersion(2, 0, 0, 0);
            archive.Write((Int32)dataType);
            archive.WriteObject(this.measurement);
        }
        /// <summary>
        /// Reads in the order Serialize writes. An archived object that is not a
        /// VariableValueAndUnit leaves measurement null.
        /// </summary>
        public override void Deserialize(StructuredDeserializationArchive archive)
        {
            base.Deserialize(archive);
            archive.ReadVersion(2, 0, 0, 0);
            this.dataType = ((eDataType)archive.ReadInt32());
            this.measurement =  archive.ReadObject() as VariableValueAndUnit;
        }
        #region IInlineSerialization Members
        public bool Deserializing { get { return this.deserializing; } set { this.deserializing = value; } }
        #endregion
        #region ICloneable Members
        public Guid ObjectId { get { return this.objectId; } }
        /// <summary>
        /// Starts from the base class's clone, which must be a DataPoint or the as cast gives null.
        /// It then copies the drawing settings and the position along the line onto that clone.
        /// </summary>
        public object Clone()
        {
            DataPoint temp = base.Clone() as DataPoint;
            temp.ShapeSize = ShapeSize;
            temp.ShapeType = ShapeType;
            temp.OutlineColor = OutlineColor;
            temp.FillColor = FillColor;
            temp.relativeDistanceFromStart = relativeDistanceFromStart;
            return temp;
        }

        /// <summary>
        /// Sums the lengths of the owner's bridge segments (one more than the number of routing
        /// points) and turns the percentage into a target distance. It then walks the segments
        /// again until the running length reaches that target. For segments of 10 and 30 and a
        /// target of 14, the second pass stops at the second segment with a running length of 40.
        /// It steps back 26 from that segment's end along its angle, which lands 4 into the
        /// segment. The result is an offset from the owner's StartPoint.
        /// </summary>
        public Point2D GetElementPointLocation(ElementRoutingLine owner)
        {
            MeasurementUnit totalLength = MeasurementUnit.Empty;
            Int32 linesCount = owner.GetRoutingPoints().Length + 1;
            for (Int32 index = 0; index < linesCount; index++)
            {
                Line line = owner.GetBridgeLine(index);
                totalLength += line.Length;
            }
            MeasurementUnit location = totalLength * (RelativeDistanceFromStart.Value / 100);
            totalLength = MeasurementUnit.Empty;
            for (Int32 index = 0; index < linesCount; index++)
            {
                Line line = owner.GetBridgeLine(index);
                totalLength += line.Length;
                // The last segment is always accepted. A target beyond the total length, from a
                // percentage above 100, gives a negative step back and places the point past the
                // line's end.
                if (totalLength >= location || index == linesCount - 1)
                {
                    MeasurementUnit distanceFromLineEnd = totalLength - location;
                    Angle angle = line.Angle;
                    Point2D point = new Point2D(line.EndPoint.X - Math.Cos(angle.Radian) * distanceFromLineEnd,
                                                line.EndPoint.Y - Math.Sin(angle.Radian) * distanceFromLineEnd);
                    return point - owner.StartPoint;
                }
            }
            throw new Exception("Failed to calculate the location for the routing line dynamic connection point");
        }
        protected UnitPercentage RelativeDistanceFromStart { get { return this.relativeDistanceFromStart; } }
        #endregion
        /// <summary>
        /// With an owner, the label names a process stream's ID and tag, or a process unit's ID.
        /// Any other owner type gives DataPoint - followed by an empty tag.
        /// </summary>
        public override string Description
        {
            get
            {
                string tag = "";
                if (Owner != null)
                {
                    if (this.Owner is ProcessStream)
                    {
                        tag = "ProcessStreamID " +((ProcessStream)this.Owner).ProcessStreamID.ToString() + " " + ((ProcessStream)this.Owner).ProcessStreamTagAndPosition.ProcessStreamTag.ToString();
                    }
                    else if (this.Owner is IProcessUnit)
                    {
                        tag = "ProcessUnitID " + ((IProcessUnit)this.Owner).ProcessUnitID.ToString();
                    }
                    return "DataPoint - " + tag;
                }
                else
                {
                    return base.Description;
                }
            }
        }
        /// <summary>
        /// The measurement gets the same list object as componentsList, so items added to that list
        /// are seen by the measurement. Replacing ComponentsList later does not update the
        /// measurement.
        /// </summary>
        private void defaultsProperties()
        {
            this.Name = "Data Point";
            this.ShapeType = ElementPointShapeType.ELEMENT_POINT_SHAPE_DIAMOND;
            this.ShapeSize = ElementPointShapeSize.ELEMENT_POINT_SIZE_3X3;
            this.measurement.ComponentList = componentsList;
			this.ConnectionsLimit = MaxLimit.TwentyOne;
			this.ConnectionsLimit = MaxLimit.NoLimit;
        } 
        public ProcessComponent SelectedComponent
        {
            get
            {
                return this.selectedComponent;
            }
            // The measurement's component text is rebuilt on every assignment, even when the same
            // component is set again. It is the formula name followed directly by the state, with
            // no separator.
            set
            {
                if (this.selectedComponent != value)
                {
                    this.selectedComponent = value;
                }

                this.measurement.Component = this.selectedComponent.ChemicalFormulaName + this.selectedComponent.State;
            }
        }
        /// <summary>
        /// Replacing the list here only swaps the stored reference; the measurement keeps the list
        /// it was given in defaultsProperties.
        /// </summary>
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get
            {
                return this.componentsList;
            }
            set
            {
                if (this.componentsList != value)
                {
                    this.componentsList = value;
                }
            }
        }
        [Category("Measurement"), Description("Details fo the measurement point to be used in the DesignBlock calculation")]
        [CycadElement]
        public VariableValueAndUnit Measurement
        {
            get
            {
                return this.measurement;
            }
            set
            {
                this.measurement = value;
            }
        }
        public eDataType DataType { get{ return this.dataType; } set { this.dataType = value; } }
        /// <summary>
        /// Returns the stored list without rebuilding it.
        /// </summary>
        public System.Collections.ArrayList UpdateComponentsList()
        {
            return this.componentsList;
        }
    }
}
