using System;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// Base for PFD liquid/solids filters. The feed comes in at the inlet and leaves as filtrate and
	/// cake; the cake can be washed through the wash water inlet. A filter has no plain outlet.
	/// </summary>
	public class FilterBase : PFDLibProcessUnitBase
	{
		#region Members
		public ConnectionPoint filtrate = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Filtrate");
		public ConnectionPoint cake = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Left, "Cake");
		public ConnectionPoint washWater = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Bottom, "Wash Water");
		#endregion

		#region Constructors
		public FilterBase()
		{
		}

		[Description("Constructor.")]
		protected FilterBase(StructuredDeserializationArchive archive) : base(archive)
		{
		}
		#endregion

		/// <summary>
		/// Replaces the common outlet by the filtrate and cake outlets and adds the wash water inlet.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			if (ConnectionPoints.Contains(output1))
			{
				ConnectionPoints.Remove(output1);
			}
			AddConnectionPoints(filtrate, cake, washWater);
		}
	}
}
