using System;
using System.Collections.Generic;

namespace DorvoTec
{
	/// <summary>
	/// Edits the flotation rates of a flotation cell: for each component the maximum recovery and
	/// the rate constant of the cell's model (Klimpel, first order or Amelunxen), kept in the cell's
	/// FlotationRatesList as Expression and Expression2. The cell's rates plus a row for each of
	/// its components that has none are shown; OK writes the rows to the list. Values may be
	/// numbers or expressions.
	/// </summary>
	public class FlotationRatesForm : ParameterForm
	{
		private IFlotationCell flotationCell;
		private List<Separation> rates = new List<Separation>();
		private FarPoint.Win.Spread.FpSpread fpSpread1;
		private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;

		public FlotationRatesForm(object element)
		{
			this.flotationCell = element as IFlotationCell;
			this.InitializeComponent();
			this.LoadParameters(element as ISeparator);
		}

		private void InitializeComponent()
		{
			this.fpSpread1 = CreateGrid(out this.fpSpread1_Sheet1, "Component", "State", "Maximum Recovery", "Rate Constant");
			this.fpSpread1_Sheet1.Columns[0].Width = 150;
			this.fpSpread1_Sheet1.Columns[1].Width = 60;
			this.fpSpread1_Sheet1.Columns[2].Width = 120;
			this.fpSpread1_Sheet1.Columns[3].Width = 120;
			this.fpSpread1.Name = "fpSpread1";
			this.InitializeParameters("Flotation Rates", "Maximum recovery and rate constant of each component:", this.fpSpread1, 500, 260);
		}

		/// <summary>
		/// Klimpel two-parameter model: R = Rmax [1 - (1 - exp(-k t)) / (k t)].
		/// </summary>
		public void KlimpelModel()
		{
			this.SetModel("Klimpel Flotation Rates", "Klimpel: R = Rmax [1 - (1 - exp(-k t)) / (k t)]; Rmax and k of each component:");
		}

		/// <summary>
		/// First-order model: R = Rmax [1 - exp(-k t)].
		/// </summary>
		public void FirstOrderModel()
		{
			this.SetModel("First Order Flotation Rates", "First order: R = Rmax [1 - exp(-k t)]; Rmax and k of each component:");
		}

		/// <summary>
		/// Amelunxen model: maximum recovery and rate constant of each component.
		/// </summary>
		public void AmelunxenModel()
		{
			this.SetModel("Amelunxen Flotation Rates", "Amelunxen: Rmax and k of each component:");
		}

		private void SetModel(string title, string caption)
		{
			this.Text = title;
			this.labelCaption.Text = caption;
			this.fpSpread1_Sheet1.Columns[2].Label = "Rmax";
			this.fpSpread1_Sheet1.Columns[3].Label = "k (1/min)";
		}

		private void LoadParameters(ISeparator separator)
		{
			if (this.flotationCell == null)
			{
				return;
			}
			this.rates = ItemsForComponents<Separation>(this.flotationCell.FlotationRates.SeparationList,
				separator == null ? null : separator.ComponentsList, false,
				s => s.ChemicalFormulaName, s => s.State,
				c => new Separation(c.ChemicalFormulaName, c.State, c.Component, "0.0", "0.0"));

			this.fpSpread1_Sheet1.RowCount = this.rates.Count;
			for (int row = 0; row < this.rates.Count; row++)
			{
				this.fpSpread1_Sheet1.Cells[row, 0].Text = this.rates[row].ChemicalFormulaName;
				this.fpSpread1_Sheet1.Cells[row, 1].Text = this.rates[row].State;
				this.fpSpread1_Sheet1.Cells[row, 2].Text = this.rates[row].Expression;
				this.fpSpread1_Sheet1.Cells[row, 3].Text = this.rates[row].Expression2;
			}
			LockColumns(this.fpSpread1_Sheet1, 2);
		}

		public override string ApplyParameters()
		{
			if (this.flotationCell == null)
			{
				return null;
			}
			for (int row = 0; row < this.rates.Count; row++)
			{
				this.rates[row].Expression = this.fpSpread1_Sheet1.Cells[row, 2].Text;
				this.rates[row].Expression2 = this.fpSpread1_Sheet1.Cells[row, 3].Text;
			}
			this.flotationCell.FlotationRates.SeparationList = this.rates;
			return null;
		}
	}
}
