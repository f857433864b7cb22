/*
 * Dialog that lets the user pick one of four phases and, when it is opened on a
 * DesignValueAndUnit, reads and writes that object's Component string. The constructor preselects
 * the matching radio button. Apply turns the checked button into a phase number and writes the
 * phase name back. OK and Cancel only close the form, so nothing changes until Apply is pressed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms; 

namespace DorvoTec
{
    public partial class PhaseSelectionForm : Form
    {
        /// <summary>
        /// Phase code set by Apply: 1 Solid, 2 Liquid, 3 Gas, 4 Aqueous; it stays 0 until Apply
        /// runs.
        /// </summary>
        private int selectedPhase;
        private object element1;

        public PhaseSelectionForm(object element)
        {
            InitializeComponent();
            // Any other argument leaves element1 null, so Apply only sets selectedPhase; an
            // unrecognised Component string keeps the designer's default Solid selection.
            if (element is DesignValueAndUnit)
            {
                this.element1 = element;
                DesignValueAndUnit de = element as DesignValueAndUnit;
                string s = de.Component;
                if (s == "Solid")
                    radioButtonSolid.Checked = true;
                else if (s == "Liquid")
                    radioButtonLiquid.Checked = true;
                else if (s == "Gas")
                    radioButtonGas.Checked = true;
                else if (s == "Aqueous")
                    radioButtonAqueous.Checked = true;
            }

        }

        public int SelectedPhase
        {
            get { return selectedPhase; }
            set
            {
                if (selectedPhase != value)
                {
                    selectedPhase = value;
                }
            }
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            if (radioButtonSolid.Checked)
            {
                this.selectedPhase = 1;
                // The cast holds because element1 is only assigned when the argument is a
                // DesignValueAndUnit.
                if (this.element1 != null) ((DesignValueAndUnit)this.element1).Component = "Solid";
            }
            else if (radioButtonLiquid.Checked)
            {
                this.selectedPhase = 2;
                if (this.element1 != null) ((DesignValueAndUnit)this.element1).Component = "Liquid";
            }
            else if (radioButtonGas.Checked)
            {
                this.selectedPhase = 3;
                if (this.element1 != null) ((DesignValueAndUnit)this.element1).Component = "Gas";
            }
            else if (radioButtonAqueous.Checked)
            {
                this.selectedPhase = 4;
                if (this.element1 != null) ((DesignValueAndUnit)this.element1).Component = "Aqueous";
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
