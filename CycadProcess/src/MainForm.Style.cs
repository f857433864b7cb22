using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.DesktopHost;
using IxdaLio.DesktopHost.Modifiers;
using IxdaLio.EditorBase.CommandManager;
using IxdaLio.EditorBase.UserInterfaceProvider;
using IxdaLio.Rendering.GdiPlus;
using Syncfusion.Windows.Forms.Tools;

namespace CycadProcess
{
	/// <summary>
	/// The Style tab of the main window, one control per style modifier of the canvas (applied to
	/// the selection, or to the document's default style when nothing is selected), and the page
	/// output of the File backstage: Export Image..., Print... and Print Preview.
	/// </summary>
	public partial class MainForm
	{
		#region Style tab

		/// <summary>
		/// Builds the Style tab: its Text, Fill and Stroke groups with a control per modifier.
		/// </summary>
		[Description("Builds the Style tab.")]
		private void BuildStyleTab()
		{
			ToolStripTabItem style = this.userInterface.CreateToolStripTabItem("Style", "S");
			this.userInterface.AddRibbonTabItem(style, "S");

			ToolStripEx text = AddGroup(style, "Text");
			AddModifierList(text, DesktopHostModifiers.TextFontFace, 150);
			AddModifierList(text, DesktopHostModifiers.TextFontSize, 50);
			AddModifierColumn(text, DesktopHostModifiers.TextBold, DesktopHostModifiers.TextItalics, DesktopHostModifiers.TextUnderline);
			AddModifierColumn(text, DesktopHostModifiers.TextHorizontalAlignment);
			AddModifierColumn(text, DesktopHostModifiers.TextVerticalAlignment);
			AddModifierColumn(text, DesktopHostModifiers.TextColor, DesktopHostModifiers.TextBackgroundColor);

			ToolStripEx fill = AddGroup(style, "Fill");
			AddModifierColumn(fill, DesktopHostModifiers.FillType, DesktopHostModifiers.FillColor, DesktopHostModifiers.FillEndColor);
			AddModifierColumn(fill, DesktopHostModifiers.FillGradientType, DesktopHostModifiers.FillHatchType, DesktopHostModifiers.DrawingShadowColor);

			ToolStripEx stroke = AddGroup(style, "Stroke");
			AddModifierColumn(stroke, DesktopHostModifiers.StrokeColor, DesktopHostModifiers.StrokeWeight, DesktopHostModifiers.StrokeDashType);
			AddModifierColumn(stroke, DesktopHostModifiers.StrokeStartCap, DesktopHostModifiers.StrokeEndCap);

			// The latched buttons and the lists show the values of the selection (or of the
			// default style) whenever the window has nothing else to do.
			Application.Idle += new EventHandler(StyleTab_Idle);
			this.Disposed += delegate { Application.Idle -= new EventHandler(StyleTab_Idle); };
			ShowModifierValues();
		}

		/// <summary>
		/// Adds a column of small buttons to a group of the Style tab: the buttons of the given
		/// modifiers, each named by its name without the group's word ("TextBackgroundColor" as
		/// "Background Color"), or a button per value of a latched list modifier.
		/// </summary>
		[Description("Adds a column of modifier buttons to a group of the Style tab.")]
		private void AddModifierColumn(ToolStripEx group, params DesktopHostModifiers[] kinds)
		{
			ToolStripPanelItem column = this.userInterface.CreateToolStripPanelItem("Style" + kinds[0] + "Column", false, false);
			group.Items.Add(column);
			foreach (DesktopHostModifiers kind in kinds)
			{
				if (this.desktopHost.Modifiers[kind] is IDesktopLatchedListModifier)
				{
					AddModifierButtons(column, kind);
				}
				else
				{
					string text = SpacedWords(kind.ToString());
					AddModifierButton(column, kind, text.Substring(text.IndexOf(' ') + 1));
				}
			}
		}

		/// <summary>
		/// Adds the command of a modifier (named "Style" and the modifier's name) and its button:
		/// for a drop modifier a split button whose button part applies the value again and
		/// whose arrow drops the modifier's chooser down below it, for a latched modifier a
		/// button that switches the value.
		/// </summary>
		[Description("Adds the command and button of a modifier.")]
		private void AddModifierButton(ToolStripPanelItem column, DesktopHostModifiers kind, string text)
		{
			IDesktopModifier modifier = this.desktopHost.Modifiers[kind];
			string commandName = "Style" + kind;
			IDesktopDropModifier dropModifier = modifier as IDesktopDropModifier;
			if (dropModifier != null)
			{
				AddCommand(commandName, text, "Sets the " + modifier.StyleName.ToLower() + AppliesTo, delegate { dropModifier.OnClick(); });
				IToolbarButton button = this.userInterface.CreateCommandToolStripDropDownButton(TextImageRelation.ImageBeforeText, ToolStripItemDisplayStyle.ImageAndText,
					text, commandName + ".png", "Chooses the " + modifier.StyleName.ToLower() + AppliesTo, Fire(commandName),
					delegate(object sender, EventArgs e)
					{
						Point location = this.userInterface.GetDropLocationOfSender(sender);
						dropModifier.OnDropDown(location.X, location.Y);
					}, string.Empty);
				JoinModifier(modifier, commandName, button);
				// Mono hands a strip's items the mouse position in the strip's coordinates, so the
				// arrow of a split button opens only where the button sits at the strip's corner:
				// each stands in a strip of its own.
				ToolStripPanelItem own = this.userInterface.CreateToolStripPanelItem(commandName + "Strip", false, true);
				own.Items.Add((ToolStripItem)button.TSButton);
				column.Items.Add(own);
			}
			else
			{
				IDesktopLatchedModifier latchedModifier = (IDesktopLatchedModifier)modifier;
				AddCommand(commandName, text, "Switches the " + modifier.StyleName.ToLower() + AppliesTo,
					delegate { latchedModifier.SetLatched(!(bool)latchedModifier.Value.Value); });
				AddLatchedButton(column, commandName, (StyleModifier)modifier, true);
			}
		}

		/// <summary>
		/// Adds a button per value of a latched list modifier (the alignments), with the value's
		/// name and shortcut; the button of the value in effect is latched.
		/// </summary>
		[Description("Adds a button per value of a latched list modifier.")]
		private void AddModifierButtons(ToolStripPanelItem column, DesktopHostModifiers kind)
		{
			IDesktopLatchedListModifier modifier = (IDesktopLatchedListModifier)this.desktopHost.Modifiers[kind];
			foreach (ModifierValue value in modifier.Values)
			{
				ModifierValue latched = value;
				string commandName = "Style" + kind + value.Value;
				AddCommand(commandName, value.Name, "Sets the " + modifier.StyleName.ToLower() + " to " + value.Name.ToLower() + AppliesTo,
					delegate { modifier.LatchValue(latched); }).Shortcut = value.Shortcut;
				AddLatchedButton(column, commandName, (StyleModifier)modifier, value.Value);
			}
		}

		/// <summary>
		/// Adds the button of a command that latches a value of a modifier; it is latched while
		/// the modifier holds the value.
		/// </summary>
		private void AddLatchedButton(ToolStripPanelItem column, string commandName, StyleModifier modifier, object value)
		{
			ICommand command = this.commands.Commands[commandName];
			IToolbarButton button = this.userInterface.CreateCommandToolStripButton(TextImageRelation.ImageBeforeText, ToolStripItemDisplayStyle.ImageAndText,
				command.Text, commandName + ".png", command.Description, Fire(commandName), string.Empty);
			this.latchedButtons.Add(new LatchedButton(button, modifier, value));
			JoinModifier(modifier, commandName, button);
			column.Items.Add((ToolStripItem)button.TSButton);
		}

		/// <summary>
		/// Adds an editable list for an edit list modifier (font face and size): choosing an entry,
		/// or typing one and pressing Enter, applies it.
		/// </summary>
		[Description("Adds an editable list for an edit list modifier.")]
		private void AddModifierList(ToolStripEx group, DesktopHostModifiers kind, int width)
		{
			IDesktopEditListModifier modifier = (IDesktopEditListModifier)this.desktopHost.Modifiers[kind];
			string commandName = "Style" + kind;
			string description = "Sets the " + modifier.StyleName.ToLower() + AppliesTo;
			EventHandler latch = delegate(object sender, EventArgs e)
			{
				if (!this.showingModifierValues)
				{
					Fire(commandName)(sender, e);
				}
			};
			IToolStripComboBox list = this.userInterface.CreateCommandToolbarList(width, description,
				true, kind == DesktopHostModifiers.TextFontSize, latch, null, null);
			AddCommand(commandName, modifier.StyleName, description, delegate { modifier.LatchValue(list.EditorText); });
			list.SetValues(modifier.Values);
			list.InnerList.Name = commandName;
			list.InnerList.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter)
				{
					latch(sender, e);
					e.Handled = true;
				}
			};
			this.modifierLists[list] = modifier;
			modifier.PropertyChanged += delegate { list.Enabled = modifier.Enabled; };
			group.Items.Add((ToolStripItem)list.TSComboBox);
		}

		/// <summary>
		/// A modifier enables and disables its command and button (named after the command) with
		/// itself.
		/// </summary>
		private void JoinModifier(IDesktopModifier modifier, string commandName, IToolbarButton button)
		{
			((ToolStripItem)button.TSButton).Name = commandName;
			modifier.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
			{
				if (e.PropertyName == "Enabled")
				{
					this.commands.Commands[commandName].Enabled = modifier.Enabled;
					button.Enabled = modifier.Enabled;
				}
			};
			this.commands.Commands[commandName].Enabled = modifier.Enabled;
			button.Enabled = modifier.Enabled;
		}

		/// <summary>
		/// Shows the values of the modifiers when the window is idle.
		/// </summary>
		private void StyleTab_Idle(object sender, EventArgs e)
		{
			ShowModifierValues();
		}

		/// <summary>
		/// Latches the buttons of the values in effect and shows the font face and size in their
		/// lists (unless one is being typed in).
		/// </summary>
		[Description("Shows the values of the modifiers on the Style tab.")]
		private void ShowModifierValues()
		{
			this.showingModifierValues = true;
			try
			{
				foreach (LatchedButton latchedButton in this.latchedButtons)
				{
					bool latched = latchedButton.Value.Equals(latchedButton.Modifier.Value.Value);
					if (latchedButton.Button.Latched != latched)
					{
						latchedButton.Button.Latched = latched;
					}
				}
				foreach (DictionaryEntry entry in this.modifierLists)
				{
					IToolStripComboBox list = (IToolStripComboBox)entry.Key;
					string value = Convert.ToString(((IDesktopEditListModifier)entry.Value).Value.Value);
					if (!list.InnerList.Focused && list.EditorText != value)
					{
						list.EditorText = value;
					}
				}
			}
			finally
			{
				this.showingModifierValues = false;
			}
		}

		#endregion Style tab

		#region Export and print

		/// <summary>
		/// Adds the page output entries to the File backstage: Export Image..., Print... and
		/// Print Preview.
		/// </summary>
		[Description("Adds the page output entries to the File backstage.")]
		private void BuildOutputBackStage()
		{
			AddCommand("ExportImage", "Export Image...", "Export the page as a BMP, JPEG or PNG image", delegate { ExportImage(); });
			AddCommand("Print", "Print...", "Select a printer, number of copies and print the drawing", delegate { Print(); }).Shortcut = Shortcut.CtrlP;
			AddCommand("PrintPreview", "Print Preview", "Show the drawing's pages as they print", delegate { PrintPreview(); });
			foreach (string commandName in new string[] { "ExportImage", "Print", "PrintPreview" })
			{
				BackStageButton button = new BackStageButton();
				button.Text = this.commands.Commands[commandName].Text;
				button.Click += Fire(commandName);
				this.userInterface.BackStageObj.Controls.Add(button);
			}
		}

		/// <summary>
		/// Exports the active page as an image, through the export options and the file dialog.
		/// </summary>
		[Description("Exports the active page as an image.")]
		private void ExportImage()
		{
			Page page = this.desktopHost.Document.ActivePage;
			if (page == null)
			{
				return;
			}
			try
			{
				ImageExportHandler.ExportImage(page);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Failed to export the page:\n\n" + ex.Message, "CycadProcess", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Prints the drawing's pages on the printer, the pages and the copies chosen in the print
		/// dialog.
		/// </summary>
		[Description("Prints the drawing.")]
		private void Print()
		{
			using (PrintDocument printDocument = CreatePrintDocument())
			using (PrintDialog dialog = new PrintDialog())
			{
				dialog.Document = printDocument;
				dialog.AllowSomePages = true;
				dialog.UseEXDialog = true;
				RunPrinting(delegate
				{
					if (dialog.ShowDialog(this) == DialogResult.OK)
					{
						printDocument.Print();
					}
				});
			}
		}

		/// <summary>
		/// Shows the drawing's pages as they print.
		/// </summary>
		[Description("Shows the drawing's pages as they print.")]
		private void PrintPreview()
		{
			using (PrintDocument printDocument = CreatePrintDocument())
			using (PrintPreviewDialog dialog = new PrintPreviewDialog())
			{
				dialog.Document = printDocument;
				dialog.ClientSize = new Size(800, 600);
				// The pages are made before the dialog shows, so that a missing printer is told
				// here instead of failing while the preview paints.
				RunPrinting(delegate
				{
					printDocument.PrintController = new PreviewPrintController();
					printDocument.Print();
					dialog.ShowDialog(this);
				});
			}
		}

		/// <summary>
		/// Runs printing work; what the printing system raises (no printer installed, a printer
		/// that cannot be reached) is shown as a message.
		/// </summary>
		private void RunPrinting(MethodInvoker work)
		{
			try
			{
				work();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, "Failed to print:\n\n" + ex.Message, "CycadProcess", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// A print document of the drawing: each page of the drawing (or of the range chosen) on a
		/// sheet of its own, turned to landscape for a page wider than high.
		/// </summary>
		[Description("A print document of the drawing.")]
		private PrintDocument CreatePrintDocument()
		{
			Document document = this.desktopHost.Document;
			PrintDocument printDocument = new PrintDocument();
			printDocument.DocumentName = this.Text.Substring("CycadProcess - ".Length);
			printDocument.PrinterSettings.MinimumPage = 1;
			printDocument.PrinterSettings.MaximumPage = document.Pages.Count;
			printDocument.PrinterSettings.FromPage = 1;
			printDocument.PrinterSettings.ToPage = document.Pages.Count;
			int next = 0;
			int last = 0;
			printDocument.BeginPrint += delegate
			{
				PrinterSettings settings = printDocument.PrinterSettings;
				bool some = settings.PrintRange == PrintRange.SomePages;
				next = some ? Math.Max(settings.FromPage, 1) - 1 : 0;
				last = some ? Math.Min(settings.ToPage, document.Pages.Count) - 1 : document.Pages.Count - 1;
			};
			printDocument.QueryPageSettings += delegate(object sender, QueryPageSettingsEventArgs e)
			{
				Size2D size = document.Pages[next].PageSize.DisplaySize.Size;
				e.PageSettings.Landscape = MeasurementUnit.ConvertValue(size.Width, MeasurementUnitType.Millimeter) > MeasurementUnit.ConvertValue(size.Height, MeasurementUnitType.Millimeter);
			};
			printDocument.PrintPage += delegate(object sender, PrintPageEventArgs e)
			{
				PrintPage(document.Pages[next], e.Graphics);
				next++;
				e.HasMorePages = next <= last;
			};
			return printDocument;
		}

		/// <summary>
		/// Draws a page at its size onto a printer sheet: its background, its elements and the
		/// rulers the printer shows.
		/// </summary>
		[Description("Draws a page onto a printer sheet.")]
		private static void PrintPage(Page page, Graphics graphics)
		{
			const MeasurementUnitType unit = MeasurementUnitType.Millimeter;
			using (GdiEngine engine = new RenderToPrinterEngine(graphics, unit))
			{
				engine.Graphics.RenderArea = page.DisplayRectangle.ToRectangleF(unit);
				page.DrawBackground(engine);
				engine.Graphics.ShadowOffset = page.ShadowOffset.ToSizeF(unit);
				page.DrawContents(engine);
				page.DrawRulers(engine);
			}
		}
		#endregion Export and print

		#region Style members

		/// <summary>
		/// The end of the descriptions of the modifier commands.
		/// </summary>
		private const string AppliesTo = " of the selection, or of new shapes when nothing is selected";

		/// <summary>
		/// A latched button of the Style tab: latched while its modifier holds its value.
		/// </summary>
		private sealed class LatchedButton
		{
			public LatchedButton(IToolbarButton button, StyleModifier modifier, object value)
			{
				this.Button = button;
				this.Modifier = modifier;
				this.Value = value;
			}

			public readonly IToolbarButton Button;
			public readonly StyleModifier Modifier;
			public readonly object Value;
		}

		[Description("The latched buttons of the Style tab.")]
		private ArrayList latchedButtons = new ArrayList();

		[Description("The font face and size lists of the Style tab, with their modifiers.")]
		private Hashtable modifierLists = new Hashtable();

		[Description("Set while the Style tab shows the modifiers' values (their lists take no choice then).")]
		private bool showingModifierValues;
		#endregion Style members
	}
}
