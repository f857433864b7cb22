// Stand-in for the MASSBALANCELib COM type library (the reaction-balancing solver): the COM
// server cannot be had here. This reads and writes the equation text of the reactions editor.
namespace MASSBALANCELib
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    /// <summary>
    /// An equation in the editor's grammar: terms joined by " + ", one arrow "->" or "=", each
    /// term an optional coefficient, the species name and an optional state (aq), (s), (l), (g)
    /// or (b), all separated by single spaces ("2 H2 (g) + O2 (g) -> 2 H2O (l)").
    /// </summary>
    internal class ReactionEquation
    {
        private static readonly Regex termPattern = new Regex(
            @"^(?:(?<coefficient>\d+(?:\.\d+)?|\.\d+)\s*)?(?<name>[^\s\d.].*?)\s*(?<state>\((?:aq|s|l|g|b)\))?$");

        internal class Term
        {
            public string Name;
            public string State;
        }

        public List<Term> Terms = new List<Term>();
        public int ReactantCount;
        private string arrow;

        /// <summary>
        /// Reads the terms of both sides; any coefficients given are dropped, since the balance
        /// sets them anew.
        /// </summary>
        public static ReactionEquation Parse(string text)
        {
            ReactionEquation equation = new ReactionEquation();
            if (text.Trim() == "")
            {
                throw new FormatException("the equation is empty.");
            }
            List<string> term = new List<string>();
            foreach (string token in (text + " +").Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (token != "+" && token != "->" && token != "=")
                {
                    term.Add(token);
                    continue;
                }
                if (term.Count == 0)
                {
                    throw new FormatException("a term is missing next to \"" + token + "\".");
                }
                Match match = termPattern.Match(string.Join(" ", term.ToArray()));
                if (!match.Success || match.Groups["name"].Value.Contains(" "))
                {
                    throw new FormatException("\"" + string.Join(" ", term.ToArray()) + "\" is not a species.");
                }
                equation.Terms.Add(new Term { Name = match.Groups["name"].Value, State = match.Groups["state"].Value });
                term.Clear();
                if (token != "+")
                {
                    if (equation.arrow != null)
                    {
                        throw new FormatException("the equation has more than one arrow.");
                    }
                    equation.arrow = token;
                    equation.ReactantCount = equation.Terms.Count;
                }
            }
            if (equation.arrow == null)
            {
                throw new FormatException("the equation has no arrow (-> or =).");
            }
            return equation;
        }

        /// <summary>
        /// Writes the equation with the given coefficients; a coefficient of 1 is left out.
        /// </summary>
        public string ToString(long[] coefficients)
        {
            List<string> reactants = new List<string>();
            List<string> products = new List<string>();
            for (int i = 0; i < this.Terms.Count; i++)
            {
                string text = (coefficients[i] == 1 ? "" : coefficients[i] + " ") + this.Terms[i].Name;
                if (this.Terms[i].State != "")
                {
                    text += " " + this.Terms[i].State;
                }
                (i < this.ReactantCount ? reactants : products).Add(text);
            }
            return string.Join(" + ", reactants.ToArray()) + " " + this.arrow + " " + string.Join(" + ", products.ToArray());
        }
    }
}
