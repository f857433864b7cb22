using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace DorvoTec
{
    #region ProcessStreamGridStyle
    /// <summary>
    /// Style of a stream's data grid, edited in the property grid through
    /// ProcessStreamGridConverter and written inline to the drawing file. Visible starts false, so
    /// a new grid is hidden.
    /// </summary>
    [TypeConverter(typeof(ProcessStreamGridConverter))]
    public class ProcessStreamGridStyle : ICloneable, IInlineSerialization
    {
        private bool visible = false;
        private eOppositeSideType streamGridPosition;
        #region Public Properties

        // Description:(Read and Write) Gets and sets the position of the Stream Grid relative to the Stream Tag.
        eProcessStreamGridPosition position = eProcessStreamGridPosition.BottomCenter;
        /// <summary>
        /// Hidden from the property grid, but still saved to and loaded from the drawing file.
        /// </summary>
        [Browsable(false), Description("Sets the position of the Stream Grid relative to the Stream Tag.")]
        public eProcessStreamGridPosition FullPosition
        {
            get { return position; }
            set { position = value; }
        }

        // Description:(Read and Write) Gets and sets the position of the Stream Grid relative to the normal position.
        [Description("Sets the position of the Stream Grid relative to the normal position.")]
        public eOppositeSideType Position
        {
            get { return streamGridPosition; }
            set { streamGridPosition = value; }
        }

        //Description:(Read and Write) Sets the space between the Stream Tag and the border.
        MeasurementUnit tagSpacing = new MeasurementUnit(0.1, MeasurementUnitType.Inch);

        //Description:(Read and Write) Sets the line weight of the border.
        MeasurementUnit borderLineWeight = new MeasurementUnit(0.3, MeasurementUnitType.PointSize);

        //Description:(Read and Write) Sets the shape of the border of the Stream Grid.
        eProcessStreamGridBorder borderShape = eProcessStreamGridBorder.None;
        [Browsable(false), Description("Sets the shape of the border of the Stream Grid.")]
        public eProcessStreamGridBorder BorderShape
        {
            get { return borderShape; }
            set { borderShape = value; }
        }

        // Description:(Read and Write) Gets and sets the type of grid lines in the Stream Grid.
        eProcessStreamGridLine gridLine = eProcessStreamGridLine.Rectanglar;
        [Browsable(false), Description("Sets the type of grid lines in the Stream Grid.")]
        public eProcessStreamGridLine GridLine
        {
            get { return gridLine; }
            set { gridLine = value; }
        }

        [Description("Sets whether the stream data is shown on the Flowsheet Table. Set this to False if you do not want to show this stream's data. Need to Update Grid to implement.")]
        public bool Visible
        {
            get { return visible; }
            set
            {
                // Owner is updated and its page redrawn only when the value actually changes and
                // an Owner is set. With no Owner, only the flag is stored.
                if (visible != value)
                {
                    visible = value;
                    if (this.Owner != null)
                    {
                        Owner.DisplayStreamGrid = value;
                        Owner.Page.Invalidate();
                    }
                }
            }
        }

        #endregion Public Properties

        #region Private/Internal Fields
        System.Guid objectId;
        bool deserializing;
        private ProcessStream owner = null;
        #endregion Private/Internal Fields
        #region Constructor / Destructor

        public ProcessStreamGridStyle()
        {
            this.objectId = Guid.NewGuid();
        }

        public ProcessStreamGridStyle(ProcessStream _owner)
        {
            this.objectId = Guid.NewGuid();
            this.Owner = _owner;
        }
        #endregion Constructor / Destructor
        #region Public Properties

        // Description:(Read Only) Get the unique identifier of an instance of a Stream Tag.
        [Browsable(false)]
        public System.Guid ObjectId
        {
            get { return objectId; }
        }
        #endregion Public Properties
        #region Public Methods
        #region Serialization
        #region Constructor And Destructor
        /// <summary>
        /// Only field initializers run here. No ObjectId is assigned and Owner stays null.
        /// </summary>
        protected ProcessStreamGridStyle(StructuredDeserializationArchive archive)
        {
        }

        #endregion Constructor And Destructor

        #region Public Methods
        // Summary:
        //      Serializes the ProcessStreamGridStyle class. Overrides the Serialize method in the BaseObject class.
        // Parameter:
        //      archive         the serialize archive.
        public void Serialize(StructuredSerializationArchive archive)
        {
            // Stored as version 2.0.0.2. Values must be written in the order Deserialize reads
            // them, and a new value belongs at the end behind a version check there.
            archive.WriteVersion(2, 0, 0, 2);
            archive.Write((int)position);
            archive.Write(tagSpacing.Value);
            archive.Write((int)tagSpacing.UnitType);
            // Only the number is stored for the line weight. Deserialize always rebuilds it in
            // PointSize, unlike tagSpacing, which keeps its unit.
            archive.Write(borderLineWeight.Value);
            archive.Write((int)borderShape);
            archive.Write((int)gridLine);
            archive.Write(visible);
            archive.Write((int)streamGridPosition);
        }

        // Summary:
        //      Deserializes the ProcessStreamGridStyle class. Overrides the Deserialize method in the BaseObject class.
        // Parameter:
        //      archive         the serialize archive.
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            int versionStored = archive.ReadVersion(2, 0, 0, 2);
            position = (eProcessStreamGridPosition)archive.ReadInt32();
            double d = archive.ReadDouble();
            MeasurementUnitType mut = (MeasurementUnitType)archive.ReadInt32();
            this.tagSpacing = new MeasurementUnit(d, mut);
            double d1 = archive.ReadDouble();
            this.borderLineWeight = new MeasurementUnit(d1, MeasurementUnitType.PointSize);
            this.borderShape = (eProcessStreamGridBorder)archive.ReadInt32();
            this.gridLine = (eProcessStreamGridLine)archive.ReadInt32();
            // Assigns the field rather than Visible, so Owner.DisplayStreamGrid is not updated and
            // the page is not invalidated on load.
            this.visible = archive.ReadBoolean();
            if (versionStored > DottedVersion.BuildVersion(2, 0, 0, 1))
            {
                streamGridPosition = (eOppositeSideType)archive.ReadInt32();
            }
        }

        // Description:(Read and Write) Gets and sets whether the object is in the process of receiving a deserialization event.
        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }
        #endregion Public Methods
        #endregion Serialization
        #region Clone
        public object Clone()
        {
            // Shallow copy: the clone keeps the same ObjectId and the same Owner as the source.
            return (ProcessStreamGridStyle)this.MemberwiseClone();
        }
        #endregion
        #endregion Public Methods
        #region Public Derived Properties

        // Summary:
        //      The process stream that owns this grid style.
        [Browsable(false)]
        public ProcessStream Owner
        {
            get { return owner; }
            set { owner = value; }
        }
        #endregion Public Derived Properties
    }
    #endregion ProcessStreamGridStyle
}
