using System;
using System.Windows.Forms;

namespace DorvoTec
{
    /// <summary>
    /// Follows the standard event handler shape of sender and EventArgs.
    /// </summary>
    public delegate void ProcessStreamTagPositionDelegate(object sender, EventArgs e);

    public enum eStreamCalculationDirection : short
    {
        Forward = 1,
        Backward = 2
    }

    public enum ProcessStreamResetMethod : short
    {
        DoNotResetAllStreamsToZero = 1,
        ResetAllStreamsToZero = 2
    }

    /// <summary>
    /// No explicit values, so members are 0, 1 and 2; reordering changes any stored numbers.
    /// </summary>
    public enum ePSDOrigin : short
    {
        PSDEquation,
        PSDFitted,
        PSDDataBase
    }

    /// <summary>
    /// Also numbered from 0, parallel to ePSDOrigin.
    /// </summary>
    public enum eGradationOrigin : short
    {
        Equation,
        Fitted,
        DataBase
    }

    public enum eBottom : short
    {
        Flat = 1,
        Conical = 2,
        DishedEnd = 3,
        Cone = 4,
        PumpBox = 5,
    }

    public enum eEnds : short
    {
        Open = 1,
        Flat = 2,
        DishedEnd = 3,
        Conical = 4
    }

    public enum eEvapSwitch : short
    {
        Yes = 1,
        No = 2
    }

    public enum eFlipped : short
    {
        LeftToRight = 1,
        RightToLeft = 2
    }

    public enum eLid : short
    {
        Open = 1,
        Flat = 2,
        DishedEnd = 3,
        Conical = 4
    }

    public enum eOppositeSideType : short
    {
        Normal,
        Opposite
    }

    public enum eProcessStreamTagBorder : short
    {
        None = 1,
        Circle = 2,
        Rectangle = 3,
        RoundedRectangle = 4,
        Diamond = 5
    }

    /// <summary>
    /// Values skip 2, so casts from stored numbers can give values with no named member.
    /// </summary>
    public enum eProcessStreamGridLine : short
    {
        None = 1,
        Rectanglar = 3
    }


    public enum eProcessStreamGridBorder : short
    {
        None = 1,
        Rectangle = 3,
        RoundedRectangle = 4
    }

    /// <summary>
    /// Skips 5 for the centre; None follows BottomRight and so takes the value 10.
    /// </summary>
    public enum eProcessStreamTagPosition : short
    {
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        MiddleLeft = 4,
        MiddleRight = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9,
        None
    }

    /// <summary>
    /// Same numbering as the tag position, but with no None member.
    /// </summary>
    public enum eProcessStreamGridPosition : short
    {
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        MiddleLeft = 4,
        MiddleRight = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9
    }

    /// <summary>
    /// Values 1 and 3 only; 2 is unnamed.
    /// </summary>
    public enum eProcessStreamType : short
    {
        Standard = 1,
        Rounded = 3,
    }

    public enum eAgitatorType : short
    {
        None = 1,
        Mechanical = 2,
        FlatBladeTurbine = 3,
        PitchBladeTurbine = 4,
        DOP = 5,
        Spirok = 6,
        Pneumatic = 7,
        Dual = 8,
        NONE = 9,
    }

    public enum eFlowRepresentationMethods : short
    {
        Mass = 1,
        WeightPercent = 2,
        Fraction = 3
    }

    public enum eEquilibriumMethod : short
    {
        Equilibrium = 1,
        GibbsFreeEnergy = 2,
    }

    public enum eEquilibriumPressureMethod : short
    {
        ConstantPressure = 1,
        VariablePressure = 2
    }

    public enum eIrreversibleMethod : short
    {
        Concentration = 1,
        Extent = 2,
        Both = 3
    }

    public enum eSXModel : short
    {
        Extent = 1,
        Isotherm = 2,
        DistributionCurve = 3
    }

    public enum eCalculationModules : short
    {
        SteadyState = 1,
        Dynamic = 2,
        ParameterEstimationSteadyState = 3,
        ParameterEstimationDynamic = 4,
        /// <summary>
        /// Jumps to 10, leaving 5 to 9 unused.
        /// </summary>
        ActivityCoefficientEstimation = 10,
    }

    public enum eReactorModel : short
    {
        Extent = 1,
        CSTR = 2,
        PlugFLow = 3,
        DesignSpecification = 4,
        None = 5,
        RModelOff = 6,
        Conversion = 7,
    }

    public enum eAutoclaveModel : short
    {
        Leach = 1
    }

    public enum eEquipmentTagPosition : short
    {
        /// <summary>
        /// Unlike most lists here, None is 0, which is also the default of an unset field.
        /// </summary>
        None = 0,
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        MiddleLeft = 4,
        MiddleCentre = 5,
        MiddleRight = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9
    }

    public enum eEquipmentTagBorder : short
    {
        None = 1,
        Rectangle = 2,
        RoundedRectangle = 3,
        Circle = 4,
        Ellipse = 5
    }

    public enum eCoilPosition : short
    {
        None = 1,
        Left = 2
    }

    public enum eRoutingDirection : short
    {
        Null = 0,
        Horizontal = 1,
        Vertical = 2
    }

    public enum eRoutingCompass : short
    {
        Up = 1,
        Down = 2,
        Left = 3,
        Right = 4
    }

    public enum eVesselOrientation : short
    {
        Horizontal = 1,
        Vertical = 2,
        Left = 3,
        Right = 4
    }

    /// <summary>
    /// Different numbering from eVesselOrientation, so values cannot be cast between the two.
    /// </summary>
    public enum eVesselOrientation2 : short
    {
        Left = 1,
        Right = 2,
        Up = 3,
        Down = 4
    }

    public enum eHeatTransferEquipment : short
    {
        None = 1,
        Coils = 2,
        Jacket = 3,
        TubeBundle = 4,
        Electrical = 5,
        USERDEFINED = 6
    }

    public enum eHeatExchangerModel : short
    {
        Flow = 1
    }

    public enum eHeatExchangerModelE : short
    {
        Flow = 1,
        MediaTemperature = 2,
        ProductTemperature = 3,
        UADeltaT = 4
    }

    /// <summary>
    /// Same members as eHeatTransferEquipment minus None, but with shifted values; convert by name,
    /// not by number.
    /// </summary>
    public enum eHeatTransferEquipmentE : short
    {
        TubeBundle = 1,
        Coils = 2,
        Jacket = 3,
        Electrical = 4
    }

    public enum eAqueousHeatCapacityCalculationMethods : short
    {
        Molar = 1,
        LaliberteCooper = 2
    }

    public enum eDensityCalculationMethods : short
    {
        Legacy = 1,
        LaliberteCooper = 2
    }

    public enum eDensityMethod : short
    {
        Calculate = 1,
        Fixed = 2
    }

    public enum eNonIdealitiesMethod : short
    {
        Ideal = 1,
        NonIdeal = 2
    }

    /// <summary>
    /// Backed by int rather than short, unlike most option lists here.
    /// </summary>
    public enum eNonIdealityType : int
    {
        Ideal = 0,
        DebyeHuckel = 1,
        eUNIQUAC = 2
    }

    public enum eDashBoardMethods : short
    {
        Mass = 1,
        Concentration = 2,
        ElementSolid = 3,
        ElementLiquid = 4,
        ElementGas = 5,
        ElementAqueous = 6
    }
    /*
     |eVesselEnd.Elliptical	The top and/or bottom of the tank comprises of an elliptical vessel end.	
     |eVesselEnd.Conical	The top and/or bottom of the tank comprises of an 60 degree cone. 	
    */
    public enum eVesselEnd : short
    {
        Elliptical = 1,
        Conical = 2
    }


    /*
     |eVesselMaterialsOfConstruction.MildSteel	A mild steel (MSALLOY) material for the tank wall along with corresponding density and cost per weight.
     |<br/><br/>
     |eVesselMaterialsOfConstruction.RubberLinedMildSteel	A rubber-lined mild steel (MSALLOY-RL) material for the vessel wall along with corresponding thickness (for coatings), density and cost per weight.
     |<br/><br/>
     |eVesselMaterialsOfConstruction.SS307	A aluminium/stainless steel (SS307) alloy for the method wall along with corresponding density and cost per weight.
     |<br/><br/>
     |eVesselMaterialsOfConstruction.SS309	A aluminium/stainless steel (SS309) alloy for the method wall along with corresponding density and cost per weight.
     |<br/><br/>
     |eVesselMaterialsOfConstruction.Titanium	A titanium-based alloy (TIALLOY).
     |<br/><br/>
     |eVesselMaterialsOfConstruction.GlassLinedMildSteel	A glass-lined mild steel (MSAGL) material for the vessel wall along with corresponding thickness (for coatings), density and cost per weight.
     |<br/><br/>
     |eVesselMaterialsOfConstruction.BrickLinedMildSteel	A brick-lined mild steel (MSABL) material for the vessel wall along with corresponding thickness (for coatings), density and cost per weight.
     |<br/><br/>
     |eVesselMaterialsOfConstruction.SS316	A stainless steel (SS316) material for the vessel wall along with corresponding density and cost per weight.
     |<br/><br/>
     |eVesselMaterialsOfConstruction.SS316L	A stainless steel (SS316L) material for the vessel wall along with corresponding density and cost per weight.
     |<br/><br/>
     |eVesselMaterialsOfConstruction.PolymerConcrete	A polymer concrete (This needs to be specified in the VesselMaterialOfConstruction Class) material for the vessel wall along with corresponding thickness (for coatings), density and cost per weight.
     */

    public enum eVesselMaterialsOfConstruction : short
    {
        MildSteel = 1,
        RubberLinedMildSteel = 2,
        SS307 = 3,
        SS309 = 4,
        Titanium = 5,
        GlassLinedMildSteel = 6,
        BrickLinedMildSteel = 7,
        SS316 = 8,
        SS316L = 9,
        PolymerConcrete = 10,
        None = 11,
        CarbonSteel = 12,
        Steel = 13
    }

    public enum eHeatLossModel : short
    {
        Specified = 1,
        Calculated = 2,
        Percentage = 3,
        FixedOffset = 4
    }

    public enum eWeatherModel : short
    {
        Exposed = 1,
        Protected = 2,
        NoDailyWeatherConditions = 3
    }

    public enum eHeatTransferConfiguration : short
    {
        Countercurrent = 1,
        Cocurrent = 2
    }

    public enum eTankBottom : short
    {
        Flat = 1,
        Conical = 2,
        DeepCone = 3
    }

    public enum eTankLid : short
    {
        Open = 1,
        Flat = 2
    }

    public enum eMaterialType : short
    {
        Andesite = 1,
        Basalt = 2,
        Coal = 3,
        CopperOre = 4,
        Diorite = 5,
        Dolomite = 6,
        Gabbro = 7,
        Gneiss = 8,
        GoldOre = 9,
        Granite = 10,
        Gypsum = 11,
        Hematite = 12,
        IronOre = 13,
        LeadZincOre = 14,
        Limestone = 15,
        Magnetite = 16,
        MolybdenumOre = 17,
        NickelOre = 18,
        Phosphate = 19,
        PlatinumOre = 20,
        Ryolite = 21,
        Schist = 22,
        Shale = 23,
        Taconite = 24,
        TrapRock = 25,
        Other = 26
    }

    public enum eMaterialShape : short
    {
        Cubical = 1,
        Slabby = 2
    }


    /// <summary>
    /// Values 18 to 23 share names with eReactionEqCalcType but not numbers; for example GasPhase
    /// is 18 here and 1 there.
    /// </summary>
    public enum eReactionCalcType
    {
        DefinedConversion = 0,
        HomogeneousGasPhaseReaction = 1,
        HomogeneousLiquidPhaseReaction = 2,
        ShrinkingParticleModel = 3,
        ShrinkingCoreModel = 4,
        GasMassTransfer = 5,
        GasStripping = 6,
        ConversionData = 7,
        Adsorption = 8,
        BacterialGrowth = 9,
        GasAbsorption = 10,
        EquilibriumConstant = 11,
        EquilibriumGibbsFreeEnergyMinimization = 12,
        IsothermData = 13,
        Precipitation = 14,
        Crystallisation = 15,
        /// <summary>
        /// Values run without gaps from 0 to 29, so a new member should take the next free number.
        /// </summary>
        SolubilityData=16,

        HeapLeachModels = 17,

        GasPhase = 18,
        AqueousPhase = 19,
        AqueousPrecipitation = 20,
        WaterHydrolysis = 21,
        HenrysLaw = 22,
        VapourLiquidEquilibrium = 23,
        ShrinkingCore2D = 24,
        Companion2D = 25,
        SublimationReaction = 26,
        Evaporation = 27,
        ConversionExpression = 28,
        RatkowskyExpression = 29

    }

    public enum eReactionEqCalcType : int
    {
        GasPhase = 1,
        AqueousPhase = 2,
        AqueousPrecipitation = 3,
        WaterHydrolysis = 4,
        HenrysLaw = 5,
        VapourLiquidEquilibrium = 6
    }


    /// <summary>
    /// Design is 1 and Simulate is 2, so the default value 0 matches neither.
    /// </summary>
    public enum eDesignMode : short
    {
        Simulate = 2,
        Design = 1,
        DesignMode = 8,
        Calculate = 3,
        Individual = 4,
        Aerobic = 5,
        DefineOutlet = 6,
        Input = 7
    }

    /*
    |Temperature: The temperature set-point for the furnace
    |<br/><br/>
    |Pressure: The pressure set-point for the furnace
    |<br/><br/>
    |Composition: A flow composition specification on a singular or set of Process Streams.
    |<br/><br/>
    |Conversion: A set-point for the single component or element conversion of a feed within a reactor type unit operation (including leach reactors, flotation banks, megnetic separators and spiral concentrators).
    |<br/><br/>
    |Utilisation: A set-point for the single component or element utilisation of a feed within a reactor type unit operation (including leach reactors, flotation banks, megnetic separators and spiral concentrators).
    */
    public enum eDesignType : short
    {
        Temperature = 1,
        /// <summary>
        /// Pressure to Utilisation follow on as 2 to 5, matching eControllerType.
        /// </summary>
        Pressure,
        Composition,
        Conversion,
        Utilisation
    }

    /*
    |Temperature: The temperature set-point for the furnace
    |<br/><br/>
    |Pressure: The pressure set-point for the furnace
    |<br/><br/>
    |Composition: A flow composition specification on a singular or set of Process Streams.
    |<br/><br/>
    |Conversion: A set-point for the single component or element conversion of a feed within a reactor type unit operation (including leach reactors, flotation banks, megnetic separators and spiral concentrators).
    |<br/><br/>
    |Utilisation: A set-point for the single component or element utilisation of a feed within a reactor type unit operation (including leach reactors, flotation banks, megnetic separators and spiral concentrators).
    */
    public enum eDataType : short
    {
        Temperature = 1,
        Pressure,
        Composition,
        Conversion,
        Utilisation,
        /// <summary>
        /// Adds SplitFraction and FlashFraction as 6 and 7 after the shared set.
        /// </summary>
        SplitFraction,
        FlashFraction
    }

    /* 
 |eControllerType.Temperature:	Indicates that the controller will set the temperature of a material or energy stream.
 |<br/>
 |eControllerType.Pressure:	Indicates that the controller will set the pressure of a material or energy stream.
 |<br/>
 |eControllerType.Composition:	Indicates that the controller has been designed to test and/or remove components from a material stream.
 |<br/>
 |eControllerType.Conversion:	Indicates that the controller has been designed to test and/or convert a material stream within a material stream.
 |<br/>
 |eControllerType.Utilisation:	Indicates that the controller has been designed to test a flotation, reactor or solid-liquid-separator.
 */
    public enum eControllerType : short
    {
        Temperature = 1,
        Pressure = 2,
        Composition = 3,
        Conversion = 4,
        Utilisation = 5
    }

    public enum eControllerModel : short
    {
        /// <summary>
        /// Starts at 2, so 1 has no named member.
        /// </summary>
        OnOff = 2,
        PID = 3
    }

    /*
 |eCoolingTowerModel.SetTemperature:	The evaporation from the cooling tower is calculated by the MVR based on the coolant stream temperature.
 |<br/>
 |eCoolingTowerModel.SetEvaporationRate:	The evaporation from the cooling tower is calculated using a percentage of total flow  to evaporate off and the relative humidity.	
 */
    public enum eCoolingTowerModel : short
    {
        SetTemperature = 1,
        SetEvaporationRate = 2
    }

    /* 
|eCondenserModel.CondensationRate:	The condensed vapours are determined by a set-point for the rate of regeneration of the condenser vessel.	
|<br/>
|eCondenserModel.CalculateCondensation:	The condensed vapours are calculated using a partial pressures and enthalpy to indicate the constant maximum rate that the input pressure can be conserved.	
*/

    public enum eCondensorModel : short
    {
        CondensationRate = 1,
        CalculateCondensation = 2
    }

    public enum eCrystallizerModel : short
    {
        SetTemperature = 1,
        SetEvaporationRate = 2
    }

    /*
  |eEvaporatorModel.EvaporationRate:	The evaporated vapours are set to a known constant rate that the evaporator vessel is constantly being boiled off.	
  |<br/>
  |eEvaporatorModel.CalculateEvaporation:	The evaporated vapours are calculated using a partial pressures and enthalpy indicating the constant maximum rate that the input pressure can be conserved.	
  */
    public enum eEvaporatorModel : short
    {
        EvaporationRate = 1,
        CalculateEvaporation = 2
    }


    public enum eEnergyBalance : short
    {

        Isothermal = 1,
        NonIsothermal = 2,
        ETemperature = 3,
        Adiabatic = 4,
        BalanceOff = 5
    }


    public enum eConvergenceMethods : short
    {
        DirectSubstitution = 1,
        /// <summary>
        /// Takes 2 implicitly.
        /// </summary>
        WegsteinAcceleration
    }



    public enum eConvergenceMethodsRoots : short
    {
        Secant = 1,
        Ridders,
        Bisection,
        Brent
    }


    public enum eComponentState : int
    {
        /// <summary>
        /// The value 1 is unused, so liquid is 2, gas 3 and aqueous 4.
        /// </summary>
        solid = 0,
        liquid = 2,
        gas = 3,
        aqueous=4

    }


    public enum eTimerPeriodicityType : short
    {
        Once = 1,
        Repeated
    }

    public enum eTimerControlType : short
    {
        Flow = 1,
        VolFlow
    }

    public enum eRampPeriodicityType : short
    {
        Once = 1,
        Repeated
    }

    public enum eRampControlType : short
    {
        Temperature = 1,
        Flow,
        VolFlow
    }

    public enum eDesignLocation : int
    {
        /// <summary>
        /// Starts at 0 with no explicit values.
        /// </summary>
        OuterLoop,
        InnerLoop,
        BothLoops
    }

    public enum eCrusherModel : short
    {
        Default = 1,
        GradationCurveOverall,
        GradationCurvesIndividual
    }

    public enum eGradationModel : short
    {
        Default = 1,
        GradationCurveOverall,
        GradationCurveIndividual
    }

    public enum eSeparationModel : short
    {
        SeparationFactors = 1,
        RecoveryFactors
    }

    public enum eIonExchangeModel : short
    {
        Default = 1,

    }

    public enum eFlameShape : short
    {
        Parabolic = 1,
        Linear
    }

    public enum eUnitDesignerConnection : short
    {
        ProcessStream = 1,
        ProcessUnit
    }

    public enum eFlotationModel : short
    {
        /// <summary>
        /// Values are sparse, from 2 to 11; stored numbers must match these exactly.
        /// </summary>
        RecoveryFactors = 2,
        MassPullConcentrateGrade = 4,
        RecoveryFactorsKlimpelTwoParameter=8,
        RecoveryFactorsFirstOrder=9,
        RecoveryFactorsAmelunxen=10,
        RecoveryFactorsFirstOrderBatch=11,
        RecoveryReagentDosage=12
    }

    public enum eWaterInConcentrateModel : short
    {
        WaterRecovery = 1,
        SolidsContent = 2
    }

    public enum eScreenModel : short 
    {
        Default = 1,
        PartitionCurveOverall,
        PartitionCurveIndividual,
        /// <summary>
        /// Karra is 5, so RecoveryFactors is 6 and the solids-content variant is 7.
        /// </summary>
        Karra = 5,
        RecoveryFactors,
        RecoveryFactorsWithSpecifiedSolidsContent,
        Simple
    }

    public enum eScreenModelSimple : short
    {
        Default = 1,
        /// <summary>
        /// Matches the eScreenModel numbers 6 and 7 for the same models, so a cast keeps the
        /// meaning.
        /// </summary>
        RecoveryFactors=6,
        RecoveryFactorsWithSpecifiedSolidsContent = 7
    }

    public enum ePartitionCurvesModel : short
    {
        Default = 1,
        PartitionCurveOverall,
        PartitionCurveIndividual
    }


    public enum ePumpBoxModel: short
    {
        Default = 1,
        Solids
    }

    public enum eThickenerModel : short
    {
        SolidLiquid = 1,
        Kynch
    }

    public enum eMagneticSeparationModel : short
    {
        SeparationFactors = 1,
        RecoveryFactors,
        MassPullConcentrateGrade
    }


    public enum eHydrocycloneModel : short
    {
        Default = 1,
        PartitionCurveOverall,
        PartitionCurveIndividual,
        RecoveryFactors,
        PhaseSeparation,
        /// <summary>
        /// PhaseSeparation is 5 by sequence, and ProductSize is set to 7, leaving 6 unnamed.
        /// </summary>
        ProductSize = 7
    }


    public enum eMillingModel : short
    {
        Default = 1,
        BreakageFunctionOverall,
        BreakageFunctionIndividual,
        /// <summary>
        /// Jumps to 6, so GradationCurvesIndividual is 7.
        /// </summary>
        GradationCurveOverall = 6,
        GradationCurvesIndividual,
        BreakageAndSelectionBasedOnBatchTesting,
        None,
        Simple,
        UserInput,
        Empirical,
        Overall,
        Individual,
        ComponentSpecific,
        Petty2018,
        Breakage,
        BreakageOverall,
        ComponentBreakage,
        OverallBreakage,
        Batch,
        Continuous,
        LynchCategory,
        BrokenDistributionOnly,
        UnbrokenDistributionOnly,
        PSD2,
        mmBonds,
        mmBondsRogers,
        mmBondsCassini,
        mmLimestone,
    }

    public enum eGasAbsorptionModelPFD : short
    {
        Default = 1,
        /// <summary>
        /// SeparationFactors is 3 and RecoveryFactors 4; 2 is unnamed.
        /// </summary>
        SeparationFactors = 3,
        RecoveryFactors,
    }


    public enum eGasAbsorptionModel : short 
    {
        Default = 1,
        HeightTransferUnits = 2,
    }

    public enum eSpiralConcentratorModel : short
    {
        RecoveryFactors = 1,
        MassPullConcentrateGrade,
    }

    public enum eFeedPSDDefinition : short
    {
        PSDEquation = 1,
        PSDFitted,
        PSDDataBase
    }

    public enum eMillType : short
    {
        Ball = 1,
        SAG = 2,
    }

    public enum eMillWetDry : short
    {
        Wet = 1,
        Dry = 2
    }

    public enum eMillDischarge : short
    {
        Grate = 1,
        NoGrate = 2
    }

    public enum eMillGearing : short
    {
        Geared = 1,
        Gearless = 2
    }

    public enum eMillLinerType : short
    {
        Metal = 1,
        Rubber = 2
    }

    public enum eMillLinerProfile : short
    {
        Standard = 1,
        Heavy = 2
    }

    public enum eMillLinerCondition : short
    {
        New = 1,
        HalfWorn = 2,
        Worn = 3
    }

    public enum eMillMediaMaterial : short
    {
        Forged = 1,
        Cast = 2
    }

    public enum eForged : short
    {
        /// <summary>
        /// Unlike the other option lists, these values are larger numbers, not ordinal codes.
        /// </summary>
        forged = 290,
        cast = 280
    }

    #region Classification

    public enum eReactionReversible : int
    {
        Extent = 0,
        /// <summary>
        /// Skips 1, so Equilibrium follows as 3.
        /// </summary>
        Irreversible = 2,
        Equilibrium
    }


    public enum eReactionHeapLeachModels : int
    {
        None = 0,
        ShrinkingCoreModel = 1,
        /// <summary>
        /// Continues as 2, 3 and 4 after ShrinkingCoreModel.
        /// </summary>
        WholeOre,
        CoatedSubstrate,
        ParticleSize
    }



    #endregion
}
