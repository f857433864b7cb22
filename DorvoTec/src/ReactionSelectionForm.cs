using System;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Picks one reaction of a reaction list; SelectedReaction is the pick after OK.
	/// </summary>
	public class ReactionSelectionForm : EntryForm
	{
		private System.Windows.Forms.ListBox listBoxReactions;
		private ReactionExtList reactionList;
		private Reaction selectedReaction;

		public ReactionSelectionForm(ReactionExtList reactionList)
		{
			this.reactionList = reactionList ?? new ReactionExtList();
			this.listBoxReactions = new System.Windows.Forms.ListBox();
			foreach (Reaction reaction in this.reactionList.ReactionList)
			{
				this.listBoxReactions.Items.Add(reaction.ReactionText);
			}
			this.InitializeEntry("Reactions", "Select a reaction:", this.listBoxReactions, 400, 200);
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
		}

		public Reaction SelectedReaction
		{
			get { return this.selectedReaction; }
		}

		/// <summary>
		/// With no reaction picked the dialog stays open.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (this.listBoxReactions.SelectedIndex < 0)
			{
				this.DialogResult = DialogResult.None;
				return;
			}
			this.selectedReaction = this.reactionList.ReactionList[this.listBoxReactions.SelectedIndex];
		}
	}
}
