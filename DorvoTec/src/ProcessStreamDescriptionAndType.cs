using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.Serialization;
using System;
using System.ComponentModel;

namespace DorvoTec
{
    /// <summary>
    /// Description and type text of a stream, and whether the description is combined with the tag.
    /// It holds no owner, and its setters only store the value without raising events.
    /// </summary>
    [TypeConverter(typeof(ProcessStreamDescriptionConverter))]
    public class ProcessStreamDescriptionAndType : ICloneable, IInlineSerialization
    {
        #region Public Properties

        // Summary:
        //      The process stream description
        //      text that contains the information about the process stream
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ProcessStreamDescription
        {
            get { return processStreamDescription; }
            set { processStreamDescription = value; }
        }

        // Summary:
        //      The type of process stream that this is.
        public string ProcessStreamType
        {
            get { return processStreamType; }
            set { processStreamType = value; }
        }

        // Summary:
        //   combine process stream description to process stream tag       
        private bool addDescriptionToTag = false;
       
        // Summary:
        //      Whether the object details should be added to the process stream tag 
        
        public bool AddDescriptionToTag
        {
            get { return addDescriptionToTag; }
            set { addDescriptionToTag = value; }
        }
        
        // Summary:
        //      The process stream pescription
        //      internal text that contains the information about the process stream
        private string processStreamDescription = "";

        // Summary:
        //      The type of process stream that this is.
        private string processStreamType = "";

        #endregion
        #region Constructor and Destructor
        System.Guid objectId;
        bool deserializing;
        public ProcessStreamDescriptionAndType()
        {
            this.objectId = Guid.NewGuid();
        }
        #region Public Attributes

        // Description:
        //      (Read Only) Get the unique identifier of an instance of a Stream Tag.
        [Browsable(false)]
        public System.Guid ObjectId
        {
            get { return this.objectId; }
        }
        #endregion Public Properties
        #endregion Constructor and Destructor
        #region Public Methods
        #region Serialization
        #region Constructor And Destructor
        /// <summary>
        /// Only field initializers run: both texts are empty, the flag is false, and no ObjectId is
        /// assigned.
        /// </summary>
        protected ProcessStreamDescriptionAndType(StructuredDeserializationArchive archive)
        {
        }
        #endregion Constructor And Destructor

        #region Public Methods


        // Summary:
        //      Serializes the processStreamDescriptionAndType class. Overrides the Serialize method in the BaseObject class.
        // Parameter:
        //      archive         the serialize archive.
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(2, 0, 0, 2);
            archive.Write(ProcessStreamDescription);
            archive.Write(ProcessStreamType);
            archive.Write(addDescriptionToTag);
        }


        // Summary:
        //      Deserializes the processStreamDescriptionAndType class. Overrides the Deserialize method in the BaseObject class.
        // Parameter:
        //      archive         the serialize archive.
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // All three values are read for any accepted stored version, so Serialize must keep
            // writing them in this same order.
            int versionStored = archive.ReadVersion(2, 0, 0, 2);
            this.ProcessStreamDescription = archive.ReadString();
            this.ProcessStreamType = archive.ReadString();
            this.addDescriptionToTag = archive.ReadBoolean();
        }

        // Description:(Read and Write) Gets and sets whether the object is in the process of receiving a deserialization event.
        [Browsable(false)]
        public bool Deserializing
        {
            get { return this.deserializing; }
            set { deserializing = value; }
        }
        #endregion Public Methods
        #endregion Serialization
        #region Clone()
        public object Clone()
        {
            // Shallow copy: the clone shares the ObjectId. The strings are immutable, so assigning
            // new text to either copy does not change the other.
            ProcessStreamDescriptionAndType PC = (ProcessStreamDescriptionAndType)this.MemberwiseClone();
            return PC;
        }
        #endregion
        #endregion Public Methods
    }
}
