namespace MASSBALANCELib
{
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The name ties this delegate to the solver type library's event, so it must stay unchanged
    /// for event binding to match.
    /// </summary>
    public delegate void _ISolverEvents_OnMessagesEventEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrMessage);

    /// <summary>
    /// The message arrives as a BSTR marshalled into a managed string.
    /// </summary>
    public delegate void _ISolverEvents_OnRunCompleteEventEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrProgress1);
}
