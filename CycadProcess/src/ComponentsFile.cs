using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DorvoTec;
using IxdaLio.CycadDOM;

namespace CycadProcess
{
	/// <summary>
	/// The components of a flowsheet: the drawing keeps their list (Document.Components), every
	/// element of its pages with a ComponentsList (the units and streams) is given it, and it is
	/// read from and written to a components file, one Component element per component under one
	/// root element, as ProcessComponent imports and exports them.
	/// </summary>
	[Description("Components File class.")]
	public static class ComponentsFile
	{
		#region Giving

		/// <summary>
		/// Gives the drawing's components to each element whose ComponentsList does not hold them:
		/// its list is filled with them (so the design and data points sharing it have them too)
		/// and set again (the unit hands it on to its heating fluid and heat transfer), and the
		/// element's UpdateComponentsList, where it has one, builds its rows for them.
		/// </summary>
		[Description("Gives the drawing's components to its units and streams.")]
		public static void Give(Document document)
		{
			foreach (Element element in Reports.Elements(document, typeof(Element)))
			{
				PropertyInfo property = element.GetType().GetProperty("ComponentsList");
				ArrayList list = property != null ? property.GetValue(element, null) as ArrayList : null;
				if (list == null || Holds(list, document.Components))
				{
					continue;
				}
				list.Clear();
				list.AddRange(document.Components);
				if (property.CanWrite)
				{
					property.SetValue(element, list, null);
				}
				MethodInfo update = Reports.Method(element, "UpdateComponentsList");
				if (update != null)
				{
					update.Invoke(element, null);
				}
			}
		}

		/// <summary>
		/// Whether the list holds the components, in their order.
		/// </summary>
		private static bool Holds(ArrayList list, ArrayList components)
		{
			if (list.Count != components.Count)
			{
				return false;
			}
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] != components[i])
				{
					return false;
				}
			}
			return true;
		}
		#endregion Giving

		#region Reading and writing

		/// <summary>
		/// Takes the components of the file's root element into the drawing, in place of the ones
		/// it had, and gives them to its units and streams.
		/// </summary>
		[Description("Takes the components of the document into the drawing.")]
		public static void Read(Document document, XmlDocument xml)
		{
			ArrayList components = new ArrayList();
			foreach (XmlNode node in xml.DocumentElement.SelectNodes("Component"))
			{
				ProcessComponent component = new ProcessComponent();
				component.ImportProcessComponent(node);
				components.Add(component);
			}
			document.Components = components;
			document.IsDirty = true;
			Give(document);
		}

		/// <summary>
		/// The components of the drawing under the root element ComponentList.
		/// </summary>
		[Description("The components of the drawing as a components file.")]
		public static XmlDocument Write(Document document)
		{
			XmlDocument xml = new XmlDocument();
			XmlElement root = (XmlElement)xml.AppendChild(xml.CreateElement("ComponentList"));
			foreach (ProcessComponent component in document.Components)
			{
				component.ExportProcessComponent(xml, root);
			}
			return xml;
		}
		#endregion Reading and writing

		#region Commands

		/// <summary>
		/// Asks for a components file and takes its components into the drawing; a failure is
		/// shown in a message box.
		/// </summary>
		[Description("Asks for a components file and takes its components into the drawing.")]
		public static void ImportComponents(Document document, IWin32Window owner)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				SolverFile.RunOnFile(dialog, owner, "Import Components", FileFilter, delegate(string fileName)
				{
					XmlDocument xml = new XmlDocument();
					xml.XmlResolver = null;
					xml.Load(fileName);
					Read(document, xml);
				});
			}
		}

		/// <summary>
		/// Asks for a file and writes the drawing's components to it; a failure is shown in a
		/// message box.
		/// </summary>
		[Description("Asks for a file and writes the drawing's components to it.")]
		public static void ExportComponents(Document document, IWin32Window owner)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				SolverFile.RunOnFile(dialog, owner, "Export Components", FileFilter, delegate(string fileName) { Write(document).Save(fileName); });
			}
		}
		#endregion Commands

		#region Members

		[Description("The file types of the components file dialogs.")]
		private const string FileFilter = "Component files (*.xml)|*.xml|All files (*.*)|*.*";
		#endregion Members
	}
}
