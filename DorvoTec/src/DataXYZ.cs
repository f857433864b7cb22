/*
 * Holds a named 3D point of doubles and writes it to a structured archive as x, y, z and then the
 * name. Deserialize reads the values back in that same order, so the two methods must change
 * together for saved data to round-trip.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using IxdaLio.Serialization;

namespace DorvoTec
{
    [Serializable]
    public class DataXYZ : ICloneable, IInlineSerialization
    {
        public double x;
        public double y;
        public double z;
        private Guid objectId;
        private bool deserializing;
        public string dataname = "";

        public DataXYZ(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            // The id is set only here and is never written by Serialize, so a deserialized object
            // does not get back the id it was saved with.
            objectId = Guid.NewGuid();
        }
        /// <summary>
        /// Leaves every field at its default: the name stays empty from its initializer, the id
        /// stays an empty Guid and the coordinates stay zero until Deserialize fills them.
        /// </summary>
        protected DataXYZ(StructuredDeserializationArchive archive)
        {
        }
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.Write(x);
            archive.Write(y);
            archive.Write(z);
            archive.Write(dataname);
        }
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            this.x = archive.ReadDouble();
            this.y = archive.ReadDouble();
            this.z = archive.ReadDouble();
            this.dataname = archive.ReadString();

        }

        public bool Deserializing
        {
            get { return this.deserializing; }
            set { this.deserializing = value; }
        }
        public object Clone()
        {
            // A shallow copy, so the clone keeps the same objectId and name string as the
            // original.
            return this.MemberwiseClone();
        }
        public string DataName
        {
            set { this.dataname = value; }
            get { return this.dataname; }
        }
        public double X
        {
            set { this.x = value; }
            get { return this.x; }
        }
        public double Y
        {
            set { this.y = value; }
            get { return this.y; }
        }
        public double Z
        {
            set { this.z = value; }
            get { return this.z; }
        }

    }
}
