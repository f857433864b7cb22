/*
 * Declares the contracts that unit, stream and plot objects implement so other code can handle
 * them through a common type. They cover XML reading and writing of unit settings and results,
 * property-change notification, equipment tags, and per-unit model data such as gradation and
 * partition curves, screen decks, crusher breakage and heap-leach plot series. Off-page stream
 * flags are split into a previous-page and a next-page interface that refer to each other through
 * LinkedFlag.
 */
using System.Xml;
using System.Collections;


namespace DorvoTec
{
    public interface IXmlProcessUnitVerbose
    {
        /// <summary>
        /// Read side of the pair below: the implementer takes its settings from nodeP.
        /// </summary>
        void XmlProcessUnitReadVerbose(XmlNode nodeP);
        /// <summary>
        /// The XmlDocument is passed with the node because new XML nodes can only be made through a
        /// document's factory methods, so children built with doc can then be appended under node.
        /// </summary>
        void XmlProcessUnitWriteVerbose(XmlNode node, XmlDocument doc);
    }

    public interface IXmlProcessUnitResults
    {
        /// <summary>
        /// Results loading is a separate interface, so a type can load results without taking on
        /// the verbose settings read and write.
        /// </summary>
        void XmlProcessUnitResults(XmlNode nodeP);
    }

    public interface IPFDLibBase
    {
        /// <summary>
        /// Changing and Changed come as a pair for before and after a named property changes; the
        /// sender parameter lets the event name any IPFDLibBase object, not just the one raising
        /// it.
        /// </summary>
        void RaiseXmlPropertyChangingEvent(IPFDLibBase sender, string name);

        void RaiseXmlPropertyChangedEvent(IPFDLibBase sender, string name);

    }

    public interface IEquipmentTag
    {
        /// <summary>
        /// The name strings are read-only here, while the two tag objects below can be replaced as
        /// whole objects.
        /// </summary>
        string FriendlyProcessName
        {
            get;
        }
        //To be used when "FriendlyProcessName" is for DisplayName attribute
        [System.ComponentModel.Browsable(false)]
        string FriendlyFullProcessName
        {
            get;
        }
        EquipmentTagAndPositionNew EquipmentTagAndPosition
        {
            get;
            set;
        }
        EquipmentDescriptionAndTypeNew EquipmentDescriptionAndType
        {
            get;
            set;
        }
    }
    public interface IEquipmentCode
    {

        string EquipmentCode
        {
            get;
        }
    }

    public interface ILabelText
    {
        string LabelText
        {
            get;
            set;
        }

        /// <summary>
        /// The text to show is passed in as an argument, apart from the LabelText property.
        /// </summary>
        void DisplayLabelText(string data);
    }

    public interface IGradationCurves
    {
        GradationCurves GradationCurves
        {
            set;
            get;
        }
        /// <summary>
        /// ComponentsList is an untyped ArrayList here and in the partition, screen and crusher
        /// interfaces, so callers must cast each element themselves.
        /// </summary>
        ArrayList ComponentsList { get; set; }
    }

    public interface IPartitionCurves
    {
        PartitionCurves PartitionCurvesClass
        {
            set;
            get;
        }
        ArrayList ComponentsList { get; set; }
    }
    public interface IStreamSplitter
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so any effect has to go through the implementing
        /// object's own state.
        /// </summary>
        void OutGoingStreamsToUnit();

        //public properties

        string Parameters
        {
            set;
            get;
        }

        System.Collections.ArrayList SplitList { get; set; }
    }

    public interface IStreamDistributor
    {
        //public properties

        string Parameters
        {
            get;
            set;
        }
    }

    public interface IElectrowinning
    {
        ElectrolysisCurrent ElectrolysisCurrent
        {
            get;
            set;
        }
    }

    public interface IPlugFlowReactor
    {
        DimensionAndUnit Dimensions { get; set; }
    }

    public interface IScreenSimple
    {
        eScreenModelSimple Model { get; set; }
        ArrayList PartitionCurves { get; set; }
        ArrayList ComponentsList { get; set; }
        /// <summary>
        /// One overall curve sits beside the PartitionCurves list of individual curves.
        /// </summary>
        PartitionCurve PartitionOverall { set; get; }
    }

    public interface IScreenDecks
    {
        /// <summary>
        /// Decks use a typed generic list, unlike the ArrayList members in the other interfaces.
        /// </summary>
        System.Collections.Generic.List<ScreenDeck> ScreenDecks
        {
            get;
            set;
        }
        eScreenModel Model { get; set; }
        ArrayList ComponentsList { get; set; }
    }

    public interface ICrusher
    {
        eCrusherModel Model { get; set; }
        ArrayList ComponentsList { get; set; }
        BreakageAndSelectionList BreakageList { get; set; }
        /// <summary>
        /// The overall function is get-only, while BreakageList can be replaced.
        /// </summary>
        BreakageAndSelectionFunction BreakageOverall { get; }
    }

    /// <summary>
    /// Members typed List&lt;XYDataset&gt; hold single series; members typed List&lt;XYDatasets&gt;
    /// hold named groups of series, one group per profile plot.
    /// </summary>
    public interface IHeapLeachDynamic
    {
        //stream performance
        //plots any component or element from heap output
        System.Collections.Generic.List<XYDataset> HeapPerformance { get; set; }
        //average conversion vs velocity
        System.Collections.Generic.List<XYDataset> HeapFlows { get; set; }
        //predicts the average heap temp vs velocity
        System.Collections.Generic.List<XYDataset> HeapEnergyBalance { get; set; }
        System.Collections.Generic.List<XYDataset> HeapAverage { get; set; }
        System.Collections.Generic.List<XYDataset> HeapProduction { get; set; }
        //post run
        //plot each stream
        System.Collections.Generic.List<XYDatasets> HeapProfiles { get; set; }
        //plots any component
        System.Collections.Generic.List<XYDatasets> HeapComponentProfiles { get; set; }
        //plots any element
        System.Collections.Generic.List<XYDatasets> HeapElementAqueousProfiles { get; set; }
        System.Collections.Generic.List<XYDatasets> HeapElementSolidProfiles { get; set; }
        //plots product or fractional conversion of elements vs velocity
        System.Collections.Generic.List<XYDatasets> HeapConversionProfiles { get; set; }

        //plots average or profile
        System.Collections.Generic.List<XYDataset> HeapAverageConversion { get; set; }
        System.Collections.Generic.List<XYDataset> HeapAverageRate { get; set; }
        //select any reaction
        System.Collections.Generic.List<XYDatasets> HeapRateProfiles { get; set; }
        System.Collections.Generic.List<XYDatasets> HeapGasFlowProfiles { get; set; }


    }

    public interface IStreamFlagFeed
    {
        string StreamFlagTag { get; set; }
    }
    public interface IStreamFlagProduct
    {
        string StreamFlagTag { get; set; }
    }

    public interface IStreamSplit
    {
        double SplitFraction { get; set; }
    }
    /// <summary>
    /// The link to the partner flag is held both as integer IDs and as object references
    /// (LinkedFlag, LinkedProcessStream). Nothing in the interface keeps these in step.
    /// </summary>
    public interface IStreamFlagPrevPage
    {
        int StreamFlagPrevID { get; set; }
        IStreamFlagNextPage LinkedFlag { get; set; }
        int ConnectedStream { get; set; }
        int ContinuedFromPage { get; set; }
        ProcessStream LinkedProcessStream { get; set; }
        ProcessStream ConnectedProcessStream { get; set; }
        int LinkedStream { get; set; }
        int LinkedFlagID { get; set; }
        string StreamFlagTag { get; set; }
    }
    public interface IStreamFlagNextPage
    {
        int StreamFlagNextID { get; set; }
        ProcessStream LinkedProcessStream { get; set; }
        int ContinuedOnPage { get; set; }
        ProcessStream ConnectedProcessStream { get; set; }
        int ConnectedStream { get; set; }
        /// <summary>
        /// This is the reverse of the previous-page LinkedFlag, so the two interfaces point at each
        /// other.
        /// </summary>
        IStreamFlagPrevPage LinkedFlag { get; set; }
        int LinkedFlagID { get; set; }
        int LinkedStream { get; set; }
        string StreamFlagTag { get; set; }
    }

    public interface IProfileResults
    {
        System.Collections.Generic.List<ProfileData> ComponentProfiles { get; set; }

        System.Collections.Generic.List<ProfileData> MassFlowProfiles { get; set; }

        /// <summary>
        /// Temperature profiles are plain strings, unlike the ProfileData lists above.
        /// </summary>
        System.Collections.Generic.List<string> TemperatureProfiles { get; set; }

    }

}
