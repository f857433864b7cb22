// Stand-in for the MASSBALANCELib COM type library (the reaction-balancing solver): the COM
// server cannot be had here, so this managed assembly takes its place. These are the solver's
// event delegates. The copy in 002_DorvoTec/src/MASSBALANCELib/Cmn.cs is the one the compiler
// embedded from the type library ([TypeIdentifier]); such a type cannot be used across
// assemblies, so the solver declares its own here.
namespace MASSBALANCELib
{
    /// <summary>
    /// A message from the solver while it runs.
    /// </summary>
    public delegate void _ISolverEvents_OnMessagesEventEventHandler(string bstrMessage);

    /// <summary>
    /// Raised once a run has finished.
    /// </summary>
    public delegate void _ISolverEvents_OnRunCompleteEventEventHandler(string bstrProgress1);
}
