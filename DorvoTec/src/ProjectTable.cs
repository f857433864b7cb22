/*
 * Holds a flowsheet's project details, site conditions and solver settings in a table element
 * drawn on the diagram. Several setters also write labelled text into column 0 of the table and
 * then repaint it: row 0 holds the company, row 1 the client, row 2 the project, row 3 the plant
 * section and row 4 the drawing number. Setting Altitude derives the ambient pressure and then the
 * boiling point of water. The Xml methods append these values as parameter nodes to a node
 * supplied by the caller.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// Marker with no data; ProjectTableTypeConverter filters by an instance of it, so tagging a
	/// property with it makes that property appear when the table is expanded.
	/// </summary>
	public class ProjectTableAttribute: Attribute
	{
		public ProjectTableAttribute()
			: base()
		{

		}
	}

	public class ProjectTableTypeConverter: ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// TypeDescriptor keeps only the properties that carry a matching
			// ProjectTableAttribute, such as ProjectName; the caller's attributes argument is not
			// used.
			Attribute[] attrs = new Attribute[] { new ProjectTableAttribute() };
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attrs);
			// Sort puts a property called Name first, if there is one, and orders the rest by the
			// collection's default sort, usually alphabetical.
			if (pdc != null)
				pdc = pdc.Sort(new string[] { "Name" });
			return pdc;
		}
	}

	/// <summary>
	/// Expanded through ProjectTableTypeConverter, so only the [ProjectTable] members appear in
	/// that view; Altitude, Tolerance and the other settings are left out.
	/// </summary>
	[TypeConverter(typeof(ProjectTableTypeConverter))]
	public class ProjectTable : TableElement
	{
		private string projectName = "";
		private string projectClient = "";
		private string projectEngineer = "";
		private string projectProcessEngineer = "";
		private string projectEngineeringCompany = "";
		private string drawingNumber = "";
		private string drawingRevision = "";
		private string drawingDate = "";
		private string drawingPageNumber = "";
		private string section = "";
		private LengthAndUnit altitude = new LengthAndUnit();
		private string latitude = "";
		private string declination = "";
		private ValueAndPercentage ambientAirHumdity = new ValueAndPercentage();
		private PressureAndUnit ambientPressure = new PressureAndUnit();
		private TemperatureAndUnit boilingpoint = new TemperatureAndUnit();
		/// <summary>
		/// Solver defaults are a tolerance of 0.00001 and 100 iterations; numberDynamic starts at
		/// 0.
		/// </summary>
		private double tolerance = 0.00001;
		private int maxIterations = 100;
		private int numberDynamic;
		private eConvergenceMethods convergenceMethod = eConvergenceMethods.DirectSubstitution;
		private eFlowRepresentationMethods flowRepresentationMethod = eFlowRepresentationMethods.Mass;
		private eDashBoardMethods dashBoardRepresentation = eDashBoardMethods.Mass;
		private eCalculationModules calculationModule = eCalculationModules.SteadyState;
		private TimeAndUnit duration = new TimeAndUnit();
		private TimeAndUnit timestep = new TimeAndUnit();
	
		/// <summary>
		/// Only stored and returned by the TableElement property; nothing in this class reads it.
		/// </summary>
		private TableElement tableElement;
		/// <summary>
		/// Hold the values last passed to the hiding Location and Size setters; the base values can
		/// differ from these, as the Size setter shows.
		/// </summary>
		private Point2D location;
		private Size2D size;
		/// <summary>
		/// This class never sets either flag. projectTableDirty is only stored, while
		/// projectTableCanChange gates the events and the repaint in the ProjectEngineeringCompany
		/// setter.
		/// </summary>
		private bool projectTableDirty = false;
		private bool projectTableCanChange = true;

		public ProjectTable()
			: base() {}

		/// <summary>
		/// The cell setters write column 0, rows 0 to 4, so a table built here needs at least one
		/// column and five rows for them to address existing cells.
		/// </summary>
		public ProjectTable(int numCol, int numRow) : base(numCol, numRow) {}

		[Description("Constructor.")]
		protected ProjectTable(StructuredDeserializationArchive archive) : base(archive)
		{
		}

		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(2, 0, 0, 4);
		}

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			int version = archive.ReadVersion(2, 0, 0, 4);

			if (version < DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				projectName = archive.ReadString();
				projectClient = archive.ReadString();
				projectEngineer = archive.ReadString();
				projectProcessEngineer = archive.ReadString();
				projectEngineeringCompany = archive.ReadString();
				drawingDate = archive.ReadString();
				drawingNumber = archive.ReadString();
				drawingRevision = archive.ReadString();
				drawingPageNumber = archive.ReadString();
				// The as cast yields null when the stored object is of another type.
				altitude = archive.ReadObject() as LengthAndUnit;

				latitude = archive.ReadString();
				declination = archive.ReadString();
				ambientAirHumdity = archive.ReadObject() as ValueAndPercentage;

				ambientPressure = archive.ReadObject() as PressureAndUnit;
        

				BoilingPointWater = archive.ReadObject() as TemperatureAndUnit;

				tolerance = archive.ReadDouble();
				maxIterations = archive.ReadInt32();
				// Enums are stored as Int32 values and narrowed to short before the cast.
				convergenceMethod = (eConvergenceMethods)((short)archive.ReadInt32());
				flowRepresentationMethod = (eFlowRepresentationMethods)((short)archive.ReadInt32());

				if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
				{				
					calculationModule = (eCalculationModules)((short)archive.ReadInt32());
					duration = archive.ReadObject() as TimeAndUnit;
					timestep = archive.ReadObject() as TimeAndUnit;
				}
				
				if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
				{				
					numberDynamic = archive.ReadInt32();
				}
			}
		}

		/// <summary>
		/// Adds nothing to the base clone; none of this class's fields are handled here.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
		}

		[Browsable(false)]
		public TableElement TableElement
		{ 
			get
			{
				return tableElement;
			}
			set
			{
				tableElement = value;
			}
		}

		/// <summary>
		/// Hides the base Location. The setter stores the value here and forwards it to the base,
		/// but a caller holding a base-typed reference reads base.Location rather than this field.
		/// </summary>
		[Browsable(false)]
		public new Point2D Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
				base.Location = value;
			}
		}

		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		public new ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}

		[Browsable(false)]
		public new Size2D Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
				Size2D minimumSize = new Size2D(0.0, 0.0, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.mm);
				// The field always takes the value, but the base size changes only when width and
				// height both exceed 0 mm. For example, setting a width of 0 leaves base.Size
				// unchanged while Size returns the new value.
				if ((value.Width > minimumSize.Width) && (value.Height > minimumSize.Height))
					base.Size = value;
			}
		}
    
		[Browsable(false)]
		public bool ProjectTableDirty
		{ 
			get
			{
				return projectTableDirty;
			}
			set
			{
				projectTableDirty = value;
			}	
		}

		[Browsable(false)]
		public bool ProjectTableCanChange
		{ 
			get
			{
				return projectTableCanChange;
			}
			set
			{
				projectTableCanChange = value;
			}	
		}

		[Category("Project")]
		[ReadOnly(true)]
		[ProjectTable()]
		public string ProjectEngineeringCompany
		{
			get
			{
				return projectEngineeringCompany;
			}
			set
			{
				// When projectTableCanChange is false, the field and the cell are still updated,
				// but no changing or changed events are raised and no repaint is requested.
				if (projectTableCanChange)
					RaisePropertyChangingEvent("ProjectEngineeringCompany");

				projectEngineeringCompany = value;
				// The leading newline leaves the first line of cell (0,0) blank and puts the
				// company on the second line.
				this[0,0] = "\n" + value;

				if (projectTableCanChange)
					RaisePropertyChangedEvent("ProjectEngineeringCompany");

				if (projectTableCanChange)				
					this.Invalidate();
			}
		}

		[Category("Project")]
		[ReadOnly(true)]
		[ProjectTable()]
		public string ProjectClient
		{ 
			get
			{
				return projectClient;
			}
			set
			{
				// Unlike ProjectEngineeringCompany, this setter raises no change events; the value
				// "North Plant" gives the cell text "Client: \nNorth Plant".
				projectClient = value;
				this[0,1] = "Client: \n" + value;
				this.Invalidate();
			}
		}

		[Category("Project")]
		[ReadOnly(true)]
		[ProjectTable()]
		public string ProjectName
		{ 
			get
			{
				return projectName;
			}
			set
			{
				projectName = value;
				this[0,2] = "Project: \n" + value;
				this.Invalidate();
			}
		}

		[Category("Project")]
		[ReadOnly(true)]
		[ProjectTable()]
		public string ProjectEngineer
		{ 
			get
			{
				return projectEngineer;
			}
			set
			{
				// This setter and ProjectProcessEngineer write no cell; only the field changes
				// before the repaint.
				projectEngineer = value;
				this.Invalidate();
			}
		}

		[Category("Project")]
		[ReadOnly(true)]
		[ProjectTable()]
		public string ProjectProcessEngineer
		{ 
			get
			{
				return projectProcessEngineer;
			}
			set
			{
				projectProcessEngineer = value;
				this.Invalidate();
			}
		}

		[Category("Project")]
		[ReadOnly(true)]
		[ProjectTable()]
		public string Section
		{ 
			get
			{
				return section;
			}
			set
			{
				section = value;
				this[0,3] = "Plant Section: \n" + value;
				this.Invalidate();
			}
		}

		[Description("Set the altitude above sea level of the project location")]
		public LengthAndUnit Altitude
		{
			get
			{
				return altitude;
			}
			set
			{
				altitude = value;

				int decimalPlace = 4;
				// Builds the format "{0:f4}", so the derived values are stored as text with four
				// decimals.
				string format = "{0:f" + decimalPlace.ToString() + "}";
        
				// Pressure is derived only when the unit text is exactly "m". Double.Parse reads
				// Length with the current culture and throws FormatException on non-numeric text.
				// An altitude of 0 gives 101.3250, and 1000 gives about 89.81. Only the pressure
				// text changes, not AmbientPressure.Unit.
				if (altitude.Unit == "m")
				{
					double barometricPressure = 101.325*Math.Pow(1 - 9.80665*Double.Parse(altitude.Length)/
						(1004.68506*288.16), 3.5005755664798395);
					string outValue = string.Format(format, barometricPressure);
					AmbientPressure.Pressure = outValue;
				}

				// Runs after the pressure step, so it uses the pressure just written, or the
				// existing pressure when the altitude unit is not "m". It runs only when
				// boilingpoint.Unit equals "Celcius" exactly.
				if (boilingpoint.Unit == "Celcius")
				{
					double ln = Math.Log(Double.Parse(ambientPressure.Pressure)/101.325);
                  
					// This is a fifth-degree polynomial in ln(P/101.325): a pressure of 101.325
					// gives 99.9700, and about 89.81 gives about 96.63.
					double outValue = 0.00077557*ln*ln*ln*ln*ln 
						+ 0.018342*ln*ln*ln*ln 
						+ 0.22511*ln*ln*ln + 2.4171*ln*ln + 27.958*ln
						+ 99.97;
					string outvalue2 = string.Format(format, outValue);
					BoilingPointWater.Temperature = outvalue2;
				}

				this.Invalidate();
			}
		}
		
		[Description("Get the boiling point of water at ambient pressure")]
		public TemperatureAndUnit BoilingPointWater
		{
			get
			{
				return boilingpoint;
			}
			set
			{
				boilingpoint = value;
			}
		}

		[Description("Set the latitude of the project location")]
		public string Latitude
		{ 
			get
			{
				return latitude;
			}
			set
			{
				latitude = value;
			}
		}

		[Description("Set the solar declination describing the season")]
		public string Declination
		{ 
			get
			{
				return declination;
			}
			set
			{
				declination = value;
			}
		}

		[Description("Set the ambient air humidity in percent")]
		public ValueAndPercentage AmbientAirHumidity
		{
			get
			{
				return ambientAirHumdity;
			}
			set
			{
				ambientAirHumdity = value;
			}
		}

		/// <summary>
		/// Assigning here only sets the field; the Altitude setter writes into this object's
		/// Pressure instead of replacing the object.
		/// </summary>
		[Description("Get the ambient pressure, calculated from altitude")]
		public PressureAndUnit AmbientPressure
		{
			get
			{
				return ambientPressure;
			}
			set
			{
				ambientPressure = value;
			}
		}

		[Description("Sets the tolerance for the overall mass balance")]
		public double Tolerance
		{
			get
			{
				return tolerance;
			}
			set
			{
				tolerance = value;
			}
		}

		/// <summary>
		/// XmlProjectCalculation exports this, along with Duration and Timestep, only when the
		/// module is Dynamic.
		/// </summary>
		[Description("Sets the number of points that will be recorded during dynamic simulation")]
		public int NumberPtsDynamic
		{
			get
			{
				return numberDynamic;
			}
			set
			{
				numberDynamic = value;
			}
		}

		[Description("Sets length of time for the dynamic simulation")]
		public TimeAndUnit Duration
		{
			get
			{
				return duration;
			}
			set
			{
				duration = value;
			}
		}

		[Description("Sets time increment for the dynamic simulation")]
		public TimeAndUnit Timestep
		{
			get
			{
				
				return timestep;
			}
			set
			{
				timestep = value;
			}
		}

		[Description("Sets the maximum iterations for the overall mass balance")]
		public int MaximumIterations
		{
			get
			{
				return maxIterations;
			}
			set
			{
				maxIterations = value;
			}
		}

		[Description("Set the flowrepresentation method for the calculation engine")]
		public eFlowRepresentationMethods FlowRepresentation
		{
			get
			{
				return flowRepresentationMethod;
			}
			set
			{
				flowRepresentationMethod = value;
			}
		}

		[Description("Set the stream data to be draw in the graphs")]
		public eDashBoardMethods DashBoardRepresentation
		{
			get
			{
				return dashBoardRepresentation;
			}
			set
			{
				dashBoardRepresentation = value;
			}
		}

		[Description("Set the method for the convergence")]
		public eConvergenceMethods ConvergenceMethod
		{
			get
			{
				return convergenceMethod;
			}
			set
			{
				convergenceMethod = value;
			}
		}

		[Description("Set the module")]
		public eCalculationModules CalculationModule
		{
			get
			{
				return calculationModule;
			}
			set
			{
				calculationModule = value;
			}
		}

		public void DrawingDate(string date)
		{
		}

		/// <summary>
		/// Only stores the value; the drawing-number cell takes its page text from the argument
		/// passed to DrawingNumber.
		/// </summary>
		public string DrawingPageNumber
		{
			get
			{
				return drawingPageNumber;
			}
			set
			{
				drawingPageNumber = value;
			}
		}

		/// <summary>
		/// Writes cell (0,4) without updating any field or repainting; the arguments ("P-7", "2")
		/// give "Drawing Number:\nP-7 Page 2".
		/// </summary>
		public void DrawingNumber(string drawingNumber, string drawingPageNumber)
		{
			this[0, 4] = "Drawing Number:\n" + drawingNumber + " Page "+ drawingPageNumber;
		}

		public void DrawingRevision(string drawingRevision)
		{
		}

		/// <summary>
		/// Builds a ParameterList holding the five project strings, each with an empty unit, plus
		/// the document's file name, or "" when there is no document. It then appends the list to
		/// node, which must belong to an XmlDocument so that OwnerDocument can create the elements.
		/// </summary>
		public void XmlProjectTable(XmlNode node)
		{
			XmlElement subNode = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml cycadXml = new CycadXml();

			cycadXml.AppendXmlParameterNode(subNode, "Project Name", ProjectName, "");
			cycadXml.AppendXmlParameterNode(subNode, "Project Client", ProjectClient, "");
			cycadXml.AppendXmlParameterNode(subNode, "Project Engineer", ProjectEngineer, "");
			cycadXml.AppendXmlParameterNode(subNode, "Project Process Engineer", ProjectProcessEngineer, "");
			cycadXml.AppendXmlParameterNode(subNode, "Project Engineering Company", ProjectEngineeringCompany, "");

			cycadXml.AppendXmlParameterNode(subNode, "file name", Document == null ? "" : Document.FileName, "");
			node.AppendChild(subNode);

		}

		/// <summary>
		/// Follows the same pattern for ambient conditions under AmbientConditionsList. Humidity
		/// carries the unit "%", and altitude and pressure carry their own unit text; the boiling
		/// point is not exported.
		/// </summary>
		public void XmlFlowSheetTable(XmlNode node)
		{
			XmlElement subNode = node.OwnerDocument.CreateElement("AmbientConditionsList");
			CycadXml cycadXml = new CycadXml();

			cycadXml.AppendXmlParameterNode(subNode, "Altitude", Altitude.Length, Altitude.Unit);
			cycadXml.AppendXmlParameterNode(subNode, "Latitude", Latitude, "");
			cycadXml.AppendXmlParameterNode(subNode, "Declination", Declination, "");
			cycadXml.AppendXmlParameterNode(subNode, "AmbientAirHumidity", AmbientAirHumidity.Percentage, "%");
			cycadXml.AppendXmlParameterNode(subNode, "AmbientPressure", AmbientPressure.Pressure, AmbientPressure.Unit);
			node.AppendChild(subNode);

		}

		/// <summary>
		/// Appends Module directly to node, then a ModuleParameters element that wraps one
		/// ParameterList. The list holds the tolerance, maximum iterations and convergence method,
		/// then the three dynamic settings only when the module's name is "Dynamic", and the flow
		/// representation last.
		/// </summary>
		public void XmlProjectCalculation(XmlNode node)
		{
			CycadXml cycadXml = new CycadXml();
			cycadXml.AppendXmlNode(node, "Module", CalculationModule.ToString());

			XmlElement moduleNode = node.OwnerDocument.CreateElement("ModuleParameters");
			XmlElement subNode = node.OwnerDocument.CreateElement("ParameterList");


			// tolerance.ToString() uses the current culture, so the decimal separator follows the
			// machine's settings.
			cycadXml.AppendXmlParameterNode(subNode, "Tolerance", tolerance.ToString(), "");
			cycadXml.AppendXmlParameterNode(subNode, "Maximum Iterations", maxIterations.ToString(), "");
			cycadXml.AppendXmlParameterNode(subNode, "Convergence Method", convergenceMethod.ToString(), "");

			if (calculationModule.ToString() == "Dynamic")
			{
				cycadXml.AppendXmlParameterNode(subNode, "Duration", duration.Time, duration.Unit);
				cycadXml.AppendXmlParameterNode(subNode, "Timestep", timestep.Time, timestep.Unit);
				cycadXml.AppendXmlParameterNode(subNode, "Number of Points", numberDynamic.ToString(), "");
			}
		

			string flowReprsentationMethodType = "";
			flowReprsentationMethodType = flowRepresentationMethod.ToString();

			cycadXml.AppendXmlParameterNode(subNode, "Flow Representation Method", flowReprsentationMethodType, "");


			moduleNode.AppendChild(subNode);
			node.AppendChild(moduleNode);

		}

		protected override void OnPropertyChanged(BaseObject source, System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(source, e);
		}

		/// <summary>
		/// The empty override means the base class's double-click handling is not run for this
		/// table.
		/// </summary>
		protected override void OnDoubleClick(DiagramMouseEventArgs e)
		{
	
		}


		public override void CompleteContextMenu(IList activeObjects, ContextMenuContext context, Point2D interactiveLogicalLocation, ContextMenu menu)
		{
			// Only object menus are changed; for any other context the menu is left as it was
			// built.
			if (context != ContextMenuContext.Object)
				return;

			// Clearing first drops every entry added before this call, so the menu ends up holding
			// only Rows and Columns.
			menu.MenuItems.Clear();

			SelectCellFromMouseLocation(interactiveLogicalLocation);

			int menuCount = menu.MenuItems.Count;

			MenuItem[] menuItemsBase = new MenuItem[10];
			int index = menu.MenuItems.IndexOfKey("Delete Element");

			MenuItem [] menuItemsLayer = new MenuItem[2];

			MenuItem insertLayerMenuItem = new MenuItem("Insert Row", new EventHandler(OnContextMenuInsertRowClicked));
			MenuItem removeLayerMenuItem = new MenuItem("Remove Row", new EventHandler(OnContextMenuRemoveRowClicked));
        
			menuItemsLayer[0] = insertLayerMenuItem;
			menuItemsLayer[1] = removeLayerMenuItem;

			MenuItem MenuItemLayer = new MenuItem("Rows", menuItemsLayer);        
			// Rows goes to position 0 and Columns to position 1, each with insert and remove
			// subitems wired to the OnContextMenu handlers.
			menu.MenuItems.Add(0, MenuItemLayer);

			MenuItem [] menuItemsTool = new MenuItem[2];

			MenuItem insertToolMenuItem = new MenuItem("Insert Column", new EventHandler(OnContextMenuInsertColumnClicked));
			MenuItem removeToolMenuItem = new MenuItem("Remove Column", new EventHandler(OnContextMenuRemoveColumnClicked));

			menuItemsTool[0] = insertToolMenuItem;
			menuItemsTool[1] = removeToolMenuItem;

			MenuItemLayer = new MenuItem("Columns", menuItemsTool);
			menu.MenuItems.Add(1, MenuItemLayer);

		}
	}
}
