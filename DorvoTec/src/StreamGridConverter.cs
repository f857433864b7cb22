/*
 * Provides property-grid support for stream grids and process streams. A converter shows a fixed
 * label for StreamGridExtended values. An editor opens a modal dialog chosen by the runtime type
 * of the object being edited: ProcessStream and ProcessStreamLarge get the user-variable
 * collection editor on their UserList property, and a UserVariable gets a
 * MeasurementExpressionForm for its expression. The editor also paints a bitmap from this
 * assembly's resources into the value cell.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing.Design;

using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;

namespace DorvoTec
{	
	/// <summary>
	/// Gives StreamGridExtended objects the fixed display text "Stream Grid" in the property grid. Any
	/// other value or target type goes to the expandable base converter.
	/// </summary>
	internal class StreamGridConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
            if (destinationType == typeof(string) && value is StreamGridExtended)
			{
                return "Stream Grid";
			}
			
			return base.ConvertTo(context, culture, value, destinationType);
		}						
	}

    public class UIStreamGridEventEditor : UITypeEditor
    {
        /// <summary>
        /// Modal is offered only when the grid supplies a context with an instance. EditValue reads
        /// context.Instance without a null check, so it relies on this check to keep that case
        /// away.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if ((context != null) && (context.Instance != null))
                return UITypeEditorEditStyle.Modal;

            return UITypeEditorEditStyle.None;
        }

        /// <summary>
        /// Asks the property grid to re-read every property after an edit, so that values changed
        /// through the dialogs show up.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object instance = context.Instance;
            EventArgs e = new EventArgs();

            // For either stream type the returned value is replaced by a fixed string, whatever
            // the collection editor did. An instance of any other type falls through and gets its
            // incoming value back unchanged.
            if (instance is ProcessStream)
            {
                IElementContainer element = ((ProcessStream)instance).Container;                
                
                UserVariablesCollectionEditor.EditValue(null, (ProcessStream)instance, "UserList");

                value = "StreamGrid";
            }
            else if (instance is ProcessStreamLarge)
            {
                IElementContainer element = ((ProcessStreamLarge)instance).Container;

                UserVariablesCollectionEditor.EditValue(null, (ProcessStreamLarge)instance, "UserList");
                
                value = "UserVariables";
            }
            else if (instance is UserVariable)
            {                                
                // The form starts from the variable's current expression. Only OK writes the
                // edited expression back and returns it; Cancel leaves both the variable and the
                // value untouched.
                MeasurementExpressionForm mef = new MeasurementExpressionForm();
                mef.Expression = ((UserVariable)instance).Expression;
                
                if (mef.ShowDialog() == DialogResult.OK)
                {
                    ((UserVariable)instance).Expression = mef.Expression;
                    value = mef.Expression;
                }                
            }
                        
            return value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // Loads an embedded bitmap resource located relative to this type's namespace and
            // stretches it over the whole cell bounds. Each paint disposes its own Bitmap.
            using (Image img = new Bitmap(typeof(UIStreamGridEventEditor), "Resources.Images.Components.bmp"))
            {
            // Draw the product thumbnail 
            System.Drawing.Rectangle rect;
            rect = new System.Drawing.Rectangle();
            rect.Height = e.Bounds.Height;
            rect.Width = e.Bounds.Height;
            e.Graphics.DrawImage(img, e.Bounds);
            }
        }        
    }    
}
