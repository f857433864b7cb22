/*
 * Stores one chemical species' identity strings and coefficients and moves them between four
 * forms: a versioned binary archive, a per-component XML element, a single comma-separated
 * parameter line, and another instance of the same class. Serialize and Deserialize must stay in
 * lockstep by position, with Deserialize reading each newer group only when the stored version
 * passes that group's threshold. ExportProcessComponent and ImportProcessComponent pair up by
 * element name instead, so their order is free. The argument constructor and XmlProcessComponent
 * both run CheckComponent first, which can fill the formula and component from the name and can
 * show message boxes. Replace and ImportProcessComponent update an existing instance in place, and
 * import ends by rewriting heat capacity equations 1 and 5 into equation 3.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using IxdaLio.Serialization;
using System.Xml;

namespace DorvoTec {
	/// <summary>
	/// Holds one species' identity strings and its thermochemical and physical coefficients.
	/// Serialize, Deserialize, the XML import/export and the parameter line each keep their own
	/// field order.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class ProcessComponent : ICloneable, IInlineSerialization
	{
		/// <summary>
		/// Every string field starts empty rather than null. A default-constructed instance
		/// therefore exports empty text elements and fails CheckComponent's empty-string tests,
		/// which report it as having no name and no state.
		/// </summary>
		private string chemicalFormulaText = "";
		private string stateText = "";
		private string processComponentText = "";
		/// <summary>
		/// Neither constructor sets Source. It is filled by Deserialize, by ImportProcessComponent
		/// or through the property, and Replace never copies it.
		/// </summary>
		private string source = "";
		/// <summary>
		/// Rate units exist only in the archive. The XML export, the import and the parameter line
		/// have no field for them, and Replace leaves them as they are.
		/// </summary>
		private string rateUnitsText = "";
		/// <summary>
		/// Name and ChemicalFormulaName both read this field, and it is the constructor's first
		/// argument. Replace matches on it together with the state, and CheckComponent copies it
		/// into the formula and the component when those are blank.
		/// </summary>
		private string chemicalFormulaNameText = "";
		private string dataBaseText = "";

        /// <summary>
        /// CheckComponent fills this from ChemicalFormulaName when it is empty. It is the second
        /// field of the parameter line, right after the name.
        /// </summary>
        [CycadElement]
        [Description("The chemical formula for the component.")]
        [Category("Component")]
        public string ChemicalFormula
        {
            get { return chemicalFormulaText; }
            // value must not be null: Trim would throw unless the field is already null. Stored
            // text is always trimmed, so " H2O " is kept as "H2O".
            set { if (chemicalFormulaText != value) { chemicalFormulaText = value.Trim(); } }
        }

        /// <summary>
        /// This value is the first field of the parameter line and, together with State, the key
        /// that Replace matches on.
        /// </summary>
        [Description("The chemical formula for the component.")]
        [Category("Component")]
        public string ChemicalFormulaName
        {
            get { return chemicalFormulaNameText; }
            // ChemicalFormulaName and Name both read and write the same field. Setting either one
            // changes both.
            set { if (chemicalFormulaNameText != value) { chemicalFormulaNameText = value.Trim(); } }
        }

        [CycadElement]
        [Category("Component")]
        [TypeConverter(typeof(DataBaseConverter))]
        public string DataBase
        {
            get { return dataBaseText; }
            set { if (dataBaseText != value) { dataBaseText = value.Trim(); } }
        }


        /// <summary>
        /// State is the second half of the Replace key, and the comparison there is exact, so "aq"
        /// and "Aq" count as different states. CheckComponent only reports an empty state with a
        /// message box; nothing is copied into it.
        /// </summary>
        [CycadElement]
        [Category("Component")]
        [TypeConverter(typeof(IonicComponentStateConverter))]
        public string State
        {
            get { return stateText; }
            set { if (stateText != value) { stateText = value.Trim(); } }
        }

        /// <summary>
        /// CheckComponent fills this from the name when it is empty. It is exported under an inner
        /// element that is also called Component, nested inside the outer Component element.
        /// </summary>
        [CycadElement]
        [Category("Component")]
        public string Component
        {
            get { return processComponentText; }
            set { if (processComponentText != value) { processComponentText = value.Trim(); } }
        }

        /// <summary>
        /// Because this setter trims too, setting Name to " Water " makes ChemicalFormulaName read
        /// "Water" as well.
        /// </summary>
        [CycadElement]
        [Category("Component")]
        public string Name
        {
            // This property shares the field behind ChemicalFormulaName.
            get { return chemicalFormulaNameText; }
            set { if (chemicalFormulaNameText != value) { chemicalFormulaNameText = value.Trim(); } }
        }

		/// <summary>
		/// Both temperature bounds start at 298 rather than 0. A component that is never loaded or
		/// imported reports that range.
		/// </summary>
		private double temperatureMin = 298;
		/// <summary>
		/// Deserialize overwrites both bounds only for archives newer than 1.0.0.1. Older archives
		/// keep 298 for each bound.
		/// </summary>
		private double temperatureMax = 298;
        /// <summary>
        /// Deserialize and ImportProcessComponent both assign through this setter, so stored or
        /// imported text arrives trimmed. For example, a Source element holding " lab " is kept as
        /// "lab".
        /// </summary>
        [CycadElement]
        [Category("Component")]
        public string Source
        {
            get { return source; }
            // This setter trims on every assignment, and a null value throws.
            set { source = value.Trim(); }
        }

		/// <summary>
		/// This property is neither trimmed nor marked as an element. It is still written to and
		/// read from the archive as a field.
		/// </summary>
		public string RateUnits
		{
			get { return rateUnitsText; }
			set { rateUnitsText = value; }
		}
		private bool active;

        [CycadElement]
        [Category("Component")]
        public bool Active
		{
			get { return active; }
			set { active = value; }
		}
	
		private double enthalpy;
        /// <summary>
        /// Each numeric setter in this class compares before it assigns. The store has no other
        /// side effect, so code that writes the field directly, as Deserialize, import and Replace
        /// often do, ends in the same state.
        /// </summary>
        [CycadElement]
        [Category("Thermochemical Data")]
        public double Enthalpy
		{
			get { return enthalpy; }
			set 
			{ 
				// NaN compares unequal to itself, so assigning NaN always passes this test and is
				// stored. Any other value equal to the current one is simply skipped.
				if( enthalpy != value )
				{
					enthalpy = value; 
				}
			}
		}

		/// <summary>
		/// GibbsFreeEnergy belongs to the oldest numeric archive block and is separate in storage
		/// from gibbsA to gibbsG. In the archive it sits between enthalpy and entropy, while the
		/// parameter line puts entropy first and this value ninth.
		/// </summary>
		private double gibbs;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double GibbsFreeEnergy
		{
			get { return gibbs; }
			set 
			{ 
				if( gibbs != value )
				{
					gibbs = value; 
				}
			}
		}

		private double entropy;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double Entropy
		{
			get { return entropy; }
			set 
			{ 
				if( entropy != value )
				{
					entropy = value; 
				}
			}
		}

		/// <summary>
		/// The heat capacity equation starts at 1. ImportProcessComponent rewrites 1 to 3.
		/// </summary>
		private int equationForHeatCapacity = 1;

        /// <summary>
        /// This is the one value that ImportProcessComponent may change after reading: equations 1
        /// and 5 become 3, and the coefficients shift with them. Deserialize and Replace store the
        /// number as given. The parameter line and the XML export write it with ToString and no
        /// explicit culture.
        /// </summary>
        [CycadElement]
        [Category("Thermochemical Data")]
        public int EquationHeatCapacity
		{
			get { return equationForHeatCapacity; }
			set
			{
				if( equationForHeatCapacity != value )
				{
					equationForHeatCapacity = value; 
				}
			}
		}

		private double heatCapacityA;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatCapacityA
		{
			get { return heatCapacityA; }
			set 
			{ 
				if( heatCapacityA != value )
				{
					heatCapacityA = value; 
				}
			}
		}

		private double heatCapacityB;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatCapacityB
		{
			get { return heatCapacityB; }
			set 
			{ 
				if( heatCapacityB != value )
				{
					heatCapacityB = value; 
				}
			}
		}

		/// <summary>
		/// When import rewrites equation 1, the value of C moves to J and the value of D moves
		/// here.
		/// </summary>
		private double heatCapacityC;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatCapacityC
		{
			get { return heatCapacityC; }
			set 
			{ 
				if( heatCapacityC != value )
				{
					heatCapacityC = value; 
				}
			}
		}

		/// <summary>
		/// Import clears D whenever the equation is 1 or 5. Its old value moves to C or to J.
		/// </summary>
		private double heatCapacityD;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatCapacityD
		{
			get { return heatCapacityD; }
			set 
			{ 
				if( heatCapacityD != value )
				{
					heatCapacityD = value; 
				}
			}
		}

		private double heatCapacityE;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatCapacityE
		{
			get { return heatCapacityE; }
			set 
			{ 
				if( heatCapacityE != value )
				{
					heatCapacityE = value; 
				}
			}
		}

		private double heatCapacityF;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatCapacityF
		{
			get { return heatCapacityF; }
			set 
			{ 
				if( heatCapacityF != value )
				{
					heatCapacityF = value; 
				}
			}
		}

		private double heatCapacityG;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatCapacityG
		{
			get { return heatCapacityG; }
			set 
			{ 
				if( heatCapacityG != value )
				{
					heatCapacityG = value; 
				}
			}
		}

		private double heatCapacityH;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatCapacityH
		{
			get { return heatCapacityH; }
			set 
			{ 
				if( heatCapacityH != value )
				{
					heatCapacityH = value; 
				}
			}
		}

		private double heatCapacityI;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatCapacityI
		{
			get { return heatCapacityI; }
			set 
			{ 
				if( heatCapacityI != value )
				{
					heatCapacityI = value; 
				}
			}
		}

		/// <summary>
		/// After reading, ImportProcessComponent overwrites J when the equation is 1 or 5, taking C
		/// or D respectively, even if the XML also held a heatCapacityJ element.
		/// </summary>
		private double heatCapacityJ;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatCapacityJ
		{
			get { return heatCapacityJ; }
			set 
			{ 
				if( heatCapacityJ != value )
				{
					heatCapacityJ = value; 
				}
			}
		}

		/// <summary>
		/// gibbsA to gibbsG sit in the same archive block as heat capacity H to J and follow
		/// heatCapacityJ in the parameter line.
		/// </summary>
		private double gibbsA;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double GibbsA
		{
			get { return gibbsA; }
			set 
			{ 
				if( gibbsA != value )
				{
					gibbsA = value; 
				}
			}
		}

		private double gibbsB;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double GibbsB
		{
			get { return gibbsB; }
			set 
			{ 
				if( gibbsB != value )
				{
					gibbsB = value; 
				}
			}
		}

		private double gibbsC;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double GibbsC
		{
			get { return gibbsC; }
			set 
			{ 
				if( gibbsC != value )
				{
					gibbsC = value; 
				}
			}
		}

		private double gibbsD;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double GibbsD
		{
			get { return gibbsD; }
			set 
			{ 
				if( gibbsD != value )
				{
					gibbsD = value; 
				}
			}
		}

		private double gibbsE;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double GibbsE
		{
			get { return gibbsE; }
			set 
			{ 
				if( gibbsE != value )
				{
					gibbsE = value; 
				}
			}
		}

		private double gibbsF;
        [CycadElement]
        [Category("Thermochemical Data")]
        public double GibbsF
		{
			get { return gibbsF; }
			set 
			{ 
				if( gibbsF != value )
				{
					gibbsF = value; 
				}
			}
		}

		/// <summary>
		/// Unlike GibbsA to GibbsF, this property has only a Category attribute. Its field still
		/// goes into the archive, the XML export, the parameter line and Replace like the others.
		/// </summary>
		private double gibbsG;
        [Category("Thermochemical Data")]
        public double GibbsG
		{
			get { return gibbsG; }
			set 
			{ 
				if( gibbsG != value )
				{
					gibbsG = value; 
				}
			}
		}

		private double lc0;
		private double lc1;
		private double lc2;
		private double lc3;
		private double lc4;
		private double lcTmax;
		private double lcTmin;
		private double lcwmax;

        /// <summary>
        /// No code in this class requires TemperatureMin to be at most TemperatureMax. Each bound
        /// is stored exactly as given by every path.
        /// </summary>
        [CycadElement]
        [Category("Thermochemical Data")]
        public double TemperatureMin
		{
			get { return temperatureMin; }
			set 
			{ 
				if( temperatureMin != value )
				{
					temperatureMin = value; 
				}
			}
		}

        [CycadElement]
        [Category("Thermochemical Data")]
        public double TemperatureMax
		{
			get { return temperatureMax; }
			set 
			{ 
				if( temperatureMax != value )
				{
					temperatureMax = value; 
				}
			}
		}

		/// <summary>
		/// Density is the sixth field of the parameter line and the first numeric one. In the
		/// archive it follows the two temperature bounds.
		/// </summary>
		private double density;
        [CycadElement]
        [Category("Physical Data")]
        public double Density
		{
			get { return density; }
			set { if( density != value ) { density = value; } }
		}

		#region Limit/contact Angle for solid 

        [CycadElement]
        [Category("Physical Data")]
        public double LC0
		{
			get { return lc0; }
			set 
			{ 
				if( lc0 != value )
				{
					lc0 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LC1
		{
			get { return lc1; }
			set 
			{ 
				if( lc1 != value )
				{
					lc1 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LC2
		{
			get { return lc2; }
			set 
			{ 
				if( lc2 != value )
				{
					lc2 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LC3
		{
			get { return lc3; }
			set 
			{ 
				if( lc3 != value )
				{
					lc3 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LC4
		{
			get { return lc4; }
			set 
			{ 
				if( lc4 != value )
				{
					lc4 = value; 
				}
			}
		}

        /// <summary>
        /// In every format the plain lc limits go in the order Tmax, Tmin, wmax. Only the lcCp
        /// limits are reordered, and only in the archive.
        /// </summary>
        [CycadElement]
        [Category("Physical Data")]
        public double LCTmax
		{
			get { return lcTmax; }
			set 
			{ 
				if( lcTmax != value )
				{
					lcTmax = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LCTmin
		{
			get { return lcTmin; }
			set 
			{ 
				if( lcTmin != value )
				{
					lcTmin = value; 
				}
			}
		}
        [CycadElement]
        [Category("Physical Data")]
        public double LCwmax
		{
			get { return lcwmax; }
			set 
			{ 
				if( lcwmax != value )
				{
					lcwmax = value; 
				}
			}
		}

		#endregion


		/// <summary>
		/// Melting and boiling point follow heat capacity G in the parameter line, before the
		/// temperature bounds. In the archive they follow density instead.
		/// </summary>
		private double meltingPoint;

        [CycadElement]
        [Category("Physical Data")]
        public double MeltingPoint
		{
			get { return meltingPoint; }
			set 
			{ 
				if( meltingPoint != value )
				{
					meltingPoint = value; 
				}
			}
		}

		private double boilingPoint;

        [CycadElement]
        [Category("Physical Data")]
        public double BoilingPoint
		{
			get { return boilingPoint; }
			set 
			{ 
				if( boilingPoint != value )
				{
					boilingPoint = value; 
				}
			}
		}

		/// <summary>
		/// Charge and MolarMass travel only through the archive and are read for versions above
		/// 1.0.0.3. The XML export, the import, the parameter line and Replace do not touch them,
		/// so a component built from XML has charge 0 and molar mass 0.
		/// </summary>
		private int charge;
        [CycadElement]
        [Category("Data")]
        public int Charge
		{
			get { return charge; }
			set
			{
				if (charge != value) { charge = value; }
			}
		}

		private double molarMass;
        [CycadElement]
        [Category("Data")]
        public double MolarMass
		{
			get { return molarMass; }
			set 
			{ 
				if( molarMass != value )
				{
					molarMass = value; 
				}
			}
		}

		/// <summary>
		/// The heat dilution flag and its seven coefficients form one archive block, read for
		/// versions above 2.0.0.8. In the parameter line the flag comes just before heatDilutionA.
		/// </summary>
		private bool heatDilutionCheck;
		private double heatDilutionA;
		private double heatDilutionB;
		private double heatDilutionC;
		private double heatDilutionD;
		private double heatDilutionE;
		private double heatDilutionF;
		private double heatDilutionG;
		/// <summary>
		/// The default is 1. This value is written to the archive and the parameter line but has no
		/// XML element.
		/// </summary>
		private int exoEndo = 1;

        /// <summary>
        /// ImportProcessComponent has no branch for this flag, so an imported component keeps
        /// whatever value it already had.
        /// </summary>
        [CycadElement]
        [Category("Thermochemical Data")]
        public bool HeatDilutionCheck
		{
			get { return heatDilutionCheck; }
			set
			{
				if( heatDilutionCheck != value )
				{
					heatDilutionCheck = value; 
				}
			}
		}

        /// <summary>
        /// Deserialize reads this value last in the heat dilution block, and Replace copies it.
        /// Import has no branch for it, so an existing instance keeps its value through an import.
        /// </summary>
        [CycadElement]
        [Category("Thermochemical Data")]
        public int ExoEndo
		{
			get { return exoEndo; }
			set
			{
				if( exoEndo != value )
				{
					exoEndo = value; 
				}
			}
		}

        /// <summary>
        /// The XML export names these elements in lower case, heatdilutiona to heatdilutiong.
        /// Import lowercases every element name, so either case is accepted.
        /// </summary>
        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatDilutionA
		{
			get { return heatDilutionA; }
			set
			{
				if( heatDilutionA != value )
				{
					heatDilutionA = value; 
				}
			}
		}

        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatDilutionB
		{
			get { return heatDilutionB; }
			set
			{
				if( heatDilutionB != value )
				{
					heatDilutionB = value; 
				}
			}
		}

        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatDilutionC
		{
			get { return heatDilutionC; }
			set
			{
				if( heatDilutionC != value )
				{
					heatDilutionC = value; 
				}
			}
		}

        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatDilutionD
		{
			get { return heatDilutionD; }
			set
			{
				if( heatDilutionD != value )
				{
					heatDilutionD = value; 
				}
			}
		}

        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatDilutionE
		{
			get { return heatDilutionE; }
			set
			{
				if( heatDilutionE != value )
				{
					heatDilutionE = value; 
				}
			}
		}

        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatDilutionF
		{
			get { return heatDilutionF; }
			set
			{
				if( heatDilutionF != value )
				{
					heatDilutionF = value; 
				}
			}
		}

        [CycadElement]
        [Category("Thermochemical Data")]
        public double HeatDilutionG
		{
			get { return heatDilutionG; }
			set
			{
				if( heatDilutionG != value )
				{
					heatDilutionG = value; 
				}
			}
		}

		/// <summary>
		/// The Antoine group is read from the archive for versions above 2.0.0.9. In every format
		/// it is ordered A, B, C, Tmin, Tmax, although the fields here are declared with Tmax
		/// before Tmin.
		/// </summary>
		private double antoineA;
		private double antoineB;
		private double antoineC;
		private double antoineTmax;
		private double antoineTmin;

        [CycadElement]
        [Category("Physical Data")]
        public double AntoineA
		{
			get { return antoineA; }
			set 
			{ 
				if( antoineA != value )
				{
					antoineA = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double AntoineB
		{
			get { return antoineB; }
			set 
			{ 
				if( antoineB != value )
				{
					antoineB = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double AntoineC
		{
			get { return antoineC; }
			set 
			{ 
				if( antoineC != value )
				{
					antoineC = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double AntoineTmin
		{
			get { return antoineTmin; }
			set 
			{ 
				if( antoineTmin != value )
				{
					antoineTmin = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double AntoineTmax
		{
			get { return antoineTmax; }
			set 
			{ 
				if( antoineTmax != value )
				{
					antoineTmax = value; 
				}
			}
		}

		/// <summary>
		/// These fields have no access modifier, so they are private. Together with the lcV fields
		/// they make up the newest archive block, read for versions above 2.0.0.10.
		/// </summary>
		double lcCp1;
		double lcCp2;
		double lcCp3;
		double lcCp4;
		double lcCp5;
		double lcCp6;
		double lcCpTMax;
		double lcCpTMin;
		double lcCpWMax;

		/// <summary>
		/// The lcV group follows lcCp in the same archive block and keeps the order 1 to 6, TMax,
		/// TMin, WMax in all three formats.
		/// </summary>
		double lcV1;
		double lcV2;
		double lcV3;
		double lcV4;
		double lcV5;
		double lcV6;
		double lcVTMax;
		double lcVTMin;
		double lcVWMax;

        [CycadElement]
        [Category("Physical Data")]
        public double LcCp1
		{
			get { return lcCp1; }
			set 
			{ 
				if( lcCp1 != value )
				{
					lcCp1 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LcCp2
		{
			get { return lcCp2; }
			set 
			{ 
				if( lcCp2 != value )
				{
					lcCp2 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LcCp3
		{
			get { return lcCp3; }
			set 
			{ 
				if( lcCp3 != value )
				{
					lcCp3 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LcCp4
		{
			get { return lcCp4; }
			set 
			{ 
				if( lcCp4 != value )
				{
					lcCp4 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LcCp5
		{
			get { return lcCp5; }
			set 
			{ 
				if( lcCp5 != value )
				{
					lcCp5 = value; 
				}
			}
		}
        [CycadElement]
        [Category("Physical Data")]
        public double LcCp6
		{
			get { return lcCp6; }
			set 
			{ 
				if( lcCp6 != value )
				{
					lcCp6 = value; 
				}
			}
		}
        [CycadElement]
        [Category("Physical Data")]
        public double LcCpTMax
		{
			get { return lcCpTMax; }
			set 
			{ 
				if( lcCpTMax != value )
				{
					lcCpTMax = value; 
				}
			}
		}
        [CycadElement]
        [Category("Physical Data")]
        public double LcCpWMax
		{
			get { return lcCpWMax; }
			set 
			{ 
				if( lcCpWMax != value )
				{
					lcCpWMax = value; 
				}
			}
		}
        [CycadElement]
        [Category("Physical Data")]
        public double LcCpTMin
		{
			get { return lcCpTMin; }
			set 
			{ 
				if( lcCpTMin != value )
				{
					lcCpTMin = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LcV1
		{
			get { return lcV1; }
			set 
			{ 
				if( lcV1 != value )
				{
					lcV1 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LcV2
		{
			get { return lcV2; }
			set 
			{ 
				if( lcV2 != value )
				{
					lcV2 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LcV3
		{
			get { return lcV3; }
			set 
			{ 
				if( lcV3 != value )
				{
					lcV3 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LcV4
		{
			get { return lcV4; }
			set 
			{ 
				if( lcV4 != value )
				{
					lcV4 = value; 
				}
			}
		}

        [CycadElement]
        [Category("Physical Data")]
        public double LcV5
		{
			get { return lcV5; }
			set 
			{ 
				if( lcV5 != value )
				{
					lcV5 = value; 
				}
			}
		}
        [CycadElement]
        [Category("Physical Data")]
        public double LcV6
		{
			get { return lcV6; }
			set 
			{ 
				if( lcV6 != value )
				{
					lcV6 = value; 
				}
			}
		}
        [CycadElement]
        [Category("Physical Data")]
        public double LcVTMax
		{
			get { return lcVTMax; }
			set 
			{ 
				if( lcVTMax != value )
				{
					lcVTMax = value; 
				}
			}
		}
        [CycadElement]
        [Category("Physical Data")]
        public double LcVTMin
		{
			get { return lcVTMin; }
			set 
			{ 
				if( lcVTMin != value )
				{
					lcVTMin = value; 
				}
			}
		}
        /// <summary>
        /// This property carries no attributes, unlike the other lcV values. Its field is still
        /// written and read by the archive, the XML export, the import, the parameter line and
        /// Replace.
        /// </summary>
        public double LcVWMax
		{
			get { return lcVWMax; }
			set 
			{ 
				if( lcVWMax != value )
				{
					lcVWMax = value; 
				}
			}
		}



		// Public constructors --------------------------------------------------
		public ProcessComponent(string chemicalFormulaNameText, string chemicalFormulaText, string stateText, 
                                string processComponentText, string dataBase)
		{
			// Arguments go straight into the fields, and then CheckComponent runs on them. For
			// example, new ProcessComponent("Water", "", "l", "", "db") ends with formula "Water"
			// and component "Water", and no message box appears, because both the name and the
			// state are present.
			this.chemicalFormulaText = chemicalFormulaText;
			this.stateText = stateText;
			this.processComponentText = processComponentText;
			// The name is stored untrimmed here, but CheckComponent copies it through the trimming
			// setters. A name of " Water " with a blank formula therefore gives the formula
			// "Water", while the name keeps its spaces.
			this.chemicalFormulaNameText = chemicalFormulaNameText;
			this.dataBaseText = dataBase;
			// Fields are assigned directly, so these constructor arguments are not trimmed.
			// objectId is not set on this path and stays Guid.Empty.
			CheckComponent();
		}

		/// <summary>
		/// This path runs no CheckComponent, so an instance made here has a blank name and state
		/// and shows no message box until XmlProcessComponent is called on it.
		/// </summary>
		public ProcessComponent() 
		{ 
			// Only this constructor gives the instance a fresh identifier.
			this.objectId = Guid.NewGuid(); 
		}

		/// <summary>
		/// All fields keep their initializers here; the content is expected to come from
		/// Deserialize.
		/// </summary>
		protected ProcessComponent( IxdaLio.Serialization.StructuredDeserializationArchive archive )
		{
		}

		/// <summary>
		/// This is an append-only layout. Earlier groups must never be reordered or removed,
		/// because Deserialize reads archives of every older version by position.
		/// </summary>
		public void Serialize( StructuredSerializationArchive archive )
		{
			// Raise this version whenever a field is appended. Add the write at the end of the
			// method, and add a matching read block in Deserialize guarded by "version > previous
			// version".
			archive.WriteVersion( 2, 0, 0, 11 ); 

			// Deserialize reads back these first five writes with no version check, so they must
			// stay first and in this order. The name after them is read only for versions above
			// 1.0.0.0.
			archive.Write( chemicalFormulaText );
			archive.Write( stateText );
			archive.Write( processComponentText );			
			archive.Write( dataBaseText );
			archive.Write( rateUnitsText );
			archive.Write( chemicalFormulaNameText ); 
			// The fifteen values from enthalpy through boilingPoint match the block that
			// Deserialize reads for versions above 1.0.0.1.
			archive.Write( enthalpy ); 
			archive.Write( gibbs ); 
			archive.Write( entropy ); 
			archive.Write( heatCapacityA ); 
			archive.Write( heatCapacityB ); 
			archive.Write( heatCapacityC ); 
			archive.Write( heatCapacityD ); 
			archive.Write( heatCapacityE ); 
			archive.Write( heatCapacityF ); 
			archive.Write( heatCapacityG ); 
			archive.Write( temperatureMin ); 
			archive.Write( temperatureMax ); 
			archive.Write( density ); 
			archive.Write( meltingPoint ); 
			archive.Write( boilingPoint ); 
			archive.Write( equationForHeatCapacity); 
			archive.Write( charge ); 
			archive.Write( molarMass ); 

			//v2.4
			archive.Write( heatCapacityH ); 
			archive.Write( heatCapacityI );
			archive.Write( heatCapacityJ );
			// gibbsA to gibbsG complete the ten-value group that begins with heatCapacityH.
			// Deserialize reads that group for versions above 2.0.0.4.
			archive.Write( gibbsA ); 
			archive.Write( gibbsB );
			archive.Write( gibbsC );
			archive.Write( gibbsD );
			archive.Write( gibbsE );
			archive.Write( gibbsF );
			archive.Write( gibbsG );
			// Source is written through its property. On read, the same position is assigned
			// through the setter, which trims it.
			archive.Write( Source);
			archive.Write( Active);

			//v2.5
			archive.Write(lc0);
			archive.Write(lc1);
			archive.Write(lc2);
			archive.Write(lc3);
			archive.Write(lc4);
			archive.Write(lcTmax);
			archive.Write(lcTmin);
			archive.Write(lcwmax);

			//v2.6
			archive.Write(heatDilutionCheck);
			// This group mixes properties and fields. The getters return the fields unchanged, so
			// the written values are the same either way. exoEndo closes the group that is read
			// for versions above 2.0.0.8.
			archive.Write(HeatDilutionA);
			archive.Write(HeatDilutionB);
			archive.Write(HeatDilutionC);
			archive.Write(HeatDilutionD);
			archive.Write(HeatDilutionE);
			archive.Write(HeatDilutionF);
			archive.Write(HeatDilutionG);
			archive.Write(exoEndo);

			//v2.7
			archive.Write(antoineA);
			archive.Write(antoineB);
			archive.Write(antoineC);
			archive.Write(antoineTmin);
			// Tmin is written before Tmax, and Deserialize reads them in that order. The five
			// Antoine values are read for versions above 2.0.0.9.
			archive.Write(antoineTmax);

			//v2.8
			archive.Write(lcCp1 ); 
			// The eighteen lcCp and lcV values, beginning with lcCp1, are all read in one block
			// for versions above 2.0.0.10. That block is the newest group.
			archive.Write(lcCp2 ); 
			archive.Write(lcCp3 ); 
			archive.Write(lcCp4 ); 
			archive.Write(lcCp5 ); 
			archive.Write(lcCp6 ); 
			// lcCpWMax is written before lcCpTMin. Deserialize reads them in this same order.
			archive.Write(lcCpTMax ); 
			archive.Write(lcCpWMax ); 
			archive.Write(lcCpTMin ); 

			// The lcV limits keep the order TMax, TMin, WMax here, unlike the lcCp limits written
			// just before them.
			archive.Write(lcV1 ); 
			archive.Write(lcV2 ); 
			archive.Write(lcV3 ); 
			archive.Write(lcV4 ); 
			archive.Write(lcV5 ); 
			archive.Write(lcV6 ); 
			archive.Write(lcVTMax ); 
			archive.Write(lcVTMin ); 
			archive.Write(lcVWMax ); 
		}

		/// <summary>
		/// Deserialize overwrites this instance's fields in place and reads values in exactly the
		/// order Serialize wrote them. A single misplaced or missing read shifts every later value
		/// into the wrong field.
		/// </summary>
		public void Deserialize( StructuredDeserializationArchive archive )
		{
			int version = archive.ReadVersion( 2, 0, 0, 11 );
			// These five strings are assigned directly to the fields, bypassing the trimming
			// setters, so text stored with spaces comes back with them.
			chemicalFormulaText = archive.ReadString();
			stateText = archive.ReadString(); 
			processComponentText = archive.ReadString(); 
			dataBaseText = archive.ReadString(); 
			rateUnitsText = archive.ReadString(); 
			// Each block below is read only when the stored version is strictly greater than the
			// version that came before the block. Older archives therefore stop early and keep the
			// field initializers for everything after that point.
			if( version > DottedVersion.BuildVersion( 1,0,0,0 ) )
			{
				chemicalFormulaNameText = archive.ReadString(); 
			}
			if( version > DottedVersion.BuildVersion( 1,0,0,1 ) )
			{
				enthalpy = archive.ReadDouble();
				gibbs = archive.ReadDouble();
				entropy = archive.ReadDouble();
				heatCapacityA = archive.ReadDouble();
				heatCapacityB = archive.ReadDouble();
				heatCapacityC = archive.ReadDouble();
				heatCapacityD = archive.ReadDouble();
				heatCapacityE = archive.ReadDouble();
				heatCapacityF = archive.ReadDouble();
				heatCapacityG = archive.ReadDouble();
				temperatureMin = archive.ReadDouble();
				temperatureMax = archive.ReadDouble();
				density = archive.ReadDouble();
				meltingPoint = archive.ReadDouble();
				boilingPoint = archive.ReadDouble();
			}
			if( version > DottedVersion.BuildVersion( 1,0,0,2 ) )
			{
				// Archives without this entry keep equation 1 from the initializer.
				equationForHeatCapacity = archive.ReadInt32();
			}
			if( version > DottedVersion.BuildVersion( 1,0,0,3 ) )
			{
				// Charge was written as an int and must be read with ReadInt32, followed by molar
				// mass as a double, matching the two writes in Serialize.
				charge = archive.ReadInt32();
				molarMass = archive.ReadDouble();
			}
			if( version > DottedVersion.BuildVersion( 2,0,0,4 ) )
			{
				heatCapacityH = archive.ReadDouble();
				heatCapacityI = archive.ReadDouble();
				heatCapacityJ = archive.ReadDouble();
				gibbsA = archive.ReadDouble();
				gibbsB = archive.ReadDouble();
				gibbsC = archive.ReadDouble();
				gibbsD = archive.ReadDouble();
				gibbsE = archive.ReadDouble();
				gibbsF = archive.ReadDouble();
				gibbsG = archive.ReadDouble();
				// Archives at this version hold no Source, so Source is seeded from DataBase
				// through the trimming setter and Active is set to false. For any newer archive
				// the next block replaces both with stored values.
				Source = DataBase;
				Active = false; 
			}
			if( version > DottedVersion.BuildVersion( 2,0,0,5 ) )
			{
				Source = archive.ReadString();
				Active = archive.ReadBoolean();
				// The lc coefficients are zeroed for archives at exactly 2.0.0.6. For anything
				// newer, the next block overwrites them with stored values.
				lc0 = 0;lc1 = 0;lc2 = 0;lc3 = 0;lc4 = 0;
			}
			if( version > DottedVersion.BuildVersion( 2,0,0,6 ) )
			{
				lc0 = archive.ReadDouble();
				lc1 = archive.ReadDouble();
				lc2 = archive.ReadDouble();
				lc3 = archive.ReadDouble();
				lc4 = archive.ReadDouble();
				// The limit values are zeroed for archives at exactly 2.0.0.7. The next block
				// overwrites them for anything newer.
				lcTmax = 0; lcTmin =0; lcwmax = 0;
			}
			if( version > DottedVersion.BuildVersion( 2,0,0,7 ) )
			{
				lcTmax = archive.ReadDouble();
				lcTmin = archive.ReadDouble();
				lcwmax = archive.ReadDouble();
			}
			if( version > DottedVersion.BuildVersion( 2,0,0,8 ) )
			{
				// This block mixes direct field writes and setter calls. Both only assign, so the
				// order of reads is all that matters.
				heatDilutionCheck	= archive.ReadBoolean();
				HeatDilutionA		= archive.ReadDouble();
				HeatDilutionB		= archive.ReadDouble();
				HeatDilutionC		= archive.ReadDouble();
				HeatDilutionD		= archive.ReadDouble();
				HeatDilutionE		= archive.ReadDouble();
				HeatDilutionF		= archive.ReadDouble();
				HeatDilutionG		= archive.ReadDouble();
				// ExoEndo is read as Int32, matching the int that Serialize writes last in the
				// heat dilution group.
				ExoEndo				= archive.ReadInt32();
			}
			if( version > DottedVersion.BuildVersion( 2,0,0,9 ) )
			{
				antoineA		= archive.ReadDouble();
				antoineB		= archive.ReadDouble();
				antoineC		= archive.ReadDouble();
				antoineTmin		= archive.ReadDouble();
				antoineTmax		= archive.ReadDouble();
			}
			if( version > DottedVersion.BuildVersion( 2,0,0,10 ) )
			{
				// The archive order here is TMax, WMax, TMin, matching Serialize. The XML export
				// and the parameter line use TMax, TMin, WMax instead. Keep each format's own
				// order when editing.
				lcCp1 = archive.ReadDouble(); 
				lcCp2 = archive.ReadDouble(); 
				lcCp3 = archive.ReadDouble(); 
				lcCp4 = archive.ReadDouble(); 
				lcCp5 = archive.ReadDouble(); 
				lcCp6 = archive.ReadDouble(); 
				lcCpTMax = archive.ReadDouble(); 
				lcCpWMax = archive.ReadDouble(); 
				lcCpTMin = archive.ReadDouble(); 

				// The lcV group follows directly with no version check of its own, so an archive
				// that has lcCp values always has lcV values too.
				lcV1 = archive.ReadDouble(); 
				lcV2 = archive.ReadDouble(); 
				lcV3 = archive.ReadDouble(); 
				lcV4 = archive.ReadDouble(); 
				lcV5 = archive.ReadDouble(); 
				lcV6 = archive.ReadDouble(); 
				lcVTMax = archive.ReadDouble(); 
				lcVTMin = archive.ReadDouble(); 
				lcVWMax = archive.ReadDouble(); 

			}
		}


		/// <summary>
		/// Only a missing name or state raises a message box, and it does not stop construction or
		/// export. A blank formula or component silently takes the name. The checks compare with
		/// "", so null values pass through unchanged.
		/// </summary>
		private void CheckComponent()
		{
			// MessageBox.Show blocks until the user closes the box. The constructor and
			// XmlProcessComponent therefore pause here for input whenever the name or the state is
			// empty.
			if(ChemicalFormulaName == "")
			{
				MessageBox.Show("Component Name missing!");
			}
			// This test runs after the name check, so a blank name together with a blank formula
			// leaves the formula blank: "" is copied onto "" and the setter skips the store.
			if (ChemicalFormula == "")
			{
				ChemicalFormula = ChemicalFormulaName;
			}
			if (Component == "")
			{
				Component = ChemicalFormulaName; ;
			}
			// The state is only reported. Unlike the formula and the component, nothing is copied
			// into it.
			if (State == "")
			{
				MessageBox.Show("Component State missing!");
			}

		}

		/// <summary>
		/// The instance keeps the filled-in formula and component after this call, so a later
		/// Serialize or export also sees them.
		/// </summary>
		public void XmlProcessComponent(XmlNode node)
		{
			// Blank formula and component are filled from the name before the line is built, so
			// the written line never has them empty when a name exists. Message boxes may appear
			// here.
			CheckComponent();

			// A new CycadXml is created on every call, and no reference to it is kept afterwards.
			// For a fresh instance with only the name "X" and state "g" set, the line begins
			// "X,X,g,X,,0,0,0,0,1": the name, the filled formula, the state, the filled component,
			// the empty database, four zero values and equation 1. The temperature bounds later
			// appear as 298.
			CycadXml parameterXml = new CycadXml();
			// parameterNode receives a line of seventy-one fields. It holds five strings, then
			// numbers in this order: density, enthalpy, entropy, Gibbs energy, equation, heat
			// capacity A to G, melting and boiling point, both temperature bounds, heat capacity H
			// to J, gibbsA to gibbsG, the eight lc values, the dilution flag and dilution A to G,
			// exoEndo, five Antoine values, nine lcCp values and nine lcV values. Source, Active,
			// RateUnits, Charge and MolarMass are not in it.
			string parameterNode = "";
			int heatDilutionCheckValue = 0;

			// The flag is written as 1 or 0 rather than True/False.
			if(heatDilutionCheck == true)
			{
				heatDilutionCheckValue = 1;
			}
			else
			{
				heatDilutionCheckValue = 0;
			}




            // This is a positional line: consumers split it on commas. Fields must keep this
            // order, and new fields must be appended at the end. A name or formula containing a
            // comma adds extra fields. Numbers are written with the invariant culture.
            parameterNode = ChemicalFormulaName + "," + ChemicalFormula + "," + State + "," + Component + "," + DataBase + "," +
				Density.ToString(CultureInfo.InvariantCulture) + "," + Enthalpy.ToString(CultureInfo.InvariantCulture) + "," + Entropy.ToString(CultureInfo.InvariantCulture) + "," 
				+ GibbsFreeEnergy.ToString(CultureInfo.InvariantCulture) + "," + EquationHeatCapacity.ToString() + "," + heatCapacityA.ToString(CultureInfo.InvariantCulture) + ","
				+ heatCapacityB.ToString(CultureInfo.InvariantCulture) + "," + heatCapacityC.ToString(CultureInfo.InvariantCulture) + "," + heatCapacityD.ToString(CultureInfo.InvariantCulture) + "," 
				+ heatCapacityE.ToString(CultureInfo.InvariantCulture) +","+ heatCapacityF.ToString(CultureInfo.InvariantCulture) + "," + heatCapacityG.ToString(CultureInfo.InvariantCulture) + ","                        
				+ meltingPoint.ToString(CultureInfo.InvariantCulture) + "," + boilingPoint.ToString(CultureInfo.InvariantCulture) + "," + temperatureMin.ToString(CultureInfo.InvariantCulture) + ","
				+ temperatureMax.ToString(CultureInfo.InvariantCulture) + "," + heatCapacityH.ToString(CultureInfo.InvariantCulture) + "," + heatCapacityI.ToString(CultureInfo.InvariantCulture) + ","
				+ heatCapacityJ.ToString(CultureInfo.InvariantCulture) + "," + gibbsA.ToString(CultureInfo.InvariantCulture) + "," + gibbsB.ToString(CultureInfo.InvariantCulture) + "," + gibbsC.ToString(CultureInfo.InvariantCulture) + ","
				+ gibbsD.ToString(CultureInfo.InvariantCulture) + "," + gibbsE.ToString(CultureInfo.InvariantCulture) + "," + gibbsF.ToString(CultureInfo.InvariantCulture) + "," + gibbsG.ToString(CultureInfo.InvariantCulture) + ","
				+ lc0.ToString(CultureInfo.InvariantCulture) + "," + lc1.ToString(CultureInfo.InvariantCulture) + "," + lc2.ToString(CultureInfo.InvariantCulture) + "," + lc3.ToString(CultureInfo.InvariantCulture) + "," + lc4.ToString(CultureInfo.InvariantCulture) + ","
				+ lcTmax.ToString(CultureInfo.InvariantCulture) + "," + lcTmin.ToString(CultureInfo.InvariantCulture) + "," + lcwmax.ToString(CultureInfo.InvariantCulture) + "," + heatDilutionCheckValue.ToString() + "," + heatDilutionA.ToString(CultureInfo.InvariantCulture) + "," + heatDilutionB.ToString(CultureInfo.InvariantCulture) + ","
				+ heatDilutionC.ToString(CultureInfo.InvariantCulture) + "," + heatDilutionD.ToString(CultureInfo.InvariantCulture) + "," + heatDilutionE.ToString(CultureInfo.InvariantCulture) + "," + heatDilutionF.ToString(CultureInfo.InvariantCulture) + "," + heatDilutionG.ToString(CultureInfo.InvariantCulture) + ","
				+ exoEndo.ToString()	+ "," + antoineA.ToString(CultureInfo.InvariantCulture) + "," + antoineB.ToString(CultureInfo.InvariantCulture) + "," + antoineC.ToString(CultureInfo.InvariantCulture) + "," + antoineTmin.ToString(CultureInfo.InvariantCulture) + "," + antoineTmax.ToString(CultureInfo.InvariantCulture)
				//v2.8
			+ "," + lcCp1.ToString(CultureInfo.InvariantCulture) + "," + lcCp2.ToString(CultureInfo.InvariantCulture) + "," + lcCp3.ToString(CultureInfo.InvariantCulture) + "," + lcCp4.ToString(CultureInfo.InvariantCulture) 
			+ "," + lcCp5.ToString(CultureInfo.InvariantCulture) + "," + lcCp6.ToString(CultureInfo.InvariantCulture) + "," + lcCpTMax.ToString(CultureInfo.InvariantCulture) + "," + lcCpTMin.ToString(CultureInfo.InvariantCulture) + "," + lcCpWMax.ToString(CultureInfo.InvariantCulture) 
			+ "," + lcV1.ToString(CultureInfo.InvariantCulture) + "," + lcV2.ToString(CultureInfo.InvariantCulture) + "," + lcV3.ToString(CultureInfo.InvariantCulture) + "," + lcV4.ToString(CultureInfo.InvariantCulture) 
			+ "," + lcV5.ToString(CultureInfo.InvariantCulture) + "," + lcV6.ToString(CultureInfo.InvariantCulture) + "," + lcVTMax.ToString(CultureInfo.InvariantCulture) + "," + lcVTMin.ToString(CultureInfo.InvariantCulture) + "," + lcVWMax.ToString(CultureInfo.InvariantCulture) 
				;


			// The line is handed over as one string. How it is stored under the node is decided by
			// AppendXmlParameterNode.
			parameterXml.AppendXmlParameterNode(node, parameterNode);

		}

		/// <summary>
		/// This copies coefficients from an updated entry for the same species and state, and
		/// leaves identity and ownership fields as they are.
		/// </summary>
		public void Replace(ProcessComponent newcomp)
		{
			// The match is an exact, case-sensitive string comparison on name and state. If either
			// differs, nothing changes. Name, state, Source, Active and RateUnits are never taken
			// from the new entry.
			if(ChemicalFormulaName == newcomp.ChemicalFormulaName && State ==newcomp.State)
			{
				// These three go through the setters, so the incoming values are trimmed and must
				// not be null.
				ChemicalFormula = newcomp.ChemicalFormula;
				// Component and DataBase come from the new entry even though they are identity
				// strings. A blank Component on newcomp replaces a filled one here, because ""
				// differs from the stored text.
				Component = newcomp.Component;
				DataBase = newcomp.DataBase;

				// From here on, numeric values are copied unconditionally, zeros included. A
				// newcomp that never had a value set overwrites this instance's value with 0, or
				// with 298 for the temperature bounds and 1 for the equation and exoEndo.
				Density = newcomp.Density; ;
				Enthalpy = newcomp.Enthalpy; ;
				Entropy = newcomp.Entropy; ;
				GibbsFreeEnergy = newcomp.GibbsFreeEnergy; ;
				// The equation number is copied as it is, with no remapping, and coefficients A to
				// J arrive in whatever arrangement newcomp holds.
				EquationHeatCapacity = newcomp.EquationHeatCapacity; ;
				// From here the coefficients are written straight to the fields, while the lines
				// above use setters. Both only assign, so the outcome is the same.
				heatCapacityA = newcomp.HeatCapacityA; ;
				heatCapacityB = newcomp.HeatCapacityB; ;
				heatCapacityC = newcomp.HeatCapacityC; ;
				heatCapacityD = newcomp.HeatCapacityD; ;
				heatCapacityE = newcomp.HeatCapacityE; ;
				heatCapacityF = newcomp.HeatCapacityF; ;
				heatCapacityG = newcomp.HeatCapacityG; ;
				heatCapacityH = newcomp.HeatCapacityH; ;
				heatCapacityI = newcomp.HeatCapacityI; ;
				heatCapacityJ = newcomp.HeatCapacityJ; ;

				gibbsA = newcomp.GibbsA; ;
				gibbsB = newcomp.GibbsB; ;
				gibbsC = newcomp.GibbsC; ;
				gibbsD = newcomp.GibbsD; ;
				gibbsE = newcomp.GibbsE; ;
				gibbsF = newcomp.GibbsF; ;
				gibbsG = newcomp.GibbsG; ;
				lc0    = newcomp.LC0;
				lc1    = newcomp.LC1;
				lc2    = newcomp.LC2;
				lc3    = newcomp.LC3;
				lc4    = newcomp.LC4;
				lcTmax = newcomp.LCTmax;
                lcTmin = newcomp.LCTmin;
				lcwmax = newcomp.LCwmax;

				// Private fields of the other instance are readable here because it is the same
				// class.
				meltingPoint = newcomp.meltingPoint; 
				boilingPoint = newcomp.boilingPoint; 
				temperatureMin = newcomp.temperatureMin;
				temperatureMax = newcomp.temperatureMax;

				// heatDilutionCheck is read from the field and exoEndo through its getter, which
				// return the same values.
				heatDilutionCheck = newcomp.heatDilutionCheck;
				exoEndo = newcomp.ExoEndo;
				heatDilutionA = newcomp.HeatDilutionA;
				heatDilutionB = newcomp.HeatDilutionB;
				heatDilutionC = newcomp.HeatDilutionC;
				heatDilutionD = newcomp.HeatDilutionD;
				heatDilutionE = newcomp.HeatDilutionE;
				heatDilutionF = newcomp.HeatDilutionF;
				heatDilutionG = newcomp.HeatDilutionG;

				antoineA = newcomp.AntoineA;
				antoineB = newcomp.AntoineB;
				antoineC = newcomp.AntoineC;
				antoineTmin = newcomp.AntoineTmin;
				antoineTmax = newcomp.AntoineTmax;

				// The lcCp and lcV values are read from newcomp's private fields. Each line names
				// its own target field, so the order of these copies has no effect.
				lcCp1 = newcomp.lcCp1; 
				lcCp2 = newcomp.lcCp2; 
				lcCp3 = newcomp.lcCp3; 
				lcCp4 = newcomp.lcCp4; 
				lcCp5 = newcomp.lcCp5; 
				lcCp6 = newcomp.lcCp6; 
				lcCpTMax = newcomp.lcCpTMax; 
				lcCpTMin = newcomp.lcCpTMin; 
				lcCpWMax = newcomp.lcCpWMax; 

				lcV1 = newcomp.lcV1; 
				lcV2 = newcomp.lcV2; 
				lcV3 = newcomp.lcV3; 
				lcV4 = newcomp.lcV4; 
				lcV5 = newcomp.lcV5; 
				lcV6 = newcomp.lcV6; 
				lcVTMax = newcomp.lcVTMax; 
				lcVTMin = newcomp.lcVTMin; 
				// Charge and MolarMass are not among the copied values, so after a Replace they
				// still hold this instance's own numbers.
				lcVWMax = newcomp.lcVWMax; 

			}
		}

        /// <summary>
        /// This sets only the values found among the node's children, then normalises heat capacity
        /// equations 1 and 5 to form 3.
        /// </summary>
        public void ImportProcessComponent(XmlNode comp)
        {
            // Child names are matched case-insensitively through ToLower, so the mixed-case names
            // written by the export ("Database", "heatCapacityA") are found. Unknown elements are
            // ignored. If an element repeats, the last occurrence wins. Values whose element is
            // absent keep whatever this instance held before.
            foreach (XmlNode componentnode in comp.ChildNodes)
            {
                // Each child is tested against every name with separate if statements rather than
                // else-if, so every element runs all the comparisons; only the branch with the
                // matching name assigns.
                if (componentnode.Name.ToLower() == "chemicalformulaname")
                {
                    // InnerText is never null, so the trimming setters below cannot fail here.
                    ChemicalFormulaName = componentnode.InnerText;
                }
                if (componentnode.Name.ToLower() == "chemicalformula")
                {
                    ChemicalFormula = componentnode.InnerText;
                }
                // State arrives trimmed, so a State element holding " aq " matches a stored "aq"
                // in a later Replace.
                if (componentnode.Name.ToLower() == "state")
                {
                    State = componentnode.InnerText;
                }
                if (componentnode.Name.ToLower() == "component")
                {
                    Component = componentnode.InnerText;
                }
                if (componentnode.Name.ToLower() == "database")
                {
                    DataBase = componentnode.InnerText;
                }
                // Source is set only when the element exists. Unlike Deserialize, import does not
                // seed it from the database, so XML without a Source element leaves the previous
                // Source in place.
                if (componentnode.Name.ToLower() == "source")
                {
                    Source = componentnode.InnerText;
                }
                if (componentnode.Name.ToLower() == "density")
                {
                    double densityvalue = 0;

                    // On a parse failure TryParse sets its output to 0, so unreadable or empty
                    // text stores 0 rather than keeping the old value. Numbers are read with the
                    // invariant culture, as the export writes them; a decimal comma, as files
                    // exported with a comma culture's format hold, is read as the decimal point.
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out densityvalue);
                    Density = densityvalue;
                }
                if (componentnode.Name.ToLower() == "enthalpy")
                {
                    // For example, "8,314" becomes "8.314" and parses to 8.314, and "-2.5E3"
                    // parses to -2500, because NumberStyles.Float allows a leading sign and an
                    // exponent.
                    double enthalpyvalue = 0.0;

                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out enthalpyvalue);
                    Enthalpy = enthalpyvalue;
                }
                if (componentnode.Name.ToLower() == "entropy")
                {
                    double entropyvalue = 0;

                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out entropyvalue);
                    Entropy = entropyvalue;
                }
                if (componentnode.Name.ToLower() == "gibbsfreeenergy")
                {
                    // Text with both separators, such as "1,234.5", becomes "1.234.5" after the
                    // replacement, fails to parse, and stores 0.
                    double Zvalue = 0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out Zvalue);
                    GibbsFreeEnergy = Zvalue;
                }
                if (componentnode.Name.ToLower() == "equationheatcapacity")
                {
                    int Dvalue = 0;
                    // A non-integer equation number becomes 0, which neither remapping branch
                    // below touches.
                    int.TryParse(componentnode.InnerText, out Dvalue);
                    // int.TryParse here uses the current culture and the integer style. "3" and "
                    // 3 " both give 3, while "3.0" fails and stores 0.
                    EquationHeatCapacity = Dvalue;
                }
                if (componentnode.Name.ToLower() == "heatcapacitya")
                {
                    double heatcapacityAvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatcapacityAvalue);
                    // Most numeric fields are assigned directly, bypassing the property setters.
                    // The setters only compare and assign anyway, so the result is the same.
                    heatCapacityA = heatcapacityAvalue;
                }
                if (componentnode.Name.ToLower() == "heatcapacityb")
                {
                    double heatcapacityBvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatcapacityBvalue);
                    heatCapacityB = heatcapacityBvalue;
                }
                if (componentnode.Name.ToLower() == "heatcapacityc")
                {
                    double heatcapacityCvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatcapacityCvalue);
                    heatCapacityC = heatcapacityCvalue;
                }
                if (componentnode.Name.ToLower() == "heatcapacityd")
                {
                    double heatcapacityDvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatcapacityDvalue);
                    heatCapacityD = heatcapacityDvalue;
                }
                if (componentnode.Name.ToLower() == "heatcapacitye")
                {
                    double heatcapacityEvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatcapacityEvalue);
                    heatCapacityE = heatcapacityEvalue;
                }
                if (componentnode.Name.ToLower() == "heatcapacityf")
                {
                    double heatcapacityFvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatcapacityFvalue);
                    heatCapacityF = heatcapacityFvalue;
                }
                if (componentnode.Name.ToLower() == "heatcapacityg")
                {
                    double heatcapacityGvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatcapacityGvalue);
                    heatCapacityG = heatcapacityGvalue;
                }
                if (componentnode.Name.ToLower() == "heatcapacityh")
                {
                    double heatcapacityHvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatcapacityHvalue);
                    heatCapacityH = heatcapacityHvalue;
                }
                if (componentnode.Name.ToLower() == "heatcapacityi")
                {
                    double heatcapacityIvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatcapacityIvalue);
                    heatCapacityI = heatcapacityIvalue;
                }
                if (componentnode.Name.ToLower() == "heatcapacityj")
                {
                    double heatcapacityJvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatcapacityJvalue);
                    // A J value set here can still be replaced after the loop when the equation is
                    // 1 or 5.
                    heatCapacityJ = heatcapacityJvalue;
                }
                if (componentnode.Name.ToLower() == "gibbsa")
                {
                    double gibbsAvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out gibbsAvalue);
                    gibbsA = gibbsAvalue;
                }
                if (componentnode.Name.ToLower() == "gibbsb")
                {
                    double gibbsBvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out gibbsBvalue);
                    gibbsB = gibbsBvalue;
                }
                if (componentnode.Name.ToLower() == "gibbsc")
                {
                    double gibbsCvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out gibbsCvalue);
                    gibbsC = gibbsCvalue;
                }
                if (componentnode.Name.ToLower() == "gibbsd")
                {
                    double gibbsDvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out gibbsDvalue);
                    gibbsD = gibbsDvalue;
                }
                if (componentnode.Name.ToLower() == "gibbse")
                {
                    double gibbsEvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out gibbsEvalue);
                    gibbsE = gibbsEvalue;
                }
                if (componentnode.Name.ToLower() == "gibbsf")
                {
                    double gibbsFvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out gibbsFvalue);
                    gibbsF = gibbsFvalue;
                }
                if (componentnode.Name.ToLower() == "gibbsg")
                {
                    double gibbsGvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out gibbsGvalue);
                    gibbsG = gibbsGvalue;
                }
                if (componentnode.Name.ToLower() == "lc0")
                {
                    double lc0value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out lc0value);
                    lc0 = lc0value;
                }
                if (componentnode.Name.ToLower() == "lc1")
                {
                    double lc1value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out lc1value);
                    lc1 = lc1value;
                }
                if (componentnode.Name.ToLower() == "lc2")
                {
                    double lc2value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out lc2value);
                    lc2 = lc2value;
                }
                if (componentnode.Name.ToLower() == "lc3")
                {
                    double lc3value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out lc3value);
                    lc3 = lc3value;
                }
                if (componentnode.Name.ToLower() == "lc4")
                {
                    double lc4value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out lc4value);
                    lc4 = lc4value;
                }
                if (componentnode.Name.ToLower() == "lctmax")
                {
                    double lctmaxvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out lctmaxvalue);
                    lcTmax = lctmaxvalue;
                }
                if (componentnode.Name.ToLower() == "lctmin")
                {
                    double lctminvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out lctminvalue);
                    lcTmin = lctminvalue;
                }
                if (componentnode.Name.ToLower() == "lcwmax")
                {
                    double lcwmaxvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out lcwmaxvalue);
                    lcwmax = lcwmaxvalue;
                }
                if (componentnode.Name.ToLower() == "meltingpoint")
                {
                    double meltingpointvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out meltingpointvalue);
                    meltingPoint = meltingpointvalue;
                }
                if (componentnode.Name.ToLower() == "boilingpoint")
                {
                    double boilingpointvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out boilingpointvalue);
                    boilingPoint = boilingpointvalue;
                }
                if (componentnode.Name.ToLower() == "temperaturemin")
                {
                    double temperatureminvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out temperatureminvalue);
                    // An unreadable temperature bound becomes 0, not the initial 298, because
                    // TryParse zeroes its output on failure.
                    temperatureMin = temperatureminvalue;
                }
                if (componentnode.Name.ToLower() == "temperaturemax")
                {
                    double temperaturemaxvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out temperaturemaxvalue);
                    temperatureMax = temperaturemaxvalue;
                }
                if (componentnode.Name.ToLower() == "heatdilutiona")
                {
                    double heatdilutionavalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatdilutionavalue);
                    // The dilution coefficients are read here, but the flag and exoEndo are not,
                    // so on a fresh instance the coefficients can arrive while the flag stays
                    // false.
                    heatDilutionA = heatdilutionavalue;
                }
                if (componentnode.Name.ToLower() == "heatdilutionb")
                {
                    double heatdilutionbvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatdilutionbvalue);
                    heatDilutionB = heatdilutionbvalue;
                }
                if (componentnode.Name.ToLower() == "heatdilutionc")
                {
                    double heatdilutioncvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatdilutioncvalue);
                    heatDilutionC = heatdilutioncvalue;
                }
                if (componentnode.Name.ToLower() == "heatdilutiond")
                {
                    double heatdilutiondvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatdilutiondvalue);
                    heatDilutionD = heatdilutiondvalue;
                }
                if (componentnode.Name.ToLower() == "heatdilutione")
                {
                    double heatdilutionevalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatdilutionevalue);
                    heatDilutionE = heatdilutionevalue;
                }
                if (componentnode.Name.ToLower() == "heatdilutionf")
                {
                    double heatdilutionfvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatdilutionfvalue);
                    heatDilutionF = heatdilutionfvalue;
                }
                if (componentnode.Name.ToLower() == "heatdilutiong")
                {
                    double heatdilutiongvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out heatdilutiongvalue);
                    heatDilutionG = heatdilutiongvalue;
                }
                if (componentnode.Name.ToLower() == "antoinea")
                {
                    double antoineavalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out antoineavalue);
                    antoineA = antoineavalue;
                }
                if (componentnode.Name.ToLower() == "antoineb")
                {
                    double antoinebvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out antoinebvalue);
                    antoineB = antoinebvalue;
                }
                if (componentnode.Name.ToLower() == "antoinec")
                {
                    double antoinecvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out antoinecvalue);
                    antoineC = antoinecvalue;
                }
                if (componentnode.Name.ToLower() == "antoinetmin")
                {
                    double antoinetminvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out antoinetminvalue);
                    antoineTmin = antoinetminvalue;
                }
                if (componentnode.Name.ToLower() == "antoinetmax")
                {
                    double antoinetmaxvalue = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out antoinetmaxvalue);
                    antoineTmax = antoinetmaxvalue;
                }
                if (componentnode.Name.ToLower() == "lccp1")
                {
                    // From here on every branch names its local value. Each local lives in its own
                    // if-block scope, so the repeated name does not clash.
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcCp1 = value;
                }
                if (componentnode.Name.ToLower() == "lccp2")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcCp2 = value;
                }
                if (componentnode.Name.ToLower() == "lccp3")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcCp3 = value;
                }
                if (componentnode.Name.ToLower() == "lccp4")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcCp4 = value;
                }
                if (componentnode.Name.ToLower() == "lccp5")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcCp5 = value;
                }
                if (componentnode.Name.ToLower() == "lccp6")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcCp6 = value;
                }
                if (componentnode.Name.ToLower() == "lccptmax")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcCpTMax = value;
                }
                if (componentnode.Name.ToLower() == "lccptmin")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcCpTMin = value;
                }
                if (componentnode.Name.ToLower() == "lccpwmax")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcCpWMax = value;
                }
                if (componentnode.Name.ToLower() == "lcv1")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcV1 = value;
                }
                if (componentnode.Name.ToLower() == "lcv2")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcV2 = value;
                }
                if (componentnode.Name.ToLower() == "lcv3")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcV3 = value;
                }
                if (componentnode.Name.ToLower() == "lcv4")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcV4 = value;
                }
                if (componentnode.Name.ToLower() == "lcv5")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcV5 = value;
                }
                if (componentnode.Name.ToLower() == "lcv6")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcV6 = value;
                }
                if (componentnode.Name.ToLower() == "lcvtmax")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcVTMax = value;
                }
                if (componentnode.Name.ToLower() == "lcvtmin")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcVTMin = value;
                }
                if (componentnode.Name.ToLower() == "lcvwmax")
                {
                    double value = 0.0;
                    double.TryParse(componentnode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    lcVWMax = value;
                }
            }
            // This runs after the loop, so the child nodes may appear in any order in the XML.
            // Equation 1 is rewritten as equation 3 by moving C into J and D into C, then clearing
            // D. For example, C=2 and D=5 become J=2, C=5 and D=0. This remapping happens only on
            // import, not in Deserialize or Replace.
            if (EquationHeatCapacity == 1)
            {
                // A fresh instance starts at equation 1, so XML with no EquationHeatCapacity
                // element still takes this branch. With C 7, D 9 and a heatCapacityJ of 4 in the
                // XML, it ends with J 7, C 9 and D 0, and the 4 is lost.
                EquationHeatCapacity = 3;
                HeatCapacityJ = HeatCapacityC;
                // C is copied into J on the previous line before this line overwrites C with D.
                // Swapping the two lines would put D's value into both J and C.
                HeatCapacityC = HeatCapacityD;
                HeatCapacityD = 0;
            }
            // Equation 5 is rewritten as equation 3 by moving D into J and clearing D. For
            // example, D=4 becomes J=4 and D=0. A component already rewritten from 1 is now 3, so
            // it never enters this branch as well.
            if (EquationHeatCapacity == 5)
            {
                // C is left untouched in this branch, unlike equation 1, so only the D slot moves.
                EquationHeatCapacity = 3;
                HeatCapacityJ = HeatCapacityD;
                HeatCapacityD = 0;
            }
        }

        /// <summary>
        /// This appends one Component element with a child per value under topLevel. The element
        /// names are the ones ImportProcessComponent recognises.
        /// </summary>
        public void ExportProcessComponent(XmlDocument componentXMLdocument, XmlElement topLevel)
        {
            // The outer element and one of its children are both named "Component". Import looks
            // only at the children of the node it is given.
            XmlElement newComponent = componentXMLdocument.CreateElement(string.Empty, "Component", string.Empty);
            // The empty element is attached to topLevel first and filled afterwards, which gives
            // the same tree as filling it before attaching it.
            topLevel.AppendChild(newComponent);

            //component data
            XmlElement childnode = componentXMLdocument.CreateElement(string.Empty, "ChemicalFormulaName", string.Empty);
            // CreateTextNode keeps the raw string, and characters such as < and & are escaped as
            // entities when the document is written out.
            childnode.AppendChild(componentXMLdocument.CreateTextNode(ChemicalFormulaName));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "ChemicalFormula", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(ChemicalFormula));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "State", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(State));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "Component", string.Empty);
            // This inner Component element carries the Component property, and
            // ImportProcessComponent reads it through its "component" branch.
            childnode.AppendChild(componentXMLdocument.CreateTextNode(Component));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "Database", string.Empty);
            // The element is spelled Database while the property is DataBase. Import lowercases
            // the name to "database", so they match.
            childnode.AppendChild(componentXMLdocument.CreateTextNode(DataBase));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "Source", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(Source));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "Density", string.Empty);
            // Numbers are written with the invariant culture, so the file reads the same on any
            // machine.
            childnode.AppendChild(componentXMLdocument.CreateTextNode(Density.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "Enthalpy", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(Enthalpy.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);


            childnode = componentXMLdocument.CreateElement(string.Empty, "Entropy", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(Entropy.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "GibbsFreeEnergy", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(GibbsFreeEnergy.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "EquationHeatCapacity", string.Empty);
            // The equation is exported as stored. If it is 1 or 5, importing the element later
            // rewrites it to 3 and shifts the coefficients. For example, equation 5 with D 4 and J
            // 0 comes back as equation 3 with J 4 and D 0.
            childnode.AppendChild(componentXMLdocument.CreateTextNode(EquationHeatCapacity.ToString()));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatCapacityA", string.Empty);
            // Element names from here on mix cases, such as heatCapacityA and gibbsA. Only their
            // lowercased form has to match the import branches.
            childnode.AppendChild(componentXMLdocument.CreateTextNode(heatCapacityA.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatCapacityB", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(heatCapacityB.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatCapacityC", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(heatCapacityC.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatCapacityD", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(heatCapacityD.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatCapacityE", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(heatCapacityE.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatCapacityF", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(heatCapacityF.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatCapacityG", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(heatCapacityG.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatCapacityH", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(heatCapacityH.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatCapacityI", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(heatCapacityI.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatCapacityJ", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(heatCapacityJ.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "gibbsA", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(gibbsA.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "gibbsB", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(gibbsB.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "gibbsC", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(gibbsC.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "gibbsD", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(gibbsD.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "gibbsE", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(gibbsE.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "gibbsF", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(gibbsF.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "gibbsG", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(gibbsG.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lc0", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lc0.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lc1", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lc1.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lc2", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lc2.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lc3", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lc3.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lc4", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lc4.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcTmax", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcTmax.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcTmin", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcTmin.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcwmax", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcwmax.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);


            childnode = componentXMLdocument.CreateElement(string.Empty, "meltingPoint", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(meltingPoint.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "boilingPoint", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(boilingPoint.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "temperatureMin", string.Empty);
            // The bounds are written even while they still hold the initial 298, so a re-import
            // reproduces 298 rather than leaving the target's own value.
            childnode.AppendChild(componentXMLdocument.CreateTextNode(temperatureMin.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "temperatureMax", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(temperatureMax.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            // heatDilutionCheck and exoEndo have no element in this export. An import into a fresh
            // instance leaves them at false and 1.
            childnode = componentXMLdocument.CreateElement(string.Empty, "heatdilutiona", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(HeatDilutionA.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatdilutionb", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(HeatDilutionB.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatdilutionc", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(HeatDilutionC.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatdilutiond", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(HeatDilutionD.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatdilutione", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(HeatDilutionE.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatdilutionf", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(HeatDilutionF.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "heatdilutiong", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(HeatDilutionG.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "antoinea", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(antoineA.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "antoineb", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(antoineB.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "antoinec", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(antoineC.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "antoinetmin", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(antoineTmin.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "antoinetmax", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(antoineTmax.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            // The lcCp limits are written TMax, TMin, WMax here. Import matches by name, so that
            // order does not matter for it.
            childnode = componentXMLdocument.CreateElement(string.Empty, "lccp1", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcCp1.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lccp2", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcCp2.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lccp3", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcCp3.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lccp4", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcCp4.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lccp5", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcCp5.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lccp6", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcCp6.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lccptmax", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcCpTMax.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lccptmin", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcCpTMin.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lccpwmax", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcCpWMax.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcv1", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcV1.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcv2", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcV2.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcv3", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcV3.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcv4", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcV4.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcv5", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcV5.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcv6", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcV6.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcvtmax", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcVTMax.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcvtmin", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcVTMin.ToString(CultureInfo.InvariantCulture)));
            newComponent.AppendChild(childnode);

            childnode = componentXMLdocument.CreateElement(string.Empty, "lcvwmax", string.Empty);
            childnode.AppendChild(componentXMLdocument.CreateTextNode(lcVWMax.ToString(CultureInfo.InvariantCulture)));
            // Charge, MolarMass, Active and RateUnits are not exported, so they survive only
            // through the archive.
            newComponent.AppendChild(childnode);


        }

		private bool deserializing;

		/// <summary>
		/// This flag is only stored here; nothing in this class reads it.
		/// </summary>
		public bool Deserializing
		{
			get { return deserializing; }
			set { deserializing = value; }
		}

		/// <summary>
		/// Every field is a value type, a string or a Type reference, so setting a property on the
		/// clone leaves the original unchanged.
		/// </summary>
		public object Clone()
		{
			// This is a shallow copy. The clone keeps the same ObjectId as the original, so the
			// identifier does not distinguish the two.
			return this.MemberwiseClone();
		}

		public void RebuildAttributes() { }

		/// <summary>
		/// Only the parameterless constructor assigns this field. Serialize does not write it and
		/// Deserialize does not read it, so an instance built through the archive constructor
		/// reports Guid.Empty.
		/// </summary>
		private Guid objectId;
		public Guid ObjectId { get { return objectId; } }

		protected System.Type defaultType;

		/// <summary>
		/// XmlIgnore keeps this computed property out of XmlSerializer output. It returns the
		/// runtime type, so a subclass reports its own type.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public System.Type Type { get { return GetType(); } }
	}
}
