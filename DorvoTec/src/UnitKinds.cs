using System;
using System.Collections;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;

namespace DorvoTec
{
    #region Controller
    /// <summary>
    /// A controller element: the point it controls (a stream or a unit, by description, type and
    /// ID, filled in when a stream's design point is connected to it) and its control action
    /// ("PID" or "Timer"), which chooses the parameters dialog.
    /// </summary>
    public abstract class Controller : Custom2DElement
    {
        private string controlPoint = "";
        private string controlPointType = "";
        private string controlPointID = "";
        private string controlAction = "PID";

        protected Controller()
        {
        }

        protected Controller(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        [Category("Control"), Description("The point the controller acts on.")]
        public string ControlPoint
        {
            get { return controlPoint; }
            set { controlPoint = value; }
        }

        [Category("Control"), Description("The kind of element the control point is on.")]
        public string ControlPointType
        {
            get { return controlPointType; }
            set { controlPointType = value; }
        }

        [Category("Control"), Description("The ID of the element the control point is on.")]
        public string ControlPointID
        {
            get { return controlPointID; }
            set { controlPointID = value; }
        }

        [Category("Control"), Description("PID or Timer.")]
        public string ControlAction
        {
            get { return controlAction; }
            set { controlAction = value; }
        }
    }
    #endregion

    #region GasAbsorptionColumn
    /// <summary>
    /// A gas absorption column: its size, liquid holdup and the method and number of steps the
    /// column is calculated with.
    /// </summary>
    public abstract class GasAbsorptionColumn : Custom2DElement
    {
        private string calculationMethod = "Method Of Lines";
        private int numberOfSteps = 10;
        private string liquidHoldup = "0.0";
        private LengthAndUnit columnDiameter = new LengthAndUnit("1.0", "m");
        private LengthAndUnit columnHeight = new LengthAndUnit("10.0", "m");

        protected GasAbsorptionColumn()
        {
        }

        protected GasAbsorptionColumn(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// "Method Of Lines", "Lax-Wendell" or "Overall Balance".
        /// </summary>
        public string CalculationMethod
        {
            get { return calculationMethod; }
            set { calculationMethod = value; }
        }

        public int NumberOfSteps
        {
            get { return numberOfSteps; }
            set { numberOfSteps = value; }
        }

        public string LiquidHoldup
        {
            get { return liquidHoldup; }
            set { liquidHoldup = value; }
        }

        public LengthAndUnit ColumnDiameter
        {
            get { return columnDiameter; }
            set { columnDiameter = value; }
        }

        public LengthAndUnit ColumnHeight
        {
            get { return columnHeight; }
            set { columnHeight = value; }
        }
    }
    #endregion

    #region RotaryKilnCocurrent
    /// <summary>
    /// A cocurrent rotary kiln; its profiles are plotted along its length.
    /// </summary>
    public abstract class RotaryKilnCocurrent : Custom2DElement
    {
        private double kilnLength = 50.0;

        protected RotaryKilnCocurrent()
        {
        }

        protected RotaryKilnCocurrent(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// The kiln length in m.
        /// </summary>
        public double KilnLength
        {
            get { return kilnLength; }
            set { kilnLength = value; }
        }
    }
    #endregion

    #region Separator
    /// <summary>
    /// A unit that splits its feed by component separations; the separations dialog edits its
    /// separations list.
    /// </summary>
    public abstract class Separator : Custom2DElement, ISeparator
    {
        private ArrayList componentsList = new ArrayList();
        private ArrayList separationsList = new ArrayList();

        protected Separator()
        {
        }

        protected Separator(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        public ArrayList ComponentsList
        {
            get { return componentsList; }
            set { componentsList = value; }
        }

        public ArrayList SeparationsList
        {
            get { return separationsList; }
            set { separationsList = value; }
        }
    }
    #endregion

    #region FlotationCell
    /// <summary>
    /// A flotation cell: how the water reporting to the concentrate is calculated.
    /// </summary>
    public abstract class FlotationCell : Custom2DElement
    {
        private WaterInConcentrateCalculation waterInConcentrate = new WaterInConcentrateCalculation();

        protected FlotationCell()
        {
        }

        protected FlotationCell(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        public WaterInConcentrateCalculation WaterInConcentrate
        {
            get { return waterInConcentrate; }
            set { waterInConcentrate = value; }
        }
    }
    #endregion

    #region SeparationsProperty
    /// <summary>
    /// The value shown on a unit's Separations row; its editor edits the unit's separations list.
    /// </summary>
    public class SeparationsProperty
    {
        public override string ToString()
        {
            return "Separations";
        }
    }
    #endregion
}
