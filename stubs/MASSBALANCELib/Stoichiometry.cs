// Stand-in for the MASSBALANCELib COM type library (the reaction-balancing solver): the COM
// server cannot be had here. This finds the balancing coefficients.
namespace MASSBALANCELib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Numerics;

    /// <summary>
    /// Builds the element x species matrix (reactants negative) and finds its null space by exact
    /// Gaussian elimination over fractions. Exactly one null-space direction, with every entry of
    /// one sign, gives the coefficients, scaled to the smallest whole numbers.
    /// </summary>
    internal static class Stoichiometry
    {
        public static long[] Balance(List<Dictionary<string, int>> species, int reactantCount)
        {
            int n = species.Count;
            List<string> keys = species.SelectMany(s => s.Keys).Distinct().ToList();
            // Each row is a fraction pair per column: numerators and denominators.
            BigInteger[][] num = new BigInteger[keys.Count][];
            BigInteger[][] den = new BigInteger[keys.Count][];
            for (int r = 0; r < keys.Count; r++)
            {
                num[r] = new BigInteger[n];
                den[r] = Enumerable.Repeat(BigInteger.One, n).ToArray();
                for (int c = 0; c < n; c++)
                {
                    int count;
                    species[c].TryGetValue(keys[r], out count);
                    num[r][c] = c < reactantCount ? -count : count;
                }
            }

            // Reduced row echelon form.
            List<int> pivots = new List<int>();
            int row = 0;
            for (int c = 0; c < n && row < keys.Count; c++)
            {
                int p = row;
                while (p < keys.Count && num[p][c].IsZero)
                {
                    p++;
                }
                if (p == keys.Count)
                {
                    continue;
                }
                Swap(num, p, row);
                Swap(den, p, row);
                BigInteger pn = num[row][c], pd = den[row][c];
                for (int k = 0; k < n; k++)
                {
                    Set(num[row], den[row], k, num[row][k] * pd, den[row][k] * pn);
                }
                for (int r = 0; r < keys.Count; r++)
                {
                    if (r == row || num[r][c].IsZero)
                    {
                        continue;
                    }
                    BigInteger fn = num[r][c], fd = den[r][c];
                    for (int k = 0; k < n; k++)
                    {
                        // a[r][k] -= f * a[row][k]
                        BigInteger tn = fn * num[row][k], td = fd * den[row][k];
                        Set(num[r], den[r], k, num[r][k] * td - tn * den[r][k], den[r][k] * td);
                    }
                }
                pivots.Add(c);
                row++;
            }

            if (n - pivots.Count == 0)
            {
                throw new FormatException("its elements allow no balance.");
            }
            if (n - pivots.Count > 1)
            {
                throw new FormatException("its balance is not unique (it mixes " + (n - pivots.Count) + " independent reactions).");
            }

            // The one free column gets 1; each pivot column gets minus its entry in that column.
            int free = Enumerable.Range(0, n).First(c => !pivots.Contains(c));
            BigInteger[] xn = new BigInteger[n];
            BigInteger[] xd = Enumerable.Repeat(BigInteger.One, n).ToArray();
            xn[free] = 1;
            for (int i = 0; i < pivots.Count; i++)
            {
                xn[pivots[i]] = -num[i][free];
                xd[pivots[i]] = den[i][free];
            }

            BigInteger lcm = xd.Aggregate(BigInteger.One, (a, b) => a / BigInteger.GreatestCommonDivisor(a, b) * b);
            BigInteger[] whole = Enumerable.Range(0, n).Select(i => xn[i] * (lcm / xd[i])).ToArray();
            BigInteger gcd = whole.Aggregate(BigInteger.Zero, (a, b) => BigInteger.GreatestCommonDivisor(a, b));
            if (whole.Any(w => w.IsZero) || whole.Any(w => w.Sign != whole[0].Sign))
            {
                throw new FormatException("it has no set of positive whole coefficients.");
            }
            return whole.Select(w => (long)BigInteger.Abs(w / gcd)).ToArray();
        }

        private static void Set(BigInteger[] num, BigInteger[] den, int k, BigInteger n, BigInteger d)
        {
            if (d.Sign < 0)
            {
                n = -n;
                d = -d;
            }
            BigInteger g = BigInteger.GreatestCommonDivisor(n, d);
            num[k] = n / g;
            den[k] = d / g;
        }

        private static void Swap(BigInteger[][] rows, int a, int b)
        {
            BigInteger[] t = rows[a];
            rows[a] = rows[b];
            rows[b] = t;
        }
    }
}
