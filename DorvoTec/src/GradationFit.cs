using System;
using System.Collections.Generic;

namespace DorvoTec
{
    /// <summary>
    /// The objective of a gradation curve fit: the sum of squared differences between the user's
    /// points (size, percent passing) and the named curve model with the given parameters.
    /// </summary>
    public class GradObjData
    {
        private List<DataXY> userData;
        private string curveName;

        /// <param name="userData">The points to fit, Y in percent passing</param>
        /// <param name="curveName">The model, as Distribution names it ("Rosin Rammler", "Swebrec", ...)</param>
        public GradObjData(List<DataXY> userData, string curveName)
        {
            this.userData = userData;
            this.curveName = curveName;
        }

        /// <summary>
        /// The sum of squared errors in percent passing for the parameters p (two or three).
        /// </summary>
        public double Evaluate(double[] p)
        {
            Distribution d = new Distribution();
            d.PsdName = curveName;
            d.PsdParameter1 = p[0];
            d.PsdParameter2 = p[1];
            if (p.Length > 2)
            {
                d.PsdParameter3 = p[2];
            }
            double sum = 0.0;
            foreach (DataXY point in userData)
            {
                double error = d.GetDistributionAtSize(point.X) * 100.0 - point.Y;
                sum += error * error;
            }
            return sum;
        }
    }

    /// <summary>
    /// Fits the parameters of a gradation curve with the downhill simplex method (Nelder and
    /// Mead): a simplex of dim + 1 parameter sets is reflected, expanded, contracted or shrunk
    /// until the objective values of its corners agree to a relative tolerance. The best corner is
    /// left in sln.
    /// </summary>
    public class GradAmoebaMinimization
    {
        /// <summary>
        /// A parameter set and the objective value there.
        /// </summary>
        public class Solution
        {
            public double[] vector;
            public double value;
        }

        private const double tolerance = 1.0e-10;
        private const int maxEvaluations = 5000;

        public Solution sln = new Solution();

        /// <summary>
        /// Minimises o over the first dim entries of start, the initial guess; each starting step
        /// is a fifth of the guess (or 0.1 for a zero guess).
        /// </summary>
        public void Driver(GradObjData o, double[] start, int dim)
        {
            double[][] p = new double[dim + 1][];
            double[] y = new double[dim + 1];
            for (int i = 0; i <= dim; i++)
            {
                p[i] = new double[dim];
                Array.Copy(start, p[i], dim);
                if (i > 0)
                {
                    double step = start[i - 1] != 0.0 ? 0.2 * start[i - 1] : 0.1;
                    p[i][i - 1] += step;
                }
                y[i] = o.Evaluate(p[i]);
            }

            int evaluations = dim + 1;
            while (evaluations < maxEvaluations)
            {
                // Order the corners: lo the best, hi the worst, nh the next worst.
                int lo = 0, hi = 0;
                for (int i = 1; i <= dim; i++)
                {
                    if (y[i] < y[lo]) lo = i;
                    if (y[i] > y[hi]) hi = i;
                }
                int nh = lo;
                for (int i = 0; i <= dim; i++)
                {
                    if (i != hi && y[i] > y[nh]) nh = i;
                }
                double spread = 2.0 * Math.Abs(y[hi] - y[lo]) / (Math.Abs(y[hi]) + Math.Abs(y[lo]) + 1.0e-20);
                if (spread < tolerance)
                {
                    break;
                }

                double[] centroid = new double[dim];
                for (int i = 0; i <= dim; i++)
                {
                    if (i == hi) continue;
                    for (int j = 0; j < dim; j++) centroid[j] += p[i][j] / dim;
                }

                double[] reflected = Towards(centroid, p[hi], -1.0);
                double yr = o.Evaluate(reflected);
                evaluations++;
                if (yr < y[lo])
                {
                    double[] expanded = Towards(centroid, p[hi], -2.0);
                    double ye = o.Evaluate(expanded);
                    evaluations++;
                    if (ye < yr) { p[hi] = expanded; y[hi] = ye; }
                    else { p[hi] = reflected; y[hi] = yr; }
                }
                else if (yr < y[nh])
                {
                    p[hi] = reflected; y[hi] = yr;
                }
                else
                {
                    double[] contracted = Towards(centroid, p[hi], 0.5);
                    double yc = o.Evaluate(contracted);
                    evaluations++;
                    if (yc < y[hi])
                    {
                        p[hi] = contracted; y[hi] = yc;
                    }
                    else
                    {
                        // Shrink every corner halfway towards the best one.
                        for (int i = 0; i <= dim; i++)
                        {
                            if (i == lo) continue;
                            p[i] = Towards(p[lo], p[i], 0.5);
                            y[i] = o.Evaluate(p[i]);
                            evaluations++;
                        }
                    }
                }
            }

            int best = 0;
            for (int i = 1; i <= dim; i++)
            {
                if (y[i] < y[best]) best = i;
            }
            sln.vector = new double[Math.Max(start.Length, dim)];
            Array.Copy(start, sln.vector, start.Length);
            Array.Copy(p[best], sln.vector, dim);
            sln.value = y[best];
        }

        /// <summary>
        /// The point centroid + factor * (point - centroid).
        /// </summary>
        private static double[] Towards(double[] centroid, double[] point, double factor)
        {
            double[] result = new double[centroid.Length];
            for (int j = 0; j < centroid.Length; j++)
            {
                result[j] = centroid[j] + factor * (point[j] - centroid[j]);
            }
            return result;
        }
    }
}
