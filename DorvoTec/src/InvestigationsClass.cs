/*
 * Holds chart data as paired x and y arrays with axis names and a stream tag. XYDatasets groups
 * several such series under one name.
 */
using System.Collections.Generic;

namespace DorvoTec
{
    public class XYDataset
    {
        //constructors
        public XYDataset()
        {
            // The parameterless constructor always makes 1500 points, all set to zero.
            x = new double[1500];
            y = new double[1500];
            for (int i = 0; i < 1500; i++)
            { x[i] = 0.0; y[i] = 0.0; }
        }

        /// <summary>
        /// With n = 0 the arrays are empty; a negative n makes the array allocation throw.
        /// </summary>
        public XYDataset(int n)
        {
            x = new double[n];
            y = new double[n];
            for (int i = 0; i < n; i++)
            { x[i] = 0.0; y[i] = 0.0; }
        }

        public string name = "";
        public string xname = "";
        public string yname = "";
        public double[] x, y;
        public string streamTag;
        /// <summary>
        /// Length is stored apart from the arrays. Neither constructor sets it, so it stays 0 while
        /// x and y hold 1500 or n slots.
        /// </summary>
        private int length;

        //properties

        public int Length
        {
            get
            {
                return length;
            }

            set
            {
                length = value;
            }

        }

        /// <summary>
        /// Name wraps the public field name, so reading or writing either one gives the same value.
        /// </summary>
        public string Name
        {
            set
            {
                name = value;
            }

            get
            {
                return name;
            }
        }
    }

    public class XYDatasets
    {
        //private fields

        private string name = "";

        /// <summary>
        /// Starts as an empty list; the Datasets setter replaces the reference with whatever it is
        /// given, null included.
        /// </summary>
        private List<XYDataset> xYDatasets = new List<XYDataset>();

        //public properties

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public List<XYDataset> Datasets
        {
            get
            {
                return xYDatasets;
            }

            set
            {
                xYDatasets = value;
            }
        }

        public XYDatasets()
        {
        }
    }
}
