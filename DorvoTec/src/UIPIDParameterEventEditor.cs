/*
 * Gives a property grid a modal button that opens controller-parameter settings, and paints an
 * icon beside the value. A PropertyTable row is first resolved by name and Guido to its object,
 * and only a UnitDesigner opens ControllerParametersForm.
 */
using IxdaLio.CycadDOM;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace DorvoTec
{
    public class UIPIDParameterEventEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // With no context instance, no edit button is shown.
            return context != null && context.Instance != null ? UITypeEditorEditStyle.Modal : UITypeEditorEditStyle.None;
        }

        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object instance = context.Instance;
            if (instance is PropertyTable)
            {
                PropertyTable table = (PropertyTable)instance;
                // A name missing from the table gives -1, and the edit returns null.
                int index = table.Properties.IndexOf((string)value);
                if (index == -1)
                {
                    return null;
                }
                instance = table.Properties[index].Owner.GetObjectByGuid(table.Properties[index].Guido);
            }
            if (instance is UnitDesigner)
            {
                new ControllerParametersForm(instance).ShowDialog();
            }
            // value is returned unchanged either way.
            return value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // The icon is loaded from an embedded resource found through UIParameterEventEditor's
            // type, stretched to the bounds, and disposed after each paint.
            using (Image image = new Bitmap(typeof(UIParameterEventEditor), "Resources.Images.Parameters.bmp"))
            {
            e.Graphics.DrawImage(image, e.Bounds);
            }
        }
    }
}
