using System;
using System.ComponentModel;

using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Xml;

namespace DorvoTec
{
	#region ValvePosition Class
	/// <summary>
	/// The ValvePosition class defines a valve position information structure that might be included
	/// in valve data by extension.
	/// </summary>
	/// 
	[Serializable]
	[CycadElement("ValvePosition")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class ValvePosition : ICloneable, IInlineSerialization
	{
		/// <summary>
		/// The archive constructor does not assign this and Deserialize does not read it, so the id
		/// is not carried through a save and load.
		/// </summary>
		private System.Guid objectId;

		private bool deserializing = false;

		/// <summary>
		/// Field initializers also run for the archive constructor, so every instance starts with
		/// its own flow and position objects until Deserialize replaces them.
		/// </summary>
		VolumeFlowAndUnit maximum = new VolumeFlowAndUnit();
		VolumeFlowAndUnit minimum = new VolumeFlowAndUnit();
		VolumeFlowAndUnit flow = new VolumeFlowAndUnit();
		ValueAndPercentage position = new ValueAndPercentage();

		public ValvePosition()
        {
			objectId = System.Guid.NewGuid();
        }
		/// <summary>
		/// This constructor is used through processing of IInlineSerialization when the Canvas
		/// is de-serialized.
		/// </summary>
		/// <param name="archive"></param>
		protected ValvePosition(StructuredDeserializationArchive archive)
		{
		}
		/// <summary>
		/// The Serialize method is part of the IInlineSerialization implementation used to define
		/// how this class is serialized by the SerializationArchive class.
		/// </summary>
		/// <see cref="IInlineSerialization"/>
		/// <see cref="IxdaLio.Serialization.StructuredSerializationArchive"/>
		public void Serialize(StructuredSerializationArchive archive)
		{
			// Fields are written as minimum, maximum, position, flow; Deserialize must read them
			// back in this same order and with the same version numbers.
			archive.WriteVersion(2, 0, 0, 2);
			archive.WriteObject(minimum);
			archive.WriteObject(maximum);
			archive.WriteObject(position);
			archive.WriteObject(flow);
		}

		/// <summary>
		/// The Deserialize method is part of the IInlineSerialization implementation used to define
		/// how this class is rebuilt during deserialization through the constructor registered
		/// with the DeserializationArchive.
		/// </summary>
		/// <see cref="IInlineSerialization"/>
		/// <see cref="IxdaLio.Serialization.StructuredDeserializationArchive"/>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(2, 0, 0, 2);
			// The as cast yields null when the stored object is of another type, replacing the
			// default instance with null.
			minimum = archive.ReadObject() as VolumeFlowAndUnit;
			maximum = archive.ReadObject() as VolumeFlowAndUnit;
			position = archive.ReadObject() as ValueAndPercentage;
			flow = archive.ReadObject() as VolumeFlowAndUnit;
		}

		[Browsable(false)]
		public System.Guid ObjectId
		{
			get
			{
				return objectId;
			}
		}

		[Browsable(false)]
		public bool Deserializing
		{
			get
			{
				return deserializing;
			}
			set
			{
				deserializing = value;
			}
		}

		#region ICloneable Members

		public object Clone()
		{
			// Shallow copy: the clone shares the same flow and position objects and keeps the same
			// ObjectId.
			return MemberwiseClone();
		}
		#endregion

		[CycadElement()]
		public VolumeFlowAndUnit MaximumFlow
		{
			get { return maximum; }
			set
			{
				// Plain assignment; no change notification is raised by any of these setters.
				if (maximum != value)
				{
					maximum = value;
				}
			}
		}

		[CycadElement()]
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

		[CycadElement()]
		public VolumeFlowAndUnit ActualFlow
		{
			get { return flow; }
			set
			{
				if (flow != value)
				{
					flow= value;
				}
			}
		}

		[CycadElement()]
		public ValueAndPercentage Position
		{
			get { return position; }
			set
			{
				if (position != value)
				{
					position= value;
				}
			}
		}

		/// <summary>
		/// prmList must belong to a document, because new nodes are created through its
		/// OwnerDocument; the new element is appended to prmList and also returned.
		/// </summary>
		public XmlElement XmlWriteValvePosition(XmlElement prmList)
		{
			XmlDocument xmlDoc = prmList.OwnerDocument;
			XmlElement newElement = xmlDoc.CreateElement("ValvePositionList");
			CycadXml cycXml = new CycadXml();
			// The position is written as its Percentage text, paired with the position's own unit.
			cycXml.AppendXmlParameterNode(newElement, "Position", Position.Percentage.ToString(), Position.Unit);
			cycXml.AppendXmlParameterNode(newElement, "Maximum Flow", MaximumFlow.VolumeFlow, MaximumFlow.Unit);
			cycXml.AppendXmlParameterNode(newElement, "Minimum Flow", MinimumFlow.VolumeFlow, MinimumFlow.Unit);			
			cycXml.AppendXmlParameterNode(newElement, "Actual Flow", ActualFlow.VolumeFlow, ActualFlow.Unit);

			prmList.AppendChild(newElement);
			return newElement;
		}
	}
	#endregion		// End of ValvePosition Class
}
