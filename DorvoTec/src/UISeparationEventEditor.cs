using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using IxdaLio.CycadDOM;

namespace DorvoTec
{
	/// <summary>
	/// Opens the separations dialog of the selected separator from its "Separations" property.
	/// </summary>
	public class UISeparationEventEditor : UITypeEditor
	{
		/// <summary>
		/// The modal button is offered only when there is an instance to edit.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}
			return UITypeEditorEditStyle.None;
		}

		/// <summary>
		/// Separations are written back only on OK, as a copy of the dialog's list. The dialog edits
		/// the unit, so the grid value is handed back unchanged.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			object instance = context.Instance;
			if (instance is PropertyTable)
			{
				PropertyTable table = (PropertyTable)instance;
				// When the grid shows a property table, the value is a property name; an unknown
				// name returns null.
				int index = table.Properties.IndexOf((string)value);
				if (index == -1)
				{
					return null;
				}
				instance = table.Properties[index].Owner.GetObjectByGuid(table.Properties[index].Guido);
			}
			if (instance is ISeparator)
			{
				SeparationsForm separationsForm = new SeparationsForm(instance);
				if (separationsForm.ShowDialog() == DialogResult.OK)
				{
					((ISeparator)instance).SeparationsList = (System.Collections.ArrayList)separationsForm.SeparationsList.Clone();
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
			using (Image image = new Bitmap(typeof(UISeparationEventEditor), "Resources.Images.Separations.bmp"))
			{
			e.Graphics.DrawImage(image, e.Bounds);
			}
		}
	}
}
