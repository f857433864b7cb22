using System;
using System.ComponentModel;

using IxdaLio.Serialization;

namespace DorvoTec
{
	#region SetDynamicFlow Class
	/// <summary>
	/// Whether a stream's flow is held at a set mass flow, and whether a valve controls it. The
	/// property grid shows "flow,unit" for a constant flow and "Variable Flow" otherwise.
	/// </summary>
	[Serializable]
	[CycadElement("SetDynamicFlow")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class SetDynamicFlow : ICloneable, IInlineSerialization
	{
		private bool deserializing = false;

		private bool constantFlow = false;
		private bool control = false;
		private MassFlowAndUnit flowrate = new MassFlowAndUnit();

		public SetDynamicFlow()
		{
		}

		protected SetDynamicFlow(StructuredDeserializationArchive archive)
		{
		}

		/// <summary>
		/// Written as constant flow, control, flow rate; Deserialize reads them in the same order.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(constantFlow);
			archive.Write(control);
			archive.WriteObject(flowrate);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			constantFlow = archive.ReadBoolean();
			control = archive.ReadBoolean();
			flowrate = archive.ReadObject() as MassFlowAndUnit;
		}

		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}

		/// <summary>
		/// The clone gets its own copy of the flow rate.
		/// </summary>
		public object Clone()
		{
			SetDynamicFlow clone = (SetDynamicFlow)MemberwiseClone();
			clone.flowrate = (MassFlowAndUnit)flowrate.Clone();
			return clone;
		}

		[CycadElement()]
		[Description("The stream's flow is held at FlowRate.")]
		public bool ConstantFlow
		{
			get { return constantFlow; }
			set { constantFlow = value; }
		}

		[CycadElement()]
		[Description("The stream's flow is set by a controlling unit (a valve).")]
		public bool Control
		{
			get { return control; }
			set { control = value; }
		}

		[CycadElement()]
		[Description("The mass flow the stream is held at.")]
		public MassFlowAndUnit Flowrate
		{
			get { return flowrate; }
			set { flowrate = value; }
		}
	}
	#endregion

	#region SetFixedDensity Class
	/// <summary>
	/// Whether a stream's density is calculated or fixed at a set value. The property grid shows
	/// "density, unit" for a fixed density and "Calculated" otherwise.
	/// </summary>
	[Serializable]
	[CycadElement("SetFixedDensity")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class SetFixedDensity : ICloneable, IInlineSerialization
	{
		private bool deserializing = false;

		private eDensityMethod densityMethod = eDensityMethod.Calculate;
		private DensityAndUnit density = new DensityAndUnit();

		public SetFixedDensity()
		{
		}

		protected SetFixedDensity(StructuredDeserializationArchive archive)
		{
		}

		/// <summary>
		/// Written as method, density; Deserialize reads them in the same order.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write((int)densityMethod);
			archive.WriteObject(density);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			densityMethod = (eDensityMethod)archive.ReadInt32();
			density = archive.ReadObject() as DensityAndUnit;
		}

		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}

		/// <summary>
		/// The clone gets its own copy of the density.
		/// </summary>
		public object Clone()
		{
			SetFixedDensity clone = (SetFixedDensity)MemberwiseClone();
			clone.density = (DensityAndUnit)density.Clone();
			return clone;
		}

		[CycadElement()]
		[Description("Calculate: the density follows from the stream's components. Fixed: the density is Density.")]
		public eDensityMethod DensityMethod
		{
			get { return densityMethod; }
			set { densityMethod = value; }
		}

		[CycadElement()]
		[Description("The density used with the Fixed method.")]
		public DensityAndUnit Density
		{
			get { return density; }
			set { density = value; }
		}
	}
	#endregion

	#region SetStreamCalculationDirection Class
	/// <summary>
	/// The direction a stream is calculated in: forward (the default) or backward.
	/// </summary>
	[Serializable]
	[CycadElement("SetStreamCalculationDirection")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class SetStreamCalculationDirection : ICloneable, IInlineSerialization
	{
		private bool deserializing = false;

		private eStreamCalculationDirection streamCalculationDirection = eStreamCalculationDirection.Forward;

		public SetStreamCalculationDirection()
		{
		}

		protected SetStreamCalculationDirection(StructuredDeserializationArchive archive)
		{
		}

		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write((int)streamCalculationDirection);
		}

		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			streamCalculationDirection = (eStreamCalculationDirection)archive.ReadInt32();
		}

		[Browsable(false)]
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		[CycadElement()]
		[Description("Forward: the stream is calculated from its source. Backward: from its destination.")]
		public eStreamCalculationDirection StreamCalculationDirection
		{
			get { return streamCalculationDirection; }
			set { streamCalculationDirection = value; }
		}
	}
	#endregion
}
