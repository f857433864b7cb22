using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Library;
using IxdaLio.DesktopHost;
using IxdaLio.DesktopHost.Functionality;
using IxdaLio.EditorBase.CommandManager;
using IxdaLio.EditorBase.EditorComponentManager;
using IxdaLio.EditorBase.UserInterfaceProvider;
using Syncfusion.Windows.Forms.Tools;

namespace CycadProcess
{
	/// <summary>
	/// The drawing canvas of the main window: the DesktopHost with its document, its tools on the
	/// Home tab, undo and redo, the clipboard commands and the document files of the backstage.
	/// </summary>
	public partial class MainForm
	{
		#region Canvas

		/// <summary>
		/// Creates the desktop host, joins it to the editor components and the command manager,
		/// and gives it a new document.
		/// </summary>
		[Description("Creates the desktop host.")]
		private void CreateCanvas()
		{
			this.desktopHost = new DesktopHost(true);
			this.desktopHost.SetInstanceId(Guid.NewGuid());
			this.desktopHost.SetApplicationFunctionality(LoadFunctionality());
			this.desktopHost.SetLibraryDatabase(CreateLibrary());
			this.desktopHost.ShowPageNavigator = true;
			this.desktopHost.ShowZoomTracker = true;

			// "Properties..." of the context menus selects into the property browser.
			this.desktopHost.EditorComponentPresent = delegate(string name) { return this.editorComponents.Contains(name); };
			this.desktopHost.EnsureEditorComponentVisible = delegate(string name)
			{
				if (this.editorComponents[name] == this.propertyBrowser)
				{
					ShowPropertyBrowser(true);
				}
			};
			this.desktopHost.ForceEditorSelections = delegate(object[] selections) { this.propertyBrowser.SelectedObjects = selections; };

			// A command about to fire or just fired lets the tool at work finish or follow it.
			this.commandManager.CommandFiring += delegate { this.desktopHost.CommandFiring(); };
			this.commandManager.CommandFired += delegate { this.desktopHost.CommandFired(); };

			// While text is typed in the canvas (zoom box, text in place), keys are no commands.
			this.desktopHost.PageViewer.StartInteractiveEdit += delegate { this.commandManager.InteractiveEditMode = true; };
			this.desktopHost.PageViewer.EndInteractiveEdit += delegate { this.commandManager.InteractiveEditMode = false; };
			this.propertyBrowser.Enter += delegate { this.commandManager.InteractiveEditMode = true; };
			this.propertyBrowser.Leave += delegate { this.commandManager.InteractiveEditMode = false; };

			// A value edited inside a property (a tag, a unit value) changes no property of the
			// element itself: the elements shown are repainted, and the drawing has changes to save.
			this.propertyBrowser.PropertyValueChanged += delegate
			{
				this.desktopHost.Document.IsDirty = true;
				foreach (object selected in this.propertyBrowser.SelectedObjects)
				{
					if (selected is Element)
					{
						((Element)selected).Invalidate();
					}
				}
			};

			// The viewer's own adjustments (on resize) are no steps of the document's history.
			this.desktopHost.PageViewer.StopRecording += delegate { if (this.desktopHost.Document != null) this.desktopHost.Document.RecordingActions = false; };
			this.desktopHost.PageViewer.RestartRecording += delegate { if (this.desktopHost.Document != null) this.desktopHost.Document.RecordingActions = true; };

			AddContent(this.desktopHost);
			SetDocument(NewDocument());
		}

		/// <summary>
		/// Reads the feature switches that ship with the program (the embedded Functionality.xml).
		/// </summary>
		[Description("Reads the feature switches that ship with the program.")]
		public static ApplicationFunctionality LoadFunctionality()
		{
			XmlDocument definition = new XmlDocument();
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CycadProcess.Functionality.xml"))
			{
				definition.Load(stream);
			}
			ApplicationFunctionality functionality = new ApplicationFunctionality();
			functionality.LoadFunctionalityDefinition(definition.DocumentElement);
			return functionality;
		}

		/// <summary>
		/// A new document of one page.
		/// </summary>
		[Description("A new document of one page.")]
		private static Document NewDocument()
		{
			Document document = new Document();
			document.AddPage();
			// The first page is no step of the drawing's history: undo cannot take it away.
			document.ActionJournal.Clear();
			document.IsDirty = false;
			return document;
		}

		/// <summary>
		/// Shows the document in the canvas; its units and streams get its components, and its
		/// designers the reactions or components of the units they are joined to (their saved
		/// design values keep no such lists).
		/// </summary>
		[Description("Shows the document in the canvas.")]
		private void SetDocument(Document document)
		{
			Document old = this.desktopHost.Document;
			if (old != null)
			{
				old.ActionJournal.Changed -= new EventHandler(ActionJournal_Changed);
			}
			this.propertyBrowser.SelectedObject = null;
			this.desktopHost.Document = document;
			ComponentsFile.Give(document);
			foreach (Element element in Reports.Elements(document, typeof(Element)))
			{
				MethodInfo designPoints = Reports.Method(element, "GetConnectedDesignPoints");
				if (designPoints != null)
				{
					designPoints.Invoke(element, null);
				}
			}
			document.ActionJournal.Changed += new EventHandler(ActionJournal_Changed);
			if (document.FileName == null)
			{
				this.untitledNumber++;
			}
			UpdateTitle();
			UpdateUndoRedo();
		}

		/// <summary>
		/// Shows the document's name in the window title.
		/// </summary>
		[Description("Shows the document's name in the window title.")]
		private void UpdateTitle()
		{
			Document document = this.desktopHost.Document;
			string name = document.FileName != null ? Path.GetFileName(document.FileName) : "Drawing" + this.untitledNumber;
			this.Text = "CycadProcess - " + name;
		}

		/// <summary>
		/// The undo and redo buttons follow the document's history; units, streams and controllers
		/// that came onto the pages get their numbers and the drawing's components.
		/// </summary>
		private void ActionJournal_Changed(object sender, EventArgs e)
		{
			SolverFile.NumberElements(this.desktopHost.Document);
			ComponentsFile.Give(this.desktopHost.Document);
			UpdateUndoRedo();
		}

		/// <summary>
		/// Enables the undo and redo buttons when there is a step to undo or redo.
		/// </summary>
		[Description("Enables the undo and redo buttons.")]
		private void UpdateUndoRedo()
		{
			if (this.undoButton != null && this.desktopHost.Document != null)
			{
				this.undoButton.Enabled = this.desktopHost.Document.ActionJournal.CanUndo;
				this.redoButton.Enabled = this.desktopHost.Document.ActionJournal.CanRedo;
			}
		}
		#endregion Canvas

		#region Canvas commands

		/// <summary>
		/// Adds the commands of the canvas: tools, undo and redo, clipboard and document files.
		/// </summary>
		[Description("Adds the commands of the canvas.")]
		private void AddCanvasCommands()
		{
			foreach (DesktopHostToolInfo tool in this.desktopHost.Tools)
			{
				if (tool.ProvideToolSelection)
				{
					string toolName = tool.Name;
					AddCommand("Tool" + toolName, SpacedWords(toolName), "Draws or works with the " + SpacedWords(toolName).ToLower() + " tool",
						delegate { this.desktopHost.CurrentTool = toolName; });
				}
			}
			AddCommand("Undo", "Undo", "Undo the last change", delegate { Undo(); }).Shortcut = Shortcut.CtrlZ;
			AddCommand("Redo", "Redo", "Redo the change undone last", delegate { Redo(); }).Shortcut = Shortcut.CtrlY;
			AddCommand("Cut", "Cut", "Cut the selected elements to the clipboard", delegate { CutSelection(); }).Shortcut = Shortcut.CtrlX;
			AddCommand("Copy", "Copy", "Copy the selected elements to the clipboard", delegate { CopySelection(); }).Shortcut = Shortcut.CtrlC;
			AddCommand("Paste", "Paste", "Paste the clipboard onto the page", delegate { Paste(); }).Shortcut = Shortcut.CtrlV;
			AddCommand("Delete", "Delete", "Delete the selected elements", delegate { DeleteSelection(); }).Shortcut = Shortcut.Del;
			AddCommand("New", "New", "Start a new drawing", delegate { NewDrawing(); }).Shortcut = Shortcut.CtrlN;
			AddCommand("Open", "Open...", "Open a drawing", delegate { OpenDrawing(); }).Shortcut = Shortcut.CtrlO;
			AddCommand("Save", "Save", "Save the drawing", delegate { SaveDrawing(false); }).Shortcut = Shortcut.CtrlS;
			AddCommand("SaveAs", "Save As...", "Save the drawing under another name", delegate { SaveDrawing(true); });
			AddCommand("RecentFiles", "Recent Files", "Open a drawing opened or saved lately", delegate { ShowRecentFiles(); });
			AddCommand("NewPage", "New Page", "Add a page to the drawing and show it", delegate { this.desktopHost.Document.ActivePage = this.desktopHost.Document.AddPage(); });
			AddCommand("ImportComponents", "Import Components...", "Read the drawing's components from a file and give them to its units and streams", delegate { ComponentsFile.ImportComponents(this.desktopHost.Document, this); });
			AddCommand("ExportComponents", "Export Components...", "Write the drawing's components to a file", delegate { ComponentsFile.ExportComponents(this.desktopHost.Document, this); });
		}

		/// <summary>
		/// Adds the canvas groups to the Home tab: clipboard, undo, tools.
		/// </summary>
		[Description("Adds the canvas groups to the Home tab.")]
		private void BuildCanvasGroups(ToolStripTabItem home)
		{
			ToolStripEx clipboard = AddGroup(home, "Clipboard");
			AddButton(clipboard, "Paste", "HomeClipPaste.png", "V");
			AddButton(clipboard, "Cut", "HomeClipCut.png", "X");
			AddButton(clipboard, "Copy", "HomeClipCopy.png", "C");
			AddButton(clipboard, "Delete", "HomeClipDelete.bmp", "D");

			ToolStripEx undo = AddGroup(home, "Undo");
			this.undoButton = AddButton(undo, "Undo", "HomeUndo.png", "Z");
			this.redoButton = AddButton(undo, "Redo", "HomeRedo.png", "Y");
			UpdateUndoRedo();

			// The tools stand in columns of three small buttons, in the order they are registered.
			ToolStripEx tools = AddGroup(home, "Tools");
			ToolStripPanelItem column = null;
			foreach (DesktopHostToolInfo tool in this.desktopHost.Tools)
			{
				if (tool.ProvideToolSelection)
				{
					if (column == null || column.Items.Count == 3)
					{
						column = this.userInterface.CreateToolStripPanelItem("ToolColumn" + tools.Items.Count, false, false);
						tools.Items.Add(column);
					}
					ICommand command = this.commands.Commands["Tool" + tool.Name];
					IToolbarButton button = this.userInterface.CreateCommandToolStripButton(TextImageRelation.ImageBeforeText,
						ToolStripItemDisplayStyle.ImageAndText, command.Text, "DrawTool" + tool.Name + ".png", command.Description, Fire(command.Name), string.Empty);
					column.Items.Add((ToolStripItem)button.TSButton);
				}
			}
		}

		/// <summary>
		/// Adds the document file entries to the File backstage.
		/// </summary>
		[Description("Adds the document file entries to the File backstage.")]
		private void BuildFileBackStage()
		{
			foreach (string commandName in new string[] { "New", "NewPage", "Open", "Save", "SaveAs", "RecentFiles", "ImportComponents", "ExportComponents" })
			{
				BackStageButton button = new BackStageButton();
				button.Text = this.commands.Commands[commandName].Text;
				button.Click += Fire(commandName);
				this.userInterface.BackStageObj.Controls.Add(button);
			}
		}

		/// <summary>
		/// "LineToLine" as "Line To Line".
		/// </summary>
		private static string SpacedWords(string name)
		{
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < name.Length; i++)
			{
				if (i > 0 && char.IsUpper(name[i]))
				{
					text.Append(' ');
				}
				text.Append(name[i]);
			}
			return text.ToString();
		}
		#endregion Canvas commands

		#region Undo, redo and clipboard

		/// <summary>
		/// Undoes the last step, unless the tool at work refuses.
		/// </summary>
		[Description("Undoes the last step.")]
		private void Undo()
		{
			if (this.desktopHost.AllowUndoExecution())
			{
				this.desktopHost.Document.ActionJournal.Undo();
			}
		}

		/// <summary>
		/// Redoes the step undone last, unless the tool at work refuses.
		/// </summary>
		[Description("Redoes the step undone last.")]
		private void Redo()
		{
			if (this.desktopHost.AllowRedoExecution())
			{
				this.desktopHost.Document.ActionJournal.Redo();
			}
		}

		/// <summary>
		/// The selected elements of the active page (a copy: cutting and deleting change the
		/// selection), or null when nothing is selected.
		/// </summary>
		private SimpleElementCollection Selection()
		{
			Page page = this.desktopHost.Document.ActivePage;
			if (page == null || page.SelectedElements.Count == 0)
			{
				return null;
			}
			SimpleElementCollection selection = new SimpleElementCollection();
			foreach (Element element in page.SelectedElements)
			{
				selection.Add(element);
			}
			return selection;
		}

		/// <summary>
		/// Cuts the selection to the clipboard (a delete, so under the Delete feature).
		/// </summary>
		private void CutSelection()
		{
			SimpleElementCollection selection = Selection();
			if (selection != null && this.desktopHost.FeatureEnabled("Diagram", "Element", "Delete") && ElementClipping.CanCutElements(selection))
			{
				PageFunctionality.CutElements(selection);
			}
		}

		/// <summary>
		/// Copies the selection to the clipboard.
		/// </summary>
		private void CopySelection()
		{
			SimpleElementCollection selection = Selection();
			if (selection != null && this.desktopHost.FeatureEnabled("Diagram", "Element", "Copy") && ElementClipping.CanCopyElements(selection))
			{
				PageFunctionality.CopyElements(selection);
			}
		}

		/// <summary>
		/// Deletes the selection.
		/// </summary>
		private void DeleteSelection()
		{
			SimpleElementCollection selection = Selection();
			if (selection != null && this.desktopHost.FeatureEnabled("Diagram", "Element", "Delete") && ElementClipping.CanDeleteElements(selection))
			{
				PageFunctionality.DeleteElements(selection);
			}
		}

		/// <summary>
		/// Pastes the clipboard onto the active page.
		/// </summary>
		private void Paste()
		{
			Page page = this.desktopHost.Document.ActivePage;
			if (page != null && this.desktopHost.FeatureEnabled("Diagram", "Element", "PasteElement"))
			{
				try
				{
					ClipboardPageFunctionality.Execute(this, page, ClipboardOperation.Paste);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, "Failed to paste the clipping:\n\n" + ex.Message, "CycadProcess", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		#endregion Undo, redo and clipboard

		#region Document files

		/// <summary>
		/// Asks whether the changes of the drawing are to be saved; false when the user cancels.
		/// </summary>
		[Description("Asks whether the changes of the drawing are to be saved.")]
		private bool ConfirmDiscard()
		{
			Document document = this.desktopHost.Document;
			if (document == null || !document.IsDirty)
			{
				return true;
			}
			DialogResult answer = MessageBox.Show(this, "Save the changes to " + this.Text.Substring("CycadProcess - ".Length) + "?",
				"CycadProcess", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if (answer == DialogResult.Yes)
			{
				return SaveDrawing(false);
			}
			return answer == DialogResult.No;
		}

		/// <summary>
		/// Starts a new drawing.
		/// </summary>
		private void NewDrawing()
		{
			if (ConfirmDiscard())
			{
				SetDocument(NewDocument());
			}
		}

		/// <summary>
		/// Opens a drawing chosen in the file dialog.
		/// </summary>
		private void OpenDrawing()
		{
			if (!ConfirmDiscard())
			{
				return;
			}
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = DocumentFilter;
				dialog.Title = "Open";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					OpenDrawing(dialog.FileName);
				}
			}
		}

		/// <summary>
		/// Opens the drawing file.
		/// </summary>
		[Description("Opens the drawing file.")]
		internal void OpenDrawing(string fileName)
		{
			try
			{
				SetDocument(Document.Open(fileName));
				AddRecentFile(fileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Failed to open " + fileName + ":\n\n" + ex.Message, "CycadProcess", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Saves the drawing, under a name chosen in the file dialog if it has none yet or
		/// saveAs is set; false when it was not saved.
		/// </summary>
		[Description("Saves the drawing.")]
		private bool SaveDrawing(bool saveAs)
		{
			Document document = this.desktopHost.Document;
			string fileName = document.FileName;
			if (saveAs || fileName == null)
			{
				using (SaveFileDialog dialog = new SaveFileDialog())
				{
					dialog.Filter = DocumentFilter;
					dialog.Title = "Save As";
					dialog.FileName = fileName != null ? Path.GetFileName(fileName) : this.Text.Substring("CycadProcess - ".Length);
					if (dialog.ShowDialog(this) != DialogResult.OK)
					{
						return false;
					}
					fileName = dialog.FileName;
				}
			}
			try
			{
				document.Save(fileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Failed to save " + fileName + ":\n\n" + ex.Message, "CycadProcess", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			AddRecentFile(fileName);
			UpdateTitle();
			return true;
		}

		/// <summary>
		/// A drawing with changes asks to be saved before the window closes.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!ConfirmDiscard())
			{
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}
		#endregion Document files

		#region Recent files

		/// <summary>
		/// The file that keeps the recent files, one path a line, newest first.
		/// </summary>
		private static string RecentFilesFile
		{
			get
			{
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CycadProcess"), "RecentFiles.txt");
			}
		}

		/// <summary>
		/// The recent files, newest first.
		/// </summary>
		[Description("The recent files, newest first.")]
		internal static ArrayList ReadRecentFiles()
		{
			ArrayList files = new ArrayList();
			if (File.Exists(RecentFilesFile))
			{
				foreach (string line in File.ReadAllLines(RecentFilesFile))
				{
					if (line.Length > 0)
					{
						files.Add(line);
					}
				}
			}
			return files;
		}

		/// <summary>
		/// Puts the file at the top of the recent files.
		/// </summary>
		[Description("Puts the file at the top of the recent files.")]
		private static void AddRecentFile(string fileName)
		{
			string path = Path.GetFullPath(fileName);
			ArrayList files = ReadRecentFiles();
			files.Remove(path);
			files.Insert(0, path);
			while (files.Count > MaxRecentFiles)
			{
				files.RemoveAt(files.Count - 1);
			}
			Directory.CreateDirectory(Path.GetDirectoryName(RecentFilesFile));
			File.WriteAllLines(RecentFilesFile, (string[])files.ToArray(typeof(string)));
		}

		/// <summary>
		/// Shows the recent files as a menu below the ribbon; choosing one opens it.
		/// </summary>
		[Description("Shows the recent files as a menu.")]
		private void ShowRecentFiles()
		{
			ContextMenu menu = new ContextMenu();
			ArrayList files = ReadRecentFiles();
			if (files.Count == 0)
			{
				// A null path gives the disabled "- no recent files -" entry.
				menu.MenuItems.Add(((CycadMenuItem)this.userInterface.CreateFileOpenMenuItem(null, 0, null)).MenuItem);
			}
			for (int i = 0; i < files.Count; i++)
			{
				IFileMenuItem item = this.userInterface.CreateFileOpenMenuItem((string)files[i], i + 1, null);
				item.Click += delegate(object sender, EventArgs e)
				{
					if (ConfirmDiscard())
					{
						OpenDrawing(item.Path);
					}
				};
				menu.MenuItems.Add(((CycadMenuItem)item).MenuItem);
			}
			menu.Show(this.desktopHost, new Point(8, 8));
		}
		#endregion Recent files

		#region Canvas members

		/// <summary>
		/// The file dialog filter of drawings.
		/// </summary>
		private const string DocumentFilter = "Cycad drawings (*.cyc)|*.cyc|All files (*.*)|*.*";

		/// <summary>
		/// The number of recent files kept.
		/// </summary>
		private const int MaxRecentFiles = 8;

		[Description("The drawing canvas.")]
		private DesktopHost desktopHost;

		[Description("The redo button.")]
		private IToolbarButton redoButton;

		[Description("The undo button.")]
		private IToolbarButton undoButton;

		[Description("The number of the untitled drawing.")]
		private int untitledNumber;
		#endregion Canvas members
	}
}
