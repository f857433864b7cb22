/*
 * Defines a diagram connector that links process streams, process units and unit designers, and
 * copies identifying values from the stream or unit at one end into the designer at the other.
 * When it is added to a diagram, it takes an orthogonal, dashed, thin orchid style with a filled
 * arrow at its end. Connect classifies the link by the name of the first connected point it finds.
 * It then fills either a designer's design point or its measurement point. Serialization adds a
 * fixed version record after the base data, so the write and read sides must change together.
 */
using System;
using IxdaLio.CycadDOM;
using System.ComponentModel;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using System.Drawing;
using IxdaLio.CycadDOM.Measurement;

namespace DorvoTec
{	
    [CustomElementType("DesignConnector", "Morgan", "Steady State")]
    [Description("DesignConnector")]
	[CycadElement("Process Stream")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class DesignConnector : RoutingConnector, IDesignConnector
	{
		public DesignConnector(Point2D start, Point2D end) : base(start, end){}
		public DesignConnector() { }

		[Description("Constructor.")]
		protected DesignConnector(StructuredDeserializationArchive archive) : base(archive){}

		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			// The version record follows the base object info, and DeserializeObjectInfo reads the
			// same version at the same position, so both methods must be kept in step.
			archive.WriteVersion(2, 0, 0, 0);
		}

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			archive.ReadVersion(2, 0, 0, 0);
		}

		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			// These settings run after the base call on every add to a diagram, so this routing
			// and outline style replace whatever the element carried before.
			Behavior.ConnectorRouting = ConnectorRouting.Orthogonal;
			MeasurementUnit width = new MeasurementUnit(0.5, MeasurementUnitType.Point);
			Style.OutlineProperties.Weight = new LineWeight(width);
			Style.OutlineProperties.DashStyle = LineDashStyle.Dash;
			Style.OutlineProperties.Color = Color.MediumOrchid;
			Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
		}
		[System.ComponentModel.Browsable(false)]
		public override string FriendlyTypeName => "DesignConnector";
		[Browsable(false)]
		public override string Description => "DesignConnector";
		
		protected override void Draw(IxdaLio.CycadDOM.IRenderEngine engine)
		{
			base.Draw(engine);
		}

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
            // Both rerouting flags on this connector are cleared before the base copies its
            // internals.
            RerouteAutomaticallyFalse();
			base.CloneInternals(shallowCopy, resetNontransferableData);
        }

        private void RerouteAutomaticallyFalse()
        {
            RerouteAutomatically = false;
            NeedToReroute = false;
        }

        public override bool CanEditText()
        {
            return true;
        }

        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
		}

		public void Connect()
		{
			// A result of 0 means no connected point had a name containing Design or Data, so
			// nothing is filled.
			int t = ConnectionPointType();
			if (t == 1)		ConnectDesignPoint();
			else if (t == 2)        ConnectDataPoint();
		}

		private int ConnectionPointType()
		{
			int type = 0;
			// The first connected plug point decides the result: a name containing Design gives 1,
			// otherwise a name containing Data gives 2. For example, points named Out1 and then
			// DesignIn stop at DesignIn and yield 1.
			foreach (PlugPoint pp in PlugPoints)
			{
				if (pp.ConnectedTo != null && pp.ConnectedTo.Name.Contains("Design"))
				{
					type = 1;
					break;
				}
				else if (pp.ConnectedTo != null && pp.ConnectedTo.Name.Contains("Data"))
				{
					type = 2;
					break;
				}
			}
			return type;
		}

		private void ConnectDesignPoint()
		{
			// The unit is searched for on the input side and the designer on the output side, and
			// both must be found before any designer field is written.
			IProcessUnit pUnit = GetConnectedProcessUnit();			
			Element designer = GetConnectedDesigner(PlugPointType.Output);
			if (pUnit != null && designer != null)
			{
				FillUnitDesignerValues(designer, pUnit);
			}
		}

		private void FillUnitDesignerValues(Element designer, IProcessUnit pUnit)
		{
			// A stream on the input side takes precedence as the design point, and the unit's
			// equipment values are used only when no stream is attached there.
			ProcessStream ps = GetConnectedProcessStream(PlugPointType.Input);
			if (ps != null)
			{
				((UnitDesigner)designer).DesignPoint = ps.Description;
				((UnitDesigner)designer).DesignPointType = "ProcessStream";
				((UnitDesigner)designer).DesignPointID = ps.ProcessStreamID.ToString();
				((UnitDesigner)designer).DesignPointTag = ps.ProcessStreamTag;
			}
			else
			{
				if (pUnit != null)
				{
					((UnitDesigner)designer).DesignPoint = "ProcessUnit";
					((UnitDesigner)designer).DesignPointType = pUnit.EquipmentDescription  ;
					((UnitDesigner)designer).DesignPointID = pUnit.ProcessUnitID.ToString();
					((UnitDesigner)designer).DesignPointTag = pUnit.EquipmentTag;
				}
			}
			((UnitDesigner)designer).ProcessUnitID = pUnit.ProcessUnitID;
		}
		private IProcessUnit GetConnectedProcessUnit()
		{
			IProcessUnit pUnit = null;
			// Only input plug points are examined. One joined to a stream is followed one hop to a
			// unit on that stream's input side, and one joined directly to a unit returns that
			// unit at once.
			foreach (PlugPoint pp in PlugPoints)
			{
				if (pp.Type == PlugPointType.Input)
				{
					if (pp.ConnectedTo != null && (pp.ConnectedTo).Owner is ProcessStream)
					{
						ProcessStream ps = (ProcessStream)(pp.ConnectedTo).Owner;
						if (ps != null)
						{
							foreach (PlugPoint psPP in ps.PlugPoints)
							{
								if (psPP.Type == PlugPointType.Input && psPP.ConnectedTo != null && (psPP.ConnectedTo).Owner is IProcessUnit)
								{
									pUnit = (IProcessUnit)(psPP.ConnectedTo).Owner;
									break;
								}
							}
						}
					}					
					else if (pp.ConnectedTo != null && (pp.ConnectedTo).Owner is IProcessUnit)
					{
						pUnit = (IProcessUnit)(pp.ConnectedTo).Owner;
						break;
					}
				}
			}
			return pUnit;
		}
		
		private Element GetConnectedDesigner(PlugPointType ptype)
		{
			Element designer = null;
			// There is no break here, so when several plug points match, the last one in
			// PlugPoints is returned.
			foreach (PlugPoint pp in PlugPoints)
			{
				if (pp.Type == ptype && pp.ConnectedTo != null && (pp.ConnectedTo.Owner is IUnitDesigner))
				{
					designer = pp.ConnectedTo.Owner;
				}
			}
			return designer;
		}
		private ProcessStream GetConnectedProcessStream(PlugPointType ptype)
		{
			ProcessStream ps = null;
			// As in GetConnectedDesigner, the last matching plug point wins, and null means none
			// matched.
			foreach (PlugPoint pp in PlugPoints)
			{
				if (pp.Type == ptype && pp.ConnectedTo != null && (pp.ConnectedTo.Owner is ProcessStream))
				{
					ps = (ProcessStream)pp.ConnectedTo.Owner;
				}
			}
			return ps;
		}

		private void ConnectDataPoint()
		{
            // The direction is the reverse of ConnectDesignPoint: the designer sits on the input
            // side and the stream on the output side.
            Element designer = GetConnectedDesigner(PlugPointType.Input);
			ProcessStream ps = GetConnectedProcessStream(PlugPointType.Output);
			FillDataPointValues(designer, ps);
		}

		private void FillDataPointValues(Element designer, ProcessStream ps)
		{
			// Nothing is written unless both ends were found and the designer is a UnitDesigner.
			if (designer != null && ps != null && designer is UnitDesigner)
			{				
				((UnitDesigner)designer).MeasurementPointType = eUnitDesignerConnection.ProcessStream;
				((UnitDesigner)designer).MeasurementPoint = ps.Description;				
				((UnitDesigner)designer).MeasurementPointID = ps.ProcessStreamID.ToString();
				((UnitDesigner)designer).MeasurementPointTag = ps.ProcessStreamTag; 
			}
		}

		/// <summary>
		/// Returns type of end connected in design connector
		/// </summary>
		/// <returns>-1- Designer, -2- Process Stream, 0- Not Connected</returns>
		public int EndPointConnection()
		{
			int desType = 0;
			// Only input plug points count. The first one joined to a stream, UnitDesigner or
			// DesignBlock decides the result, and inputs joined to any other owner are passed
			// over.
			foreach (PlugPoint pp in PlugPoints)
			{
				if (pp.Type == PlugPointType.Input && pp.ConnectedTo != null)
				{
					if (pp.ConnectedTo.Owner is ProcessStream)
					{
						return desType = 2;
					}
					else if (pp.ConnectedTo.Owner is UnitDesigner || pp.ConnectedTo.Owner is DesignBlock)                     
					{
						return desType = 1;
					}
				}
			}
			return desType;
		}
	}
}
