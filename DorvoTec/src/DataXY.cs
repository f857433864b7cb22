/*
 * Holds one named x/y pair in public fields that properties mirror, and writes it to the
 * structured archive as x, then y, then the name.
 */
using System;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Serialization;

namespace DorvoTec
{
    [Serializable()]
    public class DataXY : ICloneable,IInlineSerialization
    {
        public double x;
        public double y;
        private Guid objectId;
        private bool deserializing;
        public String dataname = "";

        public DataXY(double x, double y)
        {
            this.x = x;
            this.y = y;
            this.objectId = Guid.NewGuid();
        }

		/// <summary>
		/// Leaves every field at its default, including an empty objectId. Deserialize then reads
		/// x, y and the name in that order.
		/// </summary>
		protected DataXY(StructuredDeserializationArchive archive) 
		{
		}

        #region IInlineSerialization Members
        /// <summary>
        /// objectId and deserializing are not written, so a round trip keeps only the coordinates
        /// and the name.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.Write(this.x);
            archive.Write(this.y);
            archive.Write(this.dataname);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            this.x = archive.ReadDouble();
            this.y = archive.ReadDouble();
            this.dataname = archive.ReadString();
        }

        public bool Deserializing { get { return this.deserializing; } set { this.deserializing = value; } }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// MemberwiseClone already copies every field, objectId included, so the copy shares its id
        /// with the original. The explicit assignments repeat that copy.
        /// </summary>
        public object Clone()
        {
            DataXY temp = this.MemberwiseClone() as DataXY;
            temp.x = this.x;
            temp.y = this.y;
            temp.dataname = this.dataname;

            return temp;
        }
        #endregion

        public String DataName { get { return this.dataname; } set { this.dataname = value; } }
        public double X { get { return this.x; } set { this.x = value; } }
        public double Y { get { return this.y; } set { this.y = value; } }

    }
}
