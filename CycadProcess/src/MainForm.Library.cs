using System;
using System.ComponentModel;
using System.Windows.Forms;
using CycadProcessPFDLibrary;
using DorvoTec;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using Syncfusion.Windows.Forms.Tools;

namespace CycadProcess
{
	/// <summary>
	/// The element library of the main window: the toolbox at the left of the canvas, whose
	/// element types are dragged onto the page, and the property browser following the selection
	/// of the active page.
	/// </summary>
	public partial class MainForm
	{
		#region Library

		/// <summary>
		/// The library of the element types of DorvoTec (the process units, streams and flags,
		/// the mills and crushers) and of the PFD library (the equipment symbols).
		/// </summary>
		[Description("The library of the element types of DorvoTec and the PFD library.")]
		public static LibraryDatabase LoadLibrary()
		{
			return new LibraryDatabase(typeof(ProcessStream).Assembly, typeof(PFDLibBase).Assembly);
		}

		/// <summary>
		/// Shows the library in the toolbox at the left of the canvas. The canvas takes drops from
		/// the toolbox, and the property browser follows the selection of the canvas' active page.
		/// </summary>
		[Description("Creates the element library and its toolbox.")]
		private LibraryDatabase CreateLibrary()
		{
			LibraryDatabase library = LoadLibrary();
			this.libraryToolbox = new LibraryToolbox();
			this.libraryToolbox.Dock = DockStyle.Left;
			this.libraryToolbox.Width = 200;
			this.libraryToolbox.LibraryDatabase = library;
			AddDocked(this.libraryToolbox);
			Splitter splitter = new Splitter();
			splitter.Dock = DockStyle.Left;
			AddDocked(splitter);

			this.desktopHost.AllowDrop = true;
			this.desktopHost.PropertyChanged += new PropertyChangedEventHandler(DesktopHost_PropertyChanged);
			return library;
		}
		#endregion Library

		#region Selection in the property browser

		/// <summary>
		/// A new document in the canvas: the property browser follows its active page.
		/// </summary>
		private void DesktopHost_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Document")
			{
				if (this.selectionDocument != null)
				{
					this.selectionDocument.PropertyChanged -= new PropertyChangedEventHandler(SelectionDocument_PropertyChanged);
				}
				this.selectionDocument = this.desktopHost.Document;
				if (this.selectionDocument != null)
				{
					this.selectionDocument.PropertyChanged += new PropertyChangedEventHandler(SelectionDocument_PropertyChanged);
				}
				FollowActivePage();
			}
		}

		/// <summary>
		/// Another page of the document is shown: the property browser follows its selection. A
		/// property of a selected element changed (moved, resized, rotated on the canvas, or a
		/// value edited): the property browser shows the new values.
		/// </summary>
		private void SelectionDocument_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ActivePage")
			{
				FollowActivePage();
			}
			else if (sender is Element && this.selectionPage != null && this.selectionPage.SelectedElements.Contains((Element)sender))
			{
				this.propertyBrowser.Refresh();
			}
		}

		/// <summary>
		/// Follows the selection of the active page (as the canvas follows it for its modifiers).
		/// </summary>
		[Description("Follows the selection of the active page.")]
		private void FollowActivePage()
		{
			if (this.selectionPage != null)
			{
				this.selectionPage.SelectedElements.CollectionChanged -= new CollectionChangeEventHandler(SelectedElements_CollectionChanged);
			}
			this.selectionPage = this.selectionDocument != null ? this.selectionDocument.ActivePage : null;
			if (this.selectionPage != null)
			{
				this.selectionPage.SelectedElements.CollectionChanged += new CollectionChangeEventHandler(SelectedElements_CollectionChanged);
			}
			ShowSelection();
		}

		/// <summary>
		/// The selection of the active page changed.
		/// </summary>
		private void SelectedElements_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			ShowSelection();
		}

		/// <summary>
		/// Shows the selected elements of the active page in the property browser (nothing when
		/// none is selected).
		/// </summary>
		[Description("Shows the selected elements in the property browser.")]
		private void ShowSelection()
		{
			object[] selection = new object[0];
			if (this.selectionPage != null)
			{
				selection = new object[this.selectionPage.SelectedElements.Count];
				this.selectionPage.SelectedElements.CopyTo(selection, 0);
			}
			this.propertyBrowser.SelectedObjects = selection;
		}
		#endregion Selection in the property browser

		#region Reports

		/// <summary>
		/// Adds the commands of the reports: equipment list, design criteria, solver file out and
		/// results in.
		/// </summary>
		[Description("Adds the commands of the reports.")]
		private void AddReportCommands()
		{
			AddCommand("EquipmentList", "Equipment List", "Show the equipment list of the flowsheet", delegate { Reports.ShowEquipmentList(this.desktopHost.Document, this); });
			AddCommand("ProcessDesignCriteria", "Design Criteria", "Show the process design criteria of the flowsheet", delegate { Reports.ShowProcessDesignCriteria(this.desktopHost.Document, this); });
			AddCommand("ExportSolverFile", "Export Solver File...", "Write the units and streams of the flowsheet to a solver file", delegate { SolverFile.ExportSolverFile(this.desktopHost.Document, this); });
			AddCommand("ImportResults", "Import Results...", "Read the results of a solver file into the streams and units", delegate { SolverFile.ImportResults(this.desktopHost.Document, this); });
		}

		/// <summary>
		/// Adds the Reports group to the Home tab.
		/// </summary>
		[Description("Adds the Reports group to the Home tab.")]
		private void BuildReportsGroup(ToolStripTabItem home)
		{
			ToolStripEx reports = AddGroup(home, "Reports");
			AddButton(reports, "EquipmentList", "ReportsEquipmentList.png", "E");
			AddButton(reports, "ProcessDesignCriteria", "ReportsDesignCriteria.png", "R");
			AddButton(reports, "ExportSolverFile", "ReportsExportSolverFile.png", "S");
			AddButton(reports, "ImportResults", "ReportsImportResults.png", "I");
		}
		#endregion Reports

		#region Library members

		[Description("The element library toolbox.")]
		private LibraryToolbox libraryToolbox;

		[Description("The document whose active page the property browser follows.")]
		private Document selectionDocument;

		[Description("The page whose selection the property browser shows.")]
		private Page selectionPage;
		#endregion Library members
	}
}
