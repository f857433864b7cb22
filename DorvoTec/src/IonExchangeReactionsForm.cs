using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Edits the reactions of an ion-exchange unit: the loading reactions typed here are added to
	/// the unit's reactions (ReactionList), and the elution reactions replace the unit's elution
	/// list (ReactionListElu). Each row is a reaction and its rate or extent expression; empty
	/// rows are skipped. After Cancel nothing is added and the elution list is the unit's own.
	/// </summary>
	public class IonExchangeReactionsForm : System.Windows.Forms.Form
	{
		private List<Reaction> reactionList = new List<Reaction>();
		private List<Reaction> reactionListElu;
		private System.Windows.Forms.GroupBox groupBoxLoading;
		private System.Windows.Forms.GroupBox groupBoxElution;
		private System.Windows.Forms.DataGridView gridLoading;
		private System.Windows.Forms.DataGridView gridElution;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public IonExchangeReactionsForm(object unit)
		{
			InitializeComponent();
			this.reactionListElu = ((IIonExchange)unit).ReactionListElution ?? new List<Reaction>();
			foreach (Reaction reaction in this.reactionListElu)
			{
				this.gridElution.Rows.Add(reaction.ReactionText, reaction.ExpressionText);
			}
		}

		/// <summary>
		/// The loading reactions to add to the unit.
		/// </summary>
		public List<Reaction> ReactionList
		{
			get { return this.reactionList; }
		}

		/// <summary>
		/// The unit's elution reactions.
		/// </summary>
		public List<Reaction> ReactionListElu
		{
			get { return this.reactionListElu; }
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			this.reactionList = ReadReactions(this.gridLoading);
			this.reactionListElu = ReadReactions(this.gridElution);
		}

		private static List<Reaction> ReadReactions(DataGridView grid)
		{
			List<Reaction> reactions = new List<Reaction>();
			foreach (DataGridViewRow row in grid.Rows)
			{
				string text = Convert.ToString(row.Cells[0].Value).Trim();
				if (row.IsNewRow || text == "")
				{
					continue;
				}
				Reaction reaction = new Reaction();
				reaction.ReactionText = text;
				reaction.ExpressionText = Convert.ToString(row.Cells[1].Value).Trim();
				reactions.Add(reaction);
			}
			return reactions;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.groupBoxLoading = new System.Windows.Forms.GroupBox();
			this.groupBoxElution = new System.Windows.Forms.GroupBox();
			this.gridLoading = new System.Windows.Forms.DataGridView();
			this.gridElution = new System.Windows.Forms.DataGridView();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.InitializeGrid(this.groupBoxLoading, this.gridLoading, "Loading reactions", 8);
			this.InitializeGrid(this.groupBoxElution, this.gridElution, "Elution reactions", 220);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(466, 432);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 25);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(547, 432);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 25);
			this.buttonCancel.Text = "Cancel";
			// 
			// IonExchangeReactionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(630, 465);
			this.Controls.Add(this.groupBoxLoading);
			this.Controls.Add(this.groupBoxElution);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IonExchangeReactionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Ion Exchange Reactions";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// A group box at y holding a two-column grid: reaction and expression.
		/// </summary>
		private void InitializeGrid(GroupBox group, DataGridView grid, string text, int y)
		{
			group.Location = new Point(8, y);
			group.Size = new Size(614, 204);
			group.Text = text;
			grid.AllowUserToResizeRows = false;
			grid.Columns.Add("Reaction", "Reaction");
			grid.Columns.Add("Expression", "Expression");
			grid.Columns[0].Width = 340;
			grid.Columns[1].Width = 210;
			grid.Location = new Point(8, 18);
			grid.Size = new Size(598, 178);
			group.Controls.Add(grid);
		}
		#endregion
	}
}
