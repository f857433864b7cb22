using System;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// Base for PFD tanks and boxes. Besides the common inlet and outlet a tank has a second
	/// inlet, a gas inlet, a vent and a second outlet; the subclasses place them on their symbol
	/// and remove the ones they do not use.
	/// </summary>
	public class TankBase : PFDLibProcessUnitBase
	{
		#region Members
		public ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Inlet2");
		public ConnectionPoint gasIn = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Gas In");
		public ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Vent");
		public ConnectionPoint flashOut = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Outlet2");
		#endregion

		#region Constructors
		public TankBase()
		{
		}

		[Description("Constructor.")]
		protected TankBase(StructuredDeserializationArchive archive) : base(archive)
		{
		}
		#endregion

		/// <summary>
		/// Adds the tank points after the common ones.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			AddConnectionPoints(input2, gasIn, gasOut, flashOut);
		}
	}
}
