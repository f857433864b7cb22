using System;
using System.Collections;
using IxdaLio.CycadDOM;

namespace DorvoTec
{
	/// <summary>
	/// Edits the split fractions of a SplitTank, a SplitterBox or another IStreamSplitter: one row
	/// per outgoing stream. OK writes the fractions to the unit's Split entries only when every
	/// fraction is a number and together they add up to 1.
	/// </summary>
	public class SplitterParametersForm : ParameterForm
	{
		/// <summary>
		/// How far the sum of the fractions may be from 1 (rounding of typed decimals).
		/// </summary>
		private const double SumTolerance = 1e-6;

		private object unit;
		private ArrayList splitList;
		private FarPoint.Win.Spread.FpSpread fpSpread1;
		private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;

		public SplitterParametersForm(object element)
		{
			this.unit = element;
			this.InitializeComponent();
			this.LoadParameters();
		}

		private void InitializeComponent()
		{
			this.fpSpread1 = CreateGrid(out this.fpSpread1_Sheet1, "Stream", "Split Fraction");
			this.fpSpread1_Sheet1.Columns[0].Width = 150;
			this.fpSpread1_Sheet1.Columns[1].Width = 110;
			this.fpSpread1.Name = "fpSpread1";
			this.InitializeParameters("Split Fractions", "Fraction of the feed to each outgoing stream (they add up to 1):", this.fpSpread1, 360, 200);
		}

		/// <summary>
		/// The unit's own list of Split entries.
		/// </summary>
		private ArrayList UnitSplitList()
		{
			if (this.unit is SplitTank)
			{
				return ((SplitTank)this.unit).SplitList;
			}
			if (this.unit is IStreamSplitter)
			{
				return ((IStreamSplitter)this.unit).SplitList;
			}
			if (this.unit is SplitterBox)
			{
				return ((SplitterBox)this.unit).SplitterBoxList;
			}
			return new ArrayList();
		}

		/// <summary>
		/// On a page the unit first adds a Split (fraction 0) for each newly connected outgoing
		/// stream; then one row is shown per Split.
		/// </summary>
		public void LoadParameters()
		{
			Element element = this.unit as Element;
			if (element != null && element.Page != null)
			{
				if (this.unit is SplitTank)
				{
					((SplitTank)this.unit).OutGoingStreamsToUnit();
				}
				else if (this.unit is IStreamSplitter)
				{
					((IStreamSplitter)this.unit).OutGoingStreamsToUnit();
				}
				else if (this.unit is SplitterBox)
				{
					((SplitterBox)this.unit).OutGoingStreamsToUnit();
				}
			}

			this.splitList = this.UnitSplitList();
			this.fpSpread1_Sheet1.RowCount = this.splitList.Count;
			for (int row = 0; row < this.splitList.Count; row++)
			{
				Split split = (Split)this.splitList[row];
				this.fpSpread1_Sheet1.Cells[row, 0].Text = split.ProcessStreamTag;
				this.fpSpread1_Sheet1.Cells[row, 1].Text = split.SplitFraction.ToString();
			}
			LockColumns(this.fpSpread1_Sheet1, 1);
		}

		/// <summary>
		/// Rejects a fraction that is not a number, and fractions whose sum is not 1; otherwise
		/// writes each fraction to its Split.
		/// </summary>
		public override string ApplyParameters()
		{
			double[] fractions;
			string message = ReadNumbers(this.fpSpread1_Sheet1, 1, "The split fraction of stream", out fractions);
			if (message != null)
			{
				return message;
			}
			double sum = 0.0;
			foreach (double fraction in fractions)
			{
				sum += fraction;
			}
			if (this.splitList.Count > 0 && Math.Abs(sum - 1.0) > SumTolerance)
			{
				return "The split fractions add up to " + sum.ToString() + "; they must add up to 1.";
			}
			for (int row = 0; row < this.splitList.Count; row++)
			{
				((Split)this.splitList[row]).SplitFraction = fractions[row];
			}
			return null;
		}
	}
}
