/*
 * Describes the service that builds and owns the editor window's controls. Factory methods return
 * wrapped menu items, lists, separators and ribbon buttons, taking their event handlers as
 * arguments, and add methods place them in the main menu or the ribbon. Ribbon tabs, groups and
 * panels are made as Syncfusion types directly rather than as wrappers. Initialize and
 * CompleteInitialization carry out setup, and Disposed lets callers check the provider before
 * using it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// Builds the editor window's user interface: the ribbon with its File backstage, tabs,
	/// groups and buttons, the classic menus and the status bar.
	/// </summary>
	[Description("User Interface Provider interface.")]
	public interface IUserInterfaceProvider
	{
		#region Menus

		[Description("Adds a main menu item to the main menu.")]
		int AddMainMenuItem(IMenuItemBase menuItem, int index);
		/// <summary>
		/// Positions the new item relative to an existing one, so callers need not know its index.
		/// </summary>
		[Description("Adds a main menu item to the main menu after an existing one.")]
		int AddMainMenuItemAfter(IMenuItemBase menuItem, IMenuItemBase existingItem);
		[Description("Clears the main menu of all the menu items.")]
		void ClearMainMenu();
		[Description("Creates a command menu item.")]
		IMenuItem CreateCommandMenuItem(string text, Image imageIncoming, string description, EventHandler onClick);
		[Description("Creates a command menu list menu item.")]
		IMenuList CreateCommandMenuListItem(string text, Image imageIncoming, string description, EventHandler onSelectedIndexChanged);
		/// <summary>
		/// Takes a position index besides the path, which no other menu factory here does.
		/// </summary>
		[Description("Creates a file open menu item.")]
		IFileMenuItem CreateFileOpenMenuItem(string path, int index, EventHandler onClick);
		[Description("Creates a main menu item.")]
		IMenuItem CreateMainMenuItem(string text);
		[Description("Creates a regular menu item.")]
		IMenuItem CreateMenuItem(string text, Image imageIncoming, string description, EventHandler onClick);
		[Description("Creates a menu list menu item.")]
		IMenuList CreateMenuListItem(string text, Image imageIncoming, string description, EventHandler onSelectedIndexChanged);
		[Description("Creates a separator item.")]
		IMenuSeparator CreateSeparatorMenuItem();
		[Description("Creates a sub menu item.")]
		IMenuItem CreateSubMenuItem(string text);
		[Description("Sets the given menu item as the (MDI) window list parent menu item.")]
		void SetWindowListMenuItem(IMenuItem menuItem);
		#endregion Menus

		#region Ribbon

		[Description("Adds a Tab item to the ribbon bar.")]
		int AddRibbonTabItem(ToolStripTabItem toolStripTabItem, string accelerator);
		/// <summary>
		/// The button factories take an image file name, whereas the menu factories take an Image
		/// object.
		/// </summary>
		[Description("Creates a toolstrip button.")]
		IToolbarButton CreateCommandToolStripButton(TextImageRelation textImageRelation, ToolStripItemDisplayStyle dispStyle, string text, string imageFilename, string description, EventHandler onClick, string accelerator);
		/// <summary>
		/// The three handlers match the three events of IToolStripComboBox, and allowEdit and
		/// numbersOnly match its flags of those names.
		/// </summary>
		[Description("Creates a command toolbar list.")]
		IToolStripComboBox CreateCommandToolbarList(int width, string description, bool allowEdit, bool numbersOnly, EventHandler onSelectedIndexChanged, EventHandler onTextChanged, EventHandler onCancelText);
		/// <summary>
		/// Split and drop-down buttons take a second handler, onClickDD, for the drop part, besides
		/// onClick for the main click.
		/// </summary>
		[Description("Creates a command office split button.")]
		IToolbarButton CreateCommandOfficeSplitButton(TextImageRelation textImageRelation, ToolStripItemDisplayStyle dispStyle, string text, string imageFilename, string description, EventHandler onClick, EventHandler onClickDD, string accelerator);
		[Description("Creates a toolstrip drop down button.")]
		IToolbarButton CreateCommandToolStripDropDownButton(TextImageRelation textImageRelation, ToolStripItemDisplayStyle dispStyle, string text, string imageFilename, string description, EventHandler onClick, EventHandler onClickDD, string accelerator);
		/// <summary>
		/// The tab, group and panel factories return Syncfusion types rather than wrappers; a tab
		/// is added with AddRibbonTabItem, which takes its accelerator again.
		/// </summary>
		[Description("Creates a tool strip tab item")]
		ToolStripTabItem CreateToolStripTabItem(string tabName, string accelerator);
		[Description("Creates a tool strip (ribbon group).")]
		ToolStripEx CreateToolStripEx(string name, string text, int width);
		[Description("Creates a tool strip panel item")]
		ToolStripPanelItem CreateToolStripPanelItem(string name, bool groupedButtons, bool standardLayout);
		/// <summary>
		/// Expects the sender of a UI event, which for CycadToolStripSplitButton events is the
		/// native button rather than the wrapper.
		/// </summary>
		[Description("Gets the location of the given sender UI component.")]
		Point GetDropLocationOfSender(object sender);
		[Description("Resets the colours of the ribbon groups.")]
		void ResetRibbonBarColours();
		[Description("Backstage for 2010 file menu items.")]
		BackStage BackStageObj
		{
			get;
		}
		[Description("The ribbon control of the user interface.")]
		RibbonControlAdv RibbonControlAdv
		{
			get;
		}
		#endregion Ribbon

		#region Status bar

		/// <summary>
		/// Dynamic status bar panels are addressed by name. Insert gives a panel its name,
		/// position, width and text, and update and remove find it by that name. The main panel is
		/// kept apart and set only through SetMainStatusBarPanelText.
		/// </summary>
		[Description("Inserts a status bar panel to the status bar.")]
		void InsertDynamicStatusBarPanel(string name, int index, int width, string text);
		[Description("Removes all the status bar panels from the status bar.")]
		void RemoveAllDynamicStatusBarPanels();
		[Description("Removes a status bar panel from the status bar.")]
		void RemoveDynamicStatusBarPanel(string name);
		[Description("Sets the text of the main status bar panel.")]
		void SetMainStatusBarPanelText(string text);
		[Description("Updates a status bar panel in the status bar.")]
		void UpdateDynamicStatusBarPanel(string name, int width, string text);
		/// <summary>
		/// Uses the classic Windows Forms StatusBar, alongside the classic MenuItem used by
		/// IMenuItemBase.
		/// </summary>
		[Description("The status bar for the UI.")]
		StatusBar StatusBar
		{
			get;
		}
		#endregion Status bar

		[Description("Completes the initialization for the user interface provider.")]
		void CompleteInitialization();
		[Description("Initializes the user interface provider.")]
		void Initialize();
		[Description("The panel control where the content should appear.")]
		Control ContentPanel
		{
			get;
		}
		[Description("Tells if this object has been disposed.")]
		bool Disposed
		{
			get;
		}
	}
}
