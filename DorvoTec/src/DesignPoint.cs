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
    public class DesignPoint : ConnectionPoint, IInlineSerialization , ICloneable
    {
        private eDesignType designType;
        private Guid objectId;
        private bool deserializing;
        private DesignValueAndUnit design = new DesignValueAndUnit();
        private ArrayList componentsList = new ArrayList();
        private ProcessComponent selectedComponent = new ProcessComponent();
        //Position along routing line
        private UnitPercentage relativeDistanceFromStart = new UnitPercentage(65);

        /// <summary>
        /// name is not passed on; defaultsProperties sets Name to Design Point.
        /// </summary>
        public DesignPoint(ElementRoutingLine owner, ConnectionPointType type, ElementPointPositionType position, string name)
            : base(type, position)
        {
            Owner = owner;
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }

        public DesignPoint(ConnectionPointType type, ElementPointPositionType position, Point2DExtended offset, string name)
            : base(type, position, offset, name)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public DesignPoint(ConnectionPointType type, ElementPointPositionType position, string name)
            : base(type, position, name)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public DesignPoint(ConnectionPointType type, ElementPointPositionType position)
            : base(type, position)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public DesignPoint(ConnectionPointType type, ElementPointPositionType position, Point2DExtended offset)
            : base(type, position, offset)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        /// <summary>
        /// Gets a fresh Guid instead of a stored one, since Serialize does not write objectId.
        /// </summary>
        protected DesignPoint(StructuredDeserializationArchive archive)
            : base(archive)
        {
            this.objectId = Guid.NewGuid();
        }
        public override void Serialize(StructuredSerializationArchive archive)
        {
            base.Serialize(archive);
            archive.WriteVersion(2, 0, 0, 0);
            archive.Write((Int32)designType);
            archive.WriteObject(this.design);
        }
        /// <summary>
        /// A stored object that is not a DesignValueAndUnit leaves design null after the as cast.
        /// </summary>
        public override void Deserialize(StructuredDeserializationArchive archive)
        {
            base.Deserialize(archive);
            archive.ReadVersion(2, 0, 0, 0);
            this.designType = ((eDesignType)archive.ReadInt32());
            this.design = archive.ReadObject() as DesignValueAndUnit;
        }
        #region IInlineSerialization Members
        public bool Deserializing { get { return this.deserializing; } set { this.deserializing = value; } }
        #endregion
        #region ICloneable Members
        public Guid ObjectId { get { return this.objectId; } }
        /// <summary>
        /// Relies on base.Clone returning a DesignPoint; only the position along the line is copied
        /// onto it here.
        /// </summary>
        public object Clone()
        {
            DesignPoint temp = base.Clone() as DesignPoint;
            temp.relativeDistanceFromStart = relativeDistanceFromStart;
            return temp;
        }
               /// <summary>
               /// Finds the segment where the running length first reaches the target distance,
               /// then steps back from that segment's end along its angle by the overshoot. The
               /// last segment is taken even when the target lies beyond it. For two segments of 20
               /// and a target of 26, the first pass gives a total of 40. The second pass stops at
               /// index 1 with a running length of 40 and steps back 14, which lands 6 into the
               /// second segment. The result is an offset from the owner's StartPoint.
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

        public eDesignType DesignType
        {
            get { return this.designType; }
            set { this.designType = value; }
        }
        private void defaultsProperties()
        {
            this.Name = "Design Point";
            this.ShapeType = ElementPointShapeType.ELEMENT_POINT_SHAPE_RECTANGLE;
            this.ShapeSize = ElementPointShapeSize.ELEMENT_POINT_SIZE_3X3;
            this.FillColor = Color.Orange;
            this.ConnectionsLimit = MaxLimit.NoLimit;
        } 

        /// <summary>
        /// An owner that is neither a ProcessStream nor an IProcessUnit gives DesignPoint - with an
        /// empty tag. Without an owner, the base description is used.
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
                        tag = "ProcessStreamID " + ((ProcessStream)this.Owner).ProcessStreamID.ToString() + " " + ((ProcessStream)this.Owner).ProcessStreamTagAndPosition.ProcessStreamTag.ToString();
                    }
                    else if (this.Owner is IProcessUnit)
                    {
                        tag = "ProcessUnitID " + ((IProcessUnit)this.Owner).ProcessUnitID.ToString();
                    }
                    return "DesignPoint - " + tag;
                }
                else
                {
                    return base.Description;
                }
            }
        }

        /// <summary>
        /// Not linked to the design object; replacing it only swaps the stored reference.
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

        [Category("Design Point"), Description("Details fo the measurement point to be used in the DesignBlock calculation")]
        [CycadElement]
        public DesignValueAndUnit Design
        {
            get
            {
                return this.design;
            }
            set
            {
                this.design = value;
            }
        }

        /// <summary>
        /// Returns the stored list without rebuilding it.
        /// </summary>
        public System.Collections.ArrayList UpdateComponentsList()
        {
            return this.componentsList;
        }
    }
}
