using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace DorvoTec
{
    /// <summary>
    /// Picks the component of a concentration target from the component list. The chosen
    /// component is written as formula name plus state, e.g. "Cu(aq)"; a cancelled dialog leaves
    /// the value as it was.
    /// </summary>
    public class UIConcentrationEventEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }

        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            ConcentrationValueAndUnit concentration = context.Instance as ConcentrationValueAndUnit;
            if (concentration != null)
            {
                ComponentForm lineForm = new ComponentForm(concentration);
                lineForm.ShowDialog();
                if (lineForm.SelectedList.Count > 0)
                {
                    ProcessComponent component = (ProcessComponent)lineForm.SelectedList[0];
                    concentration.Component = component.ChemicalFormulaName + component.State;
                    value = concentration.Component;
                }
            }
            return value;
        }
    }
}
