/*
 * Two property-grid editors for process objects. In each, EditValue first resolves a PropertyTable
 * wrapper to the object it describes, using the entry's owner and GUID. The first editor then
 * opens the modal parameter dialog that matches the object's runtime type. The second toggles data
 * point collection on a process stream and redraws its page. Both paint the same embedded bitmap
 * as the value glyph and hand the incoming value back unchanged.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;




namespace DorvoTec
{
	/// <summary>
	/// Opens a type-specific parameter dialog from the property grid's ellipsis button.
	/// </summary>
	public class UIParameterEventEditor : UITypeEditor
	{


		public UIParameterEventEditor()
		{
		}

		#region UITypeEditor Implementation
		// This method is inherited from the UITypeEditor class
		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			// A Modal style shows the ellipsis button. None, used when there is no context or
			// instance, shows no button, so EditValue is not reached through it.
			if ((context != null) && (context.Instance != null))
				return UITypeEditorEditStyle.Modal;

			return UITypeEditorEditStyle.None;
		}


		// This method is inherited from the UITypeEditor class
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The instance is the object that owns the edited property, or a PropertyTable that
			// stands in for it.
			object instance = context.Instance;

			if (instance is IxdaLio.CycadDOM.PropertyTable)
			{
				IxdaLio.CycadDOM.PropertyTable prop = (IxdaLio.CycadDOM.PropertyTable)instance;
				// The value must be a string or null, since any other type makes this cast throw.
				// Its position in Properties locates the entry that holds the owner and GUID.
				int index = prop.Properties.IndexOf((string)value);
				if (index == -1)
					return null;
				// Swaps the wrapper for the real object, so the type checks below see the
				// underlying item.
				instance = prop.Properties[index].Owner.GetObjectByGuid(prop.Properties[index].Guido);

			}
			// The type checks run in order and only the first match opens a form. A type that
			// matches none opens nothing and still returns the value.
			if (instance is Controller)
			{
				// Only the action names "PID" and "Timer" open a dialog. Any other action does
				// nothing.
				switch (((Controller)instance).ControlAction.ToString())
				{
					case "PID":
						{
							ControllerParametersForm cpf = new ControllerParametersForm(instance);
							cpf.ShowDialog();
							break;
						}
					case "Timer":
						{
							ControllerTimerParametersForm cpf = new ControllerTimerParametersForm(instance);
							cpf.ShowDialog();
							break;
						}
				}
			}
			else if (instance is GasAbsorptionColumn)
			{
				GasAbsorptionColumnParameterForm paramForm = new GasAbsorptionColumnParameterForm(instance);
				// Loads the column's current settings into the form fields before it is shown.
				paramForm.numberStepsBox.Text = ((GasAbsorptionColumn)instance).NumberOfSteps.ToString();
				paramForm.liquidHoldupBox.Text = ((GasAbsorptionColumn)instance).LiquidHoldup;
				paramForm.diameterBox.Text = ((GasAbsorptionColumn)instance).ColumnDiameter.Length.ToString();
				paramForm.heightBox.Text = ((GasAbsorptionColumn)instance).ColumnHeight.Length.ToString();
				paramForm.numberStepsBox.Text = ((GasAbsorptionColumn)instance).NumberOfSteps.ToString();
				// Selects the radio button that matches the stored method name. An unrecognised
				// name leaves every button at the form's default.
				if (((GasAbsorptionColumn)instance).CalculationMethod == "Method Of Lines")
				{
					paramForm.methodOfLinesRadio.Checked = true;
				}
				else if (((GasAbsorptionColumn)instance).CalculationMethod == "Lax-Wendell")
				{
					paramForm.laxWendellRadio.Checked = true;
				}
				else if (((GasAbsorptionColumn)instance).CalculationMethod == "Overall Balance")
				{
					paramForm.overallBalanceRadio.Checked = true;
				}
				paramForm.ShowDialog();
			}
			else if (instance is SplitTank)
			{
				SplitterParametersForm cpf = new SplitterParametersForm(instance);
				cpf.ShowDialog();
			}
			else if (instance is IStreamSplitter)
			{
				SplitterParametersForm cpf = new SplitterParametersForm(instance);
				cpf.ShowDialog();
			}
			else if (instance is SplitterBox)
			{
				SplitterParametersForm cpf = new SplitterParametersForm(instance);
				cpf.ShowDialog();
			}
			else if (instance is OverflowTank)
			{
				OverflowParametersForm cpf = new OverflowParametersForm(instance);
				cpf.ShowDialog();
			}
			else if (instance is ISeparator || instance is Separator)
			{
				SeparationsForm SepForm = new SeparationsForm(instance);
				// The edited list is cloned into the separator only when the dialog closes with
				// OK. Cancel leaves the existing list untouched.
				if (SepForm.ShowDialog() == DialogResult.OK)
				{
					((ISeparator)instance).SeparationsList = (System.Collections.ArrayList)SepForm.SeparationsList.Clone();
				}
			}
			else if (instance is RotaryKilnCocurrent)
			{
				RotaryKilnCocurrentParametersForm kilnParamForm = new RotaryKilnCocurrentParametersForm(instance);
				kilnParamForm.ShowDialog();
			}

			// Changes are made on the instance by the forms, so the grid gets back the same value
			// it passed in.
			return value;
		}

		/// <summary>
		/// Returning true makes the grid call PaintValue to draw a small glyph beside the value.
		/// </summary>
		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			//This method is inherited from the UITypeEditor class
			using (Image MyImage = new Bitmap(typeof(UIParameterEventEditor), "Resources.Images.Parameters.bmp"))
			{

			Rectangle rectangle = new Rectangle();
			rectangle.Height = e.Bounds.Height;
			rectangle.Width = e.Bounds.Height;	// sets rectangle to be square


			// Scales the bitmap to fill the whole cell bounds given by the grid.
			e.Graphics.DrawImage(MyImage, e.Bounds);
			}

		}
		#endregion

	}

	/// <summary>
	/// Toggles data point collection on a process stream from the property grid.
	/// </summary>
	public class UIAddDataAndDesignPointsEventEditor : UITypeEditor
	{


		public UIAddDataAndDesignPointsEventEditor()
		{
		}

		#region UITypeEditor Implementation
		// This method is inherited from the UITypeEditor class
		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			if ((context != null) && (context.Instance != null))
				return UITypeEditorEditStyle.Modal;

			return UITypeEditorEditStyle.None;
		}


		// This method is inherited from the UITypeEditor class
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			object instance = context.Instance;

			if (instance is IxdaLio.CycadDOM.PropertyTable)
			{
				IxdaLio.CycadDOM.PropertyTable prop = (IxdaLio.CycadDOM.PropertyTable)instance;
				// A value that is not found in Properties makes the method return null and do
				// nothing else.
				int index = prop.Properties.IndexOf((string)value);
				if (index == -1)
					return null;
				instance = prop.Properties[index].Owner.GetObjectByGuid(prop.Properties[index].Guido);

			}

			// Invalidate forces the stream's page to repaint, so the toggled state shows at once.
			if (instance is ProcessStream)
			{
				((ProcessStream)instance).ToggleDataPointCollection();
				((ProcessStream)instance).Page.Invalidate();
			}

			// The toggle is a side effect on the stream, so the value is returned as it came.
			return value;
		}

		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			//This method is inherited from the UITypeEditor class
			using (Image MyImage = new Bitmap(typeof(UIAddDataAndDesignPointsEventEditor), "Resources.Images.Parameters.bmp"))
			{

			Rectangle rectangle = new Rectangle();
			rectangle.Height = e.Bounds.Height;
			rectangle.Width = e.Bounds.Height;	// sets rectangle to be square


			e.Graphics.DrawImage(MyImage, e.Bounds);
			}

		}
		#endregion

	}
}
