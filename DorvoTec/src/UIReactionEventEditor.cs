/*
 * Supplies a property-grid editor that opens a reaction dialog for the edited object. It first
 * resolves a PropertyTable entry to the object that entry refers to. Ion-exchange objects get a
 * form whose reactions are copied back into the object; all others get the generic
 * ReactionGridForm.
 */
using System;
using System.Drawing;
using System.Drawing.Design;

using System.Windows.Forms;
using System.ComponentModel;

using IxdaLio.CycadDOM;

namespace DorvoTec
  {
  public class UIReactionEventEditor : UITypeEditor
    {
    // Indicates that this editor uses a modal dialog box.
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
      {
        // Without an instance there is no target for a form, so no editor button is offered.
        if(context != null && context.Instance != null)
        {
            return UITypeEditorEditStyle.Modal;
        }

            return UITypeEditorEditStyle.None;
      }

    // Displays the editor dialog box... must have RefreshProperties for change to take effect
    [RefreshProperties(RefreshProperties.All)]
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        object instance = context.Instance;
        EventArgs eventArgs = new EventArgs();

        // For a PropertyTable, value is taken as a property name and looked up in the table's
        // property list. A miss returns null; a hit is replaced by the object that the property's
        // Owner finds by its Guido.
        if(instance is PropertyTable)
        {
            PropertyTable t = (PropertyTable)instance;
            int i = ((PropertySpecItem)t).Properties.IndexOf((string)value);
            if(i == -1)
            {
                return null;
            }

            instance = ((PropertySpecItem)t).Properties[i].Owner.GetObjectByGuid(((PropertySpecItem)t).Properties[i].Guido);
        }

        if(instance is IIonExchange)
        {
            IonExchangeReactionsForm ieReactionForm = new IonExchangeReactionsForm(instance);
            // The dialog result is ignored: the form's reactions are appended and the elution list
            // is assigned whether or not the user pressed OK. The instance must also implement
            // IReactor for the cast below.
            ieReactionForm.ShowDialog();

        // add the Ion-specific reactions
        foreach(Reaction r in ieReactionForm.ReactionList)
          {
            ((IReactor)instance).ReactionList.ReactionList.Add(r);
          }

        ((IIonExchange)instance).ReactionListElution  = ieReactionForm.ReactionListElu;


        }
        else
        {
        // present the generic reaction form
        ReactionGridForm gridForm = new ReactionGridForm(instance);
        gridForm.ShowDialog();
        int result = (int)gridForm.DialogResult;
        }

        // The original value is returned even when the PropertyTable lookup replaced the instance.
        return value;
    }

   
    // Draws a graphical depiction of the current value
    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override void PaintValue(PaintValueEventArgs e)
    {
        using (Image image = new Bitmap(typeof(UIReactionEventEditor), "Resources.Images.Reactions.bmp"))
        {
        Rectangle bounds = new Rectangle();
        bounds.Height = e.Bounds.Height;
        bounds.Width = e.Bounds.Height;
        e.Graphics.DrawImage(image, e.Bounds);
        }
    }
    }
}
