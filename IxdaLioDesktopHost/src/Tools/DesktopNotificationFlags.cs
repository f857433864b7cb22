using System;
using System.ComponentModel;

namespace IxdaLio.DesktopHost.Tools
{
    /// <summary>
    /// Desktop Notification Flags enumeration.  These flags specify different 
    /// notification behaviors that tools can use.  NoNotification specifies that 
    /// no events will be sent to the tool.  NotifyElement specifies that the 
    /// element should receive mouse events.  NotifyElementPoint specifies that 
    /// the element point should receive mouse events.  NotifyMouseWheel
    /// indicates that elements should be notified of mouse wheel events.
    /// NotifyPage specifies that the page should receive mouse events.
    /// </summary>
    [Flags]
    [Description("Desktop Notification Flags enumeration.")]
    public enum DesktopNotificationFlags
    {
        /// <summary>
        /// Bits can be combined, for example NotifyPage | NotifyElement = 3.
        /// </summary>
        NoNotification       = 0,
        NotifyPage           = 1 << 0,
        NotifyElement        = 1 << 1,
        NotifyElementPoint   = 1 << 2,
        NotifyMouseWheel     = 1 << 3,
    }

    /// <summary>
    /// Desktop Virtual Point Flags enumeration.  These flags specify different
    /// virtual point tracking behaviors that tools can use.
    /// </summary>
    [Flags]
    [Description("Desktop Virtual Point Flags enumeration.")]
    public enum DesktopVirtualPointFlags
    {
        /// <summary>
        /// Zero means no virtual tracking at all.
        /// </summary>
        NoVirtualPoints = 0,
        UsesVirtualMousePosition = 1 << 0,
        UsesVirtualGluePoints = 1 << 1,
        UsesVirtualGlueElements = 1 << 2,
        UsesVirtualMergePoints = 1 << 3,
        /// <summary>
        /// Area tools only track the virtual mouse position, which gives the value 1.
        /// </summary>
        DefaultForAreaTools = UsesVirtualMousePosition,
        /// <summary>
        /// Value 1 | 2 | 8 = 11; virtual glue elements are left out for line tools.
        /// </summary>
        DefaultForLineTools = UsesVirtualMousePosition |
                              UsesVirtualGluePoints | 
                              UsesVirtualMergePoints,
    }

    /// <summary>
    /// Rectangle Bounding Methods enumeration
    /// </summary>
    [Description("Rectangle Bounding Methods enumeration")]
    public enum RectangleBoundingMethods
    {
        /// <summary>
        /// Order fixes the underlying values, with BoundingBox as 0 and CenterCorner as 1.
        /// </summary>
        BoundingBox, CenterCorner
    }

    /// <summary>
    /// Ellipse Bounding Methods enumeration
    /// </summary>
    [Description("Ellipse Bounding Methods enumeration")]
    public enum EllipseBoundingMethods
    {
        BoundingBox, CenterRadii
    }
}
