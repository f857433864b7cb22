/*
 * Serves as the property-grid editor for a TimerController's parameters. It offers a modal edit
 * button only when the grid has an instance. It turns a PropertyTable entry into the object that
 * entry stands for, then opens the parameter form for a TimerController. It also paints a bitmap
 * in the grid cell.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IxdaLio.CycadDOM;

namespace DorvoTec
{
    public class UITimerParameterEventEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {

            // With no context or no instance, the grid shows no edit button.
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }


        /// <summary>
        /// Opens the edit form for the Parameters of the TimerController
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object o = context.Instance;
            if (o is PropertyTable)
            {
                PropertyTable pt = (PropertyTable)o;
                // The incoming value is used as a property name; a name that is not found returns
                // null instead of the old value.
                int index = pt.Properties.IndexOf((string)value);
                if (index == -1)
                    return null;
                o = pt.Properties[index].Owner.GetObjectByGuid(pt.Properties[index].Guido);
            }
            if (o is TimerController)
            {
                ControllerTimerParametersForm ctf = new ControllerTimerParametersForm(o);
                ctf.ShowDialog();
            }
            // The value passed in is returned whatever the dialog did.
            return value;
        }

        public override Boolean GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // The bitmap resource is looked up by name next to UIParameterEventEditor's type, and
            // a new bitmap is created on each paint.
            Image img = (Bitmap)(new System.Drawing.Bitmap(typeof(UIParameterEventEditor), "Resources.Images.Parameters.bmp"));
            e.Graphics.DrawImage(img, e.Bounds);
        }
    }

}
