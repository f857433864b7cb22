/*
 * Supplies a property-grid editor that opens the parameter dialog matching the selected
 * unit-operation object's interface and current model setting. GetEditStyle decides whether the
 * grid offers an editor button. EditValue tests the edited instance against a fixed chain of
 * interfaces and model enums and shows at most one modal form. PaintValue draws an embedded bitmap
 * as the value's thumbnail. Forms are given the instance itself, and EditValue hands back the
 * incoming value, relying on a full property refresh to show changes.
 */
using System;
using System.Drawing;
using System.Drawing.Design;

using System.Windows.Forms;
using System.ComponentModel;

using IxdaLio.CycadDOM;

namespace DorvoTec
  {
  public class UIMineralProcessParameterEventEditor : UITypeEditor
    {
    // Indicates that this editor uses a modal dialog box.
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
        // Without an instance there is nothing to pass to a form, so in that case the grid shows
        // no editor button (None).
        if(context != null && context.Instance != null)
            return UITypeEditorEditStyle.Modal;

            return UITypeEditorEditStyle.None;
    }

    // Displays the editor dialog box... must have RefreshProperties for change to take effect
    [RefreshProperties(RefreshProperties.All)]
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        // The object whose property is being edited; every branch below inspects and passes this
        // object rather than value.
        object instance = context.Instance;

        // The branches form one else-if chain, so the first matching interface wins: an object
        // implementing both IScreenDecks and IScreen takes only the IScreenDecks branch.
        if(instance is IMill)
          {
          // The Default milling model opens no dialog; any other model shows
          // MillingParametersForm.
          if(((IMill)instance).MillingModel != eMillingModel.Default)
              {
                  MillingParametersForm millingfrm = new MillingParametersForm(instance);

                  // Only on OK are breakage entries whose Component is the empty string removed
                  // from the mill's list and a clone of the form's gradation curves assigned.
                  if(millingfrm.ShowDialog() == DialogResult.OK)
                  {
                      ((IMill)instance).BreakageList.BreakageFunctions.RemoveAll(p => ((BreakageAndSelectionFunction)p).Component  ==  "");

                      // The curve assignment happens only if the mill also implements
                      // IGradationCurves.
                      if(instance is IGradationCurves)
                          ((IGradationCurves)instance).GradationCurves = (GradationCurves)millingfrm.GradationCurves.Clone();
                  }
              }
          }
        else
        if(instance is ICrusher)
          {
          // Only the two gradation-curve crusher models open GradationDataForm; Default and every
          // other model leave without a dialog.
          if(((ICrusher)instance).Model == eCrusherModel.Default)
            {
            }
          else
          if(((ICrusher)instance).Model == eCrusherModel.GradationCurveOverall ||
              ((ICrusher)instance).Model == eCrusherModel.GradationCurvesIndividual)
            {
            GradationDataForm gradfrm = new GradationDataForm(instance);

            // On OK the instance receives a clone of the form's NewCurves rather than the form's
            // own object.
            if(gradfrm.ShowDialog() == DialogResult.OK)
              {
              // safe to set the value at any time, not sure of persistence implications
              if(instance is IGradationCurves)
                  ((IGradationCurves)instance).GradationCurves = (GradationCurves)gradfrm.NewCurves.Clone();
              }
            }
          else
              {
              }

          }
        else
        if(instance is IScreenDecks)
          {
          // Screen decks open no dialog for any model.
          if(((IScreenDecks)instance).Model != eScreenModel.Default)
            { 
            }
          }
        else
        if(instance is IScreen)
          {
          // Partition-curve models use PartitionCurveForm, and the two recovery-factor models use
          // SeparationsForm; other models open nothing.
          if(((IScreen)instance).Model == eScreenModel.PartitionCurveIndividual ||
             ((IScreen)instance).Model == eScreenModel.PartitionCurveOverall)
            {
            PartitionCurveForm pcurvefrm = new PartitionCurveForm(instance);

            if(pcurvefrm.ShowDialog() == DialogResult.OK)
              {
              }
            }
          else
          if(((IScreen)instance).Model == eScreenModel.RecoveryFactors ||
             ((IScreen)instance).Model == eScreenModel.RecoveryFactorsWithSpecifiedSolidsContent)
            {
            SeparationsForm separatefrm = new SeparationsForm(instance);
            // The dialog result is not read here, so OK and Cancel take the same path afterwards.
            separatefrm.ShowDialog();
            }
          }
        else
        if(instance is IScreenSimple)
          {
          // IScreenSimple is tested only after IScreen, so an object implementing both uses the
          // IScreen branch.
          if(((IScreenSimple)instance).Model == eScreenModelSimple.RecoveryFactors ||
             ((IScreenSimple)instance).Model == eScreenModelSimple.RecoveryFactorsWithSpecifiedSolidsContent)
            {
            SeparationsForm separatefrm = new SeparationsForm(instance);
            separatefrm.ShowDialog();
            }
          }
        else
        if(instance is IFlotationCell)
          {
          // Flotation cells map RecoveryFactors to SeparationsForm, MassPullConcentrateGrade to
          // ConcentrateGradeForm, and three rate models to FlotationRatesForm.
          if(((IFlotationCell)instance).Model == eFlotationModel.RecoveryFactors)
            {
            SeparationsForm separatefrm = new SeparationsForm(instance);

            if(separatefrm.ShowDialog() == DialogResult.OK)
                      
                  {
                  }
                }
          else
          if(((IFlotationCell)instance).Model == eFlotationModel.MassPullConcentrateGrade)
            {
            ConcentrateGradeForm cgradefrm = new ConcentrateGradeForm(instance);

            if(cgradefrm.ShowDialog() == DialogResult.OK)
              {
                }
              }
          else
          if(((IFlotationCell)instance).Model == eFlotationModel.RecoveryFactorsKlimpelTwoParameter ||
              ((IFlotationCell)instance).Model == eFlotationModel.RecoveryFactorsFirstOrder ||
              ((IFlotationCell)instance).Model == eFlotationModel.RecoveryFactorsAmelunxen)
            {
            FlotationRatesForm flotrfrm = new FlotationRatesForm(instance);
                    
            // The model-specific setup call comes before ShowDialog, so the form is configured for
            // that model when it opens.
            if(((IFlotationCell)instance).Model == eFlotationModel.RecoveryFactorsKlimpelTwoParameter)
                        flotrfrm.KlimpelModel();
            else
            if(((IFlotationCell)instance).Model == eFlotationModel.RecoveryFactorsFirstOrder)
            
                        flotrfrm.FirstOrderModel();
            else
            if(((IFlotationCell)instance).Model == eFlotationModel.RecoveryFactorsAmelunxen)
    
                      flotrfrm.AmelunxenModel();

            if(flotrfrm.ShowDialog() == DialogResult.OK)
              {
                }            
              }
          }
        else
        if(instance is ISpiralConcentrator)
          {
          // Spiral concentrators follow the same recovery-factor and mass-pull pattern as
          // flotation cells, with no rate-model option.
          if(((ISpiralConcentrator)instance).Model == eSpiralConcentratorModel.RecoveryFactors)
             {
            SeparationsForm separatefrm = new SeparationsForm(instance);

                    if(separatefrm.ShowDialog() == DialogResult.OK)
                      {
                      }
            }
          else
          if(((ISpiralConcentrator)instance).Model == eSpiralConcentratorModel.MassPullConcentrateGrade)
            {
            ConcentrateGradeForm cgradefrm = new ConcentrateGradeForm(instance);

            if(cgradefrm.ShowDialog() == DialogResult.OK)
              {
              }
            }
          }
        else
        if(instance is IMagneticSeparator)
          {
          // SeparationFactors and RecoveryFactors share SeparationsForm; MassPullConcentrateGrade
          // uses ConcentrateGradeForm.
          if(((IMagneticSeparator)instance).Model == eMagneticSeparationModel.SeparationFactors ||
            ((IMagneticSeparator)instance).Model == eMagneticSeparationModel.RecoveryFactors)
            {
            SeparationsForm separatefrm = new SeparationsForm(instance);

            if(separatefrm.ShowDialog() == DialogResult.OK)
              {
              }
            }
          else
          if(((IMagneticSeparator)instance).Model == eMagneticSeparationModel.MassPullConcentrateGrade)
            {
            ConcentrateGradeForm cgradefrm = new ConcentrateGradeForm(instance);
            cgradefrm.ShowDialog();
            }
          }

        // The incoming value is returned unchanged; the RefreshProperties attribute makes the grid
        // re-read all properties so the instance's current state is shown.
        return value;
        }

    // Draws a graphical depiction of the current value
    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
        // Returning true for any context makes the grid call PaintValue for every value of this
        // type.
        return true;
    }

    public override void PaintValue(PaintValueEventArgs e)
    {
        // The bitmap is read on every paint from a resource in this type's assembly, named from
        // the type's namespace plus the given name, and the using block disposes it afterwards.
        using (Image image = new Bitmap(typeof(UIMineralProcessParameterEventEditor), "Resources.Images.Parameters.bmp"))
        {
        Rectangle bounds = new Rectangle();
        bounds.Height = e.Bounds.Height;
        bounds.Width = e.Bounds.Height;
        // The image is scaled to fill the whole cell rectangle e.Bounds.
        e.Graphics.DrawImage(image, e.Bounds);
        }
    }
    }
}
