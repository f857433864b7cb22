using System;
using IxdaLio.Serialization;
using System.Linq;

namespace DorvoTec
{
    /// <summary>
    /// Summary description for Split.
    /// </summary>
    /// 
    [Serializable]
    public class Split : ICloneable, IInlineSerialization
    {
        private int processStreamID;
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

        private double splitFraction;
        public double SplitFraction
        {
            get { return splitFraction; }
            set
            {
                if (splitFraction != value)
                {
                    splitFraction = value;
                }
            }
        }

        /// <summary>
        /// Set only by the parameterless constructor, with no setter, so a clone shares the
        /// source's identity.
        /// </summary>
        private Guid objectId;
        public Guid ObjectId { get { return objectId; } }

        private bool deserializing;

        private string processStreamTag = "";

        public Split(string processStreamTag, int processStreamID, double splitFraction)
        {
            this.processStreamTag = processStreamTag;
            this.splitFraction = splitFraction;
            this.processStreamID = processStreamID;
        }

        public Split()
        {
            this.objectId = Guid.NewGuid();
        }

        protected Split(StructuredDeserializationArchive archive)
        {
        }

        /// <summary>
        /// writes binary data to _File in _File Store
        /// </summary>
        /// <param name="archive">Structure Serialization archive</param>
        public void Serialize(StructuredSerializationArchive archive)
        {
            // The ID must stay last: Deserialize reads it conditionally after the fraction, so
            // moving it would misalign the reads.
            archive.WriteVersion(2, 0, 0, 1);
            archive.Write(processStreamTag);
            archive.Write(splitFraction);
            archive.Write(processStreamID);
        }

        /// <summary>
        /// reads from _File with structured archive
        /// </summary>
        /// <param name="archive">Structure Deserialization archive</param>
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            int ver = archive.ReadVersion(2, 0, 0, 1);

            this.processStreamTag = archive.ReadString();
            this.splitFraction = archive.ReadDouble();
            // Compares against the encoded form of 1.0.0.0. An archive not above it holds no ID,
            // so processStreamID keeps its current value.
            if (ver > DottedVersion.BuildVersion(1, 0, 0, 0))
                this.processStreamID = archive.ReadInt32();
        }

        #region IInlineSerialization Members

        public bool Deserializing { get { return deserializing; } set { deserializing = value; } }

        #endregion
        /// <summary>
        /// Every field is a value type, a Guid or an immutable string, so this shallow copy is
        /// fully independent of the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
