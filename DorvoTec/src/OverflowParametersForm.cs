using System;
using System.Collections;

namespace DorvoTec
{
	/// <summary>
	/// Edits the flows an OverflowTank sends to its outgoing streams: one row per Overflow entry.
	/// OK writes the flows to the entries when every flow is a number.
	/// </summary>
	public class OverflowParametersForm : ParameterForm
	{
		private OverflowTank overflowTank;
		private ArrayList overflowList = new ArrayList();
		private FarPoint.Win.Spread.FpSpread fpSpread1;
		private FarPoint.Win.Spread.SheetView fpSpread1_Sheet1;

		public OverflowParametersForm(object element)
		{
			this.overflowTank = element as OverflowTank;
			this.InitializeComponent();
			this.LoadParameters();
		}

		private void InitializeComponent()
		{
			this.fpSpread1 = CreateGrid(out this.fpSpread1_Sheet1, "Stream", "Flow");
			this.fpSpread1_Sheet1.Columns[0].Width = 150;
			this.fpSpread1_Sheet1.Columns[1].Width = 110;
			this.fpSpread1.Name = "fpSpread1";
			this.InitializeParameters("Overflow Parameters", "Flow to each outgoing stream:", this.fpSpread1, 360, 200);
		}

		/// <summary>
		/// On a page the tank first adds an entry for each newly connected outgoing stream (with the
		/// stream's flow), and the caption shows the feed to the tank; then one row is shown per
		/// entry.
		/// </summary>
		public void LoadParameters()
		{
			if (this.overflowTank == null)
			{
				return;
			}
			if (this.overflowTank.Page != null)
			{
				this.overflowTank.OutGoingStreamsToUnit();
				this.labelCaption.Text = "Flow to each outgoing stream (feed " + this.overflowTank.TotalFlowToUnit().ToString()
					+ " " + this.overflowTank.TotalFlowUnits() + "):";
			}
			this.overflowList = this.overflowTank.OverFlowList;
			this.fpSpread1_Sheet1.RowCount = this.overflowList.Count;
			for (int row = 0; row < this.overflowList.Count; row++)
			{
				Overflow flow = (Overflow)this.overflowList[row];
				this.fpSpread1_Sheet1.Cells[row, 0].Text = flow.ProcessStreamTag;
				this.fpSpread1_Sheet1.Cells[row, 1].Text = flow.Flow.ToString();
			}
			LockColumns(this.fpSpread1_Sheet1, 1);
		}

		/// <summary>
		/// Rejects a flow that is not a number; otherwise writes each flow to its entry.
		/// </summary>
		public override string ApplyParameters()
		{
			double[] flows;
			string message = ReadNumbers(this.fpSpread1_Sheet1, 1, "The flow to stream", out flows);
			if (message != null)
			{
				return message;
			}
			for (int row = 0; row < this.overflowList.Count; row++)
			{
				((Overflow)this.overflowList[row]).Flow = flows[row];
			}
			return null;
		}
	}
}
