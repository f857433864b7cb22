// Stand-in for the MASSBALANCELib COM type library (the reaction-balancing solver): the COM
// server cannot be had here. This reads a chemical formula into element counts.
namespace MASSBALANCELib
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Reads formulas such as "Fe2O3", "Ca(OH)2", "K4[Fe(CN)6]", "CuSO4.5H2O" (hydrate dot '.',
    /// '·' or '*', with an optional multiplier) and ions "SO4-2", "SO4^2-", "Fe+++", "OH-". The
    /// ionic charge is kept under the key "+" so that it balances like an element.
    /// </summary>
    internal static class ChemicalFormula
    {
        public const string Charge = "+";

        private static readonly string[] elements = (
            "H He Li Be B C N O F Ne Na Mg Al Si P S Cl Ar K Ca Sc Ti V Cr Mn Fe Co Ni Cu Zn Ga Ge " +
            "As Se Br Kr Rb Sr Y Zr Nb Mo Tc Ru Rh Pd Ag Cd In Sn Sb Te I Xe Cs Ba La Ce Pr Nd Pm Sm " +
            "Eu Gd Tb Dy Ho Er Tm Yb Lu Hf Ta W Re Os Ir Pt Au Hg Tl Pb Bi Po At Rn Fr Ra Ac Th Pa U " +
            "Np Pu Am Cm Bk Cf Es Fm Md No Lr Rf Db Sg Bh Hs Mt Ds Rg Cn Nh Fl Mc Lv Ts Og").Split(' ');

        private static readonly Regex chargePattern = new Regex(@"(?:\^(?<n>\d*)(?<sign>[+-])|(?<sign>[+-])(?<n>\d+)|(?<sign>\++|-+))$");

        public static Dictionary<string, int> Parse(string formula)
        {
            Dictionary<string, int> counts = new Dictionary<string, int>();
            string body = formula.Trim();
            Match charge = chargePattern.Match(body);
            if (charge.Success)
            {
                string sign = charge.Groups["sign"].Value;
                int n = charge.Groups["n"].Value != "" ? int.Parse(charge.Groups["n"].Value) : sign.Length;
                counts[Charge] = sign[0] == '+' ? n : -n;
                body = body.Substring(0, charge.Index);
            }

            int position = 0;
            foreach (string part in body.Split('.', '·', '*'))
            {
                int start = 0;
                int multiplier = ReadCount(part, ref start, 1);
                Dictionary<string, int> partCounts = ReadGroup(part, ref start);
                if (start != part.Length || partCounts.Count == 0)
                {
                    throw new FormatException("\"" + formula + "\" is not a formula (at \"" + body.Substring(position + start) + "\").");
                }
                Add(counts, partCounts, multiplier);
                position += part.Length + 1;
            }
            return counts;
        }

        /// <summary>
        /// Reads elements and bracketed groups, each with an optional count, up to a closing
        /// bracket or the end.
        /// </summary>
        private static Dictionary<string, int> ReadGroup(string text, ref int i)
        {
            Dictionary<string, int> counts = new Dictionary<string, int>();
            while (i < text.Length)
            {
                char c = text[i];
                if (c == '(' || c == '[' || c == '{')
                {
                    int open = i++;
                    Dictionary<string, int> inner = ReadGroup(text, ref i);
                    if (i >= text.Length || text[i] != ")]}"["([{".IndexOf(c)])
                    {
                        i = open;
                        return counts;
                    }
                    i++;
                    Add(counts, inner, ReadCount(text, ref i, 1));
                }
                else if (char.IsUpper(c))
                {
                    string symbol = c.ToString();
                    if (i + 1 < text.Length && char.IsLower(text[i + 1]) && Array.IndexOf(elements, symbol + text[i + 1]) >= 0)
                    {
                        symbol += text[i + 1];
                    }
                    if (Array.IndexOf(elements, symbol) < 0)
                    {
                        return counts;
                    }
                    i += symbol.Length;
                    Add(counts, new Dictionary<string, int> { { symbol, 1 } }, ReadCount(text, ref i, 1));
                }
                else
                {
                    return counts;
                }
            }
            return counts;
        }

        private static int ReadCount(string text, ref int i, int none)
        {
            int start = i;
            while (i < text.Length && char.IsDigit(text[i]))
            {
                i++;
            }
            return i == start ? none : int.Parse(text.Substring(start, i - start));
        }

        private static void Add(Dictionary<string, int> counts, Dictionary<string, int> more, int multiplier)
        {
            foreach (KeyValuePair<string, int> pair in more)
            {
                int count;
                counts.TryGetValue(pair.Key, out count);
                counts[pair.Key] = count + pair.Value * multiplier;
            }
        }
    }
}
