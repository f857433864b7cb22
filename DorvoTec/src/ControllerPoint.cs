using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Serialization;

namespace DorvoTec
{
    public class ControllerPoint : ConnectionPoint, IInlineSerialization,ICloneable
    {
        /// <summary>
        /// Written to the archive as an Int32, so stored files depend on the enum's numeric values.
        /// </summary>
        private eControllerType controlType;
        private Guid objectId;
        private bool deserializing;
        private DesignValueAndUnit control = new DesignValueAndUnit();
        private ArrayList componentsList = new ArrayList();
        private ProcessComponent selectedComponent = new ProcessComponent();
      
        public ControllerPoint(ConnectionPointType type, ElementPointPositionType position, Point2DExtended offset, string name)
            : base(type, position, offset, name)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public ControllerPoint(ConnectionPointType type, ElementPointPositionType position, string name)
            : base(type, position, name)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public ControllerPoint(ConnectionPointType type, ElementPointPositionType position)
            : base(type, position)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public ControllerPoint(ConnectionPointType type, ElementPointPositionType position, Point2DExtended offset)
            : base(type, position, offset)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        /// <summary>
        /// Used when rebuilding from an archive. It gets a new Guid instead of a stored one, since
        /// Serialize never writes objectId, and it leaves the defaults unset because Deserialize
        /// fills the fields.
        /// </summary>
        protected ControllerPoint(StructuredDeserializationArchive archive)
            : base(archive)
        {
            this.objectId = Guid.NewGuid();
        }
        public override void Serialize(StructuredSerializationArchive archive)
        {
            base.Serialize(archive);
            archive.WriteVersion(2, 0, 0, 0);
            archive.Write((Int32)controlType);
            archive.WriteObject(this.control);
        }
        /// <summary>
        /// Reads in exactly the order Serialize writes. If the archived object is not a
        /// DesignValueAndUnit, the as cast leaves control null.
        /// </summary>
        public override void Deserialize(StructuredDeserializationArchive archive)
        {
            base.Deserialize(archive);
            archive.ReadVersion(2, 0, 0, 0);
            this.controlType = ((eControllerType)archive.ReadInt32());
            this.control = archive.ReadObject() as DesignValueAndUnit;
        }
        #region IInlineSerialization Members
        public bool Deserializing { get { return this.deserializing; } set { this.deserializing = value; } }
        #endregion
        #region ICloneable Members
        public Guid ObjectId { get { return this.objectId; } }
        /// <summary>
        /// MemberwiseClone makes a shallow copy: the clone keeps this objectId and shares the same
        /// control object and component list as the original.
        /// </summary>
        public object Clone()
        {
            base.Clone();
            return MemberwiseClone();
        }
        #endregion
        public eControllerType ControllerType { get { return this.controlType; } set { this.controlType = value; } }

        /// <summary>
        /// Called from the public constructors, so each new point starts named Control Point with
        /// no limit on connections.
        /// </summary>
        private void defaultsProperties()
        {
            this.Name = "Control Point";
            this.ShapeType = ElementPointShapeType.ELEMENT_POINT_SHAPE_RECTANGLE;
            this.ShapeSize = ElementPointShapeSize.ELEMENT_POINT_SIZE_3X3;
            this.FillColor = Color.Orange;
            this.ConnectionsLimit = MaxLimit.NoLimit;
        }
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get
            {
                return this.componentsList;
            }
            // Swaps in the caller's list by reference; the setter has no other effect.
            set
            {
                if (this.componentsList != value)
                {
                    this.componentsList = value;
                }
            }
        }
        [Category("Control Point"), Description("Details to the measurement point to be used in the Controller calculation")]
        [CycadElement]
        public DesignValueAndUnit Control
        {
            get
            {
                return this.control;
            }
            set
            {
                this.control = value;
            }
        }
        /// <summary>
        /// Returns the stored list as it is; nothing is recomputed.
        /// </summary>
        public System.Collections.ArrayList UpdateComponentsList()
        {
            return this.componentsList;
        }
    }
}
