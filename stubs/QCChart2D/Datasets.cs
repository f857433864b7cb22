// Stand-in for the QCChart2D charting library (com.quinncurtis.chart2dnet): the library cannot be
// had here, so this small GDI+ version draws the charts the program builds with it.
namespace com.quinncurtis.chart2dnet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A point of a dataset.
    /// </summary>
    public class Point2D
    {
        public double X;
        public double Y;
    }

    /// <summary>
    /// A view of a dataset's values: reading and writing go to the dataset itself.
    /// </summary>
    public class DoubleArray
    {
        private readonly double[] values;

        internal DoubleArray(double[] values)
        {
            this.values = values;
        }

        public double this[int index]
        {
            get { return this.values[index]; }
            set { this.values[index] = value; }
        }

        public double GetElement(int index)
        {
            return this.values[index];
        }

        public int Length
        {
            get { return this.values.Length; }
        }
    }

    /// <summary>
    /// A named series of x, y points (copied in).
    /// </summary>
    public class SimpleDataset
    {
        internal double[] x = new double[0];
        internal double[] y = new double[0];
        private string name = "";

        public SimpleDataset()
        {
        }

        public SimpleDataset(string name, double[] x, double[] y)
        {
            this.InitDataset(name, x, y);
        }

        public void InitDataset(string name, double[] x, double[] y)
        {
            this.name = name;
            this.x = (double[])x.Clone();
            this.y = (double[])y.Clone();
        }

        public int NumberDatapoints
        {
            get { return Math.Min(this.x.Length, this.y.Length); }
        }

        public int GetNumberDatapoints()
        {
            return this.NumberDatapoints;
        }

        public DoubleArray XData
        {
            get { return new DoubleArray(this.x); }
        }

        public DoubleArray YData
        {
            get { return new DoubleArray(this.y); }
        }

        public void SetDataPoint(int index, Point2D point)
        {
            this.x[index] = point.X;
            this.y[index] = point.Y;
        }

        public double GetDatasetMin(int axis)
        {
            return this.Values(axis).DefaultIfEmpty(0).Min();
        }

        public double GetDatasetMax(int axis)
        {
            return this.Values(axis).DefaultIfEmpty(0).Max();
        }

        private IEnumerable<double> Values(int axis)
        {
            return (axis == ChartObj.X_AXIS ? this.x : this.y).Take(this.NumberDatapoints);
        }
    }

    /// <summary>
    /// Several y series (the rows of a 2-D array) over one set of x values.
    /// </summary>
    public class GroupDataset
    {
        internal double[] x;
        internal List<double[]> groups = new List<double[]>();
        private string name;

        public GroupDataset(string name, double[] x, double[,] y)
        {
            this.name = name;
            this.x = (double[])x.Clone();
            for (int group = 0; group < y.GetLength(0); group++)
            {
                this.groups.Add(Enumerable.Range(0, y.GetLength(1)).Select(i => y[group, i]).ToArray());
            }
        }

        public int GetNumberGroups()
        {
            return this.groups.Count;
        }

        public string GetDataName()
        {
            return this.name;
        }

        /// <summary>
        /// Removes one series; an index past the end changes nothing.
        /// </summary>
        public void DeleteGroup(int index)
        {
            if (index >= 0 && index < this.groups.Count)
            {
                this.groups.RemoveAt(index);
            }
        }

        /// <summary>
        /// Takes over the name, x values and series of another group dataset.
        /// </summary>
        public void Copy(GroupDataset source)
        {
            this.name = source.name;
            this.x = (double[])source.x.Clone();
            this.groups = source.groups.Select(g => (double[])g.Clone()).ToList();
        }
    }
}
