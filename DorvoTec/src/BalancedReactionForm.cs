using System;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Shows the balanced equation the solver returned. The user may touch it up; OK hands the
	/// text back through Reaction for the reactions grid.
	/// </summary>
	public class BalancedReactionForm : EntryForm
	{
		private System.Windows.Forms.TextBox textBoxReaction;

		public BalancedReactionForm(string reaction)
		{
			this.textBoxReaction = new System.Windows.Forms.TextBox();
			this.InitializeEntry("Balanced Reaction", "Balanced reaction:", this.textBoxReaction, 484, 20);
			this.textBoxReaction.Text = reaction;
		}

		/// <summary>
		/// The balanced reaction as shown (and edited) in the dialog.
		/// </summary>
		public string Reaction
		{
			get { return this.textBoxReaction.Text; }
			set { this.textBoxReaction.Text = value; }
		}
	}
}
