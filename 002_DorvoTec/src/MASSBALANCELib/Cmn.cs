namespace MASSBALANCELib
{
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The type identifier ties this delegate to the solver type library by its GUID and name, so
    /// both must stay unchanged for event binding to match.
    /// </summary>
    [TypeIdentifier("ee8dff9f-3b79-467b-875c-7ec3a358b729", "MASSBALANCELib._ISolverEvents_OnMessagesEventEventHandler")]
    public delegate void _ISolverEvents_OnMessagesEventEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrMessage);

    /// <summary>
    /// The message arrives as a BSTR marshalled into a managed string.
    /// </summary>
    [TypeIdentifier("ee8dff9f-3b79-467b-875c-7ec3a358b729", "MASSBALANCELib._ISolverEvents_OnRunCompleteEventEventHandler")]
    public delegate void _ISolverEvents_OnRunCompleteEventEventHandler([In, MarshalAs(UnmanagedType.BStr)] string bstrProgress1);
}
