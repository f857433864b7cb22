using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DorvoTec;
using FarPoint.Win.Spread;
using IxdaLio.CycadDOM;

namespace CycadProcess
{
	/// <summary>
	/// The reports of a flowsheet: the process units of every page of a document, in the order
	/// of ProcessUnitCompare, each writing its line of the equipment list or its block of the
	/// process design criteria on one sheet. The units declare these methods each on its own (no
	/// interface holds them), so they are found by name and parameters; a unit without one is
	/// left out of that report.
	/// </summary>
	[Description("Reports class.")]
	public static class Reports
	{
		#region Walking the document

		/// <summary>
		/// The elements of the given type on every page of the document, page by page, bottom-most
		/// first.
		/// </summary>
		[Description("The elements of the given type on every page of the document.")]
		internal static ArrayList Elements(Document document, Type type)
		{
			ArrayList elements = new ArrayList();
			foreach (Page page in document.Pages)
			{
				foreach (Element element in page.Elements)
				{
					if (type.IsInstanceOfType(element))
					{
						elements.Add(element);
					}
				}
			}
			return elements;
		}

		/// <summary>
		/// The process units of the document, ordered by tag (or description where the tag is
		/// blank) as ProcessUnitCompare orders them. Each unit's ProcessType is read first: a unit
		/// derives its type (which its report line and solver parameters write) when it is read,
		/// so a unit never shown in the property browser has it too.
		/// </summary>
		[Description("The process units of the document, ordered by tag.")]
		public static ArrayList ProcessUnits(Document document)
		{
			ArrayList units = Elements(document, typeof(IProcessUnit));
			foreach (object unit in units)
			{
				PropertyInfo processType = unit.GetType().GetProperty("ProcessType");
				if (processType != null)
				{
					processType.GetValue(unit, null);
				}
			}
			units.Sort(new ProcessUnitCompare());
			return units;
		}

		/// <summary>
		/// The process streams of the document, ordered by tag (or number where the tag is blank
		/// or "000") as ProcessStreamCompare orders them.
		/// </summary>
		[Description("The process streams of the document, ordered by tag.")]
		public static ArrayList ProcessStreams(Document document)
		{
			ArrayList streams = Elements(document, typeof(ProcessStream));
			streams.Sort(new ProcessStreamCompare());
			return streams;
		}

		/// <summary>
		/// The name a unit is listed under: its tag, or its description where the tag is blank,
		/// the key ProcessUnitCompare orders by.
		/// </summary>
		[Description("The name a unit is listed under.")]
		public static string UnitTag(IProcessUnit unit)
		{
			string tag = unit.EquipmentTag;
			if (tag == "" || tag == " ")
			{
				tag = unit.EquipmentDescription;
			}
			return tag;
		}

		/// <summary>
		/// The public method of the object's class with the given name and parameters, or null.
		/// </summary>
		[Description("The public method of the object's class with the given name and parameters.")]
		internal static MethodInfo Method(object target, string name, params Type[] parameters)
		{
			return target.GetType().GetMethod(name, parameters);
		}
		#endregion Walking the document

		#region Equipment list

		/// <summary>
		/// The headings of the equipment list: the tag the walker writes, then the columns each
		/// unit's EquipmentList fills from the column after it (mass flows in t/hr).
		/// </summary>
		[Description("The headings of the equipment list.")]
		public static readonly string[] EquipmentListHeadings =
		{
			"Tag", "Type", "Volume", "Temperature", "Pressure", "Volume Flow", "Design Volume Flow",
			"Materials of Construction", "Mass In", "Mass Out", "Mass Accumulation", "Heat Duty"
		};

		/// <summary>
		/// One row per unit: the walker writes the tag in the first column, and the unit fills the
		/// rest of the row it returns; the next unit starts on the row after it.
		/// </summary>
		[Description("The equipment list of the document: one row per unit.")]
		public static SheetView EquipmentList(Document document)
		{
			SheetView sheet = new SheetView();
			sheet.SheetName = "Equipment List";
			sheet.ColumnCount = EquipmentListHeadings.Length;
			for (int i = 0; i < EquipmentListHeadings.Length; i++)
			{
				sheet.Columns[i].Label = EquipmentListHeadings[i];
				sheet.Columns[i].Width = 110;
			}

			int row = 0;
			foreach (IProcessUnit unit in ProcessUnits(document))
			{
				MethodInfo equipmentList = Method(unit, "EquipmentList", typeof(int), typeof(int), typeof(SheetView));
				if (equipmentList != null)
				{
					sheet.Cells[row, 0].Text = UnitTag(unit);
					row = (int)equipmentList.Invoke(unit, new object[] { row, 0, sheet }) + 1;
				}
			}
			return sheet;
		}
		#endregion Equipment list

		#region Process design criteria

		/// <summary>
		/// One block per unit: the walker writes the tag on the first of the two rows each unit
		/// leaves above its Equipment heading, and the unit writes its design basis (names in
		/// column 1, values in 3, units in 4) down to the row it returns; each UnitDesigner that
		/// designs the unit (its ProcessUnitID) writes its sentence a row below that, and the next
		/// unit starts on the row after the sentence. The designer looks its stream's tag up among
		/// the streams of the document (its sentence reads no linked streams, so none are given);
		/// one with no measurement point yet is not properly joined (as its solver writer says)
		/// and is left out.
		/// </summary>
		[Description("The process design criteria of the document: one block per unit.")]
		public static SheetView ProcessDesignCriteria(Document document)
		{
			SheetView sheet = new SheetView();
			sheet.SheetName = "Process Design Criteria";
			sheet.ColumnCount = 5;
			float[] widths = { 90, 170, 20, 110, 90 };
			for (int i = 0; i < widths.Length; i++)
			{
				sheet.Columns[i].Width = widths[i];
			}

			int row = 0;
			ArrayList streams = ProcessStreams(document);
			ArrayList designers = Elements(document, typeof(UnitDesigner));
			foreach (IProcessUnit unit in ProcessUnits(document))
			{
				MethodInfo designCriteria = Method(unit, "ProcessDesignCriteria", typeof(int), typeof(SheetView));
				if (designCriteria != null)
				{
					sheet.Cells[row, 0].Text = UnitTag(unit);
					row = (int)designCriteria.Invoke(unit, new object[] { row, sheet });
					foreach (UnitDesigner designer in designers)
					{
						if (designer.ProcessUnitID == unit.ProcessUnitID && designer.MeasurementPointID != "")
						{
							row = designer.ProcessDesignCriteria(row, sheet, streams, new ArrayList(), UnitTag(unit)) + 1;
						}
					}
				}
			}
			return sheet;
		}
		#endregion Process design criteria

		#region Report window

		/// <summary>
		/// Shows the equipment list of the document in a report window.
		/// </summary>
		[Description("Shows the equipment list of the document.")]
		public static Form ShowEquipmentList(Document document, IWin32Window owner)
		{
			return ShowReport(EquipmentList(document), owner);
		}

		/// <summary>
		/// Shows the process design criteria of the document in a report window.
		/// </summary>
		[Description("Shows the process design criteria of the document.")]
		public static Form ShowProcessDesignCriteria(Document document, IWin32Window owner)
		{
			return ShowReport(ProcessDesignCriteria(document), owner);
		}

		/// <summary>
		/// A window over the owner holding a spread with the sheet, titled with the sheet's name.
		/// </summary>
		[Description("Shows a sheet in a report window.")]
		private static Form ShowReport(SheetView sheet, IWin32Window owner)
		{
			Form form = new Form();
			form.Text = sheet.SheetName;
			form.ClientSize = new Size(900, 500);
			form.StartPosition = FormStartPosition.CenterParent;
			FpSpread spread = new FpSpread();
			spread.Dock = DockStyle.Fill;
			spread.Sheets.Add(sheet);
			form.Controls.Add(spread);
			form.Show(owner);
			return form;
		}
		#endregion Report window
	}

	/// <summary>
	/// The solver file of a flowsheet: one XML document, root "Project", holding the project
	/// table's settings (ProjectTable), the drawing's components, a parameter line each
	/// (ComponentList/Parameter), every unit's XmlProcessUnit parameters under its number
	/// (ProcessUnitList/ProcessUnit), every stream's verbose node with its mass flows under its
	/// number (ProcessStreamList/ProcessStream) and every controller's settings under its number,
	/// a list for each kind (UnitDesignerList/UnitDesigner, DesignBlockList/DesignBlock,
	/// WatchList/Watch, TimerControllerList/TimerController, RampControllerList/RampController).
	/// The steady-state simulator reads it and writes its results back in the same shape, which
	/// Read takes into the streams and units.
	/// </summary>
	[Description("Solver File class.")]
	public static class SolverFile
	{
		#region Writing

		/// <summary>
		/// The solver document of the flowsheet. Units, streams and controllers without a number of
		/// their own are numbered first. A document without a project table gets the settings of a
		/// new one.
		/// </summary>
		[Description("The solver document of the flowsheet.")]
		public static XmlDocument Write(Document document)
		{
			CycadXml cycadXml = new CycadXml();
			XmlDocument xml = new XmlDocument();
			XmlNode project = xml.AppendChild(xml.CreateElement("Project"));

			ArrayList tables = Reports.Elements(document, typeof(ProjectTable));
			ProjectTable table = tables.Count > 0 ? (ProjectTable)tables[0] : new ProjectTable();
			XmlNode tableNode = cycadXml.AppendXmlNode(project, "ProjectTable");
			table.XmlProjectTable(tableNode);
			table.XmlFlowSheetTable(tableNode);
			table.XmlProjectCalculation(tableNode);

			XmlNode componentList = cycadXml.AppendXmlNode(project, "ComponentList");
			foreach (ProcessComponent component in document.Components)
			{
				component.XmlProcessComponent(componentList);
			}

			NumberElements(document);
			XmlNode unitList = cycadXml.AppendXmlNode(project, "ProcessUnitList");
			foreach (IProcessUnit unit in Reports.ProcessUnits(document))
			{
				MethodInfo writer = Reports.Method(unit, "XmlProcessUnit", typeof(XmlNode), typeof(XmlDocument));
				if (writer != null)
				{
					XmlNode unitNode = cycadXml.AppendXmlNode(unitList, "ProcessUnit");
					cycadXml.AppendXmlNode(unitNode, "ProcessUnitID", unit.ProcessUnitID.ToString());
					writer.Invoke(unit, new object[] { unitNode, xml });
				}
			}

			XmlNode streamList = cycadXml.AppendXmlNode(project, "ProcessStreamList");
			ArrayList streams = Reports.ProcessStreams(document);
			foreach (ProcessStream stream in streams)
			{
				// The stream's number, which the controllers write for it, is its place in the list.
				stream.ProcessStreamNumber = streams.IndexOf(stream);
				// The node ProcessStream builds of itself for its undo record: number, then verbose.
				XmlNode streamNode = cycadXml.AppendXmlNode(streamList, "ProcessStream");
				cycadXml.AppendXmlNode(streamNode, "ProcessStreamID", stream.ProcessStreamID.ToString());
				stream.XmlProcessStreamWriteVerbose(streamNode, xml);
				WriteFlows(stream.MBStream, cycadXml.AppendXmlNode(streamNode, "ParameterList"));
			}

			// Each kind of controller in a list of its own (UnitDesignerList/UnitDesigner, ...): its
			// number, then what its writer (XmlUnitDesigner, ...) appends; one whose writer says it
			// is not properly joined is left out. Every stream is written, none is left out as
			// continued through a page flag, so the writers look up no linked stream.
			foreach (Type kind in Controllers)
			{
				XmlNode controllerList = cycadXml.AppendXmlNode(project, kind.Name + "List");
				foreach (Element controller in Reports.Elements(document, kind))
				{
					XmlNode controllerNode = cycadXml.AppendXmlNode(controllerList, kind.Name);
					cycadXml.AppendXmlNode(controllerNode, kind.Name + "ID", kind.GetProperty(kind.Name + "ID").GetValue(controller, null).ToString());
					MethodInfo writer = Reports.Method(controller, "Xml" + kind.Name, typeof(XmlNode), typeof(XmlDocument), typeof(ArrayList), typeof(ArrayList));
					if (false.Equals(writer.Invoke(controller, new object[] { controllerNode, xml, streams, new ArrayList() })))
					{
						controllerList.RemoveChild(controllerNode);
					}
				}
			}
			return xml;
		}

		/// <summary>
		/// Numbers the units, streams and controllers that have no number of their own, the
		/// numbers their properties say are set automatically (the split dialog, the page flags and
		/// the solver file tell them apart by these numbers).
		/// </summary>
		[Description("Numbers the units, streams and controllers that have no number of their own.")]
		public static void NumberElements(Document document)
		{
			Number(Reports.Elements(document, typeof(IProcessUnit)), "ProcessUnitID");
			Number(Reports.Elements(document, typeof(ProcessStream)), "ProcessStreamID");
			foreach (Type kind in Controllers)
			{
				Number(Reports.Elements(document, kind), kind.Name + "ID");
			}
		}

		/// <summary>
		/// Gives each element whose number (the named property) is unset (0 or less) or taken by an
		/// element before it the next number above all of them.
		/// </summary>
		[Description("Numbers the elements that have no number of their own.")]
		private static void Number(ArrayList elements, string name)
		{
			int next = 1;
			foreach (object element in elements)
			{
				next = Math.Max(next, (int)element.GetType().GetProperty(name).GetValue(element, null) + 1);
			}
			ArrayList taken = new ArrayList();
			foreach (object element in elements)
			{
				PropertyInfo property = element.GetType().GetProperty(name);
				int number = (int)property.GetValue(element, null);
				if (number <= 0 || taken.Contains(number))
				{
					number = next++;
					property.SetValue(element, number, null);
				}
				taken.Add(number);
			}
		}

		/// <summary>
		/// The stream's mass flows as parameters named as the stream grid heads them: the total of
		/// each phase, and each component's flow (formula name and state).
		/// </summary>
		[Description("Writes the stream's mass flows as parameters.")]
		private static void WriteFlows(MassBalanceStream flows, XmlNode parameterList)
		{
			CycadXml cycadXml = new CycadXml();
			cycadXml.AppendXmlParameterNode(parameterList, TotalMassSolid, flows.StreamTotalMassSolid.ToString(), flows.StreamTotalMassSolidUnit);
			cycadXml.AppendXmlParameterNode(parameterList, TotalMassLiquid, flows.StreamTotalMassLiquid.ToString(), flows.StreamTotalMassLiquidUnit);
			cycadXml.AppendXmlParameterNode(parameterList, TotalMassGas, flows.StreamTotalMassGas.ToString(), flows.StreamTotalMassGasUnit);
			foreach (Flow flow in flows.FlowList)
			{
				cycadXml.AppendXmlParameterNode(parameterList, flow.ChemicalFormulaName + flow.State, flow.Flowrate.ToString(), flow.Units);
			}
		}

		/// <summary>
		/// Writes the solver document of the flowsheet to the file, indented; an empty value stays
		/// empty (XmlDocument.Save alone would put the indent inside it).
		/// </summary>
		[Description("Writes the solver document of the flowsheet to the file.")]
		public static void Export(Document document, string fileName)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
			{
				Write(document).Save(writer);
			}
		}
		#endregion Writing

		#region Reading

		/// <summary>
		/// Takes a solver document into the flowsheet: each stream node into the stream of its
		/// number (its verbose part and its mass flows), each unit node into the unit of its number
		/// (its results where the unit reads them, and its reactions). Nodes whose number no element
		/// of the flowsheet has are passed over. The pages are redrawn.
		/// </summary>
		[Description("Takes a solver document into the flowsheet.")]
		public static void Read(Document document, XmlDocument xml)
		{
			CycadXml cycadXml = new CycadXml();
			ArrayList streams = Reports.Elements(document, typeof(ProcessStream));
			foreach (XmlNode streamNode in xml.SelectNodes("Project/ProcessStreamList/ProcessStream"))
			{
				int number = cycadXml.ReadXmlNodeInt(streamNode, "ProcessStreamID");
				foreach (ProcessStream stream in streams)
				{
					if (stream.ProcessStreamID == number)
					{
						stream.XmlProcessStreamReadVerbose(streamNode);
						ReadFlows(stream.MBStream, streamNode.SelectSingleNode("ParameterList"));
					}
				}
			}

			ArrayList units = Reports.Elements(document, typeof(IProcessUnit));
			foreach (XmlNode unitNode in xml.SelectNodes("Project/ProcessUnitList/ProcessUnit"))
			{
				int number = cycadXml.ReadXmlNodeInt(unitNode, "ProcessUnitID");
				foreach (IProcessUnit unit in units)
				{
					if (unit.ProcessUnitID == number)
					{
						// Not every unit that reads results declares IXmlProcessUnitResults.
						MethodInfo results = Reports.Method(unit, "XmlProcessUnitResults", typeof(XmlNode));
						if (results != null)
						{
							results.Invoke(unit, new object[] { unitNode });
						}
						unit.ReactionList.XmlProcessUnitResults(unitNode);
					}
				}
			}

			foreach (Page page in document.Pages)
			{
				page.Invalidate();
			}
		}

		/// <summary>
		/// Takes the stream's mass flows (value and unit) from the parameters WriteFlows names;
		/// other parameters are passed over.
		/// </summary>
		[Description("Takes the stream's mass flows from the parameters.")]
		private static void ReadFlows(MassBalanceStream flows, XmlNode parameterList)
		{
			CycadXml cycadXml = new CycadXml();
			foreach (XmlNode parameter in parameterList.SelectNodes("Parameter"))
			{
				string name = cycadXml.ReadXmlNode(parameter, "Name");
				double value = cycadXml.ReadXmlNodeDouble(parameter, "Value");
				string unit = cycadXml.ReadXmlNode(parameter, "Unit");
				if (name == TotalMassSolid)
				{
					flows.StreamTotalMassSolid = value;
					flows.StreamTotalMassSolidUnit = unit;
				}
				else if (name == TotalMassLiquid)
				{
					flows.StreamTotalMassLiquid = value;
					flows.StreamTotalMassLiquidUnit = unit;
				}
				else if (name == TotalMassGas)
				{
					flows.StreamTotalMassGas = value;
					flows.StreamTotalMassGasUnit = unit;
				}
				foreach (Flow flow in flows.FlowList)
				{
					if (flow.ChemicalFormulaName + flow.State == name)
					{
						flow.Flowrate = value;
						flow.Units = unit;
					}
				}
			}
		}

		/// <summary>
		/// Takes the solver document in the file into the flowsheet. A file that is no solver
		/// document (its root is not Project) is refused, as a file that is no XML is.
		/// </summary>
		[Description("Takes the solver document in the file into the flowsheet.")]
		public static void Import(Document document, string fileName)
		{
			XmlDocument xml = new XmlDocument();
			xml.XmlResolver = null;
			xml.Load(fileName);
			if (xml.DocumentElement.Name != "Project")
			{
				throw new XmlException("The file is not a solver file.");
			}
			Read(document, xml);
		}
		#endregion Reading

		#region Commands

		/// <summary>
		/// Asks for a file and writes the solver document of the flowsheet to it; a failure is
		/// shown in a message box.
		/// </summary>
		[Description("Asks for a file and writes the solver document to it.")]
		public static void ExportSolverFile(Document document, IWin32Window owner)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				RunOnFile(dialog, owner, "Export Solver File", FileFilter, delegate(string fileName) { Export(document, fileName); });
			}
		}

		/// <summary>
		/// Asks for a solver file and takes its results into the flowsheet; a failure is shown in
		/// a message box.
		/// </summary>
		[Description("Asks for a solver file and takes its results into the flowsheet.")]
		public static void ImportResults(Document document, IWin32Window owner)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				RunOnFile(dialog, owner, "Import Results", FileFilter, delegate(string fileName) { Import(document, fileName); });
			}
		}

		/// <summary>
		/// Runs the action on the file the user picks in the dialog (of the file types of the
		/// filter), showing what went wrong (the innermost exception's message) if it fails.
		/// </summary>
		[Description("Runs the action on the file the user picks.")]
		internal static void RunOnFile(FileDialog dialog, IWin32Window owner, string title, string filter, Action<string> action)
		{
			dialog.Title = title;
			dialog.Filter = filter;
			if (dialog.ShowDialog(owner) == DialogResult.OK)
			{
				try
				{
					action(dialog.FileName);
				}
				catch (Exception ex)
				{
					MessageBox.Show(owner, ex.GetBaseException().Message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}
		#endregion Commands

		#region Members

		[Description("The parameter name of the solid mass flow.")]
		private const string TotalMassSolid = "Total Mass Solid";

		[Description("The parameter name of the liquid mass flow.")]
		private const string TotalMassLiquid = "Total Mass Liquid";

		[Description("The parameter name of the gas mass flow.")]
		private const string TotalMassGas = "Total Mass Gas";

		[Description("The file types of the solver file dialogs.")]
		private const string FileFilter = "Solver files (*.xml)|*.xml|All files (*.*)|*.*";

		[Description("The kinds of controller the solver file writes, each in a list of its own.")]
		private static readonly Type[] Controllers = { typeof(UnitDesigner), typeof(DesignBlock), typeof(Watch), typeof(TimerController), typeof(RampController) };
		#endregion Members
	}
}
