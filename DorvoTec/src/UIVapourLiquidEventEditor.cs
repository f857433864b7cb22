/*
 * Property grid editor that opens a VLEForm as a modal dialog when the grid edits a property of an
 * actual object, and draws a small bitmap beside the value. The dialog's result is never read
 * back, so EditValue always hands the grid the value it was given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Resources;

using IxdaLio.CycadDOM;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for UIVapourLiquidEventEditor.
	/// </summary>
	public class UIVapourLiquidEventEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Without a context or an instance the grid gets None and offers no edit button.
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}
			return UITypeEditorEditStyle.None;
		}

		[RefreshProperties(RefreshProperties.All)]
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{	 
			Object instance = context.Instance;
			EventArgs e = new EventArgs();

			VLEForm form = new VLEForm();
			// ShowDialog blocks until the form closes, and its DialogResult is ignored.
			form.ShowDialog();

			return value;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			// The bitmap is loaded from an embedded resource whose name is taken relative to this
			// type's namespace, and it is disposed after each paint.
			using (Image image = new Bitmap(typeof(UIVapourLiquidEventEditor), "Resources.Images.Separations.bmp"))
			{
			Rectangle imageRectangle;

			imageRectangle = new Rectangle();

			imageRectangle.Height = e.Bounds.Height;
			imageRectangle.Width = e.Bounds.Height;

			e.Graphics.DrawImage(image, e.Bounds);
			}
		}
	}
}
