using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Design;
namespace DorvoTec
{
    /// <summary>
    /// Tag text, placement, border and display flags for one stream, edited through
    /// ProcessStreamTagConverter and written inline to the drawing file.
    /// </summary>
    [TypeConverter(typeof(ProcessStreamTagConverter))]
    public class ProcessStreamTagAndPosition : BaseValue, ICloneable, IInlineSerialization
    {
        #region Internal Fields

        // Description:
        //      (Read and Write) The label.
        [Description("A user-defined stream number or tag.")]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ProcessStreamTag
        {
            get { return processStreamTag; }
            set
            {
                // Order is PropertyChanging, then the field, then Owner, then PropertyChanged, so
                // handlers of the changed event see Owner already updated.
                if (value != processStreamTag)
                {
                    RaisePropertyChangingEvent("ProcessStreamTag", FromConvert);
                    processStreamTag = value;
                    if (owner != null)
                    {
                        owner.ProcessStreamTag = processStreamTag;
                    }
                    RaisePropertyChangedEvent("ProcessStreamTag", FromConvert);
                }
            }
        }

        // Description:
        //      (Read and Write) The description of the stream.
        [Description("A description of the stream.")]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ProcessStreamDescription
        {
            get { return processStreamDescription; }
            set
            {
                if (processStreamDescription != value)
                {
                    RaisePropertyChangingEvent("ProcessStreamDescription", FromConvert);
                    processStreamDescription = value;
                    if (owner != null)
                    {
                        owner.ProcessStreamDescription = processStreamDescription;
                    }
                    RaisePropertyChangedEvent("ProcessStreamDescription", FromConvert);
                }
            }
        }

        //Summary:
        // the tag text
        private string processStreamTag = "000";

        //Summary:
        // the position of the Tag
        private eProcessStreamTagPosition position = eProcessStreamTagPosition.BottomCenter;

        //Summary:
        // the shape
        private eProcessStreamTagBorder borderShape = eProcessStreamTagBorder.Circle;

        //Summary:
        // the spacing between the tag and the stream end symbol
        private MeasurementUnit tagSpacing = new MeasurementUnit(0.1, MeasurementUnitType.Inch);

        //Summary:
        // the border line weight
        private MeasurementUnit borderLineWeight = new MeasurementUnit(0.3, MeasurementUnitType.PointSize);

        //Summary:
        //  Defined in a separate file to be tagable
        private ElementRectangle eleRectTag = new ElementRectangle();

        //Summary:
        //  Flag to indicate it related streams needed to display at Flowsheet table
        private bool displayOnFlowsheetTable = true;

        //Summary:
        //  Flag to indicate it related streams needed to display tag
        private bool displayTag = true;

        //Summary:
        //  Flag to indicate it related streams needed to display tag on label area
        private bool moveToEnd = true;

        //Summary:
        //  description
        private string processStreamDescription = "";

        #endregion Constructor and Destructor
        #region PropertyChanged,  PropertyChanging
        [Description("The PropertyChanged event, raised after any object property value has been changed.")]
        public event PropertyChangedEventHandler PropertyChanged;

        // Description:
        //      The PropertyChanging event is raised when any object's property value is about to be changed.
        [Description("The PropertyChanging event, raised when any object property value is about to be changed.")]
        public event PropertyChangedEventHandler PropertyChanging;

        // Summary:
        //      Raises the PropertyChanging event and passes it the necessary information.
        // Parameter:
        //      name            The name of the property that has changed.
        private void RaisePropertyChangingEvent(string name, bool fromConvert)
        {
            // When the change comes through a type converter (FromConvert), no event is raised.
            if (!fromConvert)
                base.RaisePropertyChangingEvent(name);
        }

        //Summary:
        // Raises the PropertyChanged event and passes it the necessary information.
        // Parameter:
        //      name            The name of the property that has changed.
        private void RaisePropertyChangedEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
                base.RaisePropertyChangedEvent(name);
        }
        #endregion
        #region Public Properties
        #region Derived Properties
        // Summary:
        //      The Owner of the two Stream Tag objects.
        private ProcessStream owner = null;
        [Browsable(false)]
        public ProcessStream Owner
        {
            get { return this.owner; }

            set { owner = value; }
        }
        #endregion Derived Properties
        #region Private/Internal Fields
        #region Position
        //Definition:
            // The position of the tag
        [Browsable(false)]
        public eProcessStreamTagPosition Position
        {
            get { return position; }
            set { position = value; }
        }
        #endregion

        // Description:
        //      (Read and Write) Indicates whether to display the tag's grid
        //      (lines around the tag which indicate a box shape). .
        public eProcessStreamTagBorder BorderShape
        {
            get { return borderShape; }
            set
            {
                if (value != borderShape)
                {
                    RaisePropertyChangingEvent("BorderShape", FromConvert);
                    borderShape = value;
                    RaisePropertyChangedEvent("BorderShape", FromConvert);
                }
            }
        }
        // Definition:
        //      ( Read and Write ) As it said
        [Description("Sets whether the stream data is shown on the Flowsheet Table. Set " +
             "this to False if you do not want to show this stream's data. Need to Update Grid to implement.")]
        public bool DisplayOnFlowsheetTable
        {
            get { return displayOnFlowsheetTable; }
            set
            {
                if (displayOnFlowsheetTable != value)
                {
                    RaisePropertyChangingEvent("DisplayOnFlowsheetTable", FromConvert);
                    displayOnFlowsheetTable = value;
                    RaisePropertyChangedEvent("DisplayOnFlowsheetTable", FromConvert);
                }
            }
        }
        // Definition:
        //      ( Read and Write ) As it said
        [Description("Sets whether the tag is displayed. Set " +
             "this to False if you do not want to show the Process Stream Tag.")]
        public bool DisplayTag
        {
            get { return displayTag; }
            set
            {
                if (displayTag != value)
                {
                    // The one-argument overloads raise this class's own PropertyChanging and
                    // PropertyChanged events and skip them while Deserializing. The two-argument
                    // overloads used by the other setters raise the base class events and skip
                    // them only when FromConvert is set.
                    RaisePropertyChangingEvent("DisplayTag");
                    displayTag = value;
                    // Owner's own flag follows this one. With no Owner, only the field changes.
                    if (owner != null)
                        owner.DisplayTag = displayTag;
                    RaisePropertyChangedEvent("DisplayTag");
                }
            }
        }

        // Definition:
        //      ( Read and Write ) As it said
        [Description("Sets whether the tag is displayed. Set " +
             "this to False if you do not want to show the Process Stream Tag.")]
        public bool MoveTagToEnd
        {
            get { return moveToEnd; }
            set
            {
                if (moveToEnd != value)
                {
                    RaisePropertyChangingEvent("MoveTagToEnd");
                    moveToEnd = value;
                    RaisePropertyChangedEvent("MoveTagToEnd");
                }
            }
        }

        // Summary:
        //      ( Read and Write ) Sets the space between the Stream Tag and the stream end symbol at either end of the stream.
        [Browsable(false)]
        public MeasurementUnit TagSpacing
        {
            // No events are raised, and Owner is not told of the new spacing.
            get { return tagSpacing; }
            set { tagSpacing = value; }
        }

        //Description:(Read and Write) Sets the line weight of the border.
        public MeasurementUnit BorderLineWeight
        {
            get { return borderLineWeight; }
            set
            {
                // Unlike the other setters, this has no equality check, so events are raised even
                // when the same weight is assigned again.
                RaisePropertyChangingEvent("BorderLineWeight", this.FromConvert);
                borderLineWeight = value;
                RaisePropertyChangedEvent("BorderLineWeight", this.FromConvert);
            }
        }
        [Browsable(false)]
        public ElementRectangle EleRectTag
        {
            get { return eleRectTag; }
            set { eleRectTag = value; }
        }
        #endregion Private/Internal Fields

        #endregion Public Properties

        #region Clone()
        public object Clone()
        {
            // Shallow copy: ObjectId, Owner, the ElementRectangle and the handlers of this class's
            // own events are shared with the source.
            ProcessStreamTagAndPosition PC = (ProcessStreamTagAndPosition)this.MemberwiseClone();
            PC.eleRectTag = this.eleRectTag;
            // The copy starts with the default tag "000" instead of the source's tag. It is set on
            // the field, so no events fire and Owner is not told.
            PC.processStreamTag = "000";
            return PC;
        }
        #endregion
        #region Constructor and Destructor
        System.Guid objectId;
        bool deserializing;

        public ProcessStreamTagAndPosition()
        {
            this.objectId = Guid.NewGuid();
        }

        /// <summary>
        /// Stores the owner in the field only. The owner is not given this object's tag or flags
        /// here.
        /// </summary>
        public ProcessStreamTagAndPosition(ProcessStream owner)
        {
            this.objectId = Guid.NewGuid();
            this.owner = owner;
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
        /// Only field initializers run, so the tag is "000", the border a circle and all three
        /// flags true until Deserialize sets them. No ObjectId is assigned.
        /// </summary>
        protected ProcessStreamTagAndPosition(StructuredDeserializationArchive archive)
        {
        }
        #endregion Constructor And Destructor

        #region Public Methods


        // Summary:
        //      Serializes the ProcessStreamTag class. Overrides the Serialize method in the BaseObject class.
        // Parameter:
        //      archive         the serialize archive.
        public void Serialize(StructuredSerializationArchive archive)
        {
            // Stored as version 2.0.0.5. Order must match Deserialize; moveToEnd was appended last
            // and is read back only for later versions.
            archive.WriteVersion(2, 0, 0, 5);
            archive.Write(processStreamTag);
            archive.Write((int)position);
            archive.Write((int)borderShape);
            archive.Write(tagSpacing.Value);
            archive.Write((int)tagSpacing.UnitType);
            // Only the number is stored. Deserialize rebuilds the weight in PointSize, whatever
            // unit it had.
            archive.Write(borderLineWeight.Value);
            archive.WriteObject(this.eleRectTag);
            archive.Write(displayOnFlowsheetTable);
            archive.Write(displayTag);
			archive.Write(processStreamDescription);
            archive.Write(moveToEnd);
        }


        // Summary:
        //      Deserializes the ProcessStreamTag class. Overrides the Deserialize method in the BaseObject class.
        // Parameter:
        //      archive         the serialize archive.
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            int versionStored = archive.ReadVersion(2, 0, 0, 5);
            // Goes through the ProcessStreamTag setter, so a changed tag is pushed to Owner and
            // change events are raised unless FromConvert is set. Every other value is assigned to
            // its field with no events and no Owner update.
            ProcessStreamTag = archive.ReadString();
            position = (eProcessStreamTagPosition)archive.ReadInt32();
            borderShape = (eProcessStreamTagBorder)archive.ReadInt32();
            double d = archive.ReadDouble();
            MeasurementUnitType mut = (MeasurementUnitType)archive.ReadInt32();
            this.tagSpacing = new MeasurementUnit(d, mut);
            double d1 = archive.ReadDouble();
            this.borderLineWeight = new MeasurementUnit(d1, MeasurementUnitType.PointSize);
            // Becomes null if the stored object is not an ElementRectangle.
            this.eleRectTag = archive.ReadObject() as ElementRectangle;
            this.displayOnFlowsheetTable= archive.ReadBoolean();
            this.displayTag = archive.ReadBoolean();
            this.processStreamDescription = archive.ReadString();
            if (versionStored > DottedVersion.BuildVersion(2, 0, 0, 4))
            {
                moveToEnd = archive.ReadBoolean();
            }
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
        #endregion Public Methods
        #region Protected Methods

        // Summary:
        //      Raises the PropertyChanged event.
        // Parameter:
        //      propertyName            The name of the property that has been changed.
        private void RaisePropertyChangedEvent(string propertyName)
        {
            // Raised only outside deserialization and only when a handler is attached.
            if ((!this.Deserializing) && (this.PropertyChanged != null))
            {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                this.PropertyChanged(this, args);
            }
        }

        // Summary:
        //      Raises the PropertyChanging event.
        // Parameter:
        //      propertyName            The name of the property that is about to be changed.
        private void RaisePropertyChangingEvent(string propertyName)
        {
            if ((!this.Deserializing) && (this.PropertyChanging != null))
            {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                this.PropertyChanging(this, args);
            }
        }
        #endregion Protected Methods
    }
}
