using IxdaLio.Serialization;
using System;
using System.ComponentModel;
using System.Xml;

namespace DorvoTec
{
    /// <summary>
    /// A clone gets its own flow and speed objects, so changing one of them in place leaves the
    /// original alone.
    /// </summary>
    [Serializable, CycadElement("PumpSpeed"), TypeConverter(typeof(CycadElementTypeConverter))]
	public class PumpSpeed : ICloneable, IInlineSerialization
	{
        #region Constructors
        /// <summary>
        /// Initializes a new instance of PumpSpeed.
        /// </summary>
        public PumpSpeed()
        { objectId = Guid.NewGuid(); }

        /// <summary>
        /// Load object from file.
        /// </summary>
        /// <param name="archive">StructuredDeserializationArchive</param>
        protected PumpSpeed(StructuredDeserializationArchive archive)
        { }
        #endregion Constructors

        #region IInlineSerialization implementation
        /// <summary>
        /// Serialize the object into a structured file.
        /// </summary>
        /// <param name="archive">StructuredSerializationArchive</param>
        public void Serialize(StructuredSerializationArchive archive)
        {
            // The version written here must stay in step with the one Deserialize expects; any
            // change to the field list or order needs both updated together.
            archive.WriteVersion((byte)2, 0, 0, 2);

            // Version 2.0.0.0
            archive.WriteObject(minimum);
            archive.WriteObject(maximum);
            archive.WriteObject(speed);
            archive.WriteObject(flow);
        }

        /// <summary>
        /// Deserialize the object from a structured file.
        /// </summary>
        /// <param name="archive">StructuredSerializationArchive</param>
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // The read order must match the write order in Serialize: minimum, maximum, speed,
            // flow. The "as" casts yield null rather than throwing when a stored object has
            // another type, so a mismatched archive leaves fields null.
            archive.ReadVersion((byte)2, 0, 0, 2);
            // Version 2.0.0.0
            minimum = archive.ReadObject() as VolumeFlowAndUnit;
            maximum = archive.ReadObject() as VolumeFlowAndUnit;
            speed = archive.ReadObject() as ValueAndPercentage;
            flow = archive.ReadObject() as VolumeFlowAndUnit;
        }

        #region ObjectId (System.Guid) [read]
        /// <summary>
        /// Gets a copy of the ObjectId inside this object.
        /// </summary>
        [Browsable(false)]
        public Guid ObjectId
        { get { return objectId; } }
        #endregion ObjectId (System.Guid) [read]

        #region Deserializing (System.Boolean) [read/write]
        /// <summary>
        /// Gets or sets a copy of the Deserializing inside this object.
        /// </summary>
        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }
        #endregion

        /// <summary>
        /// Create an identical copy of this object.
        /// </summary>
        /// <returns>a copy of this object</returns>
        public object Clone()
        {
            PumpSpeed clone = (PumpSpeed)MemberwiseClone();
            clone.maximum = (VolumeFlowAndUnit)maximum.Clone();
            clone.minimum = (VolumeFlowAndUnit)minimum.Clone();
            clone.flow = (VolumeFlowAndUnit)flow.Clone();
            clone.speed = (ValueAndPercentage)speed.Clone();
            return clone;
        }
        #endregion IInlineSerialization implementation

        #region MaximumFlow (VolumeFlowAndUnit) [read/write]
        /// <summary>
        /// Gets or sets a copy of the MaximumFlow inside this object.
        /// </summary>
        [CycadElement]
        public VolumeFlowAndUnit MaximumFlow
        {
            get { return maximum; }
            set 
            {
                if (maximum != value)
                {
                    maximum = value; 
                }
            }
        }
        #endregion MaximumFlow (VolumeFlowAndUnit) [read/write]

        #region MinimumFlow (VolumeFlowAndUnit) [read/write]
        /// <summary>
        /// Gets or sets a copy of the MinimumFlow inside this object.
        /// </summary>
        [CycadElement]
        public VolumeFlowAndUnit MinimumFlow
        {
            get { return minimum; }
            set 
            {
                if (minimum != value)
                {
                    minimum = value; 
                }
            }
        }
        #endregion MinimumFlow (VolumeFlowAndUnit) [read/write]

        #region ActualFlow (VolumeFlowAndUnit) [read/write]        
        /// <summary>
        /// Same pattern as MinimumFlow and MaximumFlow: the field is only reassigned when the new
        /// reference differs.
        /// </summary>
        [CycadElement]
		public VolumeFlowAndUnit ActualFlow
		{
			get { return flow; }
			set { if(flow != value) { flow = value; } }
		}
		#endregion ActualFlow (VolumeFlowAndUnit) [read/write]
		
		#region Speed (ValueAndPercentage) [read/write]
		/// <summary>
		/// Gets or sets a copy of the Speed inside this object. The values 
        /// are used when the Pumps are configured by Virtual Parameters.
		/// </summary>
		[CycadElement]
		public ValueAndPercentage Speed
		{
			get { return speed; }
			set { if(speed != value) { speed = value; } }
		}
		#endregion Speed (ValueAndPercentage) [read/write]

        /// <summary>
        /// Write Report information into an XmlElement
        /// </summary>
        /// <param name="prmList">The Report Xml section to be appended</param>
        /// <returns>The xml element to be appended at the end of each
        /// sub-report</returns>
        public XmlElement XmlWritePumpSpeed(XmlElement prmList)
        {
            XmlElement node = prmList.OwnerDocument.CreateElement("PumpSpeedList");

            // Write the pump speed, pump speed unit, min flow, max flow 
            // and actual flow
            CycadXml xmlReport = new CycadXml();
            // Speed is reported by its percentage, not its raw value, alongside its unit. Every
            // accessor used here throws NullReferenceException if a field was set to null,
            // directly or by a failed cast during Deserialize.
            xmlReport.AppendXmlParameterNode(node, "Speed", speed.Percentage.ToString(),
                speed.Unit);
            xmlReport.AppendXmlParameterNode(node, "Maximum Flow", MaximumFlow.VolumeFlow,
               MaximumFlow.Unit);
            xmlReport.AppendXmlParameterNode(node, "Minimum Flow", MinimumFlow.VolumeFlow,
               MinimumFlow.Unit);
            xmlReport.AppendXmlParameterNode(node, "Actual Flow", ActualFlow.VolumeFlow, 
                ActualFlow.Unit);

            // The new element is appended to the caller's list and also returned, so the caller
            // can add further content to it.
            prmList.AppendChild(node);
            return node;
        }

        #region Fields
        /// <summary>
        /// Only the public constructor assigns a new Guid; the archive constructor leaves it as
        /// Guid.Empty, and Deserialize never reads it back.
        /// </summary>
        private Guid objectId;
        private bool deserializing = false;
        /// <summary>
        /// Each field starts as a fresh default object, so a new instance can be reported before
        /// any value is assigned.
        /// </summary>
        private VolumeFlowAndUnit maximum= new VolumeFlowAndUnit();
        private VolumeFlowAndUnit minimum = new VolumeFlowAndUnit();
        private VolumeFlowAndUnit flow = new VolumeFlowAndUnit();
        private ValueAndPercentage speed = new ValueAndPercentage();
        #endregion Fields
    }
}
