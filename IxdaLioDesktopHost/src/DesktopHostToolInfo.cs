using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using IxdaLio.DesktopHost.Tools;

namespace IxdaLio.DesktopHost
{
    /// <summary>
    /// Desktop Host Tool Info class: a tool registered in the desktop host by name and type.
    /// </summary>
    [Description("Desktop Host Tool Info class: a tool registered in the desktop host by name and type.")]
    public class DesktopHostToolInfo
    {
        #region Fields ----------
        /// <summary>
        /// The name the tool is registered under.
        /// </summary>
        [Description("The name the tool is registered under.")]
        private string name;

        /// <summary>
        /// An idle instance of the tool that answers the tool's flags and cursor; null when the
        /// tool type cannot be built without arguments.
        /// </summary>
        [Description("An idle instance of the tool that answers the tool's flags and cursor.")]
        private IDesktopTool prototype;

        /// <summary>
        /// The type of the tool.
        /// </summary>
        [Description("The type of the tool.")]
        private Type toolType;
        #endregion Fields

        #region Constructors ----------
        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public DesktopHostToolInfo(string toolName, Type toolType)
        {
            this.name = toolName;
            this.toolType = toolType;
            // Tools that need an element or a predecessor to start (element point, text editor)
            // are started by other tools and have no idle instance.
            this.prototype = BuildTool();
        }
        #endregion Constructors

        #region Methods ----------
        /// <summary>
        /// Builds a new instance of the tool, or null when the tool type needs construction
        /// arguments.
        /// </summary>
        [Description("Builds a new instance of the tool.")]
        public IDesktopTool BuildTool()
        {
            if (toolType.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            return (IDesktopTool)Activator.CreateInstance(toolType);
        }
        #endregion Methods

        #region Properties ----------
        /// <summary>
        /// The idle cursor of the tool.
        /// </summary>
        [Description("The idle cursor of the tool.")]
        public Cursor Cursor
        {
            get { return (prototype != null) ? prototype.CurrentCursor : null; }
        }

        /// <summary>
        /// The name the tool is registered under.
        /// </summary>
        [Description("The name the tool is registered under.")]
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The flag to indicate that elements should be notified of mouse events while this tool is active.
        /// </summary>
        [Description("The flag to indicate that elements should be notified of mouse events while this tool is active.")]
        public bool NotifyElementMouseEvents
        {
            get { return (prototype != null) && prototype.NotifyElementMouseEvents; }
        }

        /// <summary>
        /// The flag to indicate that element points should be notified of mouse events while this tool is active.
        /// </summary>
        [Description("The flag to indicate that element points should be notified of mouse events while this tool is active.")]
        public bool NotifyElementPointMouseEvents
        {
            get { return (prototype != null) && prototype.NotifyElementPointMouseEvents; }
        }

        /// <summary>
        /// The flag to indicate that elements should be notified of mouse wheel events while this tool is active.
        /// </summary>
        [Description("The flag to indicate that elements should be notified of mouse wheel events while this tool is active.")]
        public bool NotifyMouseWheelEvents
        {
            get { return (prototype != null) && prototype.NotifyMouseWheelEvents; }
        }

        /// <summary>
        /// The flag to indicate that pages should be notified of mouse events while this tool is active.
        /// </summary>
        [Description("The flag to indicate that pages should be notified of mouse events while this tool is active.")]
        public bool NotifyPageMouseEvents
        {
            get { return (prototype != null) && prototype.NotifyPageMouseEvents; }
        }

        /// <summary>
        /// The flag to indicate that the system should provide a button menu item to select this tool.
        /// </summary>
        [Description("The flag to indicate that the system should provide a button menu item to select this tool.")]
        public bool ProvideToolSelection
        {
            get { return (prototype != null) && prototype.ProvideToolSelection; }
        }

        /// <summary>
        /// The flag to indicate that this tool uses the mouse wheel interactively.
        /// </summary>
        [Description("The flag to indicate that this tool uses the mouse wheel interactively.")]
        public bool UsesMouseWheelInteractively
        {
            get { return (prototype != null) && prototype.UsesMouseWheelInteractively; }
        }

        /// <summary>
        /// The flag that specifies whether the tool makes use of virtual glue elements.
        /// </summary>
        [Description("The flag that specifies whether the tool makes use of virtual glue elements.")]
        public bool UsesVirtualGlueElements
        {
            get { return (prototype != null) && prototype.UsesVirtualGlueElements; }
        }

        /// <summary>
        /// The flag that specifies whether the tool makes use of virtual glue points.
        /// </summary>
        [Description("The flag that specifies whether the tool makes use of virtual glue points.")]
        public bool UsesVirtualGluePoints
        {
            get { return (prototype != null) && prototype.UsesVirtualGluePoints; }
        }

        /// <summary>
        /// The flag that specifies whether the tool makes use of virtual merge points.
        /// </summary>
        [Description("The flag that specifies whether the tool makes use of virtual merge points.")]
        public bool UsesVirtualMergePoints
        {
            get { return (prototype != null) && prototype.UsesVirtualMergePoints; }
        }

        /// <summary>
        /// The flag that specifies whether the tool makes use of virtual mouse position.
        /// </summary>
        [Description("The flag that specifies whether the tool makes use of virtual mouse position.")]
        public bool UsesVirtualMousePosition
        {
            get { return (prototype != null) && prototype.UsesVirtualMousePosition; }
        }
        #endregion Properties
    }

    /// <summary>
    /// Desktop Host Tool Dictionary class: the registered tools by name, in the order they were
    /// added.
    /// </summary>
    [Description("Desktop Host Tool Dictionary class: the registered tools by name, in the order they were added.")]
    public class DesktopHostToolDictionary : KeyedCollection<string, DesktopHostToolInfo>
    {
        /// <summary>
        /// Gets the name a tool is looked up by.
        /// </summary>
        protected override string GetKeyForItem(DesktopHostToolInfo item)
        {
            return item.Name;
        }
    }
}
