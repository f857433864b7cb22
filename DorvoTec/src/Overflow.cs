using System;
using IxdaLio.Serialization;
using System.Linq;

namespace DorvoTec
{
    /// <summary>
    /// Summary description for Overflow.
    /// </summary>

    [Serializable]
    public class Overflow : ICloneable, IInlineSerialization
    {
        private int processStreamID;
        private double flow;

        public string ProcessStreamTag
        {
            get { return processStreamTag; }
            set
            {
                if (processStreamTag != value)
                {
                    processStreamTag = value;
                }
            }
        }

        public int ProcessStreamID
        {
            get { return processStreamID; }
            set
            {
                if (processStreamID != value)
                {
                    processStreamID = value;
                }
            }
        }

        public double Flow
        {
            get { return flow; }
            set
            {
                if (flow != value)
                {
                    flow = value;
                }
            }
        }

        /// <summary>
        /// Only the parameterless constructor assigns a fresh Guid here, and no setter exists, so a
        /// clone shares its source's identity.
        /// </summary>
        private Guid objectId;
        public Guid ObjectId { get { return objectId; } }

        private bool deserializing;
        private string processStreamTag = string.Empty;

        public Overflow(int processStreamID, string processStreamTag, double flow)
        {
            this.processStreamTag = processStreamTag;
            this.processStreamID = processStreamID;
            this.flow = flow;
        }

        public Overflow()
        {
            this.objectId = Guid.NewGuid();
        }

        protected Overflow(StructuredDeserializationArchive archive)
        {
        }

        /// <summary>
        /// writes binary data to _File in _File Store
        /// </summary>
        /// <param name="archive">Structure Serialization archive</param>
        public void Serialize(StructuredSerializationArchive archive)
        {
            // The read order in Deserialize must match this write order exactly, so adding or
            // moving a field means changing both methods and the version numbers together.
            archive.WriteVersion(2, 0, 0, 0);
            archive.Write(this.processStreamTag);
            archive.Write(this.processStreamID);
            archive.Write(this.flow);
        }

        /// <summary>
        /// reads from _File with structured archive
        /// </summary>
        /// <param name="archive">Structure Deserialization archive</param>
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // Reads the version record before any field, so the archive position lines up with the
            // tag, ID and flow that follow.
            archive.ReadVersion(2, 0, 0, 0);

            this.processStreamTag = archive.ReadString();
            this.processStreamID = archive.ReadInt32();
            this.flow = archive.ReadDouble();
        }

        #region IInlineSerialization Members

        /// <summary>
        /// Only stores the flag for the IInlineSerialization contract; nothing in this class reads
        /// it.
        /// </summary>
        public bool Deserializing { get { return deserializing; } set { deserializing = value; } }

        #endregion
        /// <summary>
        /// The copy is shallow, but every field is a value type, a Guid or an immutable string, so
        /// changing the clone's properties never affects the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

    }
}
