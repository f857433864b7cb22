using System;
using System.Collections;

namespace DorvoTec
{
	/// <summary>
	/// Edits the separation factor of each component of a separator: one row per Separation of the
	/// unit, plus a row (factor 0.0) for each of the unit's components that has none yet. OK hands
	/// the edited list to the unit.
	/// </summary>
	public class SeparationsForm : ParameterForm
	{
		private ISeparator separator;
		private ArrayList separationsList = new ArrayList();
		private FarPoint.Win.Spread.FpSpread fpSpread1;
		private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;

		public SeparationsForm(object element)
		{
			this.separator = element as ISeparator;
			this.InitializeComponent();
			this.LoadParameters();
		}

		private void InitializeComponent()
		{
			this.fpSpread1 = CreateGrid(out this.fpSpread1_Sheet1, "Component", "State", "Separation Factor");
			this.fpSpread1_Sheet1.Columns[0].Width = 150;
			this.fpSpread1_Sheet1.Columns[1].Width = 60;
			this.fpSpread1_Sheet1.Columns[2].Width = 120;
			this.fpSpread1.Name = "fpSpread1";
			this.InitializeParameters("Separations", "Separation factor of each component in the feed:", this.fpSpread1, 420, 260);
		}

		/// <summary>
		/// The edited separations: copies of the unit's, written back by OK.
		/// </summary>
		public ArrayList SeparationsList
		{
			get { return this.separationsList; }
		}

		/// <summary>
		/// Copies the unit's separations and adds one for each component (matched by chemical
		/// formula name and state) that has none.
		/// </summary>
		public void LoadParameters()
		{
			this.separationsList = new ArrayList();
			if (this.separator == null)
			{
				return;
			}
			ArrayList copies = new ArrayList();
			if (this.separator.SeparationsList != null)
			{
				foreach (Separation separation in this.separator.SeparationsList)
				{
					copies.Add(separation.Clone());
				}
			}
			this.separationsList.AddRange(ItemsForComponents<Separation>(copies, this.separator.ComponentsList, false,
				s => s.ChemicalFormulaName, s => s.State,
				c => new Separation(c.ChemicalFormulaName, c.State, c.Component, "0.0", "")));

			this.fpSpread1_Sheet1.RowCount = this.separationsList.Count;
			for (int row = 0; row < this.separationsList.Count; row++)
			{
				Separation separation = (Separation)this.separationsList[row];
				this.fpSpread1_Sheet1.Cells[row, 0].Text = separation.ChemicalFormulaName;
				this.fpSpread1_Sheet1.Cells[row, 1].Text = separation.State;
				this.fpSpread1_Sheet1.Cells[row, 2].Text = separation.Expression;
			}
			LockColumns(this.fpSpread1_Sheet1, 2);
		}

		/// <summary>
		/// Writes each row's factor (a number or an expression) to its separation and gives the
		/// list to the unit.
		/// </summary>
		public override string ApplyParameters()
		{
			for (int row = 0; row < this.separationsList.Count; row++)
			{
				((Separation)this.separationsList[row]).Expression = this.fpSpread1_Sheet1.Cells[row, 2].Text;
			}
			if (this.separator != null)
			{
				this.separator.SeparationsList = this.separationsList;
			}
			return null;
		}
	}
}
