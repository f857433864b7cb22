using System;
using System.Collections;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Picks components from the component list of the object being edited (a unit, a value with
	/// a component list, or the reactions editor). SelectedList holds the picked ProcessComponents
	/// after OK and stays empty otherwise, since some callers judge the dialog by it alone.
	/// </summary>
	public class ComponentForm : EntryForm
	{
		private System.Windows.Forms.ListBox listBoxComponents;
		private ArrayList componentsList;
		private ArrayList selectedList = new ArrayList();

		public ComponentForm(object owner)
		{
			this.componentsList = ComponentsOf(owner);
			this.listBoxComponents = new System.Windows.Forms.ListBox();
			this.listBoxComponents.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			foreach (ProcessComponent component in this.componentsList)
			{
				this.listBoxComponents.Items.Add(component.ChemicalFormulaName + " " + component.State);
			}
			this.InitializeEntry("Components", "Select a component:", this.listBoxComponents, 300, 260);
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.listBoxComponents.DoubleClick += new EventHandler(this.listBoxComponents_DoubleClick);
		}

		public ArrayList SelectedList
		{
			get { return this.selectedList; }
		}

		/// <summary>
		/// The component list the owner carries, or an empty list.
		/// </summary>
		private static ArrayList ComponentsOf(object owner)
		{
			ArrayList list = null;
			if (owner is ReactionGridForm)
				list = ((ReactionGridForm)owner).componentsList;
			else if (owner is IProcessUnit)
				list = ((IProcessUnit)owner).ComponentsList;
			else if (owner is DataPoint)
				list = ((DataPoint)owner).ComponentsList;
			else if (owner is VariableValueAndUnit)
				list = ((VariableValueAndUnit)owner).ComponentList;
			else if (owner is DesignValueAndUnit)
				list = ((DesignValueAndUnit)owner).ComponentList;
			else if (owner is CompositionValueAndUnit)
				list = ((CompositionValueAndUnit)owner).ComponentList;
			else if (owner is CompositionSelection)
				list = ((CompositionSelection)owner).ComponentList;
			else if (owner is HeatTransfer)
				list = ((HeatTransfer)owner).ComponentList;
			else if (owner is ElectrolysisCurrent)
				list = ((ElectrolysisCurrent)owner).ComponentList;
			return list ?? new ArrayList();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			this.selectedList.Clear();
			foreach (int index in this.listBoxComponents.SelectedIndices)
			{
				this.selectedList.Add(this.componentsList[index]);
			}
		}

		private void listBoxComponents_DoubleClick(object sender, EventArgs e)
		{
			if (this.listBoxComponents.SelectedIndex >= 0)
			{
				this.buttonOK_Click(sender, e);
				this.DialogResult = DialogResult.OK;
			}
		}
	}
}
