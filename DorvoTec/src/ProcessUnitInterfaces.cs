using System.Collections;
using System.Collections.Generic;
using IxdaLio.CycadDOM;


namespace DorvoTec
{
    #region Process units

    /// <summary>
    /// A process unit on the flowsheet: its identity for the solver and the reports, its ports,
    /// its components and its reactions.
    /// </summary>
    public interface IProcessUnit
    {
        /// <summary>
        /// The number the solver knows the unit by; set automatically.
        /// </summary>
        int ProcessUnitID
        {
            get;
        }

        string EquipmentTag
        {
            get;
        }

        string EquipmentDescription
        {
            get;
        }

        /// <summary>
        /// The ports the unit's streams are glued to.
        /// </summary>
        ConnectionPointCollection ConnectionPoints
        {
            get;
        }

        ArrayList ComponentsList
        {
            get;
        }

        /// <summary>
        /// Read and write, so the reactions editor can hand back the edited list.
        /// </summary>
        ReactionExtList ReactionList
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A unit whose results (equipment list, design criteria, solver parameters) are reported.
    /// </summary>
    public interface IProcessUnitResults
    {
    }

    /// <summary>
    /// A unit that reports results beyond those of IProcessUnitResults.
    /// </summary>
    public interface IProcessUnitResultsExtended
    {
    }

    /// <summary>
    /// A unit that takes part in dynamic runs.
    /// </summary>
    public interface IProcessUnitDynamic
    {
    }

    /// <summary>
    /// A unit with reactions.
    /// </summary>
    public interface IReactor
    {
        ReactionExtList ReactionList
        {
            get;
        }
    }

    /// <summary>
    /// A unit with a vessel volume.
    /// </summary>
    public interface IVolume
    {
    }

    /// <summary>
    /// A unit with an evaporation rate.
    /// </summary>
    public interface IEvaporationRate
    {
    }

    /// <summary>
    /// A unit with shaft work (agitator, pump or compressor power).
    /// </summary>
    public interface IShaftWork
    {
    }

    /// <summary>
    /// A unit heated or cooled by a named heat-transfer fluid.
    /// </summary>
    public interface IHeatTransferFluid
    {
        string HeatTransferFluid
        {
            get;
            set;
        }
    }

    #endregion

    #region Design, data and controller points

    /// <summary>
    /// An element whose design point a flowsheet designer can adjust.
    /// </summary>
    public interface IDesignPointContainer
    {
        DesignPoint DesignPoint
        {
            get;
        }

        ConnectionPointCollection DesignPoints
        {
            get;
        }
    }

    /// <summary>
    /// An element whose data points a watch, a designer or a controller can measure.
    /// </summary>
    public interface IDataPointContainer
    {
        ConnectionPointCollection Datapoints
        {
            get;
        }
    }

    /// <summary>
    /// An element with controller points a controller can act on.
    /// </summary>
    public interface IControllerPointContainer
    {
    }

    #endregion

    #region Mineral processing

    /// <summary>
    /// A mill or crusher whose breakage and selection functions are set by its milling model.
    /// </summary>
    public interface IMill
    {
        eMillingModel MillingModel
        {
            get;
        }

        /// <summary>
        /// Read and write, so the milling dialog can hand back the functions it edited.
        /// </summary>
        BreakageAndSelectionList BreakageList
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A screen: its model, and the partition curves (one per component and an overall one) the
    /// partition curve models use.
    /// </summary>
    public interface IScreen
    {
        eScreenModel Model
        {
            get;
        }

        ArrayList ComponentsList
        {
            get;
        }

        ArrayList PartitionCurves
        {
            get;
            set;
        }

        PartitionCurve PartitionOverall
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A flotation cell: its model, the mass pull of the mass pull and concentrate grade model,
    /// and the flotation rates of the rate models.
    /// </summary>
    public interface IFlotationCell
    {
        eFlotationModel Model
        {
            get;
        }

        ValueAndPercentage MassPull
        {
            get;
        }

        FlotationRatesList FlotationRates
        {
            get;
        }
    }

    public interface ISpiralConcentrator
    {
        eSpiralConcentratorModel Model
        {
            get;
        }

        ValueAndPercentage MassPull
        {
            get;
        }
    }

    public interface IMagneticSeparator
    {
        eMagneticSeparationModel Model
        {
            get;
        }

        ValueAndPercentage MassPull
        {
            get;
        }
    }

    /// <summary>
    /// A unit that splits its feed by component separations.
    /// </summary>
    public interface ISeparator
    {
        ArrayList ComponentsList
        {
            get;
        }

        ArrayList SeparationsList
        {
            get;
            set;
        }
    }

    #endregion

    #region Other units

    public interface IMixerSettler
    {
    }

    public interface IPumpSump
    {
    }

    public interface IStreamJoin
    {
    }

    public interface IRoasterCocurrent
    {
    }

    /// <summary>
    /// An ion exchange unit: loading reactions plus a second list for elution.
    /// </summary>
    public interface IIonExchange
    {
        List<Reaction> ReactionListElution
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A process stream, known to the solver by its number and tag.
    /// </summary>
    public interface IProcessStream
    {
        string ProcessStreamTag
        {
            get;
        }

        int ProcessStreamID
        {
            get;
        }
    }

    #endregion

    #region Designers

    /// <summary>
    /// A unit designer (a PID loop on a measured point).
    /// </summary>
    public interface IUnitDesigner
    {
    }

    /// <summary>
    /// A flowsheet designer block that adjusts a design variable to meet a target.
    /// </summary>
    public interface IFlowsheetDesigner
    {
    }

    /// <summary>
    /// A connector from a designer to the design point it adjusts.
    /// </summary>
    public interface IDesignConnector
    {
    }

    #endregion
}
