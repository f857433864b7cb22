using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using IxdaLio.CycadDOM;
using DorvoTec;


namespace DorneNor
{
    /// <summary>
    /// To create the UIProfileEventEditor, I Overrode the UITypeEditor Class
    /// and overrode 3 of its methods: GetEditStyle, EditValue, and PaintValue
    /// </summary>
    public class UIProfileEventEditor : UITypeEditor
    {

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            //Modal mean that the dialog window will block your access to the main window until you close the dialog box
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            else
            {
                return UITypeEditorEditStyle.None;
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {

            // The grid calls this only for a Modal style, which GetEditStyle returns only when
            // context and its instance are set.
            object theobject = context.Instance;
            if (theobject is PropertyTable)
            {
                PropertyTable pt = (PropertyTable)theobject;
                //To get the object from our plant model pass it through the ITypeDescriptor object's Instantce() property.
                int index1 = pt.Properties.IndexOf((string)value);
                if (index1 == -1) return null;

                Guid guido = pt.Properties[index1].Guido;
                BaseObject cobj = pt.Properties[index1].Owner.GetObjectByGuid(guido);
                theobject = cobj;
            }
            if (theobject is DorvoTec.IProfileResults)
            {
                // ShowDialog blocks until the chart is closed. The value is returned unchanged, so
                // the dialog only displays results.
                DorvoTec.ProfileChartForm ndfrm1 = new DorvoTec.ProfileChartForm(theobject);

                ndfrm1.ShowDialog();

                if (ndfrm1.DialogResult == DialogResult.OK ||
                    ndfrm1.DialogResult == DialogResult.Cancel)
                {
                    ndfrm1.Close();
                }
            }
          
            return value;
        }
        /// <summary>
        /// Draw the GDI+ representation of the PropertySpecItem's value
        /// PaintValues Rectangle, it is drawn in the PropertyGrid after the text
        /// representation of the current value.
        /// </summary>
        /// <param name="e"></param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            //Draw the profiles image in the bounds of the rectangle area
            Image lv = new Bitmap(typeof(UIParameterEventEditor), "Resources.Images.Profiles.bmp");

            Rectangle r;
            r = new Rectangle();

            r.Height = e.Bounds.Height;
            r.Width = e.Bounds.Height;

            e.Graphics.DrawImage(lv, e.Bounds);
            lv.Dispose();
        }

        /// <summary>
        /// Returning true for any context makes the grid draw the image beside every value of this
        /// type.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
