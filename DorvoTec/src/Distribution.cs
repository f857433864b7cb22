/*
 * Holds the settings of a size distribution (model name, up to six parameters, size-class range
 * and increment type) and computes from them a list of class sizes and the model's value at each
 * size. Callers set PsdXClasses, PsdMaxXClass and PsdIncrementType and call CalculateXSizes, which
 * rewrites psdMinXClass and fills psdXSizes. CalculateXDistribution then sends each inner size
 * through GetDistributionAtSize to the private model function chosen by psdName, and stores the
 * results in PsdXValues. PsdFunction is passed to every model and picks a density or a cumulative
 * formula. Serialize and Deserialize write and read the state in one fixed order, with version
 * gates so that archives lacking later fields still load.
 */
using System;
using System.Collections;
using IxdaLio.Serialization;

namespace DorvoTec
{
    public class Distribution : ICloneable, IInlineSerialization
    {
		
		/// <summary>
		/// Model inputs whose meaning depends on psdName. Rosin Rammler reads 1 as the scale size
		/// and 2 as the exponent, and Truncated Rosin Rammler adds 3 as the top size. Rosin Rammler
		/// Bimodal reads 1 to 4 as two scale and exponent pairs and 5 as the weight of the first
		/// mode.
		/// </summary>
		private double psdParameter1;
        private double psdParameter2;
		private double psdParameter3;
        private double psdParameter4;
        private double psdParameter5;
		private double psdParameter6;
		/// <summary>
		/// Number of classes CalculateXSizes generates. The increment formulas divide by this count
		/// minus one, so it should be at least 2.
		/// </summary>
		private int psdXClasses;
        /// <summary>
        /// Top class size. CalculateXSizes places the last generated class on this value, up to
        /// rounding, for every increment type.
        /// </summary>
        private double psdMaxXClass;
		/// <summary>
		/// Overwritten by CalculateXSizes through CalculateXLower, so a value set before that call
		/// does not survive it.
		/// </summary>
		private double psdMinXClass;
		
        /// <summary>
        /// These flags sit next to the P100, P80, P50 and P20 sizes; this class only copies and
        /// serializes them.
        /// </summary>
        private bool p100Check;
		private bool p80Check;
		private bool p50Check;
        private bool p20Check;
        private int psdYClasses;
        private double psdMaxYClass;        
        private double psdMinYClass;
        /// <summary>
        /// Only copied in Clone and written to the archive as an int.
        /// </summary>
        private ePSDOrigin psdOrigin;

        // The cycad calculation package needs to have a dynamic object ID.
        Guid objectId;
        bool deserializing;
        

       
        /*
         * Public Properties
         * 
         */
		
		public bool AutoCalculate
		{
			// Stored, cloned and serialized; no calculation in this class reads it.
			get{ return autocalculate; }
			set{ autocalculate = value; }
		}
        public int PsdDimension
        {
            get { return psdDimension; }
            set { psdDimension = value; }
        }
		
		
		/// <summary>
		/// "Density" makes each model return a density; "Probability" or "Distribution" makes it
		/// return the cumulative fraction. Any other string leaves most models at their initial 0.
		/// </summary>
		public string PsdFunction
		{
			get	{return psdFunction;}
			set	{psdFunction = value;}
		}

        public string PsdMethod
        {
            get { return psdMethod; }
            set { psdMethod = value; }
        }

        public string PsdType
        {
            get { return psdType; }
            set { psdType = value; }
        }

        /// <summary>
        /// "Tyler" and "Geometric" select ratio steps in CalculateXLower and size_at_point; any
        /// other string falls through to linear steps.
        /// </summary>
        public string PsdIncrementType
        {
            get { return psdIncrementType; }
            set { psdIncrementType = value; }
        }
        
        public int PsdXClasses
        {
            get
            {
                return this.psdXClasses;
            }
            set
            {
                this.psdXClasses = value;
            }
        }

        public double PsdMaxXClass
        {
            get
            {
                return this.psdMaxXClass;
            }
            set
            {
                this.psdMaxXClass = value; 
            }
        }
        public double PsdMinXClass
        {
            get
            {
                return this.psdMinXClass;
            }
            set
            {
                this.psdMinXClass = value;
            }
        }
        public string PsdUnitXClass
        {
            get
            {
                return this.psdUnitXClass ;
            }
            set
            {
                this.psdUnitXClass = value;
            }
        }
        public int PsdYClasses
        {
            get
            {
                return this.psdYClasses;
            }
            set
            {
                this.psdYClasses = value;
            }
        }
        public double PsdMaxYClass
        {
            get
            {
                return this.psdMaxYClass;
            }
            set
            {
                this.psdMaxYClass = value;
            }
        }
        public double PsdMinYClass
        {
            get
            {
                return this.psdMinYClass;
            }
            set
            {
                this.psdMinYClass = value;
            }
        }
        public string PsdUnitYClass
        {
            get
            {
                return this.psdUnitYClass;
            }
            set
            {
                this.psdUnitYClass = value;
            }
        }
        /// <summary>
        /// The setter stores the caller's list reference, so that list is shared.
        /// CalculateXDistribution may write 0.0 into its first entry.
        /// </summary>
        public ArrayList PsdXSizes
        {
            get
            {
                return psdXSizes;
            }
            set
            {
                psdXSizes = value;
            }
        }
        public ArrayList PsdYSizes
        {
            get
            {
                return psdYSizes;
            }
            set
            {
                psdYSizes = value;
            }
        }

		/// <summary>
		/// GetDistributionAtSize picks the model by exact string match on this value; a name that
		/// matches none yields 0 at every size.
		/// </summary>
		public string PsdName
		{
			get
			{
				return psdName;
			}
			set
			{
				psdName = value;
			}
		}
        public double PsdParameter1
        {
            get
            {
                return psdParameter1;
            }
            set
            {
                psdParameter1 = value;
            }
        }

        public double PsdParameter2
        {
            get
            {
                return psdParameter2;
            }
            set
            {
                psdParameter2 = value;
            }
        }
        public double PsdParameter3
        {
            get
            {
                return psdParameter3;
            }
            set
            {
                psdParameter3 = value;
            }
        }
        public double PsdParameter4
        {
            get
            {
                return psdParameter4;
            }
            set
            {
                psdParameter4 = value;
            }
        }

        public double PsdParameter5
        {
            get
            {
                return psdParameter5;
            }
            set
            {
                psdParameter5 = value;
            }
        }
        public double PsdParameter6
        {
            get
            {
                return psdParameter6;
            }
            set
            {
                psdParameter6 = value;
            }
        }

		/// <summary>
		/// The P sizes are LengthAndUnit references; Clone hands the same objects to the copy
		/// instead of duplicating them.
		/// </summary>
		public LengthAndUnit P100
		{
            get
            {
                return p100;
            }
			set
			{
				p100 = value;
			}
		}
		
		public LengthAndUnit P80
		{
			get{ return p80;}
            set
            {
                p80 = value;
            }
		}

		public LengthAndUnit P50
		{
			get{ return p50;}
            set
            {
                p50 = value;
            }
		}
		public LengthAndUnit P20
		{
			get{ return p20;}
            set
            {
                p20 = value;
            }
		}
		
		public bool P100Check
		{
			get{ return p100Check; }
			set{ p100Check = value;}
		} 
		
		public bool P80Check
		{
			get{ return p80Check; }
			set{ p80Check = value;}
		} 
		
		public bool P50Check
		{
			get{ return p50Check; }
			set{ p50Check = value;}
		} 
		
		public bool P20Check
		{
			get{ return p20Check; }
			set{ p20Check = value;}
		} 

        public ePSDOrigin PSDOrigin
        {
            get { return psdOrigin; }
            set { psdOrigin = value; }
        }


        /// <summary>
        /// When the field is null, builds one 0.0 entry per current psdXSizes element, so the
        /// result is as long as the size list. The field starts as an empty list, so this only runs
        /// after the setter has stored null.
        /// </summary>
        public ArrayList PsdXValues
        {
            get
            {
                if (psdXValues == null)
                {
                    psdXValues = new ArrayList();
                    foreach (double d in psdXSizes)
                    {
                        double p = 0.00;
                        psdXValues.Add(p);
                    }
                }

                return psdXValues;
            }
            set
            {
                psdXValues = value;
            }
        }


        /// <summary>
        /// Zero-fills on null in the same way as PsdXValues, one entry per element of psdXSizes.
        /// </summary>
        public ArrayList PsdXDensityValues
        {
            get
            {
                if (psdXDensityValues == null)
                {
                    psdXDensityValues = new ArrayList();
                    foreach (double d in psdXSizes)
                    {
                        double p = 0.00;
                        psdXDensityValues.Add(p);
                    }
                }

                return psdXDensityValues;
            }
            set
            {
                psdXDensityValues = value;
            }
        }

        /// <summary>
        /// Each list starts empty, not null. Entries are boxed doubles, and Serialize casts each
        /// one back to double, so only doubles may be added.
        /// </summary>
        private ArrayList psdXSizes = new ArrayList();
        private ArrayList psdYSizes = new ArrayList();
        private ArrayList psdXValues = new ArrayList();
        private ArrayList psdYValues = new ArrayList();
        private ArrayList psdXDensityValues = new ArrayList();

        /// <summary>
        /// With these defaults a new object describes a linear, continuous Rosin Rammler cumulative
        /// curve. rosin_rammler needs both of its parameters above 0, so it returns 0 until they
        /// are set.
        /// </summary>
        private int           psdDimension = 1;
        private string        psdFunction = "Distribution";
        private string        psdMethod = "Continuous";
        private string        psdType = "Size";
        private string        psdIncrementType = "Linear";
        private string        psdName = "Rosin Rammler";
		private bool          autocalculate = true;	
		private string psdUnitXClass = "micron";
		private LengthAndUnit p100 = new LengthAndUnit("0.0", "micron");
		private LengthAndUnit p80 = new LengthAndUnit("0.0", "micron");
		private LengthAndUnit p50 = new LengthAndUnit("0.0", "micron");
		private LengthAndUnit p20 = new LengthAndUnit("0.0", "micron");
        private string psdUnitYClass ="micron";


        /*
         * Public API
         * 
         */
        public Guid ObjectId
        {
            // Set to a new Guid by the public constructor. Clone keeps the same value, because
            // MemberwiseClone copies the field and nothing reassigns it.
            get
            {
                return objectId;
            }
        }
       
        /// <summary>
        /// MemberwiseClone copies every field, and the lists are then replaced by their own clones,
        /// so adding to or removing from a list on the copy leaves the source untouched. The
        /// entries are boxed doubles, so sharing them has no effect.
        /// </summary>
        public Object Clone()
        {
            Distribution clone = this.MemberwiseClone() as Distribution;
            clone.psdYSizes = (ArrayList)this.psdYSizes.Clone();
            clone.psdXSizes = (ArrayList)this.psdXSizes.Clone();
            
            // Goes through the property getters, so a null X or density list is zero-filled before
            // Clone is called on it.
            clone.psdXValues = (ArrayList)this.PsdXValues.Clone();
            clone.psdXDensityValues = (ArrayList)this.PsdXDensityValues.Clone();
            clone.psdYValues = (ArrayList)this.psdYValues.Clone();
            clone.p100Check = this.p100Check;
            clone.p80Check = this.p80Check;
            clone.p50Check = this.p50Check;
            clone.p100 = this.p100;
            clone.p20Check = this.p20Check;
            clone.p80 = this.p80;
            clone.p50 = this.p50;

            clone.PsdUnitXClass = this.psdUnitXClass;
            clone.PsdUnitYClass = this.psdUnitYClass;
            clone.psdOrigin = this.psdOrigin;

            return clone;
        }
        /// <summary>
        /// Each object made through this constructor gets its own ObjectId. All other state comes
        /// from the field initialisers.
        /// </summary>
        public Distribution()
        {
            objectId = Guid.NewGuid();
        }

        /// <summary>
        /// Assigns nothing, so the field initialisers give the defaults and objectId stays at the
        /// default Guid value.
        /// </summary>
        protected Distribution(StructuredDeserializationArchive archive)
        {
        }
       
        public bool Deserializing
        {
            set { deserializing = value; }
            get { return deserializing; }
        }

        #region XSizes,YSizes,  XDensity  and XValues 
        /// <summary>
        /// Rebuilds PsdXValues with one value per entry of psdXSizes, so CalculateXSizes must run
        /// first. Example: sizes 0, 25, 50, 75, 100 under Rosin Rammler with q=50, p=1 and
        /// "Distribution" give 0, 0.3935, 0.6321, 0.7769, and then 1 for the last size, which is
        /// forced.
        /// </summary>
        public void CalculateXDistribution()
        {
            // compute obversational distribution 
            // first check for consistency and number of elements
            if (psdXValues == null)
            {
                return;
            }
            double lowerlimit = 0, upperlimit = 0;


            double val;
            double distvalue = 0.00;

            // ArrayList throws if Capacity is set below Count, so Clear comes first. After Clear,
            // only a negative class count can make the Capacity assignment throw.
            PsdXValues.Clear();
            PsdXValues.Capacity = psdXClasses;
            for (int i = 0; i < psdXSizes.Count; i++)
            {
                val = (double)psdXSizes[i];

                if (i == 0)
                {


                    // Writes the zero back into psdXSizes itself, so the first class of the stored
                    // size list always starts at 0.
                    if (val != 0.0)
                    {
                        psdXSizes[i] = 0.00;
                    }



                    distvalue = 0.00;
                }
                else if (i == psdXSizes.Count - 1)
                {
                    // The last class is set to 1 whatever the model returns, so the curve always
                    // ends at 1. With a single size, the i == 0 branch runs first and the list
                    // holds just 0.
                    distvalue = 1.00;

                }
                else
                {
                    // Only inner sizes reach the model. It gets the current psdFunction, so a
                    // "Density" setting stores densities here.
                    distvalue = GetDistributionAtSize(val);
                }

                PsdXValues.Add(distvalue);
            }

        }

        /// <summary>
        /// Returns the value of the model named by psdName at one size, using the stored parameters
        /// and psdFunction. An unknown name returns 0.0.
        /// </summary>
        public double GetDistributionAtSize(double size)
        {
            double distvalue=0.00;
            // The first two names are tested by separate if statements. For them the else-if chain
            // below matches nothing, so their value is kept.
            if (psdName == "Rosin Rammler")
            {

                distvalue = rosin_rammler(size, psdParameter1, psdParameter2, psdFunction);
            }    
            if (psdName == "Rosin Rammler D80")
            {
                distvalue = rosin_rammlerD80(size, psdParameter1, psdParameter2, psdFunction);
            }

            if (psdName == "Truncated Rosin Rammler")
            {

                distvalue = truncatedrosin_rammler(size, psdParameter1, psdParameter2, psdParameter3, psdFunction);
            }
            else if (psdName == "Rosin Rammler Bimodal")
            {
                distvalue = rosin_rammler_bimodal(size, psdParameter1, psdParameter2, psdParameter3, psdParameter4, psdParameter5, psdFunction);
            }
            else if (psdName == "Truncated Logistic")
            {
                distvalue = truncatedlogistic(size, psdParameter1, psdParameter2, psdParameter3, psdFunction);
            }
            else if (psdName == "Logistic")
            {
                distvalue = logistic(size, psdParameter1, psdParameter2, psdFunction);
            }
            else if (psdName == "Log-Normal")
            {
                distvalue = log_normal(size, psdParameter1, psdParameter2, psdFunction);
            }
            else if (psdName == "Logarithmic")
            {
                distvalue = logarithmic(size, psdParameter1, psdParameter2, psdFunction);
            }
            else if (psdName == "Gaudin-Meloy")
            {
                distvalue = gaudinmeloy(size, psdParameter1, psdParameter2, psdFunction);
            }

            else if (psdName == "Triangular")
            {
                distvalue = triangular(size, psdParameter1, psdParameter2, psdParameter3, psdFunction);
            }
            else if (psdName == "Spike")
            {
                distvalue = spike(size, psdParameter1, psdParameter2, psdFunction);
            }
            else if (psdName == "Rosin Rammler Sharpness Index")
            {
                distvalue = rosin_rammlerSI(size, psdParameter1, psdParameter2, psdParameter3, psdFunction);
            }
            else if (psdName == "Swebrec")
            {
                distvalue = swebrec(size, psdParameter1, psdParameter2, psdParameter3, psdFunction);
            }
            else if (psdName == "Gaudin-Schumann")
            {
                // The two Gaudin Schumann spellings both route to gatesgaudin.
                distvalue = gatesgaudin(size, psdParameter1, psdParameter2, psdFunction);
            }
            else if (psdName == "Gates Gaudin Schumann")
            {
                distvalue = gatesgaudin(size, psdParameter1, psdParameter2, psdFunction);
            }
            else if (psdName == "Harris")
            {
                distvalue = harris(size, psdParameter1, psdParameter2, psdFunction);
            }
            return distvalue;
        }
        #endregion

        // This method creates the size distribution and assigns Uppersize and Lower size
        // Note:Calculate method will create whole distribution after calling this method

        // Distribution Parameters are
        // Number of classes , Maximum Class ,Minimum Class , Increment Type    
        // Specify Only Number of classes  and Maximum Class in Caller Function
        public void CalculateXSizes()
        {
            // Clears first, so the list ends up with exactly psdXClasses entries. Example with
            // Linear, 5 classes and max 100: the lower bound is 0 and the sizes are 0, 25, 50, 75,
            // 100.
            this.psdXSizes.Clear();

            // The lower bound is derived from the maximum so that the stepping in size_at_point
            // lands the last class, index psdXClasses - 1, on psdMaxXClass.
            this.psdMinXClass = this.CalculateXLower(this.psdMaxXClass, this.psdIncrementType);

            double val;
            for (int i = 0; i < psdXClasses; i++)
            {
                val = size_at_point(i, psdXClasses, this.psdMaxXClass, this.psdMinXClass, this.psdIncrementType);

                psdXSizes.Add(val);

            }

        }

        // This method calculates lower size   bsaed on upper size when lower size is not present
        private double CalculateXLower(double upper , string type)
        {
            double lower = 0;

            // calculating lower  if we don't have lower size
            if (type == "Tyler")
            {
                // The Tyler step is the fourth root of 2, about 1.1892 per class. Dividing the top
                // size by that step raised to classes minus two makes index classes - 1 return the
                // top size. Example: 5 classes and upper 100 give z3 = 2^0.75 = 1.6818 and lower =
                // 59.46, so the sizes are 0, 59.46, 70.71, 84.09, 100.
                double z2, z3;
                z2 = (double)(this.PsdXClasses - 1);       //  for tyler
                z3 = Math.Pow(Math.Sqrt(Math.Sqrt(2.0)), z2 - 1.0);   // we are multiplying
                lower = (double)upper / z3;

            }
            else if(type == "Geometric")
            {
                double z2,z4;

                // lower is 2 to the power log2(upper)/(classes - 1), which is exactly the first
                // step size_at_point uses. Example: upper 16 and 5 classes give z4 = 1 and lower =
                // 2, so the sizes are 0, 2, 4, 8, 16. upper must be above 0 for the logarithm.
                z2 = (double)this.PsdXClasses;       //  for GEOMETRIC
                z4 = Math.Log(upper) / Math.Log(2.0) / (z2 - 1.0); //*** ymax=10000,ymin=20.351702374824432526,z4=1.2039728043259361
                lower = (double)Math.Pow(2.0, z4);//*** ymin=20.351702374824432526,z4=1.2039728043259361
            }
            else
            {

                // Algebraically this is upper minus upper, so lower comes out 0 or a rounding
                // residue. size_at_point treats any value below 0.000001 as a zero lower bound.
                double increm = upper / (this.PsdXClasses - 1);
                lower = upper - (increm * (this.PsdXClasses - 1));
            }
            return lower;
      
        }

        // This method generates Upper Sizes using Uppersize , Lowersize , Number and Incrementtype
        // This method is called 
        // For P100 Bins   ---  specify i=1, nSize =2 , upper = 12.00  006.00 (12 will be neglected ) , lower = .037 , type Linear
        private double size_at_point(int i, int nSize, double upper, double lower, string type)
        {

        // general Generation
            double s = 0.0, increm;
            // Index 0 is always 0 for every increment type, so the first class is a zero size.
            if (i == 0)
            {
                s = 0.0;
            }
            else if (i>0)
            {
                // Indexes above nSize are clamped to nSize, so they repeat the size at nSize.
                if (i > nSize)
                {
                    i = nSize;
                }
                if (type == "Tyler")
                {
                    // Each index above 1 multiplies lower by another fourth root of 2, so index 1
                    // returns lower itself.
                    s = lower * Math.Pow(Math.Sqrt(Math.Sqrt(2.0)), (double)(i - 1));
                }
                else if (type == "Geometric")
                {
                    double k;
                    // The step exponent k matches the z4 that CalculateXLower derives, so s equals
                    // 2^(k*i) and index nSize - 1 returns upper.
                    k = Math.Log(upper) / Math.Log(2.0) / (nSize - 1);
		            s = lower * Math.Pow(2.0, k * (i - 1));  //***ymin=20.351702374824432526,ymax=10000
                }
                else
                {// For Linear Classes
                    // A near-zero lower bound, including the rounding residue from
                    // CalculateXLower, spreads the sizes evenly from 0. Example: upper 100 and
                    // nSize 5 give an increment of 25 and sizes 25, 50, 75, 100 for indexes 1 to
                    // 4.
                    if (lower < 0.000001)
                    {
                        increm = (upper - 0.0) / (nSize - 1);
                        s = lower + (increm * i);
                    }
                    else
                    {
                        // With a real lower bound, index 2 maps to lower and index nSize maps to
                        // upper. Example: lower 10, upper 40 and nSize 5 give an increment of 10
                        // and sizes 10, 20, 30, 40 for indexes 2 to 5.
                        increm = (upper - lower) / (nSize - 2);

                        s = lower + increm * (i -2);
                    }
                }

            }
            return s;
        }


        /// <summary>
        /// Weighted mix of two Rosin Rammler curves, both evaluated with the same text, so the mix
        /// works for density and cumulative alike. Example: weight 0.3 gives 0.3*F1 + 0.7*F2.
        /// </summary>
        private double rosin_rammler_bimodal(double s, double q_1, double p_1, double q_2, double p_2, double weight, string text)
        {
            double y = 0.0, y_1 = 0.0, y_2 = 0.0;

            y_1 = rosin_rammler(s, q_1, p_1, text);
            y_2 = rosin_rammler(s, q_2, p_2, text);

            y = weight * y_1 + (1 - weight) * y_2;

            return y;
        }

        /// <summary>
        /// The cumulative form is 1 - exp(-(s/q)^p), so at s = q it is 1 - e^-1 = 0.632 for any p.
        /// Any parameter at or below 0 gives 0.
        /// </summary>
        private double rosin_rammler(double s, double q, double p, string text)
        {
            double y = 0.0;

            if ((p > 0) && (q > 0))
            {

                if (text == "Density")
                {
                    y = p / q * Math.Pow((s / q), p - 1) * Math.Exp(-Math.Pow((s / q), p));
                    // For p below 1, (s/q)^(p-1) is infinite at s = 0. The density is therefore
                    // forced to 0 at or below zero size after it is computed.
                    if (s <= 0) 
                        y = 0;
                }
                else if ((text == "Probability") || (text == "Distribution"))
                {
                    y = 1.0 - Math.Exp(-Math.Pow((s / q), p));

                }

            }

            return y;
        }

        /// <summary>
        /// Same as rosin_rammler with the exponent scaled by 1.609. At s = q this gives 1 -
        /// exp(-1.609), about 0.80, so q acts as the size 80 percent of the way up the curve.
        /// </summary>
        private double rosin_rammlerD80(double s, double q, double p, string text)
        {
            double y = 0.0;

            if ((p > 0) && (q > 0))
            {

                if (text == "Density")
                {
                    y = 1.609 * p / q * Math.Pow((s / q), p - 1) * Math.Exp(-1.609 * Math.Pow((s / q), p));
                    if (s <= 0)
                        y = 0;
                }
                else if ((text == "Probability") || (text == "Distribution"))
                {
                    y = 1 - Math.Exp(-1.609 * Math.Pow((s / q), p));

                }

            }

            return y;
        }

        private double truncatedrosin_rammler(double s, double q, double p, double dmax, string text)
        {
            double y = 0.0, v1 = 0.0, v2 = 0.0, n = 0.0, ndash = 0.0;

            // Returns before the density formula, which divides by s.
            if (s <= 0)
            {
                y = 0;
                return y;
            }

            // n = s/(dmax - s) maps sizes from 0 to dmax onto 0 to infinity, and ndash applies the
            // same map to q. Example: dmax 100, q 50, s 50 give n = ndash = 1 and a cumulative
            // value of 1 - e^-1 = 0.632.
            v1 = s / dmax;
            n = v1 / (1 - v1);
            v2 = q / dmax;
            ndash = v2 / (1 - v2);

            if ((p > 0) && (q > 0))
            {
                if (s < dmax)
                {
                    if (text == "Density")
                    {
                        y = dmax / ((dmax / s - 1) * (dmax / s - 1)) * 1 / (s * s) * p / ndash * (Math.Pow((n / ndash), p - 1) * Math.Exp(-Math.Pow((n / ndash), p)));
                    }
                    else if ((text == "Probability") || (text == "Distribution"))
                    {
                        y = 1.0 - Math.Exp(-Math.Pow((n / ndash), p));
                    }


                }
                else if (s > dmax)
                {
                    if (text == "Density")
                    {
                        y = 0;
                    }
                    else if ((text == "Probability") || (text == "Distribution"))
                    {
                        y = 1;
                    }
                }

            }

            return y;
        }

        /// <summary>
        /// Logistic curve in the same dmax-stretched coordinate as truncatedrosin_rammler. At s =
        /// q, n equals ndash and the cumulative value is 1/(1+1) = 0.5. Sizes at or above dmax take
        /// the else branch: density 0, cumulative 1.
        /// </summary>
        private double truncatedlogistic(double s, double q, double p, double dmax, string text)
        {
            double y = 0.0, v1 = 0.0, v2 = 0.0, n = 0.0, ndash = 0.0;
            if ((p > 0) && (q > 0))
            {
                v1 = s / dmax;
                n = v1 / (1 - v1);
                v2 = q / dmax;
                ndash = v2 / (1 - v2);
                if (s < dmax)
                {
                    if (text == "Density")
                    {
                        double y_1, y_2, y_3;
                        y_1 = dmax / ((dmax / s - 1) * (dmax / s - 1)) * 1 / (s * s);
                        y_2 = 1 / (1 + Math.Pow((n / ndash), -p));
                        y_3 = p / ndash * Math.Pow((n / ndash), -p - 1);
                        y = y_2 * y_2 * y_3 * y_1;
                        // Forced to 0 after the computation, since y_1 divides by s and is not
                        // finite at s = 0.
                        if (s <= 0)
                            y = 0;
                    }
                    else if ((text == "Probability") || (text == "Distribution"))
                    {
                        y = 1 / (1 + Math.Pow((n / ndash), -p));
                    }
                }
                else
                { if (text == "Density") { y = 0; } 
                  else if ((text == "Probability") 
                      || (text == "Distribution")) { y = 1; } }

            }

            return y;
        }

        private double log_normal(double s, double q, double p, string text)
        {
         

            double y = 0.0;
            double z = 0.0;

            // Returns 0 before Math.Log, which is undefined for sizes at or below 0.
            if (s <= 0)
            {
                return y;
            }

            if ((p > 0) && (q > 0))
            {
                // q is the mean and p the standard deviation of ln(size). At s = e^q, z is 0 and
                // the cumulative value is 0.5 * (1 + erf(0)), about 0.5.
                z = (Math.Log(s) - q) / (p * Math.Sqrt(2.0));
                if (text == "Density")
                {
                }
                else if ((text == "Probability") || (text == "Distribution"))
                {
                    y = 0.5 * (1 + erf(z));
                }

            }

            return y;
        }

        /// <summary>
        /// The cumulative value is 0.5 at s = q. At s = 0, Math.Pow(0, -p) is positive infinity, so
        /// 1/(1 + infinity) gives 0 with no special case.
        /// </summary>
        private double logistic(double s, double q, double p, string text)
        {
            double y = 0.0;

            if ((p > 0) && (q > 0))
            {

                if (text == "Density")
                {
                    double y_1 = 1 / (1 + Math.Pow((s / q), -p));
                    double y_2 = p / q * Math.Pow((s / q), -p - 1);
                    y = y_1 * y_1 * y_2;
                    if (s <= 0)
                        y = 0;
                }
                else if ((text == "Probability") || (text == "Distribution"))
                {
                    y = 1 / (1 + Math.Pow((s / q), -p));
                }

            }

            return y;
        }

        /// <summary>
        /// The cumulative value is (s/q)^p up to q. Example: q 100, p 0.5, s 25 give 0.5. Above q,
        /// the density stays at its initial 0.
        /// </summary>
        private double logarithmic(double s, double q, double p, string text)
        {
            double y = 0.0;

            if ((p > 0) && (q > 0))
            {
                // Above q, the density is 0 and the cumulative value is 1.
                if (s <= q)
                {
                    if (text == "Density")
                    {
                        y = Math.Pow((s / q), p - 1) / q * p;
                        if (s <= 0)
                            y = 0;

                    }
                    else if ((text == "Probability") || (text == "Distribution"))
                    {
                        y = Math.Pow((s / q), p);
                    }

                }
                else if ((text == "Probability") || (text == "Distribution"))
                {
                    y = 1;
                }

            }

            return y;
        }

        /// <summary>
        /// The cumulative value is 1 - (1 - s/q)^p up to q and 1 above it. Example: q 100, p 2, s
        /// 50 give 1 - 0.25 = 0.75.
        /// </summary>
        private double gaudinmeloy(double s, double q, double p, string text)
        {
            double y = 0.0;

            if ((p > 0) && (q > 0))
            {
                if (text == "Density")
                {
                    if (s <= q)
                    {
                        y = Math.Pow((1.0 - s / q), p - 1) / q * p;
                        if (s <= 0)
                            y = 0; 
                    }
                    else
                    {
                        y = 0;
                    }


                }
                else if ((text == "Probability") || (text == "Distribution"))
                {
                    if (s <= q)
                    {
                        y = 1.0 - Math.Pow((1.0 - s / q), p);
                    }
                    else
                    {
                        y = 1;
                    }

                }

            }

            return y;
        }

        /// <summary>
        /// Same curve as gaudinmeloy: 1 - (1 - s/q)^p up to q. Example: q 100, p 3, s 50 give 1 -
        /// 0.125 = 0.875.
        /// </summary>
        private double harris(double s, double q, double p, string text)
        {
            double y = 0.0;

            if ((p > 0) && (q > 0))
            {

                // Above q, the density is 0 and the cumulative value is 1.
                if (s <= q)
                {
                    if (text == "Density")
                    {
                        y = Math.Pow((1 - s / q), p - 1) / q * p;
                        if (s <= 0)
                            y = 0;
                    }
                    else if ((text == "Probability") || (text == "Distribution"))
                    {
                        y = 1 - Math.Pow((1 - s / q), p);
                    }

                }
                else if ((text == "Probability") || (text == "Distribution"))
                {
                    y = 1;
                }

            }

            return y;
        }

        /// <summary>
        /// The cumulative value is (s/q)^p up to q and 1 above it. Example: q 200, p 1, s 50 give
        /// 0.25.
        /// </summary>
        private double gatesgaudin(double s, double q, double p, string text)
        {
            double y = 0.0;


            if ((p > 0) && (q > 0))
            {
                if (text == "Density")
                {
                    if (s <= q)
                    {
                        y = Math.Pow((s / q), p - 1) / q * p;
                        if (s <= 0) 
                            y = 0;
                    }
                    else
                    {
                        y = 0;
                    }

                }
                else if ((text == "Probability") || (text == "Distribution"))
                {
                    if (s <= q)
                    {
                        y = Math.Pow((s / q), p);
                    }
                    else
                    {
                        y = 1;
                    }
                }

            }

            return y;
        }

        /// <summary>
        /// a is the lower end, c the peak and b the upper end, with all three above 0. Example: a
        /// 1, c 2, b 4 give 1/3 at s = 2 and 1 - 1/6 = 0.8333 at s = 3.
        /// </summary>
        private double triangular(double s, double a, double b, double c, string text)
        {
            double y = 0;


            if ((a > 0) && (b > 0) && (c > 0))
            {
                if (s < a)
                {
                    return 0;
                }
                else if (s >= a && s <= c)
                {
                    if (text == "Density")
                    {
                        y = (2 * (s - a)) / ((b - a) * (c - a));
                    }
                    else if ((text == "Probability") || (text == "Distribution"))
                    {
                        y = ((s - a) * (s - a)) / ((b - a) * (c - a));
                    }
                    return y;
                }
                else if (s > c && s <= b)
                {
                    if (text == "Density")
                    {
                        y = 2 * (b - s) / ((b - a) * (b - c));
                    }
                    else if ((text == "Probability") || (text == "Distribution"))
                    {
                        y = 1 - (((b - s) * (b - s)) / ((b - a) * (b - c)));
                    }
                    return (y);
                }
                else if (s > b)
                {
                    if (text == "Density")
                    {
                        y = 0;

                    }
                    else if ((text == "Probability") || (text == "Distribution"))
                    {
                        y = 1;
                    }

                }
            }

            return y;
        }

        /// <summary>
        /// The density is 1/b on the band from a to a + b. The cumulative value steps from 0 to 1
        /// at size a. Example: a 10, b 2 give 0 at size 9, 1 from size 10 on, and a density of 0.5
        /// inside the band.
        /// </summary>
        private double spike(double s, double a, double b, string text)
        {
            double y = 0;

            if (s < a)
            {
                return 0;
            }
            else if (s >= a && s <= a + b)
            {
                if (text == "Density")
                {
                    y = 1 / b;
                }
                else if ((text == "Probability") || (text == "Distribution"))
                {
                    y = 1;
                }
                return y;
            }
            else if (s > a + b)
            {
                if (text == "Density")
                {
                    y = 0;

                }
                else if ((text == "Probability") || (text == "Distribution"))
                {
                    y = 1;
                }
                return y;
            }
            return y;
        }
        private double rosin_rammlerSI(double size, double psdParameter1, double psdParameter2, double psdParameter3, string text)
        {
            double y = 0.0;

            // Only a cumulative form exists; "Density" returns 0.
            if ((text == "Probability") || (text == "Distribution"))
            {

                double sizeSys = psdParameter1;
                double shapeSys = psdParameter2;
                double percentSI = psdParameter3;
                percentSI = Math.Max(0.00, percentSI);
                percentSI = Math.Min(100.00, percentSI);
                // Percentages outside 1 to 99 become 50. At 100, ln(0) would be minus infinity,
                // and at 0, ln(1) is 0, which would make the curve 0 at every size.
                if (percentSI < 1.00 || percentSI > 99.00)
                {
                    percentSI = 50.00;
                }
                double Xs, shapeRat;

                Xs = Math.Log(1.00 - (percentSI / 100.00));
                // A shapeSys strictly between 0 and 1 gives a positive exponent. Example: 0.5
                // gives -1.572/ln(0.5) = 2.268. Values below 0 and above 1 are pinned to 0.0001
                // and 0.99999.
                if (shapeSys < 0.00)
                {
                    shapeRat = 0.0001;
                }
                else if (shapeSys > 1.00)
                {
                    shapeRat = 0.99999;
                }

                else
                {
                    shapeRat = (-1.572 / (Math.Log(shapeSys)));
                }

                if ((sizeSys > 0) && (shapeRat > 0))
                {
                    // At size = sizeSys this is 1 - (1 - percentSI/100), so sizeSys is the size
                    // reached by percentSI percent. Example: 80 gives 0.80 there.
                    y = 1.0 - Math.Exp(Xs * (Math.Pow((size / sizeSys), (shapeRat))));

                }
            }
            return y;
        }

        // This method is for Swebrec Function
        // Parameter x50 Value at 50 percentage passing
        // Parameterr b
        // Parameter xmax
        private double swebrec(double size, double x50, double b, double xmax, string text)
        {
            double y = 0.0;

            if ((text == "Probability") || (text == "Distribution"))
            {
                // The cumulative value is 1/(1 + (ln(xmax/size)/ln(xmax/x50))^b), so at size = x50
                // the ratio is 1 and the value is 0.5. Sizes at or below 0 stay 0.
                if (size > 0 && x50 > 0 && xmax > 0)
                {
                    double xv1 = 0.0, xv2 = 0.0;
                    xv1 = Math.Log(xmax / size);
                    xv2 = Math.Log(xmax / x50);
                    y = (1.0 / (1.0 + Math.Pow((xv1 / xv2), b)));
                    // The override is needed because at or above xmax the log ratio is zero or
                    // negative, and Math.Pow of a negative base with a fractional b gives NaN.
                    if (size >= xmax)
                    {
                        y = 1.0;
                    }
                }
            }
            return y;
        }
         

        /// <summary>
        /// Polynomial approximation of the error function; log_normal uses it to compute its
        /// cumulative value. Example: erf(0) gives t = 1 and 1 minus the sum of a1 to a5, about
        /// 1e-9, so nearly 0.
        /// </summary>
        static private double erf(double x)
        {
            // constants
            double a1 = 0.254829592;
            double a2 = -0.284496736;
            double a3 = 1.421413741;
            double a4 = -1.453152027;
            double a5 = 1.061405429;
            double p = 0.3275911;

            // Save the sign of x
            int sign = 1;
            // The function is odd, erf(-x) = -erf(x), so the formula runs on |x| and the saved
            // sign is applied to the result.
            if (x < 0)
                sign = -1;
            x = Math.Abs(x);

            // A&S formula 7.1.26
            double t = 1.0 / (1.0 + p * x);
            double y = 1.0 - (((((a5 * t + a4) * t) + a3) * t + a2) * t + a1) * t * Math.Exp(-x * x);

            return sign * y;
        }



        #region IInlineSerialization Members

        /// <summary>
        /// Writes every field in a fixed order that Deserialize reads back field by field. Fields
        /// added later, from psdName onward, sit after the first three parameters, so reordering
        /// any write breaks reading of existing archives.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            
            archive.WriteVersion(2, 0, 0, 9);
            archive.Write(psdDimension);
            archive.Write(psdFunction);
            archive.Write(psdType);
            archive.Write(psdIncrementType);
            archive.Write(psdXClasses);
            archive.Write(psdMaxXClass);
            archive.Write(psdMinXClass);
            archive.Write(this.psdUnitXClass);
 
            archive.Write(psdYClasses);
            archive.Write(psdMaxYClass);
            archive.Write(psdMinYClass);
            archive.Write(this.psdUnitYClass);

            // Each list is written as its count followed by its entries; Deserialize relies on the
            // count to know how many doubles to read.
            archive.Write(psdXSizes.Count);
            int i;
            for (i = 0; i < psdXSizes.Count; ++i)
            {
                archive.Write((double)psdXSizes[i]);
            }
            archive.Write(psdXValues.Count);
            for (i = 0; i < psdXValues.Count; ++i)
            {
                archive.Write((double)psdXValues[i]);
            }

            archive.Write(psdYSizes.Count);
            for (i = 0; i < psdYSizes.Count; ++i)
            {
                archive.Write((double)psdYSizes[i]);
            }
            archive.Write(psdYValues.Count);
            for (i = 0; i < psdYValues.Count; ++i)
            {
                archive.Write((double)psdYValues[i]);
            }

            archive.Write(psdParameter1);
            archive.Write(psdParameter2);
            archive.Write(psdParameter3);

			archive.Write(psdName);
			
			archive.Write(psdMethod);
			
			archive.Write(psdParameter4);
			archive.Write(psdParameter5);
			archive.Write(psdParameter6);
			
			// p80 and p50 and their flags come before the density list, while p100 and p20 are
			// appended at the end. This matches the order of the version gates in Deserialize.
			archive.WriteObject(p80);
			archive.WriteObject(p50);
			
			archive.Write(p80Check);
			archive.Write(p50Check);
			
            archive.Write(psdXDensityValues.Count);
            for (i = 0; i < psdXDensityValues.Count; ++i)
            {
                archive.Write((double)psdXDensityValues[i]);
            }

            archive.Write((int)psdOrigin);

            archive.Write(autocalculate);

            archive.WriteObject(p100);
            archive.Write(p100Check);
            archive.WriteObject(p20);
            archive.Write(p20Check);
        }
         
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            int version = archive.ReadVersion(2,0,0,9);
            psdDimension = archive.ReadInt32();
            psdFunction = archive.ReadString();
            psdType = archive.ReadString();
            psdIncrementType = archive.ReadString();
            psdXClasses = archive.ReadInt32();
            psdMaxXClass = archive.ReadDouble();
            psdMinXClass = archive.ReadDouble();
            psdUnitXClass = archive.ReadString();

            psdYClasses = archive.ReadInt32();
            psdMaxYClass = archive.ReadDouble();
            psdMinYClass = archive.ReadDouble();
            psdUnitYClass = archive.ReadString();

            // The four main lists are emptied so that reading replaces their contents instead of
            // appending to data already held.
            this.psdXSizes.Clear();
            this.psdXValues.Clear();
            this.psdYSizes.Clear();
            this.psdYValues.Clear();
            int i;
            int ndimension ;
            ndimension = archive.ReadInt32();
            for (i = 0; i < ndimension; ++i)
            {
                psdXSizes.Add(archive.ReadDouble());
            }
            ndimension = archive.ReadInt32();
            for (i = 0; i < ndimension; ++i)
            {
                psdXValues.Add(archive.ReadDouble());
            }

            ndimension = archive.ReadInt32();
            for (i = 0; i < ndimension; ++i)
            {
                psdYSizes.Add(archive.ReadDouble());
            }
            ndimension = archive.ReadInt32();
            for (i = 0; i < ndimension; ++i)
            {
                psdYValues.Add(archive.ReadDouble());
            }

            psdParameter1 = archive.ReadDouble();
            psdParameter2 = archive.ReadDouble();
            psdParameter3 = archive.ReadDouble();
			// Each gate guards one group of fields. Their order must match the order of the writes
			// in Serialize, or every later read would be misaligned.
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
	            psdName = archive.ReadString();
	        }
	        if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
	        {
	            psdMethod = archive.ReadString();
	        }
	        if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
	        {
	            psdParameter4 = archive.ReadDouble();
				psdParameter5 = archive.ReadDouble();
				psdParameter6 = archive.ReadDouble();
	        }
	        if (version > DottedVersion.BuildVersion(2, 0, 0, 3))
	        {
	        	p80 = archive.ReadObject() as LengthAndUnit;
	        	p50 = archive.ReadObject() as LengthAndUnit;
	        	
		        p80Check = archive.ReadBoolean();
				p50Check = archive.ReadBoolean();
				
	        }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 4))
            {
                ndimension = archive.ReadInt32();
                for (i = 0; i < ndimension; ++i)
                {
                    this.psdXDensityValues.Add(archive.ReadDouble());
                }
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 5))
            {
                psdOrigin = (ePSDOrigin)archive.ReadInt32();
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 6))
            {
                autocalculate = archive.ReadBoolean();
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 7))
            {                               
                p100 = archive.ReadObject() as LengthAndUnit;
                p100Check = archive.ReadBoolean();
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 8))
            {
                p20 = archive.ReadObject() as LengthAndUnit;
                p20Check = archive.ReadBoolean();
            }
        }
        #endregion

    }
}
