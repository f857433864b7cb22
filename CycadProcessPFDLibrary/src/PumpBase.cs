using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using DorvoTec;
using IxdaLio;

namespace CycadProcessPFDLibrary
{
	public class PumpBase : PFDLibProcessUnitBase
    {

		private PumpSpeed pumpSpeed = new PumpSpeed();
        /// <summary>
        /// Accepts any connection type and sits at the bottom centre of the element.
        /// </summary>
        public ConnectionPoint glandsealwater = new ConnectionPoint(ConnectionPointType.Any, ElementPointPositionType.BottomCenter, "Gland Seal Water");
        public PumpBase()
		{
		}

        [Description("Constructor.")]
		protected PumpBase(StructuredDeserializationArchive archive) : base (archive)
		{
		}

        [Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo (archive);
			archive.WriteVersion((byte)2, (byte)0, (byte)0, 8);
			archive.WriteObject(pumpSpeed);
		}

        [Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
            base.DeserializeObjectInfo (archive);
			int file_version = archive.ReadVersion((byte)2, (byte)0, (byte)0, 8);
			// If the stored object is not a PumpSpeed, the as cast leaves pumpSpeed null.
			pumpSpeed = archive.ReadObject() as PumpSpeed;

		}

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// Only the reference is assigned, so the copy and the original share one PumpSpeed
			// object and a change made through one appears in the other.
			if (! (shallowCopy is PumpBase))
				return;

			(shallowCopy as PumpBase).pumpSpeed = this.pumpSpeed;
		}

        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "Pump";
            }
        }
        /// <summary>
        /// Hidden from property browsing; the value still comes from the base class.
        /// </summary>
        [Browsable(false)]
        public override string Reactions //needed to ensure non-user input
        {
            get
            {
                return base.Reactions;
            }
        }
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);
        }

        //PFD Libray XML Output for enhanced PFD
        public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            base.XmlProcessUnit(node, doc);
        }

    }
}
