using System;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// A generic tank (lid, bottom and ports as TankGeneric draws them) fitted with an agitator.
	/// The subclasses size, place and draw the agitator over the tank.
	/// </summary>
	internal class TankAgitated1 : TankGeneric
	{
		#region Members
		private Agitator agitator = new Agitator();
		#endregion

		#region Constructors
		public TankAgitated1()
		{
			// Only the tank takes connectors; the agitator is drawn as part of it.
			agitator.Behavior.ConnectorRouting = ConnectorRouting.None;
		}

		[Description("Constructor.")]
		protected TankAgitated1(StructuredDeserializationArchive archive) : base(archive)
		{
		}
		#endregion

		#region Serialization
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(1, 0, 0, 1);
			archive.WriteObject(agitator);
		}

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			archive.ReadVersion(1, 0, 0, 1);
			agitator = archive.ReadObject() as Agitator;
		}

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// Without a copy of its own, the clone would share the agitator with this tank.
			if (!(shallowCopy is TankAgitated1))
				return;

			(shallowCopy as TankAgitated1).agitator = (Agitator)agitator.Clone();
		}
		#endregion

		#region Properties
		[Browsable(false)]
		public Agitator Agitator
		{
			get
			{
				return agitator;
			}
		}
		#endregion
	}
}
