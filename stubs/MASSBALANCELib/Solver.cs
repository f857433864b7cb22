// Stand-in for the MASSBALANCELib COM type library (the reaction-balancing solver): the COM
// server cannot be had here, so this managed class does its work. It reads the Project document
// the reactions editor writes, balances each reaction by its elements and writes the balanced
// equation back into the same document.
namespace MASSBALANCELib
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Xml;

    /// <summary>
    /// Balances the reactions of a Project document. In: Project/ComponentList/Component (Name,
    /// Formula, Type = state) and Project/ReactionList/Reaction/Name (the equation text). Out: one
    /// Project/ReactionList/Parameter/Unit per reaction, holding the balanced equation in the same
    /// grammar, e.g. "4 Fe (s) + 3 O2 (g) -> 2 Fe2O3 (s)".
    /// </summary>
    public class Solver
    {
        private string components = "";

        public event _ISolverEvents_OnMessagesEventEventHandler OnMessagesEvent;

        public event _ISolverEvents_OnRunCompleteEventEventHandler OnRunCompleteEvent;

        /// <summary>
        /// The Project document as XML text: given before Balance, read back after it.
        /// </summary>
        public string Components
        {
            get { return this.components; }
            set { this.components = value; }
        }

        /// <summary>
        /// Balances every reaction in the document. A reaction without exactly one set of
        /// smallest positive whole coefficients raises a message and throws, leaving Components
        /// as it was.
        /// </summary>
        public void Balance()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(this.components);

            List<string[]> componentList = new List<string[]>();
            foreach (XmlNode node in document.SelectNodes("Project/ComponentList/Component"))
            {
                componentList.Add(new string[] { Text(node, "Name"), Text(node, "Formula"), Text(node, "Type") });
            }

            XmlNode reactionList = document.SelectSingleNode("Project/ReactionList");
            if (reactionList == null)
            {
                throw this.Failure("The document holds no ReactionList.");
            }
            foreach (XmlNode reaction in reactionList.SelectNodes("Reaction"))
            {
                string text = Text(reaction, "Name");
                string balanced;
                try
                {
                    balanced = BalanceReaction(text, componentList);
                }
                catch (FormatException e)
                {
                    throw this.Failure("The reaction \"" + text + "\" cannot be balanced: " + e.Message);
                }

                XmlElement parameter = document.CreateElement("Parameter");
                XmlElement unit = document.CreateElement("Unit");
                unit.InnerText = balanced;
                parameter.AppendChild(unit);
                reactionList.AppendChild(parameter);
                this.Message(text + " balanced as " + balanced);
            }

            this.components = document.OuterXml;
            if (this.OnRunCompleteEvent != null)
            {
                this.OnRunCompleteEvent("Reaction balance complete.");
            }
        }

        /// <summary>
        /// Balances one equation: each species' formula is looked up by name and state in the
        /// component list (a species not listed is read as its own formula).
        /// </summary>
        private static string BalanceReaction(string text, List<string[]> componentList)
        {
            ReactionEquation equation = ReactionEquation.Parse(text);
            List<Dictionary<string, int>> species = new List<Dictionary<string, int>>();
            foreach (ReactionEquation.Term term in equation.Terms)
            {
                string formula = term.Name;
                string[] component = componentList.Find(c => c[0] == term.Name && (term.State == "" || c[2] == term.State));
                if (component != null && component[1] != "")
                {
                    formula = component[1];
                }
                species.Add(ChemicalFormula.Parse(formula));
            }
            long[] coefficients = Stoichiometry.Balance(species, equation.ReactantCount);
            return equation.ToString(coefficients);
        }

        private static string Text(XmlNode node, string name)
        {
            XmlNode child = node.SelectSingleNode(name);
            return child == null ? "" : child.InnerText.Trim();
        }

        private void Message(string message)
        {
            if (this.OnMessagesEvent != null)
            {
                this.OnMessagesEvent(message);
            }
        }

        private Exception Failure(string message)
        {
            this.Message(message);
            return new COMException(message);
        }
    }
}
