using System;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Serialization;

namespace DorvoTec
{
    /// <summary>
    /// Connection point for the heating or cooling fluid of a unit's heat transfer equipment
    /// (coils, jacket, tube bundle). It carries nothing beyond the connection point itself; the
    /// units keep these points in a collection of their own and show them only when heat transfer
    /// equipment is chosen.
    /// </summary>
    public class HeatTransferPoint : ConnectionPoint, IInlineSerialization, ICloneable
    {
        private Guid objectId;
        private bool deserializing;

        public HeatTransferPoint(ConnectionPointType type, ElementPointPositionType position, Point2DExtended offset, string name)
            : base(type, position, offset, name)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public HeatTransferPoint(ConnectionPointType type, ElementPointPositionType position, string name)
            : base(type, position, name)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public HeatTransferPoint(ConnectionPointType type, ElementPointPositionType position)
            : base(type, position)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        public HeatTransferPoint(ConnectionPointType type, ElementPointPositionType position, Point2DExtended offset)
            : base(type, position, offset)
        {
            this.objectId = Guid.NewGuid();
            this.defaultsProperties();
        }
        /// <summary>
        /// Used by deserialization only.
        /// </summary>
        protected HeatTransferPoint(StructuredDeserializationArchive archive)
            : base(archive)
        {
            this.objectId = Guid.NewGuid();
        }
        /// <summary>
        /// Base data is written first and read first, then this type's version.
        /// </summary>
        public override void Serialize(StructuredSerializationArchive archive)
        {
            base.Serialize(archive);
            archive.WriteVersion(1, 0, 0, 0);
        }
        public override void Deserialize(StructuredDeserializationArchive archive)
        {
            base.Deserialize(archive);
            archive.ReadVersion(1, 0, 0, 0);
        }
        #region IInlineSerialization Members
        public bool Deserializing { get { return this.deserializing; } set { this.deserializing = value; } }
        #endregion
        #region ICloneable Members
        public Guid ObjectId { get { return this.objectId; } }
        /// <summary>
        /// Returns a shallow copy that keeps the same ObjectId.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        #endregion

        /// <summary>
        /// Heat transfer points are drawn as small red squares; the name given to a constructor is
        /// kept.
        /// </summary>
        private void defaultsProperties()
        {
            this.ShapeType = ElementPointShapeType.ELEMENT_POINT_SHAPE_RECTANGLE;
            this.ShapeSize = ElementPointShapeSize.ELEMENT_POINT_SIZE_3X3;
            this.FillColor = Color.Red;
        }
    }
}
