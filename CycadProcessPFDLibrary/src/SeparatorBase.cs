using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// Base for PFD units that split their feed by component separations (flotation cells, screens,
	/// dams). Besides the common inlet and outlet it has a wash water inlet and a separated outlet,
	/// and it keeps the separations list that the separations dialog edits.
	/// </summary>
	public class SeparatorBase : PFDLibProcessUnitBase, ISeparator
	{
		#region Members
		public ConnectionPoint inputA = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Wash Water");
		public ConnectionPoint outputA = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Bottom, "Separated");
		/// <summary>
		/// One Separation per component of the feed.
		/// </summary>
		private ArrayList separationsList = new ArrayList();
		#endregion

		#region Constructors
		public SeparatorBase()
		{
		}

		[Description("Constructor.")]
		protected SeparatorBase(StructuredDeserializationArchive archive) : base(archive)
		{
		}
		#endregion

		#region Serialization
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			// The count comes before the separations, so the reader knows how many follow.
			archive.WriteVersion(2, 0, 0, 7);
			archive.Write(separationsList.Count);
			for (int i = 0; i < separationsList.Count; i++)
			{
				archive.WriteObject(separationsList[i]);
			}
		}

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			archive.ReadVersion(2, 0, 0, 7);
			int count = archive.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				separationsList.Add(archive.ReadObject() as Separation);
			}
		}

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			if (!(shallowCopy is SeparatorBase))
				return;

			(shallowCopy as SeparatorBase).separationsList = new Separation().CloneSeparations(this.separationsList);
		}
		#endregion

		#region Properties
		/// <summary>
		/// List of the separations of the components in the feed.
		/// </summary>
		[Browsable(false)]
		public ArrayList SeparationsList
		{
			get
			{
				return separationsList;
			}
			set
			{
				if (separationsList != value)
				{
					RaisePropertyChangingEvent("SeparationsList", true);
					separationsList = value;
					RaisePropertyChangedEvent("SeparationsList", true);
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds the wash water inlet and the separated outlet to the common points.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			AddConnectionPoints(inputA, outputA);
		}

		/// <summary>
		/// Adds the separations to the parameter list written by the base.
		/// </summary>
		public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			base.XmlProcessUnit(node, doc);

			XmlElement parameterList = (XmlElement)node.SelectSingleNode("ParameterList");
			Separation separation = new Separation();
			separation.XmlWriteSeparations(separationsList, parameterList);
		}
		#endregion
	}
}
