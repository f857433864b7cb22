using System;
using System.ComponentModel;
using System.Windows.Forms;
using IxdaLio.ToolboxCore;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Xml.Serialization;
using IxdaLio.EditorBase.EditorComponentManager;
using IxdaLio.EditorBase.CommandManager;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms;
using DorneNor.ImageProvider;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
	/// <summary>
	/// User Interface Provider class.
	/// </summary>
	[Description("User Interface Provider class.")]
	public class UserInterfaceProvider : IUserInterfaceProvider, IDisposable
	{
		/// <summary>
		/// Created in the first constructor only; the constructor taking a form and prebuilt menu
		/// leaves this and the other ribbon, backstage, accelerator and status bar fields null, so
		/// ribbon, toolbar and status bar members fail on such an instance.
		/// </summary>
		[Description("The Ribbon control houses the ribbon bar")]
        private RibbonControlAdv ribbonControlAdv;

        [Description("The Back Stage View")]
        private BackStageView backStageView;

		[Description("The Back Stage")]
		private BackStage backStage;

		[Description("Flag which signals whether this object has been disposed.")]
		private bool disposed;

		/// <summary>
		/// Assigned only by the constructor taking a prebuilt menu; the menu methods need that
		/// constructor.
		/// </summary>
		[Description("The main menu for the menu items.")]
		private MainMenu mainMenu;

		[Description("The owner for the UI provider.")]
		private IEditorComponentContainer owner;

		[Description("Editor status bar.")]
		private StatusBar statusBar;

		[Description("Editor status bar main panel.")]
		private StatusBarPanel statusBarMainPanel;

		[Description("The top-level form for the owner.")]
		private Form topLevelForm;

        [Description("Accelerator for the window.")]
        private SuperAccelerator superAccelerator;

        /// <summary>
        /// Shared by the menu button drop-down and every tracked ToolStripEx, so all of them are
        /// drawn from one colour table.
        /// </summary>
        private Office2010ToolStripRenderer colorRenderer = new Office2010ToolStripRenderer((Office2010ColorTable)new Colortable2010(), Office2010ToolStripRenderer.ERENDERTYPE.Default);
        
        [Description("Zee singleton image dictionary")]
        private ImageProvider _imageProvider = ImageProvider.GetInstance;

        /// <summary>
        /// Every ToolStripEx created by CreateToolStripEx is kept here so its renderer can be reset
        /// whenever a ribbon tab or the menu button is clicked.
        /// </summary>
        [Description("Stores a list of all added toolstrip ex's to hack the olour green")]
        private ArrayList toolStripExList = new ArrayList();

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public UserInterfaceProvider(IEditorComponentContainer owner)
		{
			// Set private variables to those passed.
			this.owner = owner;

			// Set the top level form.
			topLevelForm = this.owner.TopLevelForm as Form;

            // This function will create what is known as the backstage view,
            // this backstage view is what is used when pressing the circular button.
            // Can also be opened using fileclose for example.

            // Define new backstack.
            backStage = new BackStage();

            this.backStage.ActiveTabFont = new System.Drawing.Font("Segoe UI", 9F);
            this.backStage.AllowDrop = false;
            this.backStage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backStage.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.backStage.ItemSize = new System.Drawing.Size(160, 25);
            this.backStage.Location = new System.Drawing.Point(6, 149);
            this.backStage.Name = "backStage1";

            // Give it a color scheme.
            backStage.OfficeColorScheme = Syncfusion.Windows.Forms.Tools.ToolStripEx.ColorScheme.Black;
            this.backStage.TabGap = 3;
            this.backStage.TabIndex = 1;
            // Hidden until the ribbon's menu button opens the backstage view.
            this.backStage.Visible = false;
            this.backStage.BackColor = System.Drawing.SystemColors.Control;

            // Attach the backstage to a backstage view,
            // The hostform is the one which the backstage is pinned too.
            backStageView = new BackStageView(topLevelForm.Container);
            // The backstage must be attached to its view before the view is given to the ribbon,
            // which opens it from the File menu button.
            backStageView.BackStage = backStage;
            backStageView.HostControl = null;
            backStageView.HostForm = topLevelForm;

            // Ribbon bar.
            ribbonControlAdv = new RibbonControlAdv();

            ribbonControlAdv.RibbonStyle = Syncfusion.Windows.Forms.Tools.RibbonStyle.Office2010;
            this.ribbonControlAdv.Location = new System.Drawing.Point(1, 0);
            this.ribbonControlAdv.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.ribbonControlAdv.Name = "ribbonControlAdv";
            this.ribbonControlAdv.Size = new System.Drawing.Size(976, 143);
            this.ribbonControlAdv.SystemText.QuickAccessDialogDropDownName = "Start menu";
            this.ribbonControlAdv.TabIndex = 0;
            this.ribbonControlAdv.Text = "ribbonControlAdv1";
            this.ribbonControlAdv.BackColor = System.Drawing.Color.FromArgb(253,253,253);
            this.ribbonControlAdv.ForeColor = System.Drawing.Color.FromArgb(130,130,130);
            this.ribbonControlAdv.MenuColor = System.Drawing.Color.FromArgb(128, 191, 20);
            this.ribbonControlAdv.TitleColor = System.Drawing.Color.FromArgb(128, 191, 20);
            this.ribbonControlAdv.MenuButtonText = "File";

            // Add the ribbon bar to the top level form. Apparently
            // 100% top level forms will have this.
            owner.TopLevelForm.Controls.Add(ribbonControlAdv);

            // Office 2010 renderer.
            Office2010ToolStripRenderer office2010 = new Office2010ToolStripRenderer();
            Office12ToolStripRenderer test = new Office12ToolStripRenderer();

            // Set the renderer to be the 2010 renderer.
            ribbonControlAdv.MenuButtonDropDown.Renderer = colorRenderer;

            // Set the backstage view of the ribbon bar.
            ribbonControlAdv.BackStageView = backStageView;

            // Minimise button required for hiding ribbon.
            ribbonControlAdv.ShowMinimizeButton = true;

            // Ribbon tab clicked allows the user to colour the ribbon bar differently when different tab heading is activated.
            ribbonControlAdv.MenuButtonClick += ribbonTab_Click;

            // Apply new font and size to drop down control.
            ribbonControlAdv.MenuButtonDropDown.Font = new Font("Segoe UI", 9.25f);

            // Accelerator for the ribbon bar
            superAccelerator = new SuperAccelerator(topLevelForm);
            // The ribbon is created above, so the menu button can be given its "F" key here; tabs
            // and buttons get their keys later through the same accelerator.
            superAccelerator.SetMenuButtonAccelerator(ribbonControlAdv, "F");

            //Reset the Ribbon Bar Colours which is initalised/
            ResetRibbonBarColours();

			// Create the status bar.
			statusBar = new StatusBar();

			// Set the properties for the status bar.
			statusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			statusBar.Name = "statusBar";
			statusBar.ShowPanels = true;
			statusBar.Size = new System.Drawing.Size(695, 22);
			statusBar.TabIndex = 0;

			// Create a status bar panel for the main component.
			statusBarMainPanel = new StatusBarPanel();

			// Set the properties of the main status bar panel
			statusBarMainPanel.AutoSize = StatusBarPanelAutoSize.Spring;
			statusBarMainPanel.Text = "Ready";
			statusBarMainPanel.Width = 655;

			// Add the main panel to the status bar.
           
            statusBar.Panels.AddRange(new StatusBarPanel[] { statusBarMainPanel });
           
			// Add the status bar to the parent control.
			topLevelForm.Controls.Add(statusBar);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public UserInterfaceProvider(Form topLevelForm, MainMenu prebuildMainMenu)
		{
			// This constructor builds no ribbon, accelerator or status bar; only the main menu
			// members are usable on an instance created here.
			this.topLevelForm = topLevelForm;
			mainMenu = prebuildMainMenu;
		}
        
		/// <summary>
		/// Adds a main menu item to the main menu.
		/// </summary>
		[Description("Adds a main menu item to the main menu.")]
		public int AddMainMenuItem(IMenuItemBase menuItem, int index)
		{
			// If the type for the incoming menu item is a CycadMenuItem.
			if (menuItem is CycadMenuItem)
			{
				// If the index is default then add to the end.
				if (index == -1) return mainMenu.MenuItems.Add((menuItem as CycadMenuItem).MenuItem);
					// Add at index.
				else return mainMenu.MenuItems.Add(index, (menuItem as CycadMenuItem).MenuItem);
			}
				// If the type for the incoming menu item is a CycadMenuSeparator.
			else if (menuItem is CycadMenuSeparator)
			{
				// If the index is default then add to the end.
				if (index == -1) return mainMenu.MenuItems.Add((menuItem as CycadMenuSeparator).MenuItem);
					// Add at index.
				else return mainMenu.MenuItems.Add(index, (menuItem as CycadMenuSeparator).MenuItem);
			}
				// Unknown argument type.
			else throw new System.ArgumentException("Argument must be CycadMenuItem menu item", "menuItem");
		}

		/// <summary>
		/// Adds a Tab item to the ribbon bar.
		/// </summary>
		[Description("Adds a Tab item to the ribbon bar.")]
		public int AddRibbonTabItem(ToolStripTabItem toolStripTabItem, string accelerator)
		{
		    // Set new tab item.
            this.ribbonControlAdv.Header.AddMainItem(toolStripTabItem);

            // Set accelerator.
            if (accelerator.Length > 0)
		    {
                // An empty string means no keyboard shortcut; a null accelerator throws on Length.
                superAccelerator.SetAccelerator(toolStripTabItem, accelerator);
		    }

		    // Return 0
		    return 0;
		}

		/// <summary>
		/// Adds a main menu item to the main menu.
		/// </summary>
		[Description("Adds a main menu item to the main menu.")]
		public int AddMainMenuItemAfter(IMenuItemBase menuItem, IMenuItemBase existingItem)
		{
			// Starts at -1; every branch below either finds a real index or throws, so the insert
			// index is at least 0.
			int index = -1;

			// Get the index for the existing item.
			if (existingItem is CycadMenuItem)
			{
				// Find the item in the list.
				index = mainMenu.MenuItems.IndexOf((existingItem as CycadMenuItem).MenuItem);

				// If not found.
				if (index == -1) throw new System.ArgumentException("MenuItem must be in the main menu", "existingItem");
			}
				// If the type for the incoming menu item is a CycadMenuSeparator.
			else if (existingItem is CycadMenuSeparator)
			{
				// Find the item in the list.
				index = mainMenu.MenuItems.IndexOf((existingItem as CycadMenuSeparator).MenuItem);

				// If not found.
				if (index == -1) throw new System.ArgumentException("MenuItem must be in the main menu", "existingItem");
			}
				// Unknown argument type.
			else throw new System.ArgumentException("Argument must be DotNetMenuItem menu item", "existingItem");

			// Add the item at the index position.
			return AddMainMenuItem(menuItem, index + 1);
		}

		/// <summary>
		/// Clears the main menu of all the menu items.
		/// </summary>
		[Description("Clears the main menu of all the menu items.")]
		public void ClearMainMenu()
		{
			mainMenu.MenuItems.Clear();
		}

		/// <summary>
		/// Completes the initialization for the user interface provider.
		/// </summary>
		[Description("Completes the initialization for the user interface provider.")]
		public void CompleteInitialization()
		{
		}

		/// <summary>
		/// Creates a command menu item.
		/// </summary>
		[Description("Creates a command menu item.")]
		public IMenuItem CreateCommandMenuItem(string text, Image imageIncoming, string description, EventHandler onClick)
		{
			// Create the new menu item.
			IMenuItem newItem = new CycadMenuItem(new CoolCommandMenuItem(text) { ImageMenuItem = imageIncoming, ToolTipText = description });

			// If click event exists.
			if (onClick != null) newItem.Click += onClick;

			// Return the new item.
			return newItem;
		}

		/// <summary>
		/// Creates a command menu list menu item.
		/// </summary>
		[Description("Creates a command menu list menu item.")]
		public IMenuList CreateCommandMenuListItem(string text, Image imageIncoming, string description, EventHandler onSelectedIndexChanged)
		{
			// Create the new menu item.
			IMenuList newItem = new CycadMenuList(new CoolCommandMenuItem(text) { ImageMenuItem = imageIncoming, ToolTipText = description });

			// If selected index event exists.
			if (onSelectedIndexChanged != null) newItem.SelectedIndexChanged += onSelectedIndexChanged;

			// Return the new item.
			return newItem;
		}


		/// <summary>
		/// Creates a toolstrip button.
		/// </summary>
		[Description("Creates a toolstrip button.")]
        public IToolbarButton CreateCommandToolStripButton(TextImageRelation textImageRelation, ToolStripItemDisplayStyle dispStyle, string text, string imageFilename, string description, EventHandler onClick, string accelerator)
		{
            // Create tool strip button.
			ToolStripButton button = new ToolStripReleasingButton();
            
            // Set image.
            if (imageFilename != null)
                button.Image = _imageProvider.GetImage(imageFilename);

			// Set the properties of the tool strip button.
			button.AutoToolTip = false;
			// Magenta pixels in button images are drawn as transparent.
			button.ImageTransparentColor = Color.Magenta;
			button.Name = text;
			button.Size = new System.Drawing.Size(43, 20);
			button.Text = text;

            // Set Image and Text Alignment
            button.DisplayStyle = dispStyle;
            button.TextImageRelation = textImageRelation;
            button.ImageScaling = ToolStripItemImageScaling.None;

            // Add click event handler.
            button.Click += onClick;

            // Set accelerator.
            if (accelerator.Length > 0)
            {
                // An empty accelerator skips registration; a null one throws on Length.
                superAccelerator.SetAccelerator(button, accelerator);
            }

			// Return the button.
			return new CycadToolStripButton(button);
		}

		/// <summary>
		/// Creates a command toolbar list.
		/// </summary>
		[Description("Creates a command toolbar list.")]
		public IToolStripComboBox CreateCommandToolbarList(int width, string description, bool allowEdit, bool numbersOnly, EventHandler onSelectedIndexChanged, EventHandler onTextChanged, EventHandler onCancelText)
		{
			// Create a combo box.
			ToolStripComboBox combo = new ToolStripComboBox();

			// Set the width of the combo box.
			combo.Width = width;

			// Set the tool tip text of the combo box.
			combo.ToolTipText = description;

			// If allowing editing then set the drop down style to Drop down.
			if (allowEdit)
			{
				// Set the dropdown style to drop down.
				combo.DropDownStyle = ComboBoxStyle.DropDown;

				// Register the got focus event handler.
				combo.Control.GotFocus += new System.EventHandler(toolbarListComboBoxControl_GotFocus);

				// Register the lost focus event handler.
				combo.Control.LostFocus += new System.EventHandler(toolbarListComboBoxControl_LostFocus);
			}
			else
			{
				// Set the dropdown style to drop down list.
				combo.DropDownStyle = ComboBoxStyle.DropDownList;
			}

			// If option is set to only handle selected index changed if available.
			if (onSelectedIndexChanged != null) combo.SelectedIndexChanged += onSelectedIndexChanged;

			// If option is set to only handle text changed if available.
			if (onTextChanged != null) combo.TextChanged += onTextChanged;

			// If option is set to only handle tcancel text  if available.
			if (onCancelText != null) combo.LostFocus += onCancelText;

			// Return the combo box.
            return new CycadToolStripComboBox(combo);
		}

		/// <summary>
		/// Creates a command tool strip button.
		/// </summary>
		[Description("Creates a command tool strip button.")]
        public IToolbarButton CreateCommandOfficeSplitButton(TextImageRelation textImageRelation, ToolStripItemDisplayStyle dispStyle, string text, string imageFilename, string description, EventHandler onClick, EventHandler onClickDD, string accelerator)
		{
			// Create tool strip button.
			OfficeSplitButton2 button = new OfficeSplitButton2();

            // Set image.
            if (imageFilename != null)
                button.Image = _imageProvider.GetImage(imageFilename);

            // Set the properties of the tool strip button.
			button.AutoToolTip = false;
			button.ImageTransparentColor = Color.Magenta;
			button.Name = text;
			button.Size = new System.Drawing.Size(43, 20);
			button.Text = text;
            button.DisplayStyle = dispStyle;
            button.TextImageRelation = textImageRelation;
            button.ImageScaling = ToolStripItemImageScaling.None;
            // The drop-down text is fixed for every split button made here, whatever its command.
            button.DropDownText = "Select a printer, number of copies and ";

            // Add events..
            button.Click += onClick;
            button.DropDownOpening += onClickDD;

            // Set accelerator.
            if (accelerator.Length > 0)
            {
                // An empty accelerator skips registration; a null one throws on Length.
                superAccelerator.SetAccelerator(button, accelerator);
            }

			// Return the button.
			return new CycadOfficeSplitButton(button);
		}

		/// <summary>
		/// Creates a toolstrip button.
		/// </summary>
		[Description("Creates a toolstrip button.")]
        public IToolbarButton CreateCommandToolStripDropDownButton(TextImageRelation textImageRelation, ToolStripItemDisplayStyle dispStyle, string text, string imageFilename, string description, EventHandler onClick, EventHandler onClickDD, string accelerator)
		{
			// Create tool strip button.
			ToolStripSplitButton button = new ToolStripSplitButton();

            // Set image.
            if (imageFilename != null)
                button.Image = _imageProvider.GetImage(imageFilename);

            // Set the properties of the tool strip button.
			button.AutoToolTip = false;
			button.ImageTransparentColor = Color.Magenta;
			button.Name = text;
			button.Size = new System.Drawing.Size(63, 23);
			button.Text = text;

		    // Set text and image alignment.
            button.DisplayStyle = dispStyle;
            button.TextImageRelation = textImageRelation;
            button.ImageScaling = ToolStripItemImageScaling.None;

            // Add events.
            button.Click += onClick;
            button.DropDownOpening += onClickDD;

            // Set accelerator.
            if (accelerator.Length > 0)
            {
                // An empty accelerator skips registration; a null one throws on Length.
                superAccelerator.SetAccelerator(button, accelerator);
            }

			// Return the button.
            return new CycadToolStripSplitButton(button);
		}

		/// <summary>
		/// Creates a file open menu item.
		/// </summary>
		[Description("Creates a file open menu item.")]
		public IFileMenuItem CreateFileOpenMenuItem(string path, int index, EventHandler onClick)
		{
			// Create the file open menu item.
			FileOpenMenuItem fileOpenMenuItem = new FileOpenMenuItem(path, index);

			// A null path gives the disabled "no recent files" entry, which has no tooltip.
			if (path != null)
			{
				fileOpenMenuItem.ToolTipText = "Open " + path;
			}

			// Create the new menu item.
			IFileMenuItem newItem = new CycadFileMenuItem(fileOpenMenuItem);

			// If click event exists.
			if (onClick != null) newItem.Click += onClick;

			// Return the new item.
			return newItem;
		}

		/// <summary>
		/// Creates a main menu item.
		/// </summary>
		[Description("Creates a main menu item.")]
		public IMenuItem CreateMainMenuItem(string text)
		{
			// Create the main menu item.
			return new CycadMenuItem(new CoolMenuItem(text));
		}

		/// <summary>
		/// Creates a regular menu item.
		/// </summary>
		[Description("Creates a regular menu item.")]
		public IMenuItem CreateMenuItem(string text, Image imageIncoming, string description, EventHandler onClick)
		{
			// Create the new menu item.
			IMenuItem newItem = new CycadMenuItem(new CoolMenuItem(text, imageIncoming) { ToolTipText = description });

			// If click event exists.
			if (onClick != null) newItem.Click += onClick;

			// Return the new item.
			return newItem;
		}

		/// <summary>
		/// Creates a menu list menu item.
		/// </summary>
		[Description("Creates a menu list menu item.")]
		public IMenuList CreateMenuListItem(string text, Image imageIncoming, string description, EventHandler onSelectedIndexChanged)
		{
			// Create the new menu item.
			IMenuList newItem = new CycadMenuList(new CoolMenuItem(text) { ImageMenuItem = imageIncoming, ToolTipText = description });

			// If selected index event exists.
			if (onSelectedIndexChanged != null) newItem.SelectedIndexChanged += onSelectedIndexChanged;

			// Return the new item.
			return newItem;
		}

		/// <summary>
		/// Creates a separator item.
		/// </summary>
		[Description("Creates a separator item.")]
		public IMenuSeparator CreateSeparatorMenuItem()
		{
			// Create the separator item.
			return new CycadMenuSeparator(new CoolMenuItem("-"));
		}

		/// <summary>
		/// Creates a sub menu item.
		/// </summary>
		[Description("Creates a sub menu item.")]
		public IMenuItem CreateSubMenuItem(string text)
		{
			// Create the sub menu item.
			return new CycadMenuItem(new CoolMenuItem(text));
		}
        
        /// <summary>
        /// Creates a tool strip tab item
        /// </summary>
        [Description("Creates a tool strip tab item")]
        public ToolStripTabItem CreateToolStripTabItem(string tabName, string accelerator)
        {
            ToolStripTabItem toolStripTabItem = new ToolStripTabItem();
            // The panel name is derived from the tab name, so tab "Home" gets panel "HomePanel".
            toolStripTabItem.Panel.Name = tabName + "Panel";
            toolStripTabItem.Panel.ScrollPosition = 0;
            toolStripTabItem.Panel.TabIndex = 3;
            toolStripTabItem.Panel.Text = "Drawing";
            toolStripTabItem.Position = 0;
            toolStripTabItem.Size = new System.Drawing.Size(52, 19);
            toolStripTabItem.Text = tabName;

            // Clicking a tab re-applies the group strip renderer, as the menu button click does.
            toolStripTabItem.Click += ribbonTab_Click;

            return toolStripTabItem;
        }

        private void ribbonTab_Click(object sender, EventArgs e)
        {

            ResetRibbonBarColours();
        }

        public void ResetRibbonBarColours()
        {
            // Reassigning the renderer on each click restores the colours of every tracked group
            // strip; the list only grows, so strips are held until this provider goes away.
            foreach (ToolStripEx item in toolStripExList)
            {
                item.Renderer = colorRenderer;
            }
        }

        /// <summary>
        /// Creates a tool strip tab item
        /// </summary>
        [Description("Creates a tool strip tab item")]
        public ToolStripEx CreateToolStripEx(string name, string text, int width)
        {
            ToolStripEx tse = new ToolStripEx();

            tse.AutoSize = false;
            tse.Dock = DockStyle.None;
            tse.ForeColor = Color.FromArgb(130, 130, 130);
            tse.Font = new Font("Segoe UI", 8.25f);
            tse.GripStyle = ToolStripGripStyle.Hidden;
            tse.LayoutStyle = ToolStripLayoutStyle.Flow;
            tse.Location = new Point(0, 1);
            tse.Name = name;
            tse.CollapsedDropDownButtonText = name;            

            // A width of 0 means the strip sizes itself; any other width fixes the size at that
            // width by 163 pixels high.
            if (width == 0)
            {
                tse.AutoSize = true;
            }
            else
            {
                tse.Size = new System.Drawing.Size(width, 163);
            }

            tse.TabIndex = 0;
            tse.Text = text;
            tse.Office12Mode = true;
            tse.ShowLauncher = false;
            // Passing null gives the collapsed group's drop-down no accelerator key.
            superAccelerator.SetCollapsedDropDownAccelerator(tse, null);

            // Colour hack - if we dont do this it goes black, and i dont know why.
            toolStripExList.Add(tse);

            return tse;
        }

        /// <summary>
        /// Creates a tool strip panel item
        /// </summary>
        [Description("Creates a tool strip panel item")]
        public ToolStripPanelItem CreateToolStripPanelItem(string name, bool groupedButtons, bool standardLayout)
        {
            ToolStripPanelItem toolStripPanelItem = new ToolStripPanelItem();
            toolStripPanelItem.CausesValidation = false;
            toolStripPanelItem.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            toolStripPanelItem.ForeColor = Color.FromArgb(130, 130, 130);
            toolStripPanelItem.BackColor = Color.FromArgb(253, 253, 253);
            toolStripPanelItem.Name = name;
            toolStripPanelItem.Text = "";
            toolStripPanelItem.Transparent = true;
            toolStripPanelItem.MergeAction = System.Windows.Forms.MergeAction.Append;
            toolStripPanelItem.Overflow = ToolStripItemOverflow.AsNeeded;
            toolStripPanelItem.UseStandardLayout = true;
            toolStripPanelItem.BorderStyle = ToolStripBorderStyle.None;            
            toolStripPanelItem.GroupedButtons = groupedButtons;
            // This overrides the true set a few lines above; the value passed in decides the
            // layout.
            toolStripPanelItem.UseStandardLayout = standardLayout;
            toolStripPanelItem.BorderStyle = ToolStripBorderStyle.None;
            return toolStripPanelItem;
        }

		#region IDisposable Members

		/// <summary>
		/// Disposes the component.
		/// </summary>
		public virtual void Dispose()
		{
			// Only references are released here; the controls stay owned by the form, and a second
			// call does nothing.
			if (!disposed)
			{
				// Set references to null.
				owner = null;
				topLevelForm = null;
				mainMenu = null;
				statusBar = null;
				statusBarMainPanel = null;
			}

			// Set the disposed flag.
			disposed = true;
		}

		#endregion IDisposable Members

		#region IUserInterfaceProvider Members

		/// <summary>
		/// The panel control where the content should appear.
		/// </summary>
		[Description("The panel control where the content should appear.")]
		public Control ContentPanel
		{
			get { return topLevelForm; }
		}

		/// <summary>
		/// Backstage for 2010 file menu items.
		/// </summary>
		[Description("Backstage for 2010 file menu items.")]
		public BackStage BackStageObj
        {
			get { return backStage; }
			
		}

		/// <summary>
		/// The ribbon control of the user interface.
		/// </summary>
		[Description("The panel control where the content should appear.")]
		public RibbonControlAdv RibbonControlAdv
		{
			get { return ribbonControlAdv; }
		}

		/// <summary>
		/// Gets the location of the given sender UI component.
		/// </summary>
		[Description("Gets the location of the given sender UI component.")]
		public System.Drawing.Point GetDropLocationOfSender(object sender)
		{
			// Only split buttons report a real position, just below their bottom-left corner in
			// screen coordinates; any other sender gets the screen origin.
			if (sender is ToolStripSplitButton)
			{
				// Get a copy of the tool strip split button.
				ToolStripSplitButton button = sender as ToolStripSplitButton;

				// Check it has the underlying button control.
				if (!(sender is ToolStripSplitButton)) throw new Exception("Coolbar item without button control");
				
				// Get the bounds for the button.
				Rectangle r = button.Bounds;

				// Return the location.
				return button.Owner.PointToScreen(new Point(r.Left, r.Bottom));
			}
				// Return default location.
			else return new System.Drawing.Point(0, 0);
		}

		/// <summary>
		/// Initializes the user interface provider.
		/// </summary>
		[Description("Initializes the user interface provider.")]
		public void Initialize()
		{
		}

		/// <summary>
		/// Tells if this object has been disposed.
		/// </summary>
		[Browsable(false)]
		public bool Disposed
		{
			get { return disposed; }
		}

		/// <summary>
		/// The status bar for the UI.
		/// </summary>
		[Description("The status bar for the UI.")]
		public StatusBar StatusBar
		{
			get { return statusBar; }
		}

		/// <summary>
		/// Inserts a status bar panel to the status bar.
		/// </summary>
		[Description("Inserts a status bar panel to the status bar.")]
		public void InsertDynamicStatusBarPanel(string name, int index, int width, string text)
		{
			// Create a new CycadStatusBarPanel.
			CycadStatusBarPanel statusbarPanel = new CycadStatusBarPanel(name);

			// Set the width of the panel.
			statusbarPanel.AutoSize = StatusBarPanelAutoSize.None;
			// AutoSize is set to None first so the given width is kept instead of being stretched.
			statusbarPanel.Width = width;

			// Set the text for the panel.
			statusbarPanel.Text = text;

			// Add the panel to the status bar.            
			statusBar.Panels.Insert(index, statusbarPanel);

		}

		/// <summary>
		/// Removes all the status bar panels from the status bar.
		/// </summary>
		[Description("Removes all the status bar panels from the status bar.")]
		public void RemoveAllDynamicStatusBarPanels()
		{
			// Go over status bar panels.
			int index = 0;

			// The index only advances when a panel is kept, because RemoveAt shifts the next panel
			// into the current slot; only CycadStatusBarPanel instances are removed, so the main
			// panel always survives.
			while (index < statusBar.Panels.Count)
			{
				// If not the main status bar panel.
				if (statusBar.Panels[index] is CycadStatusBarPanel)
				{
					// Remove from status bar.
					statusBar.Panels.RemoveAt(index);
				}
				else index++;
			}
		}

		/// <summary>
		/// Removes a status bar panel from the status bar.
		/// </summary>
		[Description("Removes a status bar panel from the status bar.")]
		public void RemoveDynamicStatusBarPanel(string name)
		{
			// Go over the list of panels.
			foreach (StatusBarPanel statusbar in statusBar.Panels)
			{
				// If cast into the CycadStatusBar is valid.
				if ((statusbar is CycadStatusBarPanel) && ((statusbar as CycadStatusBarPanel).Name == name))
				{
					// Remove the panel.
					statusBar.Panels.Remove(statusbar);

					// Done - right out.
					return;
				}
			}
		}

		/// <summary>
		/// Sets the text of the main status bar panel.
		/// </summary>
		[Description("Sets the text of the main status bar panel.")]
		public void SetMainStatusBarPanelText(string text)
		{
		    // Any exception from the update is swallowed, so a status text that cannot be set
		    // never reaches the caller.
		    try
		    {
                // Set the text of the main status bar panel.
                if (statusBar.InvokeRequired)
                {
                    // Delegate for set status bar text
                    SetMainStatusBarPanelTextTS StatusBarTextCallBack = SetMainStatusBarPanelText;

                    //invoke delegate.
                    statusBar.Invoke(StatusBarTextCallBack, new object[] { text });
                }
                else
                {
                    // Only reached on the thread that owns the status bar; other threads are
                    // marshalled through Invoke, which calls this method again on the UI thread.
                    statusBarMainPanel.Text = text;
                }
            }
            catch 
            { }
        }

		/// <summary>
		/// Sets the given menu item as the (MDI) window list parent menu item.
		/// </summary>
		[Description("Sets the given menu item as the (MDI) window list parent menu item.")]
		public void SetWindowListMenuItem(IMenuItem menuItem)
		{
			// MdiList makes the form list its open MDI child windows under this item; only
			// CycadMenuItem wrappers can carry it.
			if (menuItem is CycadMenuItem)
			{
				(menuItem as CycadMenuItem).MenuItem.MdiList = true;
			}
				// Unknown argument type.
			else throw new System.ArgumentException("Argument must be CycadMenuItem menu item", "menuItem");
		}
		#endregion IUserInterfaceProvider Members

		#region Event Handlers

        /// <summary>
        /// Delegate for setting text of the status bar.
        /// </summary>
        /// <param name="text"></param>
        private delegate void SetMainStatusBarPanelTextTS(string text);

		/// <summary>
		/// Handles the GotFocus event for toolbar list combo box controls.
		/// </summary>
		[Description("Handles the GotFocus event for toolbar list combo box controls.")]
		private void toolbarListComboBoxControl_GotFocus(object sender, EventArgs e)
		{
			// Turn off command interaction.
			if (owner != null && owner.EditorComponents.Contains("CommandManager"))
				(owner.EditorComponents["CommandManager"] as ICommandManager).InteractiveEditMode = true;
		}

		/// <summary>
		/// Handles the LostFocus event for toolbar list combo box controls.
		/// </summary>
		[Description("Handles the LostFocus event for toolbar list combo box controls.")]
		private void toolbarListComboBoxControl_LostFocus(object sender, EventArgs e)
		{
			// Turn on command interaction.
			if (owner != null && owner.EditorComponents.Contains("CommandManager"))
				(owner.EditorComponents["CommandManager"] as ICommandManager).InteractiveEditMode = false;
		}

		/// <summary>
		/// Handles the GotFocus event for toolbar list text box controls.
		/// </summary>
		[Description("Handles the GotFocus event for toolbar list text box controls.")]
		private void toolbarTextBoxControl_GotFocus(object sender, EventArgs e)
		{
			// Turn off command interaction.
			if (owner != null && owner.EditorComponents.Contains("CommandManager"))
				(owner.EditorComponents["CommandManager"] as ICommandManager).InteractiveEditMode = true;
		}

		/// <summary>
		/// Handles the LostFocus event for toolbar list text box controls.
		/// </summary>
		[Description("Handles the LostFocus event for toolbar list text box controls.")]
		private void toolbarTextBoxControl_LostFocus(object sender, EventArgs e)
		{
			// Turn on command interaction.
			if (owner != null && owner.EditorComponents.Contains("CommandManager"))
				(owner.EditorComponents["CommandManager"] as ICommandManager).InteractiveEditMode = false;
		}


		#endregion Event Handlers


		#region IUserInterfaceProvider Members

		/// <summary>
		/// Updates a status bar panel in the status bar.
		/// </summary>
		[Description("Updates a status bar panel in the status bar.")]
		public void UpdateDynamicStatusBarPanel(string name, int width, string text)
		{
			// Go over the list of panels.
			foreach (StatusBarPanel statusbar in statusBar.Panels)
			{
				// Convert to cycad status bar panel.
				CycadStatusBarPanel cycadStatus = statusbar as CycadStatusBarPanel;

				// If this is the right one.
				if (cycadStatus != null && cycadStatus.Name == name)
				{
					// Update it.
					statusbar.Width = width;
					// Only the first CycadStatusBarPanel with a matching name is updated; if none
					// matches nothing changes.
					statusbar.Text = text;

					// Done - right out.
					return;
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// File Open Menu Item class.
	/// </summary>
	[Description("File Open Menu Item class.")]
	public class FileOpenMenuItem : CoolMenuItem, IFileOpenMenuItem
	{
		[Description("The path for the file open menu item.")]
		private string path;

		[Description("The index for the file open menu item.")]
		private int index = -1;

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		public FileOpenMenuItem(string path, int index)
		{
			this.index = index;
			// Assign through the property, not the field, after index is set, because the setter
			// builds the menu text from index and sets Enabled.
			Path = path;
		}

		#region IFileOpenMenuItem Members

		/// <summary>
		/// The enabled flag for the menu item.
		/// </summary>
		[Description("The enabled flag for the menu item.")]
		bool IFileOpenMenuItem.Enabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}

		/// <summary>
		/// The path for the file open menu item.
		/// </summary>
		[Description("The path for the file open menu item.")]
		public string Path
		{
			// Setting the path also rewrites Text and Enabled, so the visible caption always
			// follows the current path.
			get { return path; }
			set
			{
				// Set the path.
				path = value;

				// If the path is available.
				if (Path != null)
				{
					// When the directory is just the root (for example C:\notes.txt), the full
					// path is shown; deeper paths are shortened to root, "...\" and file name, so
					// index 2 with C:\a\b\c.txt shows "&2 C:\...\c.txt".
					if (System.IO.Path.GetPathRoot(Path) == System.IO.Path.GetDirectoryName(Path))
						Text = "&" + index.ToString() + " " + Path;
					else
						Text = "&" + index.ToString() + " " + System.IO.Path.GetPathRoot(Path) + "...\\" + System.IO.Path.GetFileName(Path);
					// The "&" before the index makes the number the menu mnemonic for the entry.
					Enabled = true;
				}
				else
				{
					// A null path is the empty placeholder entry of the recent-file list; it is
					// disabled so it cannot be clicked.
					Text = "- no recent files - ";
					Enabled = false;
				}
			}
		}
		#endregion IFileOpenMenuItem Members
	}
}
