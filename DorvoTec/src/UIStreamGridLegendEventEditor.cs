/*
 * Supplies a property-grid editor that opens a modal editor for the selected instance: the user
 * variable collection of a ProcessStream or ProcessStreamLarge, or the expression of a
 * UserVariable. It also paints a bitmap beside the value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using IxdaLio.CycadDOM;

namespace DorvoTec;

public class UIStreamGridLegendEventEditor : UITypeEditor
{
	public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
	{
		// The modal button is offered only when a context with an instance exists, which EditValue
		// relies on when it reads context.Instance.
		if (context != null && context.Instance != null)
		{
			return UITypeEditorEditStyle.Modal;
		}
		return UITypeEditorEditStyle.None;
	}

	[RefreshProperties(RefreshProperties.All)]
	public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
	{
		object instance = context.Instance;
		// After the collection editor closes, a fixed display string is returned: "StreamGrid" for
		// a ProcessStream, "UserVariables" for a ProcessStreamLarge.
		if (instance is ProcessStream)
		{
			UserVariablesCollectionEditor.EditValue(null, (ProcessStream)instance, "UserList");
			value = "StreamGrid";
		}
		else if (instance is ProcessStreamLarge)
		{
			UserVariablesCollectionEditor.EditValue(null, (ProcessStreamLarge)instance, "UserList");
			value = "UserVariables";
		}
		else if (instance is UserVariable)
		{
			MeasurementExpressionForm measurementExpressionForm = new MeasurementExpressionForm();
			measurementExpressionForm.Expression = ((UserVariable)instance).Expression;
			// The expression is written back only on OK; cancelling, or any other instance type,
			// returns the incoming value.
			if (measurementExpressionForm.ShowDialog() == DialogResult.OK)
			{
				((UserVariable)instance).Expression = measurementExpressionForm.Expression;
				value = measurementExpressionForm.Expression;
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
		// The bitmap is loaded from a resource resolved relative to the UIStreamGridEventEditor
		// type, and it is reloaded and disposed on every paint.
		using (Image image = new Bitmap(typeof(UIStreamGridEventEditor), "Resources.Images.Components.bmp"))
		{
		e.Graphics.DrawImage(image, e.Bounds);
		}
	}
}
